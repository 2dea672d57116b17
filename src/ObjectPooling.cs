using UnityEngine;

/// <summary>
/// Base for pooled objects: MyPools keys the pool by poolTag, and ReturnObject hands the object
/// back by deactivating it.
/// </summary>
public class ObjectPooling : MonoBehaviour
{
    public string poolTag;

    public void ReturnObject()
    {
        gameObject.SetActive(false);
    }
}
