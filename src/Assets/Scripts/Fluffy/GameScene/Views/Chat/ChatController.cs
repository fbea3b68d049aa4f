/// <summary>
/// Forwards a chat message and its channel number to the connection of the table named by tableGID.
/// </summary>
public class ChatController<TModel> : Controller<TModel> where TModel : ChatModel
{
    internal void SendMessage(int channel, string message, string tableGID)
    {
        ConnectionManager.Instance.GetTableConnection(tableGID).SendChatMessage(channel, message);
    }
}
