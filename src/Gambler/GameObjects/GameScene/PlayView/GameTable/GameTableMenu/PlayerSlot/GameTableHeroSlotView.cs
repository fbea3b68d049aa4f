/*
 * Player slot view for the hero's own seat. It always shows the scale panel and leaves the info
 * panel alone. It runs deal and fold animations when DealCards changes and shows either the dealer
 * card or its own cards, depending on slot state. When sitting down, it pushes the hand strength
 * meter client setting to the table connection. It fades out the timer sound when the timer stops,
 * and in a draw round it passes the selected cards to the controller.
 */
using UnityEngine;

public class GameTableHeroSlotView : GameTablePlayerSlotView
{
    protected override void Awake()
    {
        base.Awake();
        _scalePanel.gameObject.SetActive(true);
    }

    protected override void Bind()
    {
        base.Bind();
        Model.DealCards.AddListener(DealCards, false);
        // Binding runs the deal animation once with no dealer transform, using the cards already
        // in ShowCards, before any DealCards change arrives.
        GetActiveCardSetRenderer().DealCardsAnimation(Model.ShowCards.Value, null, Model.AnimationDelayCount, Model.PlayersInGame, false, string.Empty);
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.DealCards.RemoveAllListeners(this);
    }

    protected override void UpdateInfoPanel()
    {
        //not show hero info panel (mon,nick...)
    }

    protected override void UpdateCards()
    {
        // The dealer renderer is hidden first and only DEALER_CARD turns it back on. That state
        // shows only the dealer card, CLEAN and SITTING_DOWN show no cards, and every other state
        // shows the hero's own cards.
        _dealerCardsRenderer.gameObject.SetActive(false);

        switch (CurrentState)
        {
            case SlotState.CLEAN:
            case SlotState.SITTING_DOWN:
                GetActiveCardSetRenderer().gameObject.SetActive(false);
                break;
            case SlotState.DEALER_CARD:
                _dealerCardsRenderer.gameObject.SetActive(true);
                GetActiveCardSetRenderer().gameObject.SetActive(false);
                break;
            default:
                GetActiveCardSetRenderer().gameObject.SetActive(true);
                break;
        }
    }

    protected override void UpdateContextMenu()
    {
        base.UpdateContextMenu();
        // Only on SITTING_DOWN is the client's hand strength meter setting sent to the table
        // connection. When it is off, the slot's meter model is set to DISABLED. With no
        // connection for this table, nothing changes.
        if (_currentState == SlotState.SITTING_DOWN)
        {
            TableConnection tableConnection = Singleton<ConnectionManager>.Instance.GetTableConnection(Model.TableGID.Value);
            if (tableConnection != null)
            {
                bool hsm = Singleton<ClientSettingsService>.Instance.HSMActive.Value;
                tableConnection.SetHandStrengthMeter(hsm);
                if (!hsm && Model.HandStrengthMeterModel != null)
                {
                    Model.HandStrengthMeterModel.State.Value = HandStrengthMeterStateType.DISABLED;
                }
            }
        }
    }

    protected override void StopTimer()
    {
        base.StopTimer();
        Singleton<SoundManager>.Instance.FadeOutToStopSound(SoundName.slot_timer, Model.TableGID.Value, false);//fade out hero's sound
    }

    internal void ToggleCardSelection(RectTransform rectTransform)
    {
        // Acts only in the DRAW_CARDS state. Every card in the five-card draw renderer that is
        // marked selected is passed on, and unselected cards are skipped.
        if(Model.SlotState.Value == SlotState.DRAW_CARDS)
        {
            foreach (Card card in _cards5CardsDrawRenderer.CardSet)
            {
                if (card.Selected)
                {
                    Controller.ToggleCardSelection(card);
                }
            }
        }
    }

    private void DealCards(bool value)
    {
        //adjust to mobile game
        GameTableView gameTable = Singleton<TableManager>.Instance.GetGameTableView(Model.TableGID.Value);
        // The dealer position is converted from an absolute seat to a position relative to this
        // table before the table view is asked for the dealer button.
        RectTransform dealerTransform = gameTable.GetDealerButtonPosition(gameTable.AbsoluteToRelativePosition(Model.DealerPosition));
        // Dealing needs the dealer button's transform and does nothing this time if it is missing.
        // Folding runs even when the transform is null.
        if (dealerTransform != null || value == false)//wait for position (mobile)
        {
            if (value)//dealing
            {
                //only for hero dealing from dealer always to xPosition 0/center, but relative zero is corner, so I order cards from center (xPosition 3) 
                GetActiveCardSetRenderer().DealCardsAnimation(Model.ShowCards.Value, dealerTransform, Model.AnimationDelayCount, Model.PlayersInGame, true, string.Empty);
            }
            else//folding - includes MUCK
            {
                GetActiveCardSetRenderer().FoldCardsAnimation(dealerTransform, false);
            }
        }
    }
}
