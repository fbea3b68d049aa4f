/*
 * Replays the full history of a hand still in progress into the table logic. Histories that are
 * closed, cancelled or already contain a win are not replayed. During the scan the opening hand
 * tag is made self-closing and cards elements are applied at once. The span of blind posts and
 * round elements is cut out, and flagged actions are put back in its place. Every element is then
 * replayed, except game actions at or after the cut by the seat GetSlotMoveId returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;

public class PokerFullHandHistoryMessageHandler : TableConnectionMessageHandler
{
    public PokerFullHandHistoryMessageHandler(TableConnection tableConnection) : base(tableConnection)
    {
    }

    protected override void HandleInternal(BinaryReader reader)
    {
        base.HandleInternal(reader);

        PokerHandHistory fullHandHistory = new PokerHandHistory();
        fullHandHistory.Deserialize(reader);
        TableConnection tableConnection = _connection as TableConnection;
        if (tableConnection != null)
        {
            // A history whose last element contains the closing hand tag is finished and is not
            // replayed.
            PokerHandHistoryElement elementLast = fullHandHistory.Elements.Last();
            if (elementLast != null && elementLast.Text.Contains("</hand>"))
                return;

            List<PokerHandHistoryElement> postedBlinds = new List<PokerHandHistoryElement>();

            int firstPostedElementIndex = -1;
            int lastPostedElementIndex = -1;
            int lastRoundElementIndex = -1;
            for (int i = 0; i < fullHandHistory.Elements.Count; i++)
            {
                PokerHandHistoryElement element = fullHandHistory.Elements[i];

                if (element.Text.StartsWith("<hand"))
                {
                    // The final character is swapped for "/>", so "<hand x>" becomes "<hand x/>".
                    element.Text = element.Text.Substring(0, element.Text.Length - 1) + "/>";
                    continue;
                }

                HandHistoryElement historyElement = HandHistoryElement.Parse(element.Text);
                if (historyElement is InfoElement)
                {
                    InfoElement infoElement = historyElement as InfoElement;
                    // A cancelled hand, or one that already has a win, stops everything. Cards
                    // elements applied before this point stay applied.
                    if (infoElement.InfoActionType == InfoActionType.CANCEL_HAND)
                        return;
                }

                if (historyElement is WinElement)
                    return;

                if (historyElement is GameActionElement)
                {
                    GameActionElement gameActionElement = historyElement as GameActionElement;
                    if (gameActionElement.GameActionType == GameActionType.POST_BB ||
                        gameActionElement.GameActionType == GameActionType.POST_SB)
                    {
                        // firstPosted marks the first blind or round element, and lastPosted is
                        // one past the last blind.
                        if (firstPostedElementIndex < 0)
                            firstPostedElementIndex = i;

                        lastPostedElementIndex = i + 1;
                    }

                    // Game actions with an "a" in Flags are set aside to be reinserted after the
                    // cut.
                    if (gameActionElement.Flags != null && gameActionElement.Flags.IndexOf("a") != -1)
                        postedBlinds.Add(element);
                }

                if (historyElement is RoundElement)
                {
                    if (firstPostedElementIndex < 0)
                        firstPostedElementIndex = i;

                    lastRoundElementIndex = i;
                }

                if (historyElement is CardsElement)
                {
                    // Cards elements are applied during the scan as well; any outside the removed
                    // span are applied again in the replay.
                    GameTableLogic.UpdateFromHandHistoryElement(element);
                }
            }

            // The cut ends at the later of one past the last blind and the last round index. For
            // blinds at 1 and 2 and a round at 3, elements 1 and 2 are removed and the round
            // stays.
            lastPostedElementIndex = Mathf.Max(lastPostedElementIndex, lastRoundElementIndex);
            if (lastPostedElementIndex > firstPostedElementIndex && firstPostedElementIndex >= 0)
            {
                fullHandHistory.Elements.RemoveRange(firstPostedElementIndex, lastPostedElementIndex - firstPostedElementIndex);
                fullHandHistory.Elements.InsertRange(firstPostedElementIndex, postedBlinds);
                // The seat filter starts right after the reinserted elements, so those are always
                // replayed.
                firstPostedElementIndex += postedBlinds.Count;
            }

            int moveId = GameTableLogic.GetSlotMoveId();
            for (int i = 0; i < fullHandHistory.Elements.Count; i++)
            {
                // If no blind or round was found, firstPosted stays -1 and the filter covers every
                // element.
                if (i >= firstPostedElementIndex && HandHistoryElement.Parse(fullHandHistory.Elements[i].Text) is GameActionElement)
                {
                    GameActionElement historyElement = (GameActionElement)HandHistoryElement.Parse(fullHandHistory.Elements[i].Text);
                    if (historyElement.Seat == moveId)
                        continue;
                }

                GameTableLogic.UpdateFromHandHistoryElement(fullHandHistory.Elements[i]);
            }
        }
    }
}
