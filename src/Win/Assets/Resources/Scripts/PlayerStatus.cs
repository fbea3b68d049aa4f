/*
 * Transfers a status update as a Mode integer, an unsigned Status value and a text string, in the
 * same order for writing and reading.
 */
using System.IO;

public class PlayerStatus : NetStructure
{
	/// <summary>
	/// The STATUS_ constants are consecutive numbers from 0 to 11; nothing here checks Mode or
	/// Status against them, so any value passes through unchanged.
	/// </summary>
	public const int STATUS_DESCRIPTION = 0;
	public const int STATUS_SKYPE = 1;
	public const int STATUS_NEW_RATING = 2;
	public const int STATUS_NEW_GAME_CHIPS = 3;
	public const int STATUS_NEW_REAL_MONEY = 4;
	public const int STATUS_NEW_RESULTS = 5;
	public const int STATUS_NEW_VIP = 6;
	public const int STATUS_NEW_VIP_GOLD = 7;
	public const int STATUS_NEW_PHOTO = 8;
	public const int STATUS_NEW_FRIENDS = 9;
	public const int STATUS_NEW_ENEMIES = 10;
	public const int STATUS_NEW_BAN = 11;

	public int Mode;
	public uint Status;
	public string Text = string.Empty;

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(this.Mode);
		writer.Write(this.Status);
		writer.WriteUTFString(this.Text);
	}

	public override void Deserialize(BinaryReader reader)
	{
		Mode = reader.ReadInt32();
		Status = reader.ReadUInt32();
		Text = reader.ReadUTFString();
	}
}
