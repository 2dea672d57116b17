/*
 * Serializable record pairing a ball id and cost with sprite and size.
 */
using UnityEngine;

[System.Serializable]
public class BallData
{
    public int id;
    public int cost;
    public Sprite sprite;
    public int size;
}
