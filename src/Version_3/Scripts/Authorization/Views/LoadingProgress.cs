/*
 * Spins the progress image without end: DOTween rotates it minus 360 degrees around z over one
 * second, linearly, restarting each loop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingProgress : MonoBehaviour
{
    [SerializeField] private Image _progressFill;

    private void Start()
    {
        var rotation = _progressFill.transform.rotation.eulerAngles;
        _progressFill.transform.DOLocalRotate(new Vector3(rotation.x, rotation.y, rotation.z - 360f), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
    }
}
