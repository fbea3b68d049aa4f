/*
 * Shows a progress fraction as an Image fill and a whole-number percent label; the percent is
 * truncated, so 0.999 shows 99% while the bar is almost full.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private Text _percent;

    [SerializeField]
    private Image _fillImage;

    public void SetProgressBar(float progress)
    {
        FillProgress(progress);

        var percent = (int)(progress * 100);
        SetPercent(percent.ToString() + "%");
    }

    public void FillProgress(float progress)
    {
        _fillImage.fillAmount = progress;
    }

    public void SetPercent(string text)
    {
        _percent.text = text;
    }
}
