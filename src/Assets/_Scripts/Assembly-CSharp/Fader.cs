/*
 * Shows and hides a GameObject by tweening its CanvasGroup alpha with DOTween. Each fade first
 * kills any running tween, and a fade-out deactivates the object only when it completes.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class Fader : MonoBehaviour
{
    [SerializeField]
    private float _duration = 0.25f;

    private CanvasGroup _canvasGroup;

    private CanvasGroup CanvasGroup => _canvasGroup != null ? _canvasGroup : (_canvasGroup = GetComponent<CanvasGroup>());

    public void FadeIn()
    {
        gameObject.SetActive(true);
        CanvasGroup.DOKill();
        CanvasGroup.DOFade(1f, _duration);
    }

    public void FadeOut()
    {
        CanvasGroup.DOKill();
        CanvasGroup.DOFade(0f, _duration).OnComplete(() => gameObject.SetActive(false));
    }
}
