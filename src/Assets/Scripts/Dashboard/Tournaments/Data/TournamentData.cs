/// <summary>
/// Client-side record of one tournament, filled from three sources. The full config sets identity,
/// fees, times, mode, first room and flags, and marks the record Initialized. The server config
/// refreshes status, start time, signed count and flags. The poker config adds prizes, blinds and
/// stacks, and marks DetailsReceived. Registered is never set here; the manager sets it.
/// </summary>
public class TournamentData
{
    public int TournamentID;
    public int TemplateID;
    public TournamentStatusType TournamentStatus;
    public string Name;
    public string Description;
    public bool Registered;
    public int PlayersSigned;
    public int PlayersMax;
    public TournamentPayoutLine[] PrizesList;
    public TournamentBlindsLevel[] BlindsStructure;
    public uint BuyIn;
    public ulong Rebuy;
    public long RebuyFee;
    public long TournamentStart;
    public long SignupStart;
    public long SignupEnd;
    public int TargetID;
    public bool CanJoin;
    public bool CanLeave;
    public bool IsSpecial;
    public bool IsPromoted;
    public bool IsJackpotArenaTournament;
    public int SpecialType = SpecialTournamentType.NONE;
    public TournamentModeType TournamentModeType;
    public bool Initialized;
    public bool DetailsReceived;
    public int RoomNumber;
    public int CurrentBlindsLevel;
    public long EstimatedNextRoundTime;
    public int StackStart;
    public int StackAddon;
    public bool TournamentLeft;

    public TournamentData(TournamentConfig config)
    {
        UpdateFromTournamentConfig(config);
    }

    public void UpdateFromTournamentConfig(TournamentConfig config)
    {
        TournamentID = config.TournamentID;
        TemplateID = config.TemplateID;
        TournamentStatus = config.Status;
        Name = config.Name;
        Description = config.Description;
        PlayersSigned = config.PlayersSigned;
        PlayersMax = config.PlayersMax;
        // The buy-in is entry fee plus maintenance fee, narrowed to uint.
        BuyIn = (uint)(config.EntryFee + config.MaintenanceFee);
        // Rebuy holds the total rebuy cost, and RebuyFee holds the same total as a long. For
        // example, 100 + 10 gives 110 in both.
        Rebuy = config.RebuyFee + config.RebuyMaintenanceFee;
        RebuyFee = (long)Rebuy;
        TournamentStart = config.TournamentStart;
        SignupStart = config.GameSignupStart;
        SignupEnd = config.GameSignupEnd;
        TargetID = config.TargetTournamentID;
        TournamentModeType = config.Mode;
        // Only the first room is kept. A null or empty room list leaves room 0.
        RoomNumber = config.Rooms != null && config.Rooms.Length > 0 ? config.Rooms[0].RoomNumber : 0;
        UpdateFromFlags(config.Flags);
        // CanShowInTournaments needs this flag together with a status other than NONE.
        Initialized = true;
    }

    public void UpdateFromTournamentConfigServer(TournamentConfigServer config)
    {
        TournamentStatus = config.Status;
        TournamentStart = config.TournamentStart;
        PlayersSigned = config.PlayersSigned;
        UpdateFromFlags(config.Flags);
    }

    public void UpdateFromTournamentPokerConfig(TournamentPokerConfig config)
    {
        PrizesList = config.PrizesList;
        BlindsStructure = config.BlindsStructure;
        CurrentBlindsLevel = config.CurrentBlindsLevel;
        EstimatedNextRoundTime = config.EstimatedNextRoundTime;
        StackStart = config.StackStart;
        StackAddon = config.StackAddon;
        DetailsReceived = true;
    }

    // SpecialType is the 4-bit number held by SPECIAL_TYPE_1_BIT (lowest) .. SPECIAL_TYPE_4_BIT.
    private void UpdateFromFlags(BitArray32 flags)
    {
        CanJoin = flags[(int)TournamentFlagType.CAN_JOIN_TOURNAMENT_BUTTON];
        CanLeave = flags[(int)TournamentFlagType.CAN_LEAVE_TOURNAMENT_BUTTON];
        IsSpecial = flags[(int)TournamentFlagType.SPECIAL_TOURNAMENT];
        IsPromoted = flags[(int)TournamentFlagType.PROMOTED_TOURNAMENT];
        IsJackpotArenaTournament = flags[(int)TournamentFlagType.JACKPOT_ARENA];
        // Resetting before the loop stops a special type that was cleared from lingering. With the
        // first and third special-type flags set, the loop ORs 1 and 4, giving 5.
        SpecialType = SpecialTournamentType.NONE;
        for (int bit = 0; bit < 4; bit++)
        {
            if (flags[(int)TournamentFlagType.SPECIAL_TYPE_1_BIT + bit])
            {
                SpecialType |= 1 << bit;
            }
        }
    }

    public bool IsSatellite()
    {
        // A record that points at another tournament through TargetID above zero is a satellite of
        // it.
        return TargetID > 0;
    }

    public bool IsSitAndGo()
    {
        return TournamentModeType == TournamentModeType.SITANDGO;
    }

    public bool IsEvent()
    {
        return TournamentModeType == TournamentModeType.EVENT;
    }

    public bool IsTournament()
    {
        // Anything that is not a satellite counts as a tournament, whatever its mode.
        return !IsSatellite();
    }

    public bool IsJackpotArena()
    {
        return IsJackpotArenaTournament;
    }

    public bool CanShowInTournaments()
    {
        return Initialized && TournamentStatus != TournamentStatusType.NONE;
    }
}
