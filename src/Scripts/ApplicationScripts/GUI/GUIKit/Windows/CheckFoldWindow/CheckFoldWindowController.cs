/// <summary>
/// Turns a check or fold choice into a PokerQuery for one table. It first sends a hand-action
/// analytics event, then builds the query from the step, answer category and amount, sends it on
/// that table's connection and finally triggers the table event with false.
/// </summary>
public class CheckFoldWindowController<TModel> : Controller<TModel> where TModel : Model
{
    public void OnActionButtonClick(PokerQueryType pokerQueryType, int step, PokerAnswerCategory pokerAnswerCategory, string tableGID, long moneyCount)
    {
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGame>.Instance.CreateHandActionEvent(Singleton<TableManager>.Instance.GetGameTableLogic(tableGID), pokerQueryType));
        PokerQuery pokerQuery = new PokerQuery();
        pokerQuery.QueryType = pokerQueryType;
        pokerQuery.Step = step;
        pokerQuery.AnswerCategory = pokerAnswerCategory;
        pokerQuery.MoneyCount = moneyCount;
        Singleton<ConnectionManager>.Instance.GetTableConnection(tableGID).SendPokerQueryMessage(pokerQuery);
        Singleton<TableManager>.Instance.TriggerTableEvent(tableGID, false);
    }
}
