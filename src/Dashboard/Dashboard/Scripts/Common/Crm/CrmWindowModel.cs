/*
 * Data for a CRM promotion window; the view builds its layout, texts, timer and buttons from it.
 */
using System.Collections.Generic;

public class CrmWindowModel : Model {
    public List<ButtonData> Buttons = new List<ButtonData>();
    /// <summary>
    /// Used as an index into the view's layout groups, falling back to the first group when too
    /// large.
    /// </summary>
    public PromotionLayout Layout;
    public string BackgroundUrl;
    public string ShortDescription;
    public string LongDescription;
    public string Header;
    public long EndTimestamp;
    public long StartTimestamp;
    public bool TimerVisible;
    /// <summary>
    /// Read only by the controller, which sends it with each button click.
    /// </summary>
    public int PromotionId;
}
