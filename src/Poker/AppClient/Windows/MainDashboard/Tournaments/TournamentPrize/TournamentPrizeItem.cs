/*
 * Fills one payout row: a place label for a single place or a range, followed by one prize item
 * for each entry that passes Utilities.IsCorrectPrize.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentPrizeItem : ListPanel
{
    [SerializeField]
    private Text _number;

    public void SetData(TournamentPayoutLine prizeLine)
    {
        // Example: MinPlace 4 and MaxPlace 6 give "4. - 6.", while equal places give "4.".
        if (prizeLine.MinPlace != prizeLine.MaxPlace)
        {
            _number.text = prizeLine.MinPlace + ". - " + prizeLine.MaxPlace + ".";
        }
        else
        {
            _number.text = prizeLine.MinPlace + ".";
        }
        ClearItems();
        for (int i = 0; i < prizeLine.PrizeType.Length; i++)
        {
            if (Utilities.IsCorrectPrize(prizeLine.PrizeType[i]))
            {
                var type = prizeLine.PrizeType[i];
                // PrizeValue is read at the same index as PrizeType. Buy-in prizes are shown with
                // value 1 whatever their listed value is.
                RequestItem().GetComponent<PrizeItem>().SetPrize(type, type == TournamentPrizeType.ETP_BUYIN ? 1 : prizeLine.PrizeValue[i]);
            }
        }
    }
}
