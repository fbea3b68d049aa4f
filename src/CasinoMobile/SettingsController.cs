/// <summary>
/// Stores the chosen page on the model, then fires the model's page-select callback with animation.
/// </summary>
public class SettingsController : Controller<SettingsModel>
{
   public void SelectPage(int index)
   {
      Model.SelectedPage = index;
      if (Model.OnPageSelect != null)
      {
         Model.OnPageSelect(index, true);
      }
   }
}
