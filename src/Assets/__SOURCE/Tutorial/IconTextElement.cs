/*
 * Fills one icon-and-caption UI row: a null sprite hides the icon's object instead of assigning
 * it, and any reference not set in the inspector is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconTextElement : MonoBehaviour
{
    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _text;

    public void Initalize(Sprite icon, string text)
    {
        if (_icon != null)
        {
            if (icon == null)
            {
                _icon.gameObject.SetActive(false);
            }
            else
            {
                _icon.sprite = icon;
            }
        }

        if (_text != null)
        {
            _text.text = text;
        }
    }
}
