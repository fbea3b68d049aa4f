/// <summary>
/// Collects incoming bytes in a single buffer and ignores null or empty chunks. IsMessageReady is
/// true only when at least eight bytes are buffered and the leading int, peeked without consuming
/// it, is no larger than the buffered length.
/// </summary>
public class MessageQueue
{
    public ByteArrayBuffer Buffer = new ByteArrayBuffer();

	public MessageQueue()
	{
	}

    public void Enqueue(byte[] messageBytes)
    {
        if (messageBytes == null || messageBytes.Length == 0)
            return;

        this.Buffer.Write(messageBytes);
    }

    public bool IsMessageReady()
    {
	    if(Buffer.Length < 2 * sizeof(int)) return false;
	    int size =Buffer.PeekInt();
	    if(size > Buffer.Length) return false;
	    return true;
    }
}
