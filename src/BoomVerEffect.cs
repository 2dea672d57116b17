using UnityEngine;

/// <summary>
/// Column blast, centred on the middle row of the field.
/// </summary>
public class BoomVerEffect : ReturnEffect
{
    public void Play(float x)
    {
        PlayAt(new Vector3(x, 4f, 0f));
    }
}
