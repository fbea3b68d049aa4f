/// <summary>
/// Holds one table's betting state in plain fields (blinds, pot, street bets, raise limits, call
/// cost) and many observable flags that drive the panel buttons' visibility and interactability,
/// plus four auto-action toggles. The raise targets are computed from the plain fields on each read
/// using long integer arithmetic, so division truncates. ActionPanelState starts at FOLD, most
/// button flags start true and the auto-action toggles start false.
/// </summary>
public class GameActionPanelModel : Model
{
    // data
    public string                          TableGID;
    /// <summary>
    /// Step is copied into each PokerQuery the controller sends.
    /// </summary>
    public int                             Step;
    /// <summary>
    /// BigBlind is the base of the 3BB and 9BB raise targets.
    /// </summary>
    public long                            BigBlind;
    public long                            SmallBlind;
    /// <summary>
    /// TotalPot and BetsStreetSum feed the pot-based raise targets below.
    /// </summary>
    public long                            TotalPot;
    public long                            BetsStreetSum;
    public long                            RaiseMax;
    public long                            RaiseMin;
    public long                            RaiseTo;
    /// <summary>
    /// CallCost is the amount sent with CALL and CHECK queries and the starting term of the
    /// pot-based raise targets.
    /// </summary>
    public long                            CallCost;
    public long                            Rake;
    public GameType                        GameType;
    public bool                            GameSuspended;
    public bool                            ShowdownAllIn;
    public BettingType                     BettingType;
    public int                             HeroSlotPosition;
    public BitArray32                      ActionsPossible;

    // view data
    public ObservableField<GameActionPanelState>        ActionPanelState                   = new ObservableField<GameActionPanelState>(GameActionPanelState.FOLD);
    /// <summary>
    /// The answer category is cast and sent with every poker query.
    /// </summary>
    public ObservableField<PokerAnswerCategory>         PokerAnswerCategory                = new ObservableField<PokerAnswerCategory>();
    public ObservableField<bool>                        ActiveCheckButtonInteractable      = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveRaiseButtonInteractable      = new ObservableField<bool>(true);
    /// <summary>
    /// Also passed to the check/fold window when fold is pressed with nothing to call.
    /// </summary>
    public ObservableField<bool>                        ActiveFoldButtonInteractable       = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveRaise12Button                = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveRaise12ButtonInteractable    = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveRaise34Button                = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveRaise34ButtonInteractable    = new ObservableField<bool>(true); 
    public ObservableField<bool>                        ActiveRaisePotButtonInteractable   = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveAllInButtonInteractable      = new ObservableField<bool>(true);
    public ObservableField<bool>                        Active3BBButton                    = new ObservableField<bool>(true);
    public ObservableField<bool>                        Active3BBButtonInteractable        = new ObservableField<bool>(true); 
    public ObservableField<bool>                        Active9BBButton                    = new ObservableField<bool>(true);
    public ObservableField<bool>                        Active9BBButtonInteractable        = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveRaiseManualPanelInteractable = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveAutoCheckCallButtonInteractable = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveAutoFoldButtonInteractable      = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveAutoCallAnyButtonInteractable   = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveAutoCheckFoldButtonInteractable = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveBuyButton                    = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveStandUpButton                = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveBackButton                   = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveRestButton                   = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveWaitingButton                = new ObservableField<bool>(true);
    public ObservableField<bool>                        ActiveRebuyButton                  = new ObservableField<bool>(true);
    public ObservableField<bool>                        RaiseBetButtonLabel                = new ObservableField<bool>(true);
    /// <summary>
    /// Decides whether the waiting button sends IM_BACK or SIT_OUT.
    /// </summary>
    public ObservableField<bool>                        PlayerIsWaiting                    = new ObservableField<bool>(false);
    public ObservableField<string>                      RebuyButtonLabelIDS                = new ObservableField<string>(string.Empty);
    public ObservableField<long>                        AutoCallCost = new ObservableField<long>(0);
    public ObservableField<bool>                        AutoCheckCallEnabled = new ObservableField<bool>(false);
    public ObservableField<bool>                        AutoFoldEnabled = new ObservableField<bool>(false);
    public ObservableField<bool>                        AutoCallAnyEnabled = new ObservableField<bool>(false);
    public ObservableField<bool>                        AutoCheckFoldEnabled = new ObservableField<bool>(false);

    public long RaiseTo12Pot
    {
        // With CallCost 100, TotalPot 500 and BetsStreetSum 200: 100 + (600 / 2) + 200 = 600.
        get { return CallCost + ((CallCost + TotalPot) / 2) + BetsStreetSum; }
    }

    public long RaiseTo34Pot
    {
        // Multiplying before dividing keeps the three quarters from truncating to zero; with the
        // same numbers 100 + (1800 / 4) + 200 = 750, and a sum of 601 gives 1803 / 4 = 450.
        get { return CallCost + ((CallCost + TotalPot) * 3 / 4) + BetsStreetSum; }
    }

    public long RaiseToPot
    {
        // With CallCost 100, BetsStreetSum 200 and TotalPot 500: 200 + 200 + 500 = 900.
        get { return (CallCost * 2) + BetsStreetSum + TotalPot; }
    }

    public long RaiseTo3BB
    {
        // With BigBlind 40 this gives 120, and RaiseTo9BB gives 360.
        get { return 3 * BigBlind; }
    } 

    public long RaiseTo9BB
    {
        get { return 9 * BigBlind; }
    }
    
    public bool IsAutoAction
    {
        get
        {
            // True when any of the four auto-action toggles is on.
            return (AutoCheckCallEnabled.Value || AutoFoldEnabled.Value || AutoCallAnyEnabled.Value || AutoCheckFoldEnabled.Value);
        }
    }
}
