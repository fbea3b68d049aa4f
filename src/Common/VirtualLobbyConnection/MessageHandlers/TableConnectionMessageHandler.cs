/// <summary>
/// Base class for table handlers; GameTableLogic is taken from the connection cast as
/// TableConnection.
/// </summary>
public class TableConnectionMessageHandler : MessageHandler
{
	protected GameTableLogic GameTableLogic => (_connection as TableConnection).GameTableLogic;

	public TableConnectionMessageHandler(TableConnection tableConnection)
		: base(tableConnection)
	{
	}
}
