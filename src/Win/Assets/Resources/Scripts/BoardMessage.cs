using System.IO;

// Wire (IGM_MESSAGE_BOARD): str FullMessage, int32 TimeoutSeconds, bool ShowTimer (1 byte).
public class BoardMessage : NetStructure
{
	public string FullMessage = string.Empty;
	public int TimeoutSeconds;
	public bool ShowTimer;

	public override void Deserialize(BinaryReader reader)
	{
		FullMessage = reader.ReadUTFString();
		TimeoutSeconds = reader.ReadInt32();
		ShowTimer = reader.ReadBoolean();
	}
}
