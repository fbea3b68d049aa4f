/// <summary>
/// View model for one tournament row. UpdateFromTournamentData copies a snapshot of TournamentData
/// fields and then fires Update so bound views redraw. Type checks such as IsSitAndGo read the live
/// TournamentData from TournamentsManager by TournamentID, not the copied fields. It also formats
/// buy-in and status text and totals prizes of one type.
/// </summary>
public class TournamentsViewListItemModel : Model
{
    /// <summary>
    /// Used as a redraw signal: code sets ForceValue = true on it, and TournamentsViewListItemView
    /// listens to it.
    /// </summary>
    public ObservableField<bool> Update = new ObservableField<bool>(false);
    public ObservableField<bool> Selected = new ObservableField<bool>(false);

    /// <summary>
    /// Stays -1 until UpdateFromTournamentData runs; TournamentsView matches rows and models by
    /// this ID.
    /// </summary>
    public int TournamentID = -1;
    public int TemplateID = -1;

    public bool IsShowingSatellites = false;

    public bool Initialized = false;
    public bool DetailsReceived = false;

    public TournamentStatusType TournamentStatus;

    public bool Registered;
    public int PlayersSigned;
    public int PlayersMax;

    public string Name;
    public string Format;

    public TournamentPayoutLine[] PrizesList;
    public TournamentBlindsLevel[] BlindsStructure;

    public bool Observe = false;

    public ulong BuyIn;
    public ulong Rebuy;

    public long TournamentStart;
    public long SignupStart;
    public long SignupEnd;

    public int TargetId;

    public bool CanJoin;
    public bool CanLeave;

    public bool IsSpecial;

    public TournamentModeType TournamentModeType;

    public int SpecialType = 0;

    public bool IsPromoted;
    

    public TournamentsViewListItemModel() { }

    public TournamentsViewListItemModel(TournamentData tournamentData)
    {
        UpdateFromTournamentData(tournamentData);
    }

    public string FormatBuyIn()
    {
        // Both amounts are cast from ulong to long for the formatter; the rebuy part is appended
        // only when Rebuy is above zero.
        var result = Utilities.FormatMoneyShort((long)BuyIn, string.Empty, string.Empty);
        if (Rebuy > 0)
            result += " + R: " + Utilities.FormatMoneyShort((long)Rebuy, string.Empty, string.Empty);

        return result;
    }

    /// <summary>
    /// Status strings: registration-phase sit-and-go shows a seat count or localized text,
    /// registration-phase scheduled tournaments show their local start time, and later phases map
    /// to fixed localized texts.
    /// </summary>
    public string FormatStatus(bool shortVersion, bool isShowingSatellites)
    {
        switch (TournamentStatus)
        {
            case TournamentStatusType.OPEN:
            case TournamentStatusType.SIGNUP:
            case TournamentStatusType.LATE_SIGNUP:
                if (IsSitAndGo())
                {
                    if (shortVersion)
                    {
                        // E.g. 4 players signed of 9 gives "4/9".
                        return PlayersSigned + "/" + PlayersMax;
                    }
                    else
                    {
                        return LocalizationManager.GetText("IDS_TOURNAMENT_STATUS_REGISTRATION");
                    }
                }
                else
                {
                    // The local timestamp modulo 86400 (seconds per day) keeps seconds since local
                    // midnight; e.g. one day plus 3,600 s leaves 3,600, formatted as hours and
                    // minutes.
                    var startTime = TimeUtils.ConvertTimestampToHoursAndMinutes(TimeUtils.ConvertUtcTimestampToLocal(TournamentStart) % 86400L);

                    if (isShowingSatellites)
                    {
                        // With satellites shown, the day and month are put before the time, since
                        // entries can start on different days.
                        var start = TimeUtils.ConvertTimestampToLocalDateTime(TournamentStart);
                        return TimeUtils.GetDayMonthDate(start) + " " + startTime;
                    }
                    else
                    {
                        return startTime;
                    }
                }
            case TournamentStatusType.AFTER_SIGNUP:
            case TournamentStatusType.ROUND:
                return LocalizationManager.GetText("IDS_TOURNAMENT_STATUS_RUNNING");
            case TournamentStatusType.CLOSE:
                return LocalizationManager.GetText("IDS_TOURNAMENT_STATUS_COMPLETED");
            case TournamentStatusType.ABORT:
                return LocalizationManager.GetText("IDS_TOURNAMENT_STATUS_CANCELED");
            default:
                // Any status not listed above shows "-".
                return "-";
        }
    }

    /// <summary>
    /// Copies every displayed field; Format takes the Description text, and only the ID links back
    /// to the live data.
    /// </summary>
    public void UpdateFromTournamentData(TournamentData tournamentData)
    {
        Initialized = tournamentData.Initialized;
        DetailsReceived = tournamentData.DetailsReceived;
        TournamentID = tournamentData.TournamentID;
        TemplateID = tournamentData.TemplateID;
        TournamentStatus = tournamentData.TournamentStatus;
        Registered = tournamentData.Registered;
        PlayersSigned = tournamentData.PlayersSigned;
        PlayersMax = tournamentData.PlayersMax;
        Name = tournamentData.Name;
        PrizesList = tournamentData.PrizesList;
        BlindsStructure = tournamentData.BlindsStructure;
        BuyIn = tournamentData.BuyIn;
        Rebuy = tournamentData.Rebuy;
        TournamentStart = tournamentData.TournamentStart;
        TargetId = tournamentData.TargetID;
        SignupStart = tournamentData.SignupStart;
        SignupEnd = tournamentData.SignupEnd;
        CanJoin = tournamentData.CanJoin;
        CanLeave = tournamentData.CanLeave;
        IsSpecial = tournamentData.IsSpecial;
        Format = tournamentData.Description;
        TournamentModeType = tournamentData.TournamentModeType;
        SpecialType = tournamentData.SpecialType;
        IsPromoted = tournamentData.IsPromoted;

        // Fired last so listeners see all fields already copied.
        Update.ForceValue = true;
    }

    public TournamentData TournamentData
    {
        get
        {
            // Looked up again on each access, so each Is* call below does a manager lookup by
            // TournamentID.
            return TournamentsManager.Instance.GetTournamentData(TournamentID);
        }
    }

    public bool IsTournament()
    {
        return TournamentData.IsTournament();
    }

    public bool IsSatellite()
    {
        return TournamentData.IsSatellite();
    }

    public bool IsSitAndGo()
    {
        return TournamentData.IsSitAndGo();
    }

    public bool IsJackpotArena()
    {
        return TournamentData.IsJackpotArena();
    }

    public bool CanShowInTournaments()
    {
        return TournamentData.CanShowInTournaments();
    }

    /// <summary>
    /// Totals one prize type as places covered times value per matching entry; ETP_BUYIN counts
    /// places only. E.g. places 4 to 6 at 200 give 600, or 3 for ETP_BUYIN. A null PrizesList gives
    /// 0.
    /// </summary>
    public long GetPrizeSum(TournamentPrizeType prizeType)
    {
        long sum = 0;
        if (PrizesList != null)
        {
            foreach (var line in PrizesList)
            {
                for (int i = 0; i < line.PrizeType.Length; ++i)
                {
                    if (line.PrizeType[i] == prizeType)
                    {
                        sum += (line.MaxPlace - line.MinPlace + 1) * (prizeType == TournamentPrizeType.ETP_BUYIN ? 1 : line.PrizeValue[i]);
                    }
                }
            }
        }

        return sum;
    }
}
