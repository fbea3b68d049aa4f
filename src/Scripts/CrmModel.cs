/*
 * Carries a promotion's display data for CrmView: layout, background URL, texts, header, start and
 * end timestamps, timer flag, id and buttons.
 */
using System.Collections.Generic;
public class CrmModel : Model
{
    public PromotionLayout Layout;
    public string BackgroundUrl = null;
    public string ShortDescription = null;
    public string LongDescription = null;
    public string Header = null;
    public long EndTimestamp = 0;
    public long StartTimestamp = 0;
    public bool TimerVisible = false;

    public int PromotionId;
    public List<ButtonData> Buttons = new List<ButtonData>();
   
}
