/*
 * Defines binary records for rooms, tables, seat reservations, buy-ins, chat messages,
 * reconnections and blind levels. Each one is read from a BinaryReader in a fixed field order
 * through its override of NetStructure's Deserialize. TableConfig, TableConfigServer,
 * TableConfigServerDetails and TicketBuyin also write themselves out through Serialize in that
 * same order. Records nest: SeatReservation reads a whole TableConfig first, TableConfig reads its
 * Server and ServerDetails last, and SeatReservationAttract reads its own fields after the base
 * read. Variable lists are an int32 count followed by that many items.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class RoomConfig : NetStructure
{
	/// <summary>
	/// Room mode values run from 0 to 8 and then jump to ERTM_FAST_LOBBY at 12, so 9 to 11 have no
	/// name here.
	/// </summary>
	public const int ERTM_CLOSE = 0;
	public const int ERTM_TOURNAMENT = 1;
	public const int ERTM_VIP = 2;
	public const int ERTM_REAL_MONEY = 3;
	public const int ERTM_GAME_CHIPS = 4;
	public const int ERTM_MAIN_LOBBY = 5;
	public const int ERTM_TOURNAMENT_LOBBY = 6;
	public const int ERTM_TOURNAMENT_SITANDGO_POOL = 7;
	public const int ERTM_VIRTUAL_LOBBY = 8;
	public const int ERTM_FAST_LOBBY = 12;
	
	/// <summary>
	/// Table settings come in runs of six per list: the base, then _G, _P, _V, _VG and _ATD at
	/// offsets 1 to 5. The base of list N is therefore 6*N; for example, RCFG_TABLES_BOOT_LIST is
	/// 6*6 = 36. The single settings after the last run start at 54, so inserting a list in the
	/// middle would shift every later value.
	/// </summary>
	public const int RCFG_TABLES_CREATE_LIST = 0;
	public const int RCFG_TABLES_CREATE_LIST_G = 1;
	public const int RCFG_TABLES_CREATE_LIST_P = 2;
	public const int RCFG_TABLES_CREATE_LIST_V = 3;
	public const int RCFG_TABLES_CREATE_LIST_VG = 4;
	public const int RCFG_TABLES_CREATE_LIST_ATD = 5;
	public const int RCFG_TABLES_JOIN_LIST = 6;
	public const int RCFG_TABLES_JOIN_LIST_G = 7;
	public const int RCFG_TABLES_JOIN_LIST_P = 8;
	public const int RCFG_TABLES_JOIN_LIST_V = 9;
	public const int RCFG_TABLES_JOIN_LIST_VG = 10;
	public const int RCFG_TABLES_JOIN_LIST_ATD = 11;
	public const int RCFG_TABLES_WATCH_LIST = 12;
	public const int RCFG_TABLES_WATCH_LIST_G = 13;
	public const int RCFG_TABLES_WATCH_LIST_P = 14;
	public const int RCFG_TABLES_WATCH_LIST_V = 15;
	public const int RCFG_TABLES_WATCH_LIST_VG = 16;
	public const int RCFG_TABLES_WATCH_LIST_ATD = 17;
	public const int RCFG_TABLES_ADMIN_LIST = 18;
	public const int RCFG_TABLES_ADMIN_LIST_G = 19;
	public const int RCFG_TABLES_ADMIN_LIST_P = 20;
	public const int RCFG_TABLES_ADMIN_LIST_V = 21;
	public const int RCFG_TABLES_ADMIN_LIST_VG = 22;
	public const int RCFG_TABLES_ADMIN_LIST_ATD = 23;
	public const int RCFG_TABLES_TRANSFER_LIST = 24;
	public const int RCFG_TABLES_TRANSFER_LIST_G = 25;
	public const int RCFG_TABLES_TRANSFER_LIST_P = 26;
	public const int RCFG_TABLES_TRANSFER_LIST_V = 27;
	public const int RCFG_TABLES_TRANSFER_LIST_VG = 28;
	public const int RCFG_TABLES_TRANSFER_LIST_ATD = 29;
	public const int RCFG_TABLES_INVITE_LIST = 30;
	public const int RCFG_TABLES_INVITE_LIST_G = 31;
	public const int RCFG_TABLES_INVITE_LIST_P = 32;
	public const int RCFG_TABLES_INVITE_LIST_V = 33;
	public const int RCFG_TABLES_INVITE_LIST_VG = 34;
	public const int RCFG_TABLES_INVITE_LIST_ATD = 35;
	public const int RCFG_TABLES_BOOT_LIST = 36;
	public const int RCFG_TABLES_BOOT_LIST_G = 37;
	public const int RCFG_TABLES_BOOT_LIST_P = 38;
	public const int RCFG_TABLES_BOOT_LIST_V = 39;
	public const int RCFG_TABLES_BOOT_LIST_VG = 40;
	public const int RCFG_TABLES_BOOT_LIST_ATD = 41;
	public const int RCFG_TABLES_SITDOWN_LIST = 42;
	public const int RCFG_TABLES_SITDOWN_LIST_G = 43;
	public const int RCFG_TABLES_SITDOWN_LIST_P = 44;
	public const int RCFG_TABLES_SITDOWN_LIST_V = 45;
	public const int RCFG_TABLES_SITDOWN_LIST_VG = 46;
	public const int RCFG_TABLES_SITDOWN_LIST_ATD = 47;
	public const int RCFG_TABLES_STANDUP_LIST = 48;
	public const int RCFG_TABLES_STANDUP_LIST_G = 49;
	public const int RCFG_TABLES_STANDUP_LIST_P = 50;
	public const int RCFG_TABLES_STANDUP_LIST_V = 51;
	public const int RCFG_TABLES_STANDUP_LIST_VG = 52;
	public const int RCFG_TABLES_STANDUP_LIST_ATD = 53;
	public const int RCFG_TABLES_LIMIT_GUEST = 54;
	public const int RCFG_TABLES_LIMIT_PLAYER = 55;
	public const int RCFG_TABLES_LIMIT_VIP = 56;
	public const int RCFG_TABLES_LIMIT_ATD = 57;
	public const int RCFG_TABLES_AUTOCLOSE_DISABLE = 58;
	public const int RCFG_TABLES_PREOPENED = 59;
	public const int RCFG_TABLES_LIMIT_TIMEOUT = 60;
	public const int RCFG_TABLES_AUTOTRANSFER_DISABLE = 61;
	public const int RCFG_TABLES_ATD_ADMIN = 62;
	public const int RCFG_TABLES_ATD_ACCESS = 63;
	public const int RCFG_TABLES_QUICK_START_DISABLE = 64;
	public const int RCFG_TABLES_REAL_MONEY_DISABLE = 65;
	public const int RCFG_TABLES_GAME_CHIPS_DISABLE = 66;
	public const int RCFG_TABLES_FREE_GAME_DISABLE = 67;
	/// <summary>
	/// The chat group restarts at 0 and uses the same runs of six, so its values overlap the tables
	/// group; a number only has meaning together with the group it is taken from. The table-chat
	/// runs begin at 30, after the five room-chat runs (5*6 = 30), and the single chat settings
	/// start at 60.
	/// </summary>
	public const int RCFG_CHAT_EDIT_VISIBLE_LIST = 0;
	public const int RCFG_CHAT_EDIT_VISIBLE_LIST_G = 1;
	public const int RCFG_CHAT_EDIT_VISIBLE_LIST_P = 2;
	public const int RCFG_CHAT_EDIT_VISIBLE_LIST_V = 3;
	public const int RCFG_CHAT_EDIT_VISIBLE_LIST_VG = 4;
	public const int RCFG_CHAT_EDIT_VISIBLE_LIST_ATD = 5;
	public const int RCFG_CHAT_VISIBLE_LIST = 6;
	public const int RCFG_CHAT_VISIBLE_LIST_G = 7;
	public const int RCFG_CHAT_VISIBLE_LIST_P = 8;
	public const int RCFG_CHAT_VISIBLE_LIST_V = 9;
	public const int RCFG_CHAT_VISIBLE_LIST_VG = 10;
	public const int RCFG_CHAT_VISIBLE_LIST_ATD = 11;
	public const int RCFG_CHAT_ABUSE_LIST = 12;
	public const int RCFG_CHAT_ABUSE_LIST_G = 13;
	public const int RCFG_CHAT_ABUSE_LIST_P = 14;
	public const int RCFG_CHAT_ABUSE_LIST_V = 15;
	public const int RCFG_CHAT_ABUSE_LIST_VG = 16;
	public const int RCFG_CHAT_ABUSE_LIST_ATD = 17;
	public const int RCFG_CHAT_EMOT_LIST = 18;
	public const int RCFG_CHAT_EMOT_LIST_G = 19;
	public const int RCFG_CHAT_EMOT_LIST_P = 20;
	public const int RCFG_CHAT_EMOT_LIST_V = 21;
	public const int RCFG_CHAT_EMOT_LIST_VG = 22;
	public const int RCFG_CHAT_EMOT_LIST_ATD = 23;
	public const int RCFG_CHAT_CTRL_V_LIST = 24;
	public const int RCFG_CHAT_CTRL_V_LIST_G = 25;
	public const int RCFG_CHAT_CTRL_V_LIST_P = 26;
	public const int RCFG_CHAT_CTRL_V_LIST_V = 27;
	public const int RCFG_CHAT_CTRL_V_LIST_VG = 28;
	public const int RCFG_CHAT_CTRL_V_LIST_ATD = 29;
	public const int RCFG_CHAT_TABLE_EDIT_VISIBLE_LIST = 30;
	public const int RCFG_CHAT_TABLE_EDIT_VISIBLE_LIST_G = 31;
	public const int RCFG_CHAT_TABLE_EDIT_VISIBLE_LIST_P = 32;
	public const int RCFG_CHAT_TABLE_EDIT_VISIBLE_LIST_V = 33;
	public const int RCFG_CHAT_TABLE_EDIT_VISIBLE_LIST_VG = 34;
	public const int RCFG_CHAT_TABLE_EDIT_VISIBLE_LIST_ATD = 35;
	public const int RCFG_CHAT_TABLE_VISIBLE_LIST = 36;
	public const int RCFG_CHAT_TABLE_VISIBLE_LIST_G = 37;
	public const int RCFG_CHAT_TABLE_VISIBLE_LIST_P = 38;
	public const int RCFG_CHAT_TABLE_VISIBLE_LIST_V = 39;
	public const int RCFG_CHAT_TABLE_VISIBLE_LIST_VG = 40;
	public const int RCFG_CHAT_TABLE_VISIBLE_LIST_ATD = 41;
	public const int RCFG_CHAT_TABLE_ABUSE_LIST = 42;
	public const int RCFG_CHAT_TABLE_ABUSE_LIST_G = 43;
	public const int RCFG_CHAT_TABLE_ABUSE_LIST_P = 44;
	public const int RCFG_CHAT_TABLE_ABUSE_LIST_V = 45;
	public const int RCFG_CHAT_TABLE_ABUSE_LIST_VG = 46;
	public const int RCFG_CHAT_TABLE_ABUSE_LIST_ATD = 47;
	public const int RCFG_CHAT_TABLE_EMOT_LIST = 48;
	public const int RCFG_CHAT_TABLE_EMOT_LIST_G = 49;
	public const int RCFG_CHAT_TABLE_EMOT_LIST_P = 50;
	public const int RCFG_CHAT_TABLE_EMOT_LIST_V = 51;
	public const int RCFG_CHAT_TABLE_EMOT_LIST_VG = 52;
	public const int RCFG_CHAT_TABLE_EMOT_LIST_ATD = 53;
	public const int RCFG_CHAT_TABLE_CTRL_V_LIST = 54;
	public const int RCFG_CHAT_TABLE_CTRL_V_LIST_G = 55;
	public const int RCFG_CHAT_TABLE_CTRL_V_LIST_P = 56;
	public const int RCFG_CHAT_TABLE_CTRL_V_LIST_V = 57;
	public const int RCFG_CHAT_TABLE_CTRL_V_LIST_VG = 58;
	public const int RCFG_CHAT_TABLE_CTRL_V_LIST_ATD = 59;
	public const int RCFG_CHAT_LIMIT_GUEST_DISABLE = 60;
	public const int RCFG_CHAT_HOURS_LIMIT_PLAYER = 61;
	public const int RCFG_CHAT_HOURS_LIMIT_VIP = 62;
	public const int RCFG_CHAT_GAMES_LIMIT_PLAYER = 63;
	public const int RCFG_CHAT_GAMES_LIMIT_VIP = 64;
	public const int RCFG_CHAT_AUTO_ADMIN_DISABLE = 65;
	public const int RCFG_CHAT_ADMIN_NICK_DISABLE = 66;
	public const int RCFG_CHAT_WELCOME_DISABLE = 67;
	public const int RCFG_CHAT_COMMENT_DISABLE = 68;
	public const int RCFG_CHAT_TABLE_WELCOME_DISABLE = 69;
	public const int RCFG_CHAT_TABLE_COMMENT_DISABLE = 70;
	public const int RCFG_CHAT_RAPORT_ADD_REMOVE = 71;
	public const int RCFG_CHAT_RAPORT_RECONNECTIONS = 72;
	public const int RCFG_CHAT_RAPORT_TABLE_ADD_REMOVE = 73;
	
	public const int MIN_LEAGUE_ROOM_NUMBER = 1000000;
	
	/// <summary>
	/// Deserialize reads these in a different order from their declaration: the name comes before
	/// the number, and the config group comes before the admin group. Only the read order matters
	/// for the stream.
	/// </summary>
	public int ConfigGameNumber;
	public int ConfigGameInstance;
	public string ConfigGameName = string.Empty;
	public int ConfigRoomNumber;
	public string ConfigRoomName = string.Empty;
	public int ConfigRoomGroup;
	public int ConfigAdminGroup;
	public int ConfigRatingGroup;
	public int ConfigConfigGroup;
	
	

	/// <summary>
	/// In the stream RuntimeTime comes before RuntimeAddr, and the port list follows as an int32
	/// count plus that many uint16 values.
	/// </summary>
	public uint RuntimeAddr;
	public ulong RuntimeTime;
	public BitArray32 RuntimeFlags = new BitArray32();
	public List<ushort> RuntimePorts = new List<ushort>();
	
	/// <summary>
	/// DetailsInactiveTime is read before DetailsTablesLimitTimeout, although it is declared after
	/// it.
	/// </summary>
	public string DetailsComment = string.Empty;
	public string DetailsCountry = string.Empty;
	public int DetailsChatHoursLimitPlayer;
	public int DetailsChatHoursLimitVip;
	public int DetailsChatGamesLimitPlayer;
	public int DetailsChatGamesLimitVip;
	public int DetailsAccessLimitGuest;
	public int DetailsAccessLimitPlayer;
	public int DetailsAccessLimitVip;
	public int DetailsAccessLimitAtd;
	public int DetailsTablesLimitGuest;
	public int DetailsTablesLimitPlayer;
	public int DetailsTablesLimitVip;
	public int DetailsTablesLimitAtd;
	public int DetailsTablesPreopened;
	public int DetailsTablesLimitTimeout;
	public int DetailsInactiveTime;
	/// <summary>
	/// Deserialize calls each instance's own Deserialize instead of assigning a new object. These
	/// flag sets must therefore be non-null before the first read, and they remain the same objects
	/// afterwards.
	/// </summary>
	public BitArray128 DetailsChat = new BitArray128();
	public BitArray128 DetailsAccess = new BitArray128();
	public BitArray128 DetailsTables = new BitArray128();
	public BitArray128 DetailsGames = new BitArray128();
	public BitArray128 DetailsSettings = new BitArray128();
	public BitArray128 DetailsParams = new BitArray128();
	public string DetailsGameSettings = string.Empty;
	public string DetailsTableSettings = string.Empty;
	public int DetailsRatingMin;
	public int DetailsRatingMax;
	public long DetailsGameChipsMin;
	
	public RoomConfig()
	{

	}

	/// <summary>
	/// Reads the room record in one fixed sequence: config identity, runtime data, two detail
	/// strings, six flag sets, fifteen int32 limits, two settings strings, the rating bounds and
	/// the int64 chip minimum. The reads carry no field tags, so a missing or extra field on either
	/// side shifts every later value.
	/// </summary>
	public override void Deserialize(BinaryReader reader)
	{
		ConfigGameName = reader.ReadUTFString();
		ConfigGameNumber = reader.ReadInt32();
		ConfigGameInstance = reader.ReadInt32();
		ConfigRoomName = reader.ReadUTFString();
		ConfigRoomNumber = reader.ReadInt32();
		ConfigRoomGroup = reader.ReadInt32();
		ConfigConfigGroup = reader.ReadInt32();
		ConfigAdminGroup = reader.ReadInt32();
		ConfigRatingGroup = reader.ReadInt32();
		RuntimeTime = reader.ReadUInt64();
		RuntimeAddr = reader.ReadUInt32();
		// A fresh list is created on each call, so a second Deserialize on the same object
		// replaces the ports instead of adding to the old ones.
		RuntimePorts = new List<ushort>();
		// A count of zero or a negative count skips the loop and leaves the list empty. A count of
		// 3 reads three uint16 values, which is 6 bytes.
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			RuntimePorts.Add(reader.ReadUInt16());
		}
		// RuntimeFlags is filled in place, like the Details flag sets below.
		RuntimeFlags.Deserialize(reader);
		DetailsComment = reader.ReadUTFString();
		DetailsCountry = reader.ReadUTFString();
		DetailsChat.Deserialize(reader);
		DetailsAccess.Deserialize(reader);
		DetailsTables.Deserialize(reader);
		DetailsGames.Deserialize(reader);
		DetailsSettings.Deserialize(reader);
		DetailsParams.Deserialize(reader);
		DetailsChatHoursLimitPlayer = reader.ReadInt32();
		DetailsChatHoursLimitVip = reader.ReadInt32();
		DetailsChatGamesLimitPlayer = reader.ReadInt32();
		DetailsChatGamesLimitVip = reader.ReadInt32();
		DetailsAccessLimitGuest = reader.ReadInt32();
		DetailsAccessLimitPlayer = reader.ReadInt32();
		DetailsAccessLimitVip = reader.ReadInt32();
		DetailsAccessLimitAtd = reader.ReadInt32();
		DetailsTablesLimitGuest = reader.ReadInt32();
		DetailsTablesLimitPlayer = reader.ReadInt32();
		DetailsTablesLimitVip = reader.ReadInt32();
		DetailsTablesLimitAtd = reader.ReadInt32();
		DetailsTablesPreopened = reader.ReadInt32();
		DetailsInactiveTime = reader.ReadInt32();
		DetailsTablesLimitTimeout = reader.ReadInt32();
		DetailsGameSettings = reader.ReadUTFString();
		DetailsTableSettings = reader.ReadUTFString();
		DetailsRatingMin = reader.ReadInt32();
		DetailsRatingMax = reader.ReadInt32();
		DetailsGameChipsMin = reader.ReadInt64();
	}
}

/// <summary>
/// Room listing in which the address and ports arrive as strings, unlike the numeric address and
/// port list in RoomInfoShort and RoomConfig. Its fields, including Flags, stay unset until
/// Deserialize runs.
/// </summary>
internal class RoomInfoLong : NetStructure
{
	public int RoomNumber;
	public int GameNumber;
	public string RoomName;
	public string Addr;
	public string Ports;
	public BitArray32 Flags;

	public RoomInfoLong()
	{
	}

	/// <summary>
	/// Reads the two numbers, then the three strings, then the flag set. Flags is replaced by the
	/// object that ReadBitArray32 returns.
	/// </summary>
	public override void Deserialize(BinaryReader reader)
	{
		RoomNumber = reader.ReadInt32();
		GameNumber = reader.ReadInt32();
		RoomName = reader.ReadUTFString();
		Addr = reader.ReadUTFString();
		Ports = reader.ReadUTFString();
		Flags = reader.ReadBitArray32();
	}
}

public class RoomInfoShort : NetStructure
{
	public int RoomNumber;
	public uint Addr;
	public ushort[] Ports;
	public string Country;
	public BitArray32 Flags;

	public RoomInfoShort()
	{
	}

	public override void Deserialize(BinaryReader reader)
	{
		// The base read runs first, so anything NetStructure's Deserialize consumes comes before
		// RoomNumber in the layout.
		base.Deserialize(reader);
		RoomNumber = reader.ReadInt32();
		Addr = reader.ReadUInt32();
		int portsCount = reader.ReadInt32();
		// The array is sized to the count just read. A count of 0 gives an empty array, and a
		// negative count makes the array creation throw.
		Ports = new ushort[portsCount];
		for (int j = 0; j < portsCount; j++)
		{
			Ports[j] = reader.ReadUInt16();
		}
		Country = reader.ReadUTFString();
		Flags = reader.ReadBitArray32();
	}
}

/// <summary>
/// Embeds a full TableConfig, so its layout begins with the whole TableConfig layout, followed by
/// the room id, the address and the ports.
/// </summary>
public class SeatReservation : NetStructure
{
	public TableConfig TableConfig;
	public int RoomID;
	public uint Address;
	public List<ushort> Ports = new List<ushort>();
	/// <summary>
	/// ReservationTime and KeepTableLimit are not read by Deserialize, so a new instance keeps 0
	/// and true after a read.
	/// </summary>
	public uint ReservationTime;
	public bool KeepTableLimit = true;

	public SeatReservation()
	{
	}

	public override void Deserialize(BinaryReader reader)
	{
		// A new TableConfig is created on each read, so its Server and ServerDetails start from
		// their constructor defaults before they are filled.
		this.TableConfig = new TableConfig();
		this.TableConfig.Deserialize(reader);
		this.RoomID = reader.ReadInt32();
		this.Address = reader.ReadUInt32();
		// Uses the same int32 count and uint16 items as the room port lists; a count of 0 or less
		// reads no ports.
		int portsCount = reader.ReadInt32();
		for (int j = 0; j < portsCount; j++)
		{
			this.Ports.Add(reader.ReadUInt16());
		}
	}
}

/// <summary>
/// Its layout is the full SeatReservation layout followed by one int64 and two int32 values,
/// because the base read runs first.
/// </summary>
public class SeatReservationAttract : SeatReservation
{
	public long ReservationExpirationTime;
	public AttractionSourceType AttractionType;
	public int AttractionSource;

	public SeatReservationAttract()
	{
	}

	public override void Deserialize(BinaryReader reader)
	{
		base.Deserialize(reader);
		ReservationExpirationTime = reader.ReadInt64();
		// The int32 is cast to the enum without any check, so a number with no matching
		// AttractionSourceType member is still stored unchanged.
		AttractionType = (AttractionSourceType) reader.ReadInt32();
		AttractionSource = reader.ReadInt32();
	}
}

/// <summary>
/// Serialize and Deserialize walk the same fields in the same order and finish with the nested
/// server and server-details records, so a change to one must be made to the other.
/// </summary>
public class TableConfig : NetStructure
{
	public const int EBETTING_NL = 0;
	public const int EBETTING_PL = 1;
	public const int EBETTING_FL = 2;
	
	public const int TCFG_NONE = 0;
	public const int TCFG_CREATE = 1;
	public const int TCFG_AUTOCREATE = 2;
	public const int TCFG_JOIN = 3;
	public const int TCFG_JOIN_INVITE = 4;
	public const int TCFG_JOIN_WANT_PLAY = 5;
	public const int TCFG_WATCH = 6;
	public const int TCFG_WATCH_INVITE = 7;
	public const int TCFG_RECONNECT = 8;
	public const int TCFG_WAIT = 9;
	
	/// <summary>
	/// The server flag indices skip 7, because FAST_POKER_TABLE is 8. The access and game-type
	/// indices below share one numbering from 0 to 5, and IsOmaha reads bit 4 of TableParams, which
	/// equals TCFG_GAMETYPE_OMAHA.
	/// </summary>
	public const int TCFG_SERVER_GAME_IN_PROGRESS = 0;
	public const int TCFG_SERVER_PRIVATE = 1;
	public const int TCFG_SERVER_QUICK_START = 2;
	public const int TCFG_SERVER_RESERVED = 3;
	public const int TCFG_SERVER_AUTOSTART = 4;
	public const int TCFG_SERVER_VIP_TABLE = 5;
	public const int TCFG_SERVER_PREOPENED_TABLE = 6;
	public const int TCFG_SERVER_FAST_POKER_TABLE = 8;
	public const int TCFG_ACCESS_WATCHING = 0;
	public const int TCFG_ACCESS_GUEST = 1;
	public const int TCFG_ACCESS_CHAT_WATCHING_GUEST = 2;
	public const int TCFG_ACCESS_DISCONNECT_PROTECTION = 3;
	public const int TCFG_GAMETYPE_OMAHA = 4;
	public const int TCFG_GAMETYPE_5CARD_DRAW = 5;
	/// <summary>
	/// Matches the seat count of 10 that TableConfigServerDetails uses as a literal for its arrays,
	/// its constructor loop and its Serialize count.
	/// </summary>
	public const int MAX_PLAYERS_POKER = 10;

	public const int TCFG_TIME_PER_MOVE_LIMIT = 0;
	public const int TCFG_TIME_PER_GAME_LIMIT = 1;
	
	public string TableName = string.Empty;
	public string TableComment = string.Empty;
	public BitArray32 TableParams = new BitArray32();
	public int PlayerStructurePlayers;
	public BitArray32 MoneyStructureParams = new BitArray32();
	public int MoneyStructureBetting;
	public long MoneyStructureSb;
	public long MoneyStructureLb;
	public long MoneyStructureAnte;
	public long MoneyStructureMinBuyin;
	public long MoneyStructureMaxBuyin;
	public string MoneyStructureCurrency = string.Empty;
	public BitArray32 TimeParams = new BitArray32();
	public int TimeTimePerMoveSec;
	public TableConfigServer Server = new TableConfigServer();
	public TableConfigServerDetails ServerDetails = new TableConfigServerDetails();
	
	public TableConfig()
	{
	}
	
	public bool IsOmaha()
	{
		// Uses the literal index 4 rather than TCFG_GAMETYPE_OMAHA, so renumbering that constant
		// would not change this check.
		return this.TableParams[4];
	}
	
	/// <summary>
	/// Must mirror Deserialize exactly. Each int is written by BinaryWriter as a 4-byte int32 and
	/// each money amount as an 8-byte int64, which is what ReadInt32 and ReadInt64 expect.
	/// </summary>
	public override void Serialize(BinaryWriter writer)
	{
		writer.WriteUTFString(this.TableName);
		writer.WriteUTFString(this.TableComment);
		writer.Write(this.TableParams);
		writer.Write(this.PlayerStructurePlayers);
		writer.Write(this.MoneyStructureParams);
		writer.Write(this.MoneyStructureBetting);
		writer.Write(this.MoneyStructureSb);
		writer.Write(this.MoneyStructureLb);
		writer.Write(this.MoneyStructureAnte);
		writer.Write(this.MoneyStructureMinBuyin);
		writer.Write(this.MoneyStructureMaxBuyin);
		writer.WriteUTFString(this.MoneyStructureCurrency);
		writer.Write(this.TimeParams);
		writer.Write(this.TimeTimePerMoveSec);
		// The nested records are written last by their own Serialize, in the same order that
		// Deserialize reads them.
		this.Server.Serialize(writer);
		this.ServerDetails.Serialize(writer);
	}
	
	public override void Deserialize(BinaryReader reader)
	{
		TableName = reader.ReadUTFString();
		TableComment = reader.ReadUTFString();
		// The bit sets are replaced by new objects from ReadBitArray32, while Server and
		// ServerDetails below are reused and filled in place.
		TableParams = reader.ReadBitArray32();
		PlayerStructurePlayers = reader.ReadInt32();
		MoneyStructureParams = reader.ReadBitArray32();
		MoneyStructureBetting = reader.ReadInt32();
		MoneyStructureSb = reader.ReadInt64();
		MoneyStructureLb = reader.ReadInt64();
		MoneyStructureAnte = reader.ReadInt64();
		MoneyStructureMinBuyin = reader.ReadInt64();
		MoneyStructureMaxBuyin = reader.ReadInt64();
		MoneyStructureCurrency = reader.ReadUTFString();
		TimeParams = reader.ReadBitArray32();
		TimeTimePerMoveSec = reader.ReadInt32();
		Server.Deserialize(reader);
		ServerDetails.Deserialize(reader);
	}
}

public class TableConfigServer : NetStructure
{
	public int Mode;
	public int TableNumber;
	public int TableID;
	public string GID = string.Empty;
	public BitArray32 Params = new BitArray32();
	public ulong Created;
	public List<int> PlayersID = new List<int>();
	public List<int> WatchersID = new List<int>();
	public List<int> WaitingID = new List<int>();
	/// <summary>
	/// Not written by Serialize or read by Deserialize.
	/// </summary>
	public int CountCache;
	public long MoneyAvPot;
	public int MoneyFlop;
	public int MoneyHandPerHour;
	public long MoneyMoneyOnTable;

	public TableConfigServer()
	{
	}

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(Mode);
		writer.Write(TableNumber);
		writer.Write(TableID);
		writer.WriteUTFString(GID);
		writer.Write(Params);
		writer.Write(Created);
		// Each id list is written as an int32 count followed by the ids. For example, PlayersID
		// holding 7 and 9 writes 2, 7 and 9, twelve bytes in all.
		writer.Write(PlayersID.Count);
		foreach (int i in PlayersID)
		{
			writer.Write(i);
		}

		writer.Write(WatchersID.Count);
		foreach (int i in WatchersID)
		{
			writer.Write(i);
		}
		writer.Write(WaitingID.Count);
		foreach (int i in WaitingID)
		{
			writer.Write(i);
		}
		writer.Write(MoneyAvPot);
		writer.Write(MoneyFlop);
		writer.Write(MoneyHandPerHour);
		writer.Write(MoneyMoneyOnTable);
	}

	public override void Deserialize(BinaryReader reader)
	{
		Mode = reader.ReadInt32();
		TableNumber = reader.ReadInt32();
		TableID = reader.ReadInt32();
		GID = reader.ReadUTFString();
		Params = reader.ReadBitArray32();
		Created = reader.ReadUInt64();
		int count = reader.ReadInt32();
		// Clearing before filling lets the same object be read again without keeping ids from the
		// previous read.
		PlayersID.Clear();
		for (int i = 0; i < count; i++)
		{
			PlayersID.Add(reader.ReadInt32());
		}

		count = reader.ReadInt32();
		WatchersID.Clear();
		for (int i = 0; i < count; i++)
		{
			WatchersID.Add(reader.ReadInt32());
		}

		count = reader.ReadInt32();
		WaitingID.Clear();
		for (int i = 0; i < count; i++)
		{
			WaitingID.Add(reader.ReadInt32());
		}

		MoneyAvPot = reader.ReadInt64();
		MoneyFlop = reader.ReadInt32();
		MoneyHandPerHour = reader.ReadInt32();
		MoneyMoneyOnTable = reader.ReadInt64();
	}
}

/// <summary>
/// Holds the seat details for ten seats in three parallel arrays indexed by seat, plus a waiting
/// list of any length.
/// </summary>
public class TableConfigServerDetails : NetStructure
{
	public int AdminID = 0;
	public PlayerInfoMini[] Players = new PlayerInfoMini[10];
	public int[] PlayersRID = new int[10];
	public ulong[] LastPingDelay = new ulong[10];
	public List<PlayerInfoMini> WaitingList = new List<PlayerInfoMini>();

	public TableConfigServerDetails()
	{
		// Every seat gets a PlayerInfoMini up front, because Deserialize fills Players[i] in place
		// and Serialize calls Serialize on each entry; a null entry would throw
		// NullReferenceException there.
		for (int i = 0; i < 10; i++)
		{
			this.Players[i] = new PlayerInfoMini();
		}
	}

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(this.AdminID);
		// The seat count is always written as 10. Each seat's player, RID and ping delay are
		// written together in that order, seat by seat rather than array by array.
		writer.Write(10);
		for (int i = 0; i < 10; i++)
		{
			this.Players[i].Serialize(writer);
			writer.Write(this.PlayersRID[i]);
			writer.Write(this.LastPingDelay[i]);
		}
		writer.Write(this.WaitingList.Count);
		foreach (PlayerInfoMini player in this.WaitingList)
		{
			player.Serialize(writer);
		}
	}

	public override void Deserialize(BinaryReader reader)
	{
		AdminID = reader.ReadInt32();
		// The incoming count drives the loop over arrays of length 10. A count above 10 throws
		// IndexOutOfRangeException at index 10, and a count below 10 leaves the later seats with
		// the values they held before.
		int playersCount = reader.ReadInt32();
		for (int i = 0; i < playersCount; i++)
		{
			Players[i].Deserialize(reader);
			PlayersRID[i] = reader.ReadInt32();
			LastPingDelay[i] = reader.ReadUInt64();
		}
		playersCount = reader.ReadInt32();
		// The waiting list is cleared and rebuilt from new PlayerInfoMini objects, unlike the
		// seats, which reuse their existing objects.
		WaitingList.Clear();
		for (int i = 0; i < playersCount; i++)
		{
			PlayerInfoMini mini = new PlayerInfoMini();
			mini.Deserialize(reader);
			WaitingList.Add(mini);
		}
	}
}

/// <summary>
/// Five int64 amounts, 40 bytes in all, written and read in the same order.
/// </summary>
public class TicketBuyin : NetStructure
{
	public long MinRequired;
	public long MaxAllowed;
	public long MoneyAvailable;
	public long MoneyOnTable;
	public long MoneyRequested;

	public TicketBuyin()
	{
	}

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(MinRequired);
		writer.Write(MaxAllowed);
		writer.Write(MoneyAvailable);
		writer.Write(MoneyOnTable);
		writer.Write(MoneyRequested);
	}

	public override void Deserialize(BinaryReader reader)
	{
		MinRequired = reader.ReadInt64();
		MaxAllowed = reader.ReadInt64();
		MoneyAvailable = reader.ReadInt64();
		MoneyOnTable = reader.ReadInt64();
		MoneyRequested = reader.ReadInt64();
	}
}

public class TicketChat : NetStructure
{
	public int SourceRID;
	public int SourceID;
	public string SourceNick;
	public string SourceLeague;
	public int SourceType;
	public int SourceLID;
	public int SourceAdmin;
	public int SourceAdminGroup;
	public int SourceTimezone;
	public string Text;
	public int Time;
	public long Timestamp;
	public int TargetID;
	public int TargetLeagueNumber;
	public string TargetNick;

	public TicketChat()
	{
	}

	/// <summary>
	/// Strings and integers are interleaved, so changing one field's width or position shifts every
	/// field read after it. Time is read as an int32 and Timestamp as a separate int64.
	/// </summary>
	public override void Deserialize(BinaryReader reader)
	{
		SourceRID = reader.ReadInt32();
		SourceID = reader.ReadInt32();
		SourceNick = reader.ReadUTFString();
		SourceLeague = reader.ReadUTFString();
		SourceType = reader.ReadInt32();
		SourceLID = reader.ReadInt32();
		SourceAdmin = reader.ReadInt32();
		SourceAdminGroup = reader.ReadInt32();
		SourceTimezone = reader.ReadInt32();
		Text = reader.ReadUTFString();
		Time = reader.ReadInt32();
		Timestamp = reader.ReadInt64();
		TargetID = reader.ReadInt32();
		TargetLeagueNumber = reader.ReadInt32();
		TargetNick = reader.ReadUTFString();
	}
}

/// <summary>
/// Starts with a full PlayerInfo, then a GID string, the address and the port list, and ends with
/// an 8-byte value followed by a 4-byte value.
/// </summary>
public class TicketReconnection : NetStructure
{
	public PlayerInfo PlayerInfo;
	public string GID;
	public uint Address;
	public List<ushort> Ports = new List<ushort>();
	public ulong Reconnection;
	public uint TableDisconnection;
	/// <summary>
	/// Not read by Deserialize, so it stays at its initial value of true.
	/// </summary>
	public bool KeepTableLimit = true;

	public TicketReconnection()
	{
	}

	public override void Deserialize(BinaryReader reader)
	{
		// A new PlayerInfo is created for every read, so nothing from an earlier read remains in
		// it.
		this.PlayerInfo = new PlayerInfo();
		this.PlayerInfo.Deserialize(reader);
		this.GID = reader.ReadUTFString();
		this.Address = reader.ReadUInt32();
		int portsCount = reader.ReadInt32();
		for (int j = 0; j < portsCount; j++)
		{
			this.Ports.Add(reader.ReadUInt16());
		}
		this.Reconnection = reader.ReadUInt64();
		this.TableDisconnection = reader.ReadUInt32();
	}
}

public class TournamentBlindsLevel : NetStructure
{
	public BlindsLevelType Type;
	public int Number;
	public string Name;
	public long SmallBlind;
	public long LargeBlind;
	public long Ante;
	public int DurationMinutes;
	public ulong StartTime;

	public TournamentBlindsLevel()
	{
	}

	public override void Deserialize(BinaryReader reader)
	{
		// As with AttractionType, the int32 is cast straight to BlindsLevelType without a range
		// check.
		this.Type = (BlindsLevelType) reader.ReadInt32();
		this.Number = reader.ReadInt32();
		this.Name = reader.ReadUTFString();
		this.SmallBlind = reader.ReadInt64();
		this.LargeBlind = reader.ReadInt64();
		this.Ante = reader.ReadInt64();
		this.DurationMinutes = reader.ReadInt32();
		// StartTime is read as an unsigned 8-byte value after the int32 duration, which closes the
		// record.
		this.StartTime = reader.ReadUInt64();
	}
}
