/*
 * Places a particle effect at a world position and plays it, using the ParticleSystem cached in
 * Awake.
 */
using UnityEngine;
public class TileDieEffcect : ReturnEffect
{
    ParticleSystem particleSystem;

    void Awake()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }

    public void Play(Vector3 position) 
    {
        // Moving before Play makes the burst start at the new position.
        transform.position = position;
        particleSystem.Play();
    }
}
