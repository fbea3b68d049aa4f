/// <summary>
/// Turns action panel button presses into messages on the table's connection. Betting buttons first
/// send a hand-action analytics event, then build a PokerQuery with the model's Step and answer
/// category, send it and trigger the table event. Seat buttons such as stand up, rest, back and
/// waiting send a button-clicked message with source GAME. Rebuy opens a window when tournament
/// data is found, and buy opens the chips shop.
/// </summary>
public class GameActionPanelController<TModel> : Controller<TModel> where TModel : GameActionPanelModel
{
    public void OnStandUpButtonClick()
    {
        OnTableActionButtonClick(TablePlayerActionType.STAND_UP, Model.TableGID);
        // Stand up records SIT_OUT with EFGameStop, the same as the rest button.
        EFGameStop.Instance.UpdateSourceData(TableManager.Instance.TableIDFromTableGID(Model.TableGID), TablePlayerActionType.SIT_OUT, true);
    }
        
    public void OnBackButtonClick()
    {
        OnTableActionButtonClick(TablePlayerActionType.IM_BACK, Model.TableGID);
    }

    public void OnRestButtonClick()
    {
        OnTableActionButtonClick(TablePlayerActionType.SIT_OUT, Model.TableGID);
        EFGameStop.Instance.UpdateSourceData(TableManager.Instance.TableIDFromTableGID(Model.TableGID), TablePlayerActionType.SIT_OUT, true);
    }

    public void OnWaitingButtonClick()
    {
        // The waiting button toggles: a waiting player sends IM_BACK, any other sends SIT_OUT.
        TablePlayerActionType tablePlayerActionType = Model.PlayerIsWaiting.Value ? TablePlayerActionType.IM_BACK : TablePlayerActionType.SIT_OUT;
        OnTableActionButtonClick(tablePlayerActionType, Model.TableGID);
    }

    public void OnRebuyButtonClick()
    {
        // The tournament is found through the table GID; without its data nothing happens.
        int            tournamentID   = TableManager.Instance.TournamentIDFromTableGID(Model.TableGID);
        TournamentData data           = TournamentsManager.Instance.GetTournamentData(tournamentID);
        
        if (data != null)
        {
            // The table's current action-button bits are passed to the rebuy window.
            BitArray32 actionsButtonInfo    = TableManager.Instance.GetTableActionsButtons(Model.TableGID);
            
            WindowsManager.Instance.ShowWindow(WindowViewFactory.Instance.CreateRebuyWindow(Model.TableGID, data, actionsButtonInfo), Model.TableGID);
        }
    }

    public void OnRaiseClick(long _betMoneyCount)
    {
        // A raise amount of zero or less does nothing: no analytics event and no query.
        if (_betMoneyCount > 0)
        {
            AnalyticsManager.Instance.Send(
                EFGame.Instance.CreateHandActionEvent(
                    TableManager.Instance.GetGameTableLogic(Model.TableGID),
                    PokerQueryType.RAISE,
                    _betMoneyCount,
                    false
                )
            );
            
            OnActionButtonClick(PokerQueryType.RAISE, Model.Step, (PokerAnswerCategory)Model.PokerAnswerCategory.Value, Model.TableGID, _betMoneyCount);
        }
    }

    public void OnFoldClick(long callCost)
    {
        // With a call cost the fold is sent at once with amount 0; with nothing to call, a
        // check/fold window opens instead, given the fold button's interactable flag.
        if (callCost > 0)
        { 
            AnalyticsManager.Instance.Send(
                EFGame.Instance.CreateHandActionEvent(
                    TableManager.Instance.GetGameTableLogic(Model.TableGID),
                    PokerQueryType.FOLD,
                    0,
                    false
                )
            );
            
            OnActionButtonClick(PokerQueryType.FOLD, Model.Step, (PokerAnswerCategory)Model.PokerAnswerCategory.Value, Model.TableGID, 0); 
        }
        else 
        { WindowsManager.Instance.ShowWindow(WindowViewFactory.Instance.CreateCheckFoldWindowView(Model.Step, (PokerAnswerCategory)Model.PokerAnswerCategory.Value,
                                             Model.TableGID, Model.ActiveFoldButtonInteractable), Model.TableGID); }
    }

    public void OnCheckClick(long callCost)
    {
        // The argument only picks CALL or CHECK; the amount sent comes from Model.CallCost, e.g.
        // callCost 200 sends CALL with Model.CallCost.
        if (callCost > 0)
        {
            AnalyticsManager.Instance.Send(
                EFGame.Instance.CreateHandActionEvent(
                    TableManager.Instance.GetGameTableLogic(Model.TableGID),
                    PokerQueryType.CALL,
                    Model.CallCost,
                    false
                )
            );
            
            OnActionButtonClick(PokerQueryType.CALL, Model.Step, (PokerAnswerCategory)Model.PokerAnswerCategory.Value, Model.TableGID, Model.CallCost); 
        }
        else
        {
            AnalyticsManager.Instance.Send(
                EFGame.Instance.CreateHandActionEvent(
                    TableManager.Instance.GetGameTableLogic(Model.TableGID),
                    PokerQueryType.CHECK,
                    0,
                    false
                )
            );
            
            OnActionButtonClick(PokerQueryType.CHECK, Model.Step, (PokerAnswerCategory)Model.PokerAnswerCategory.Value, Model.TableGID, Model.CallCost); 
        }
    }

    /// <summary>
    /// Every betting action goes through here, so the query and the table event are sent in the
    /// same order for all of them.
    /// </summary>
    public void OnActionButtonClick(PokerQueryType pokerQueryType, int step, PokerAnswerCategory pokerAnswerCategory, string tableGID, long moneyCount)
    {
        PokerQuery pokerQuery = new PokerQuery(); 
        pokerQuery.QueryType  = pokerQueryType; 
        pokerQuery.Step       = step; 
        pokerQuery.AnswerCategory = pokerAnswerCategory; 
        pokerQuery.MoneyCount = moneyCount;

        ConnectionManager.Instance.GetTableConnection(tableGID).SendPokerQueryMessage(pokerQuery);
        TableManager.Instance.TriggerTableEvent(tableGID, false);
    }

    public void OnTableActionButtonClick(TablePlayerActionType tablePlayerActionType, string tableGID)
    {
        // The action goes out with source GAME and a trailing value of 0.
        ConnectionManager.Instance.GetTableConnection(tableGID).SendButtonClickedMessage(TablePlayerActionSourceType.GAME,
                                                                    tablePlayerActionType, 0);
    }

    public void OnBuyButtonClick()
    {
        // The shop is opened with the source label action_panel.
        ViewsManager.Instance.ShowGamechipsShop("action_panel");
    }
}
