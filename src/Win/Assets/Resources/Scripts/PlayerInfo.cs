/*
 * Holds a player's identity, room and table placement and address values, and converts them to and
 * from a binary stream. Serialize and Deserialize use one fixed field order, so a field added to
 * one must go in at the same position in the other, or every later field will be misread.
 * DeserializeFromPlayerMessage reads a different, shorter layout that fills only some of the
 * fields.
 */
using System;
using System.IO;

public class PlayerInfo : NetStructure
{
	public const int OFFSET_GUEST = 1;
	public const int OFFSET_PLAYER = 2;
	public const int OFFSET_VIP = 3;
	public const int OFFSET_GOLD = 4;
	public const int OFFSET_ATD = 5;

	public const int ACCESS_GUEST = -1;
	public const int ACCESS_PLAYER = 0;
	public const int ACCESS_VIP = 1;
	public const int ACCESS_GOLD = 2;
	public const int ACCESS_CHIEF = 3;
	public const int ACCESS_LORD = 4;
	public const int ACCESS_ACE = 5;

	public int RID;
	public int OldRID;
	public int ID;
	public string SID;
	public int SocialAppID;
	public string Nick = string.Empty;
	public string League = string.Empty;
	public int VIP;
	public int Admin;
	public ulong Created;
	public int GameNumber;
	public int GameInstance;
	public int RoomGroup;
	public int RoomNumber;
	public int RoomID;
	public int TableNumber;
	public int TableID;
	public int LID;
	public string Flag = string.Empty;
	public BitArray32 InitialRoomFlags;
	public int GameType;
	public int Timezone;
	public uint InfoAddrDetectedByClient;
	public uint InfoAddrDetectedByServer;
	public uint InfoCompID;

	public PlayerInfo()
	{
	}

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(RID);
		writer.Write(OldRID);
		writer.Write(ID);
		writer.WriteUTFString(SID);
		writer.Write(SocialAppID);
		writer.WriteUTFString(Nick);
		writer.WriteUTFString(League);
		writer.Write(VIP);
		writer.Write(Admin);
		// Created is written as an unsigned 64-bit value (8 bytes), matching the ReadUInt64 in
		// Deserialize.
		writer.Write(Created);
		writer.Write(GameNumber);
		writer.Write(GameInstance);
		writer.Write(RoomGroup);
		writer.Write(RoomNumber);
		writer.Write(RoomID);
		writer.Write(TableNumber);
		writer.Write(TableID);
		writer.Write(LID);
		writer.WriteUTFString(Flag);
		writer.Write(InitialRoomFlags);
		writer.Write(GameType);
		writer.Write(Timezone);
		writer.Write(InfoAddrDetectedByClient);
		writer.Write(InfoAddrDetectedByServer);
		// InfoCompID is replaced with a new random value on every Serialize call before it is
		// written, so whatever it held before the call is never sent. The int overload of Range
		// excludes its upper bound, giving 1 to int.MaxValue - 1, which casts to uint unchanged.
		InfoCompID = (uint)UnityEngine.Random.Range(1, int.MaxValue);
		writer.Write(InfoCompID);
	}


	public override void Deserialize(BinaryReader reader)
	{
		this.RID = reader.ReadInt32();
		this.OldRID = reader.ReadInt32();
		this.ID = reader.ReadInt32();
		this.SID = reader.ReadUTFString();
		this.SocialAppID = reader.ReadInt32();
		this.Nick = reader.ReadUTFString();
		this.League = reader.ReadUTFString();
		this.VIP = reader.ReadInt32();
		this.Admin = reader.ReadInt32();
		this.Created = reader.ReadUInt64();
		this.GameNumber = reader.ReadInt32();
		this.GameInstance = reader.ReadInt32();
		this.RoomGroup = reader.ReadInt32();
		this.RoomNumber = reader.ReadInt32();
		this.RoomID = reader.ReadInt32();
		this.TableNumber = reader.ReadInt32();
		this.TableID = reader.ReadInt32();
		this.LID = reader.ReadInt32();
		this.Flag = reader.ReadUTFString();
		this.InitialRoomFlags = reader.ReadBitArray32();
		this.GameType = reader.ReadInt32();
		this.Timezone = reader.ReadInt32();
		this.InfoAddrDetectedByClient = reader.ReadUInt32();
		this.InfoAddrDetectedByServer = reader.ReadUInt32();
		// Deserialize keeps the InfoCompID exactly as received; only Serialize draws a new one.
		this.InfoCompID = reader.ReadUInt32();
	}

	/// <summary>
	/// Reads the player-message layout: RID, ID, SocialAppID, Nick, League, VIP, Admin,
	/// TableNumber, TableID, LID, Flag, InitialRoomFlags and GameType. It does not touch OldRID,
	/// SID, Created, GameNumber through RoomID, Timezone or the three Info values. They keep their
	/// defaults on a new object, or earlier values on a reused one.
	/// </summary>
	public void DeserializeFromPlayerMessage(BinaryReader reader)
	{
		this.RID = reader.ReadInt32();
		this.ID = reader.ReadInt32();
		this.SocialAppID = reader.ReadInt32();
		this.Nick = reader.ReadUTFString();
		this.League = reader.ReadUTFString();
		this.VIP = reader.ReadInt32();
		this.Admin = reader.ReadInt32();
		this.TableNumber = reader.ReadInt32();
		this.TableID = reader.ReadInt32();
		this.LID = reader.ReadInt32();
		this.Flag = reader.ReadUTFString();
		this.InitialRoomFlags = reader.ReadBitArray32();
		this.GameType = reader.ReadInt32();
	}
}
