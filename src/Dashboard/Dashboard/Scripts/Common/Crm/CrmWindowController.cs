/// <summary>
/// Passes each window button click to the CRM manager with the model's promotion id and the source
/// "window".
/// </summary>
public class CrmWindowController<TModel> : Controller<TModel>
    where TModel : CrmWindowModel
{
    public void OnButtonClick(ButtonData buttonData)
    {
        Singleton<CrmManager>.Instance.CrmButtonClick(buttonData, Model.PromotionId, "window");
    }
}
