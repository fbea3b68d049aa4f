/*
 * Reads a player's mini info first, then VIP, room number and the table GID string; this class
 * defines reading only.
 */
using System.IO;

internal class PlayerInstance : NetStructure
{
	public PlayerInfoMini PlayerInfoMini = new PlayerInfoMini();
	public int VIP;
	public int RoomNumber;
	public string TableGID;

	public override void Deserialize(BinaryReader reader)
	{
		this.PlayerInfoMini.Deserialize(reader);
		this.VIP = reader.ReadInt32();
		this.RoomNumber = reader.ReadInt32();
		this.TableGID = reader.ReadUTFString();
	}
}
