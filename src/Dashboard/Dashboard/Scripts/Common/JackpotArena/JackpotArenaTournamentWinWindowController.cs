/// <summary>
/// Used by the round win window to disconnect from its table by table GID.
/// </summary>
internal class JackpotArenaTournamentWinWindowController<TModel> : Controller<TModel>
    where TModel : Model
{
    public void CloseTable(string tableGID)
    {
        Singleton<ConnectionManager>.Instance.DisconnectFromTable(tableGID);
    }
}
