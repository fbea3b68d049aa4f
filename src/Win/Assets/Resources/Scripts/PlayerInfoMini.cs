/*
 * Carries a player's ID, nick and league, and writes or reads them in that order: one 32-bit
 * integer followed by two UTF strings.
 */
using System.IO;

public class PlayerInfoMini : NetStructure
{
	public int ID;
	public string Nick = string.Empty;
	public string League = string.Empty;

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(this.ID);
		writer.WriteUTFString(this.Nick);
		writer.WriteUTFString(this.League);
	}

	public override void Deserialize(BinaryReader reader)
	{
		this.ID = reader.ReadInt32();
		this.Nick = reader.ReadUTFString();
		this.League = reader.ReadUTFString();
	}
}
