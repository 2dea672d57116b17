using UnityEngine;

/// <summary>
/// Row blast, centred on the middle column of the field.
/// </summary>
public class BoomHorEffect : ReturnEffect
{
    public void Play(float y)
    {
        PlayAt(new Vector3(4f, y, 0f));
    }
}
