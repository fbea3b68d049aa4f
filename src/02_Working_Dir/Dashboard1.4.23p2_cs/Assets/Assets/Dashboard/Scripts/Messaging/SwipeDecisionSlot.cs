/*
 * A swipeable slot that holds one piece of content. Dragging moves the content sideways by the
 * summed pointer delta. On release the content either springs back to zero or, past the snap
 * distance, slides out to twice that distance and then invokes the left or right action. Show
 * fades the slot in from transparent using the required CanvasGroup.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
public class SwipeDecisionSlot : MonoBehaviour, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private RectTransform _content;

    [SerializeField]
    private float _snapDistance = 150f;

    [SerializeField]
    private float _animationTime = 0.25f;

    public Action SnapLeftAction;

    public Action SnapRightAction;

    private float _offset;

    /// <summary>
    /// Falls back to the slot's own transform when no content rect is assigned.
    /// </summary>
    private Transform Content => _content != null ? (Transform)_content : transform;

    public void AddContent(Transform content)
    {
        content.SetParent(Content, false);
        content.localPosition = Vector3.zero;
        content.localScale = Vector3.one;
    }

    public void Show(Action onComplete)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;
        gameObject.SetActive(true);
        canvasGroup.DOFade(1f, _animationTime).OnComplete(() => { if (onComplete != null) onComplete(); });
    }

    public void Destroy()
    {
        // Stops any tweens still running on the content before the object goes away.
        Content.DOKill();
        UnityEngine.Object.Destroy(gameObject);
    }

    public void OnDrag(PointerEventData eventData)
    {
        _offset += eventData.delta.x;
        Content.localPosition = new Vector3(_offset, Content.localPosition.y, Content.localPosition.z);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // With the default 150, an offset of -120 springs back. An offset of -180 slides to -300
        // and then fires SnapLeftAction.
        if (Mathf.Abs(_offset) < _snapDistance)
        {
            _offset = 0f;
            Content.DOLocalMoveX(0f, _animationTime);
            return;
        }
        // The direction is captured before the tween, so the completion callback picks the action
        // that matches the release.
        bool right = _offset > 0;
        Content.DOLocalMoveX(right ? 2 * _snapDistance : -2 * _snapDistance, _animationTime).OnComplete(() =>
        {
            Action action = right ? SnapRightAction : SnapLeftAction;
            if (action != null) action();
        });
    }
}
