/*
 * Plays this pooled particle effect at a point, and ReturnEffect pools it afterwards.
 */
using UnityEngine;

public class StarEffect : ReturnEffect
{
    public void Play(Vector3 position)
    {
        PlayAt(position);
    }
}
