/*
 * Announces a bad-beat jackpot payout in a dashboard info dialog. If our player ID is among the
 * winners, the dialog shows our amount with the winner text. Otherwise it shows the sum over all
 * winners with the observer text.
 */
using System.IO;
using System.Linq;

public class PokerBadBeatJackpotPayoutMessageHandler : MessageHandler
{
    public PokerBadBeatJackpotPayoutMessageHandler(Connection connection) : base(connection)
    {
    }

    protected override void HandleInternal(BinaryReader reader)
    {
        base.HandleInternal(reader);

        PokerBadBeatJackpotWinners jackpotWinners = new PokerBadBeatJackpotWinners();
        jackpotWinners.Deserialize(reader);

        // Our entry is found by comparing each winner's ID with our player ID.
        PokerJackpotWinners.PokerJackpotWinner winner = jackpotWinners.Winners
            .Find(x => x.Info.ID == Singleton<PlayerManager>.Instance.OurPlayerID.Value);

        bool amIWinner = winner != null;

        // If we are not a winner, the winners' amounts are summed, so 300 and 700 are shown as
        // 1000.
        long amount = amIWinner ? winner.Amount : jackpotWinners.Winners.Sum(x => x.Amount);

        string msg = LocalizationManager.GetText(amIWinner ? "IDS_BAD_BEAT_JACKPOT" : "IDS_BAD_BEAT_OBS", amount);
		
        IWindow messageDialogWindow = Singleton<WindowViewFactory>.Instance.CreateMessageDialogWindow(msg,
            DialogType.DLG_INFO, false, "CONTEXT_DASHBOARD");
        Singleton<WindowsManager>.Instance.ShowWindow(messageDialogWindow);
    }
}
