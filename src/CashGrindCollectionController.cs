/*
 * Forwards claim requests from the collection view to GrindManager, either for one card level by
 * number or for the whole milestone.
 */
using UnityEngine;

public class CashGrindCollectionController : Controller<CashGrindCollectionModel>
{
    public void ClaimCashGrindLevel(int cardNumber)
    {
        Singleton<GrindManager>.Instance.ClaimCashGrindLevel(cardNumber);
    }

    public void ClaimMilestone()
    {
        Singleton<GrindManager>.Instance.ClaimCashGrindMilestone();
    }
}
