/*
 * Base for binary message handlers. Handle wraps the bytes in a reader and calls the subclass's
 * HandleInternal.
 */
using System.IO;

public abstract class MessageHandler
{
    protected Connection _connection;

	public MessageHandler(Connection connection)
	{
		_connection = connection;
	}

    public void Handle(byte[] bytes)
	{
	    using(MemoryStream ms = new MemoryStream(bytes))
	    {
	        using(BinaryReader reader = new BinaryReader(ms))
	        {
	            HandleInternal(reader);
	        }
	    }
	}

    protected virtual void HandleInternal(BinaryReader reader)
	{
		// Subclasses call this first, which skips two 32-bit header values so they start reading
		// at the payload.
		reader.ReadInt32();
		reader.ReadInt32();
	}
}
