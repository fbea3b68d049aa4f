/*
 * Binary message structures for tournaments. Each fills its public fields from a BinaryReader in a
 * fixed wire order that must match the sender field for field. They cover a full tournament
 * description, a smaller status refresh, per-player rows, a sectioned poker configuration update
 * and per-player results. Nested arrays are read as an Int32 count followed by that many elements,
 * each deserialized by its own type. A helper also maps prize-type strings to enum values.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Deserialize reads fields in an order that differs from declaration order; for example,
/// RoomConfig comes after Description on the wire. Reorder reads only in step with the sender.
/// </summary>
public class TournamentConfig : NetStructure
{
	public int TournamentID;
	public int TemplateID;
	public int RoomConfig;
	public TournamentType Type;							// FreeZone / BFL / Achievement Hunter
	public TournamentModeType Mode;						// sng or multitable
	public TournamentStatusType Status;					// registered / playing / etc
	public string Name;
	public string Description;
	public int[] Affiliates;							// affiliate ids
	public bool GameChipsGame;
	public bool RealMoneyGame;
	public string Currency;
	public ulong EntryFee;
	public ulong MaintenanceFee;
	public ulong RebuyFee;
	public ulong RebuyMaintenanceFee;
	public ulong PotTotal;
	public int TargetTournamentID;						// for BackLeaguesQualifiers
    /// <summary>
    /// OpenTime, RoundStart and CloseTime are read as unsigned 64-bit, while the signup and
    /// start/end times are signed. Both use 8 bytes, so swapping them changes only how values with
    /// the top bit set are read.
    /// </summary>
    public ulong OpenTime;								// this is when the tournament is created on server
    public long GameSignupStart;							// the signup time for the tournament/league
	public long GameSignupEnd;							// the signup time for the tournament/league
    public long TournamentStart;							// when leauge can start (if enough players)
	public long TournamentEnd;								// if league doesn't start until this time the it will be cancelled
    public ulong RoundStart;								// starts in-game after scheduled start time when TOURNAMENT_STATUS_READY_TO_START( registration closed, event is scheduled)
    public ulong CloseTime;								// closes after all players are done with all of the rounds
	public int GamesPerRound;
	public int RoundCompleted;
	public int RoundCount;
	public int PlayersSigned;							// All registered players
	public int PlayersPlaying;							// Players still in the game playing
	public int PlayersMin;
	public int PlayersMax;
	public BitArray32 Flags;							// use TournamentFlags enum
	public RoomInfoShort[] Rooms;

	public TournamentConfig()
	    : base()
	{
	}

    public override void Deserialize(BinaryReader reader)
    {
        this.TournamentID = reader.ReadInt32();
		this.TemplateID = reader.ReadInt32();
		this.Type = (TournamentType)reader.ReadInt32();
		this.Mode = (TournamentModeType)reader.ReadInt32();
		this.Status = (TournamentStatusType)reader.ReadInt32();
		this.Name = reader.ReadUTFString();
		this.Description = reader.ReadUTFString();
		this.RoomConfig =  reader.ReadInt32();
		
		// Both booleans come from the first two bits of one BitArray8 read; the other bits are not
		// kept.
		BitArray8 bits = reader.ReadBitArray8();
		this.GameChipsGame = bits[0];
		this.RealMoneyGame = bits[1];
        this.Currency = reader.ReadUTFString();
        this.EntryFee = reader.ReadUInt64();
        this.MaintenanceFee = reader.ReadUInt64();
        this.RebuyFee = reader.ReadUInt64();
        this.RebuyMaintenanceFee = reader.ReadUInt64();
		this.PotTotal = reader.ReadUInt64();
		this.TargetTournamentID = reader.ReadInt32();
        this.OpenTime = reader.ReadUInt64();
        this.GameSignupStart = reader.ReadInt64();
		this.GameSignupEnd = reader.ReadInt64();
        this.TournamentStart = reader.ReadInt64();
		this.TournamentEnd = reader.ReadInt64();
        this.RoundStart = reader.ReadUInt64();
        this.CloseTime = reader.ReadUInt64();
		this.GamesPerRound = reader.ReadInt32();
		this.RoundCompleted =reader.ReadInt32();
		this.RoundCount = reader.ReadInt32();
		this.PlayersSigned = reader.ReadInt32();
		this.PlayersPlaying = reader.ReadInt32();
		this.PlayersMin = reader.ReadInt32();
		this.PlayersMax = reader.ReadInt32();
		this.Flags = reader.ReadBitArray32();

        // Rooms and then Affiliates, each as an Int32 count followed by the items. A count of 0
        // gives an empty array, not null, and a negative count throws when the array is allocated.
        int length = reader.ReadInt32();
        Rooms = new RoomInfoShort[length];

        for (int i = 0; i < length; i++)
        {
            RoomInfoShort room = new RoomInfoShort();
            room.Deserialize(reader);
            Rooms[i] = room;
        }

        length = reader.ReadInt32();
        Affiliates = new int[length];
        for(int i = 0; i < length; i++)
        {
            Affiliates[i] = reader.ReadInt32();
        }
    }
}

/// <summary>
/// A status refresh with no tournament id, so the receiver must already know which tournament it
/// applies to. Unlike TournamentConfig, RoundStart and CloseTime are read as signed here.
/// </summary>
public class TournamentConfigServer : NetStructure
{
    public TournamentStatusType Status;
    public ulong PotTotal;
    public long TournamentStart;
    public long TournamentEnd;
    public long RoundStart;
    public long CloseTime;
    public int RoundCompleted;
    public int RoundCount;
    public int PlayersSigned;
    public int PlayersPlaying;
    public BitArray32 Flags;							// use TournamentFlags enum

    public TournamentConfigServer()
        : base()
    {
    }

    public override void Deserialize(BinaryReader reader)
    {
        Status = (TournamentStatusType)reader.ReadInt32();
        PotTotal = reader.ReadUInt64();
        TournamentStart = reader.ReadInt64();
        TournamentEnd = reader.ReadInt64();
        RoundStart = reader.ReadInt64();
        CloseTime = reader.ReadInt64();
        RoundCompleted = reader.ReadInt32();
        RoundCount = reader.ReadInt32();
        PlayersSigned = reader.ReadInt32();
        PlayersPlaying = reader.ReadInt32();
        Flags = reader.ReadBitArray32();
    }
}

/// <summary>
/// Two consecutive Int32 values.
/// </summary>
public class TournamentHand4Hand : NetStructure
{
    public int PlayersStart;
    public int PlayersEnd;

    public TournamentHand4Hand() : base() {}

    public override void Deserialize(BinaryReader reader)
    {
        PlayersStart = reader.ReadInt32();
        PlayersEnd = reader.ReadInt32();
    }
}

/// <summary>
/// Two Int32 place bounds, then parallel PrizeType and PrizeValue arrays that always have the same
/// length.
/// </summary>
public class TournamentPayoutLine : NetStructure
{
    public int MinPlace;
    public int MaxPlace;
    public TournamentPrizeType[] PrizeType;
    public long[] PrizeValue;

    public TournamentPayoutLine() : base() { }

    public override void Deserialize(BinaryReader reader)
    {
        this.MinPlace = reader.ReadInt32();
        this.MaxPlace = reader.ReadInt32();

        int length = reader.ReadInt32();
        this.PrizeType = new TournamentPrizeType[length];
        this.PrizeValue = new long[length];

        // Pairs are interleaved on the wire. For example, a count of 2 reads Int32, Int64, Int32,
        // Int64.
        for (int i = 0; i < length; i++)
        {
            this.PrizeType[i] = (TournamentPrizeType)reader.ReadInt32();
            this.PrizeValue[i] = reader.ReadInt64();
        }
    }

    /// <summary>
    /// Exact, case-sensitive match. Both "gift_point" and "gift_points" map to ETP_VIP_GOLD, and
    /// any other string, including null, yields ETP_NONE.
    /// </summary>
    public static TournamentPrizeType ParseTournamentPrizeType(string prizeType)
    {
		switch (prizeType)
		{
			case "vip":
                return TournamentPrizeType.ETP_VIP;
			case "gc":
				return TournamentPrizeType.ETP_GAME_CHIPS;
			case "real_money":
				return TournamentPrizeType.ETP_REAL_MONEY;
			case "buyin":
				return TournamentPrizeType.ETP_BUYIN;
			case "special":
				return TournamentPrizeType.ETP_SPECIAL;
			case "gift_point":
				return TournamentPrizeType.ETP_VIP_GOLD;
			case "gift_points":
				return TournamentPrizeType.ETP_VIP_GOLD;
			case "medal_blue":
				return TournamentPrizeType.ETP_MEDAL_BLUE;
			case "medal_green":
				return TournamentPrizeType.ETP_MEDAL_GREEN;
			case "medal_red":
				return TournamentPrizeType.ETP_MEDAL_RED;
			case "medal_gold":
				return TournamentPrizeType.ETP_MEDAL_GOLD;
			case "medal_silver":
				return TournamentPrizeType.ETP_MEDAL_SILVER;
			case "medal_purple":
				return TournamentPrizeType.ETP_MEDAL_PURPLE;
			case "prize_shere":
				return TournamentPrizeType.ETP_PRIZE_POOL_SHARE;
            case "bronze_ticket":
                return TournamentPrizeType.ETP_POKER_TICKET_BRONZE_ARENA;
            case "silver_ticket":
                return TournamentPrizeType.ETP_POKER_TICKET_SILVER_ARENA;
            case "golden_ticket":
                return TournamentPrizeType.ETP_POKER_TICKET_GOLDEN_ARENA;
        }
        return TournamentPrizeType.ETP_NONE;
    }
}

/// <summary>
/// Deserialize reads the profile part (player info, flag, VIP, emoticon) and then the same four
/// status fields that DeserializeServer reads. Calling DeserializeServer alone refreshes status and
/// leaves the profile fields as they were.
/// </summary>
public class TournamentPlayer : NetStructure
{
    public TournamentPlayerStatus Status;
    public int TableNumber;
    public ulong Stack;
    public int PlaceFinished;           // 0 == not out yet, else finising place
    public PlayerInfoMini PlayerInfoMini;
    public string Flag;
    public int VIP;
    public uint StatusEmoticon;

    public TournamentPlayer() : base() {}

    public void DeserializeServer(BinaryReader reader)
    {
        Status = (TournamentPlayerStatus)reader.ReadInt32();
        TableNumber = reader.ReadInt32();
        Stack = reader.ReadUInt64();
        PlaceFinished = reader.ReadInt32();
    }
    
    public override void Deserialize(BinaryReader reader)
    {
        PlayerInfoMini = new PlayerInfoMini();
        PlayerInfoMini.Deserialize(reader);
        Flag = reader.ReadUTFString();
        VIP = reader.ReadInt32();
        StatusEmoticon = reader.ReadUInt32();

        DeserializeServer(reader);
    }
}

/// <summary>
/// After the tournament id come five sections in fixed order: prizes, blinds, hand-for-hand, clock
/// and misc. Each is preceded by an Int32 marker, and its data follows only when the marker is
/// exactly 1. UpdateData records which sections were read.
/// </summary>
public class TournamentPokerConfig : NetStructure
{
    /// <summary>
    /// Bit indices into UpdateData; Deserialize never sets bit 0.
    /// </summary>
    public const int UPDATE_TOURNAMENT_PRIZE = 1;
    public const int UPDATE_TOURNAMENT_BLINDS = 2;
    public const int UPDATE_TOURNAMENT_HAND4HAND = 3;
    public const int UPDATE_TOURNAMENT_CLOCK = 4;
    public const int UPDATE_TOURNAMENT_MISC_CONFIGURATION = 5;

    public int RebuysCount;							    // at the moment of config
    public int AddonsCount;
    public int RebuyKingPlayerId;							// most rebuys for given tournament
    public int RebuyKingRebuysCount;
    public TournamentPayoutLine[] PrizesList;
    public TournamentBlindsLevel[] BlindsStructure;
    public TournamentHand4Hand[] Hand4HandList;
    public long TimeElapsed;							// current value
    public int CurrentBlindsLevel;						// current value
    public long EstimatedNextRoundTime;						// current value
    public int PendingGamesCountBeforeBreak;
    public int PendingGamesCountBeforeResume;
    public long LastTimeElapsedUpdateTime;
    public string StructureName;
    public int MaxPlayersAtTable;
    public int BettingLimit;
    public int StackStart;								// starting stack
    public int StackAddon;								// add stack amount
    public int TimebankSeconds;
    public int TimePerMoveSeconds;
    public int TournamentID;

    public BitArray32 UpdateData;			            // use enums

    public TournamentPokerConfig() : base() {}

    public override void Deserialize(BinaryReader reader)
    {
        // A new BitArray32 each call, so flags from an earlier update do not carry over. Fields of
        // sections absent this time keep their earlier values.
        UpdateData = new BitArray32();
        TournamentID = reader.ReadInt32();

        int len = reader.ReadInt32();
        // Any other marker, including 0 or 2, skips the section entirely, and the next Int32 is
        // taken as the next section's marker.
        if (len == 1)
        {
            RebuysCount = reader.ReadInt32();
            AddonsCount = reader.ReadInt32();
            RebuyKingPlayerId = reader.ReadInt32();
            RebuyKingRebuysCount = reader.ReadInt32();
            // Each prize row is a full TournamentPayoutLine with its own nested pair count.
            int size = reader.ReadInt32();
            PrizesList = new TournamentPayoutLine[size];

            for (int i = 0; i < size; i++ )
            {
               TournamentPayoutLine pl = new TournamentPayoutLine();
               pl.Deserialize(reader);
               PrizesList[i] = pl;
            }

            UpdateData[UPDATE_TOURNAMENT_PRIZE] = true;
        }

        len = reader.ReadInt32();
        if (len == 1)
        {
            int size = reader.ReadInt32();
            BlindsStructure = new TournamentBlindsLevel[size];

            for (int i = 0; i < size; i++)
            {
                TournamentBlindsLevel bl = new TournamentBlindsLevel();
                bl.Deserialize(reader);
                BlindsStructure[i] = bl;
            }

            UpdateData[UPDATE_TOURNAMENT_BLINDS] = true;
        }

        len = reader.ReadInt32();
        if (len == 1)
        {
            int size = reader.ReadInt32();
            Hand4HandList = new TournamentHand4Hand[size];

            for (int i = 0; i < size; i++)
            {
                TournamentHand4Hand t = new TournamentHand4Hand();
                t.Deserialize(reader);
                Hand4HandList[i] = t;
            }

            UpdateData[UPDATE_TOURNAMENT_HAND4HAND] = true;
        }

        // Clock section: 64-bit times interleaved with Int32 level and pending-game counts.
        // Reading one with the wrong width would shift every later section.
        len = reader.ReadInt32();
        if (len == 1)
        {
            TimeElapsed = reader.ReadInt64();
            CurrentBlindsLevel = reader.ReadInt32();
            EstimatedNextRoundTime = reader.ReadInt64();
            PendingGamesCountBeforeBreak = reader.ReadInt32();
            PendingGamesCountBeforeResume = reader.ReadInt32();

            UpdateData[UPDATE_TOURNAMENT_CLOCK] = true;
        }

        len = reader.ReadInt32();
        if (len == 1)
        {
            StructureName = reader.ReadUTFString();
            MaxPlayersAtTable = reader.ReadInt32();
            BettingLimit = reader.ReadInt32();
            StackStart = reader.ReadInt32();
            StackAddon = reader.ReadInt32();
            TimebankSeconds = reader.ReadInt32();
            TimePerMoveSeconds = reader.ReadInt32();

            UpdateData[UPDATE_TOURNAMENT_MISC_CONFIGURATION] = true;
        }
    }
}

/// <summary>
/// One player's result: place and score, then exactly MAX_PRIZE_COUNT type/value pairs with no
/// count on the wire, then the player info.
/// </summary>
public class TournamentResults : NetStructure
{
    private const int MAX_PRIZE_COUNT = 2;

    public int CurrentPlace;
    public int TotalScore;
    public PlayerInfoMini PlayerInfo = new PlayerInfoMini();
    public TournamentPrizeType[] PrizeTypes;        // array of 2
    public long[] PrizeValues;                      // array of 2

    public TournamentResults()
        : base()
    {
    }

    public override void Deserialize(BinaryReader reader)
    {
        CurrentPlace = reader.ReadInt32();
        TotalScore = reader.ReadInt32();

        PrizeTypes = new TournamentPrizeType[MAX_PRIZE_COUNT];
        PrizeValues = new long[MAX_PRIZE_COUNT];

        for (int i = 0; i < MAX_PRIZE_COUNT; i++)
        {
            PrizeTypes[i] = (TournamentPrizeType)reader.ReadInt32();
            // Each prize value takes 4 bytes here and is widened to long, whereas
            // TournamentPayoutLine reads 8 bytes per value.
            PrizeValues[i] = (long)reader.ReadInt32();
        }

        // PlayerInfo is created with the object and reused, so repeated calls overwrite the same
        // instance.
        PlayerInfo.Deserialize(reader);
    }

    /// <summary>
    /// Returns the value of the first slot with this type, or 0 if none matches; if both slots hold
    /// the type, only the first counts. Before Deserialize, PrizeTypes is null and this throws.
    /// </summary>
    public long GetPrize(TournamentPrizeType prizeType)
    {
        for (int i = 0; i < PrizeTypes.Length; i++)
        {
            if (PrizeTypes[i] == prizeType)
                return PrizeValues[i];
        }

        return 0;
    }

    /// <summary>
    /// True when any slot holds a positive value, whatever its type; zero or negative values alone
    /// give false.
    /// </summary>
    public bool IsPrize()
    {
        foreach (long value in PrizeValues)
        {
            if (value > 0) return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first bronze, silver or golden arena ticket type found, whatever its value, else
    /// ETP_NONE.
    /// </summary>
    public TournamentPrizeType GetAvailableTicketType()
    {
        for (int i = 0; i < PrizeTypes.Length; i++)
        {
            var prizeType = PrizeTypes[i];
            if (prizeType == TournamentPrizeType.ETP_POKER_TICKET_BRONZE_ARENA || 
                prizeType == TournamentPrizeType.ETP_POKER_TICKET_SILVER_ARENA ||
                prizeType == TournamentPrizeType.ETP_POKER_TICKET_GOLDEN_ARENA)
            {
                return prizeType;
            }
        }

        return TournamentPrizeType.ETP_NONE;
    }
}
