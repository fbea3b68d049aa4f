/*
 * Answers the server's accept message by sending the code-off message and then the access message,
 * in that order, on the same connection.
 */
using System.IO;

public class AcceptMessageHandler : MessageHandler
{
    public AcceptMessageHandler(Connection connection) : base(connection)
    {
    }

    protected override void HandleInternal(BinaryReader reader)
    {
        base.HandleInternal(reader);

        _connection.SendCodeOffMessage();
        _connection.SendAccessMessage();
    }
}
