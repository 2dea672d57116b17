using UnityEngine;

/// <summary>
/// A pooled effect that goes back to its pool once its particles have played.
/// </summary>
public class ReturnEffect : ObjectPooling
{
    private void Update()
    {
        if (!GetComponent<ParticleSystem>().isPlaying) ReturnObject();
    }

    protected void PlayAt(Vector3 position)
    {
        transform.position = position;
        GetComponent<ParticleSystem>().Play();
    }
}
