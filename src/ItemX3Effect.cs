/*
 * Plays this pooled particle effect at a point, and ReturnEffect pools it afterwards.
 */
using UnityEngine;

public class ItemX3Effect : ReturnEffect
{
    public void Play(Vector3 position)
    {
        PlayAt(position);
    }
}
