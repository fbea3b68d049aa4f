/*
 * Menu button label that stores its type, index and localization key; Activate colors the label
 * gold and Deactivate colors it white.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalMenuButtonView : MonoBehaviour
{
    private const float ANIMATION_DURATION = 0.25f;

    public int ButtonIndex;

    [SerializeField]
    private Text _nameText;

    private MenuButtonType _buttonType;

    private readonly Color32 GOLD_COLOR = new Color32(254, 224, 119, 255);
    private readonly Color32 WHITE_COLOR = new Color32(255, 255, 255, 255);

    /// <summary>
    /// Starts active, but the label color only changes when Activate or Deactivate is called.
    /// </summary>
    private bool _active = true;

    public MenuButtonType ButtonType
    {
        get
        {
            return _buttonType;
        }
    }

    public bool Active
    {
        get
        {
            return _active;
        }
    }

    /// <summary>
    /// The text ID is handed to a LocalizableText component that must be present on the label.
    /// </summary>
    public void SetButton(MenuButtonType buttonType, string ids, int buttonIndex)
    {
        _buttonType = buttonType;
        _nameText.GetComponent<LocalizableText>().IDS = ids;
        ButtonIndex = buttonIndex;
    }

    public void Deactivate()
    {
        _active = false;
        _nameText.color = WHITE_COLOR;
    }

    public void Activate()
    {
        _active = true;
        _nameText.color = GOLD_COLOR;
    }
}
