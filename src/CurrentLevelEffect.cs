using UnityEngine;

/// <summary>
/// Marks the current level's tile in level select by following it.
/// </summary>
public class CurrentLevelEffect : MonoBehaviour
{
    public void Play(RectTransform target)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.SetParent(target);
        rectTransform.localPosition = Vector3.zero;
        gameObject.SetActive(true);
    }
}
