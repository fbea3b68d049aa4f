/// <summary>
/// Chat state for one table: its GID and an observable list of messages, each a sender ID with
/// text.
/// </summary>
public class ChatItemData
{
    public int     PlayerID;
    public string  ChatMessage;
}

public class ChatModel : Model 
{
    public ObservableField<string>                  TableGID        = new ObservableField<string>();
    public ObservableList<ChatItemData>             ChatMessages    = new ObservableList<ChatItemData>();
}
