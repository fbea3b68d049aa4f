/*
 * Animates a swipeable slot. Show and Hide fade a CanvasGroup in or out. The Snap methods slide
 * the content one full width or height off in one direction while fading out, and SnapBack returns
 * it to the origin at full opacity. During a drag, Moving sets the alpha from how far the content
 * has moved. Every fade-out ends by deactivating the object and then invoking the caller's
 * callback.
 */
using DG.Tweening;
using UnityEngine;

public class DefaultSwipeSlotAnimation : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup _canvasGroup;

    [SerializeField]
    private RectTransform _content;

    private const float DEFAULT_ANIMATION_DURATION = 0.15f;

    private void Start()
    {
        // The slot starts fully transparent until Show fades it in.
        _canvasGroup.alpha = 0f;
    }

    public virtual void Show(System.Action onCompleteFunction )
    {
        // The object is activated first, because a previous Hide or Snap left it inactive.
        gameObject.SetActive(true);

        // Killing first stops a fade-out still running, so its completion cannot deactivate the
        // slot after this fade-in.
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(1f, DEFAULT_ANIMATION_DURATION).OnComplete(() =>
        {
            onCompleteFunction();
        });
    }

    public virtual void Hide( System.Action onCompleteFunction)
    {
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(0f, DEFAULT_ANIMATION_DURATION).OnComplete(() => {
            OnHideComplete();
            onCompleteFunction();
        });
    }

    public void SnapLeft(System.Action onCompleteFunction)
    {
        // Slides the content its own width to the left; the slide and the fade run in parallel,
        // and the callback fires when the fade ends.
        _content.DOLocalMoveX(-_content.rect.width, DEFAULT_ANIMATION_DURATION);
        FadeOut(onCompleteFunction);
    }

    public void SnapUp(System.Action onCompleteFunction)
    {
        _content.DOLocalMoveY(_content.rect.height, DEFAULT_ANIMATION_DURATION);
        FadeOut(onCompleteFunction);
    }

    public void SnapRight(System.Action onCompleteFunction)
    {
        _content.DOLocalMoveX(_content.rect.width, DEFAULT_ANIMATION_DURATION);
        FadeOut(onCompleteFunction);
    }

    public void SnapDown(System.Action onCompleteFunction)
    {
        _content.DOLocalMoveY(-_content.rect.height, DEFAULT_ANIMATION_DURATION);
        FadeOut(onCompleteFunction);
    }

    public void SnapBack()
    {
        // Stopping both tweens keeps a pending fade-out from deactivating the slot after it snaps
        // back.
        StopAnimation();
        _content.DOLocalMove(Vector3.zero, DEFAULT_ANIMATION_DURATION);
        _canvasGroup.DOFade(1f, DEFAULT_ANIMATION_DURATION);
    }

    public void StopAnimation()
    {
        _content.DOKill();
        _canvasGroup.DOKill();
    }

    /// <summary>
    /// Vertical movement takes precedence over horizontal. Alpha is one minus the offset's share of
    /// the size, for example 50 units of vertical offset on a 200-unit-high content gives 0.75.
    /// </summary>
    public void Moving(bool verical, bool horizontal)
    {
        if (verical)
        {
            _canvasGroup.alpha = 1f - Mathf.Abs( _content.localPosition.y) / _content.rect.height;
        }
        else
        {
            if (horizontal)
            {
                _canvasGroup.alpha = 1f - Mathf.Abs(_content.localPosition.x) / _content.rect.width;
            }
        }
    }


    private void OnHideComplete()
    {
        gameObject.SetActive(false);
    }

    private void FadeOut(System.Action onCompleteFunction)
    {
        _canvasGroup.DOFade(0f, DEFAULT_ANIMATION_DURATION).OnComplete(() => {
            OnHideComplete();
            onCompleteFunction();
        });
    }
}
