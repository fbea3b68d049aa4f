/// <summary>
/// One CRM promotion button: its label, gradient colour, action name, and the link used by the url
/// action.
/// </summary>
public class ButtonData
{
    public string Label;
    public GradientButton.GradientButtonColor GradientButtonColor;
    public string Action;
    public string Url;
}
