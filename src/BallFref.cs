/*
 * Serializable wrapper around a list of BallOwn entries, starting empty.
 */
using System.Collections.Generic;

[System.Serializable]
public class BallFref
{
    public List<BallOwn> ballOwns = new List<BallOwn>();
}
