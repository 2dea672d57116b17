/*
 * Plays this pooled particle effect at a point, and ReturnEffect pools it afterwards.
 */
using UnityEngine;

public class BoomDieEffect : ReturnEffect
{
    public void Play(Vector3 position)
    {
        PlayAt(position);
    }
}
