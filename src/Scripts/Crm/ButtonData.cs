// A button of a CRM promotion: its label (IDS key), colour and what a click does.
public class ButtonData
{
    public string Label;
    public GradientButton.GradientButtonColor GradientButtonColor;
    public string Action;
    public string Url;
}
