/*
 * Shows a progress value between 0 and 1 both as an image fill amount and as a colored
 * whole-number percent label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardGrindProgressBar : MonoBehaviour
{
    [SerializeField]
    private Text _percent;
    
    [SerializeField]
    private Image _slider;
    
    [SerializeField]
    private Color _percentValueColor;
    
    public void SetLevelAndProgress(float progress)
    {
        _slider.fillAmount = progress;
        // The cast truncates, so 0.999 shows 99; the color tag wraps only the number, not the
        // percent sign.
        _percent.text = GetTextWithColor(((int)(progress * 100f)).ToString(), _percentValueColor) + "%";
    }
    
    private string GetTextWithColor(string text, Color color)
    {
        string colorHex = ColorUtility.ToHtmlStringRGBA(color);
        return "<color=#" + colorHex + ">" + text + "</color>";
    }
}
