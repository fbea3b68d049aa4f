/*
 * Draws BaseButton states as two gradient images, a separator, two localized text panels and an
 * icon. Colors come from the shared GradientButtonStyle for the serialized style type, chosen
 * first by state and then by the button's color. SetInstanceData or the single setters set the
 * content. Changing the color, icon or disabled icon calls UpdateState so the change shows at
 * once, and Start applies the first state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GradientButton : BaseButton
{
    public enum GradientButtonColor
    {
        GREEN,
        BLUE,
        GOLD,
        GRAY,
        RED,
        GreenLight,
        RedLight
    }

    public enum GradientButtonStyleType
    {
        SMALL,
        LARGE
    }

    /// <summary>
    /// Everything SetInstanceData applies in one call. Interactable is applied last through the
    /// base property, and that assignment triggers the redraw.
    /// </summary>
    [Serializable]
    public class GradientButtonInstanceData
    {
        public Sprite Icon;
        public Sprite DisabledIcon;
        public GradientButtonColor Color;
        public string LeftIDS;
        public string RightIDS;
        public List<string> LeftIDSParameters = new List<string>();
        public List<string> RightIDSParameters = new List<string>();
        public bool LeftIdsUpperCase;
        public bool RightIdsUpperCase;
        public bool Interactable = true;
    }

    [SerializeField]
    private GradientButtonStyleType _styleType;

    [SerializeField]
    private Image _gradientStart;

    [SerializeField]
    private Image _gradientEnd;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Image _separator;

    [SerializeField]
    private LocalizableText _leftText;

    [SerializeField]
    private LocalizableText _rightText;

    /// <summary>
    /// Key into each state's gradient table in the style.
    /// </summary>
    private GradientButtonColor _color;
    private Sprite _iconSprite;
    private Sprite _disabledIcon;

    public Sprite Icon
    {
        get { return _iconSprite; }
        set
        {
            _iconSprite = value;
            UpdateState();
        }
    }

    public Image IconImage => _icon;

    public void SetInstanceData(GradientButtonInstanceData data)
    {
        // The sprites are stored straight into their fields rather than through Icon. No redraw
        // happens until the final Interactable assignment calls UpdateState.
        _iconSprite = data.Icon;
        _disabledIcon = data.DisabledIcon;
        _color = data.Color;
        SetLeftPanelIdsUpperCase(data.LeftIdsUpperCase);
        SetRightPanelIdsUpperCase(data.RightIdsUpperCase);
        SetLeftPanelIDS(data.LeftIDS);
        SetRightPanelIDS(data.RightIDS);
        SetLeftPanelIDSParameters(data.LeftIDSParameters);
        SetRightPanelIDSParameters(data.RightIDSParameters);
        Interactable = data.Interactable;
    }

    public void SetButtonColor(GradientButtonColor color)
    {
        _color = color;
        UpdateState();
    }

    public void SetDisabledIcon(Sprite sprite)
    {
        _disabledIcon = sprite;
        UpdateState();
    }

    public void SetLeftPanelIDS(string ids)
    {
        SetPanelIDS(_leftText, ids);
    }

    public void SetRightPanelIDS(string ids)
    {
        SetPanelIDS(_rightText, ids);
    }

    public void SetLeftPanelIDSParameters(List<string> parameters)
    {
        // A null list keeps the previous parameters instead of clearing them.
        if (parameters != null)
            _leftText.SetParameters(parameters);
    }

    public void SetRightPanelIDSParameters(List<string> parameters)
    {
        if (parameters != null)
            _rightText.SetParameters(parameters);
    }

    public void SetLeftPanelIdsUpperCase(bool value)
    {
        _leftText.UpperCase = value;
    }

    public void SetRightPanelIdsUpperCase(bool value)
    {
        _rightText.UpperCase = value;
    }

    private static void SetPanelIDS(LocalizableText text, string ids)
    {
        // A null or empty id hides the panel, and null is stored as an empty string.
        text.gameObject.SetActive(!string.IsNullOrEmpty(ids));
        text.IDS = ids ?? string.Empty;
    }

    protected override void ApplyState(ButtonState state)
    {
        // The style is looked up on every state change, so a changed style type shows at the next
        // update.
        GradientButtonStyle style = GradientButtonStyle.GetStyle(_styleType);
        GradientButtonStyle.StateDependentValues values;
        switch (state)
        {
            case ButtonState.HIGHLIGHTED: values = style.HighlightedState; break;
            case ButtonState.PRESSED: values = style.PressedState; break;
            case ButtonState.DISABLED: values = style.DisabledState; break;
            default: values = style.NormalState; break;
        }
        // A state with no configured values leaves every visual as it was.
        if (values == null)
            return;
        // If this color has no gradient in this state, the gradient images keep their old colors.
        // Text, separator and icon still update.
        if (values.Colors != null && values.Colors.TryGetValue(_color, out GradientButtonStyle.ButtonGradient gradient))
        {
            _gradientStart.color = gradient.StartColor;
            _gradientEnd.color = gradient.EndColor;
        }
        SetFontColor(_leftText, values.FontColor);
        SetFontColor(_rightText, values.FontColor);
        _separator.color = values.SeparatorColor;
        // The disabled icon is used only in DISABLED and only when set; otherwise the normal icon
        // is shown. A null result hides the icon image.
        Sprite icon = state == ButtonState.DISABLED && _disabledIcon != null ? _disabledIcon : _iconSprite;
        _icon.sprite = icon;
        _icon.gameObject.SetActive(icon != null);
    }

    private static void SetFontColor(LocalizableText localizableText, Color color)
    {
        // The font color goes to a Text on the same object as the LocalizableText, and is skipped
        // if there is none.
        Text text = localizableText.GetComponent<Text>();
        if (text != null)
            text.color = color;
    }

    private void Start()
    {
        // Nothing else draws the button before a pointer event or setter call, so the first state
        // is applied here.
        UpdateState();
    }
}
