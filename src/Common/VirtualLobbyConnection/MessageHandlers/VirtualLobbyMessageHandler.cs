/// <summary>
/// Common base for handlers bound to the virtual lobby connection.
/// </summary>
public class VirtualLobbyMessageHandler : MessageHandler
{
	public VirtualLobbyMessageHandler(VirtualLobbyConnection virtualLobbyConnection)
		: base(virtualLobbyConnection)
	{
	}
}
