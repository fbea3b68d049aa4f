/*
 * Forwards a promotion button click to CrmManager, with the model's promotion id and "window".
 */
using UnityEngine;
public class CrmController : Controller<CrmModel>
{
    public void OnButtonClick(ButtonData buttonData)
    {
        CrmManager.Instance.CrmButtonClick(buttonData, Model.PromotionId, "window");
    }
}
