/// <summary>
/// Player content list model with one extra field, the panel's PlayersPanelType.
/// </summary>
public class PlayersPanelModel : PlayerContentListModel
{
    public PlayersPanelType PanelType;
}
