using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's pools, one per prefab, keyed by the prefab's poolTag.
/// </summary>
public class MyPools : MonoBehaviour
{
    private static MyPools ins;
    [SerializeField] private List<ObjectPooling> prefabs;

    private Dictionary<string, List<GameObject>> pools;

    private void Awake()
    {
        ins = this;
        pools = new Dictionary<string, List<GameObject>>();
        foreach (ObjectPooling prefab in prefabs) pools[prefab.poolTag] = new List<GameObject>();
    }

    /// <summary>
    /// Hands out an inactive instance made active, or a new instance when all are in use.
    /// </summary>
    public static GameObject GetObject(string tag)
    {
        List<GameObject> pool = ins.pools[tag];
        foreach (GameObject pooled in pool)
        {
            if (!pooled.activeSelf)
            {
                pooled.SetActive(true);
                return pooled;
            }
        }
        GameObject created = Instantiate(ins.prefabs.Find(p => p.poolTag == tag).gameObject);
        pool.Add(created);
        return created;
    }
}
