/*
 * Base class for sliding panels. Start caches the RectTransform and the LevelController. Show
 * tweens the panel to the anchor origin and Hide tweens it to HidePosition, each over
 * transitionTime, with Player.uiOn set while the panel is shown. Subclasses that override Start
 * must call base.Start before Show or Hide runs.
 */
using DG.Tweening;
using UnityEngine;

public class Popup : MonoBehaviour
{
    [SerializeField] private Vector2 HidePosition;
    protected RectTransform rectTransform;
    [SerializeField] private float transitionTime;
    protected LevelController levelController;

    protected virtual void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        levelController = FindObjectOfType<LevelController>();
    }

    public virtual void Show()
    {
        Player.uiOn = true;
        // SetUpdate(true) runs this tween on unscaled time so it still moves while time is paused;
        // Hide's tween does not do this.
        rectTransform.DOAnchorPos(Vector2.zero, transitionTime).SetUpdate(true).OnComplete(() => { Player.uiOn = true; });
    }

    public virtual void Hide()
    {
        rectTransform.DOAnchorPos(HidePosition, transitionTime).OnComplete(() => { Player.uiOn = false; });
    }

}
