/*
 * Inflates a zlib block holding several messages and passes each one back to the connection's
 * HandleMessage. The header holds the decompressed size, the input size and a second copy of the
 * input size. A mismatch or a negative size drops the whole message.
 */
using System;
using System.IO;

public class CompressedMessageHandler : MessageHandler
{
	public CompressedMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);

		int decompressedSize = reader.ReadInt32();
		int inputSize = reader.ReadInt32();

		int checkSize = reader.ReadInt32();
		if (checkSize != inputSize)
			return;

		if (decompressedSize < 0 || inputSize < 0)
			return;

		byte[] compressedData = reader.ReadBytes(inputSize);

		byte[] rawData;
		int byteCount;

		using (var memoryStream = new MemoryStream())
		{
			// Writing the compressed bytes through the zlib output stream inflates them into
			// memoryStream.
			var stream = new ComponentAce.Compression.Libs.zlib.ZOutputStream(memoryStream);
			stream.Write(compressedData, 0, compressedData.Length);
			memoryStream.Position = 0;
			// At most decompressedSize bytes are kept, e.g. a header of 500 with 520 inflated
			// bytes reads 500.
			rawData = new byte[(int)Math.Min((long)decompressedSize, memoryStream.Length)];
			byteCount = memoryStream.Read(rawData, 0, rawData.Length);
			memoryStream.Close();
		}

		if (byteCount < 8)
			return;

		int messageStart = 0;
		while (messageStart < rawData.Length)
		{
			// Each inner message starts with its total length, and that length covers the length
			// field too. For example, lengths 12 and 20 in a 32-byte block give bytes 0 to 11,
			// then 12 to 31. A zero, negative or overrunning length ends the loop and drops the
			// rest.
			int messageLength = rawData.ReadInt(messageStart);
			if (messageLength <= 0 || messageLength > rawData.Length - messageStart)
				break;

			byte[] messageData = new byte[messageLength];
			Buffer.BlockCopy(rawData, messageStart, messageData, 0, messageLength);
			messageStart += messageLength;

			_connection.HandleMessage(messageData);
		}
	}
}
