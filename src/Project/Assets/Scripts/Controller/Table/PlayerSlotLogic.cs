/*
 * Wraps one seat's GameTablePlayerSlotModel and turns table events (interface config and status,
 * table config, game, card, setup, round and win actions) into writes on the model's observable
 * fields, above all the seat state. SetPlayerSlotModel has to be called first, because the other
 * members dereference _playerSlotModel. State writes through the private SlotState setter run the
 * analytics hook and remember the last non-CLEAN state. SetState with force writes ForceValue and
 * skips that hook. The hand-strength label is rebuilt from the seat's shown cards plus the
 * community cards, which are read from the table logic that TableManager finds by the model's
 * TableGID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerSlotLogic {

    /// <summary>
    /// The seat's model, which every member reads and writes; it is null until SetPlayerSlotModel
    /// runs.
    /// </summary>
    protected GameTablePlayerSlotModel _playerSlotModel;

    public void SetPlayerSlotModel(GameTablePlayerSlotModel value)
    {
        _playerSlotModel = value;
    }

    public int PlayerID
    {
        get
        {
            return _playerSlotModel.PlayerID;
        }
    }

    public int SlotID
    {
        get
        {
            return _playerSlotModel.SlotID;
        }
    }

    public long BetsHand
    {
        get
        {
            return _playerSlotModel.BetsHand.Value;
        }
        set
        {
            _playerSlotModel.BetsHand.Value = value;
        }
    }

    /// <summary>
    /// Chips not yet committed this hand, for example Money 1000 with BetsHand 200 gives 800.
    /// </summary>
    public long SlotMoney
    {
        get
        {
            return _playerSlotModel.Money.Value - _playerSlotModel.BetsHand.Value;
        }
    }


    public long Money
    {
        get
        {
            return _playerSlotModel.Money.Value;
        }
    }

    public SlotState SlotState
    {
        get
        {
            return _playerSlotModel.SlotState.Value;
        }
        // The hook gets the old and new value before the write, so it can see the transition. Any
        // non-CLEAN value is also kept in SlotStateBeforeClean, which lets the slot container
        // still treat a cleaned seat that was EMPTY as empty.
        private set
        {
            OnSlotStateChanged(_playerSlotModel.SlotState.Value, value);
            _playerSlotModel.SlotState.Value = value;
            if (value != SlotState.CLEAN) _playerSlotModel.SlotStateBeforeClean = value;            
        }
    }

    public bool FoldCards
    {
        get
        {
            return _playerSlotModel.FoldCards.Value;
        }
        set
        {           

            _playerSlotModel.FoldCards.ForceValue = value;
        }
    }

    public int MaxTimeToMove
    {
        get
        {
            return _playerSlotModel.MaxTimeToMove;
        }
    }

	public bool PlayerTakePartInGame
	{
		get
		{
			return _playerSlotModel.PlayerTakePartInGame;
		}
	}

	public string PlayerNick
    {
        get
        {
            return _playerSlotModel.Nick.Value;
        }
    }


    #region HandStrengthMeter

    public HandStrengthMeterStateType HSMState {
        get {
            return _playerSlotModel.HandStrengthMeterModel.State.Value;           
        }
        set {
            _playerSlotModel.HandStrengthMeterModel.State.Value = value;            
        }
    }


    #endregion

    #region Updates

    public void UpdateGameType(GameType gameType)
    {
        _playerSlotModel.GameType = gameType;
    }

    /// <summary>
    /// Config arrays Slots and SeatsStatus are indexed by this seat's SlotID.
    /// </summary>
    public void UpdateFromGameInterfaceConfig(GameInterfaceConfig config)
    {
        PlayerInfoMini slotPlayer = config.Slots[_playerSlotModel.SlotID];
        if (_playerSlotModel != null)
        {
            // Drops the avatar when another player now holds the seat, so the old picture is not
            // shown while the new one loads.
            if (_playerSlotModel.PlayerID != slotPlayer.ID)
                _playerSlotModel.Avatar.Value = null;

            _playerSlotModel.PlayerID = slotPlayer.ID;
            _playerSlotModel.Nick.Value = slotPlayer.Nick;
            // The reply is applied only if the seat still holds the requested player, so a late
            // reply for someone who left cannot overwrite the seat. The reply's nick fills in only
            // when the config gave an empty one.
            Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(slotPlayer.ID, (info) =>
            {
                if (_playerSlotModel.PlayerID == info.PlayerID)
                {
                    _playerSlotModel.Avatar.Value = info.AvatarURL;
                    if (string.IsNullOrEmpty(_playerSlotModel.Nick.Value))
                        _playerSlotModel.Nick.Value = info.Nick;
                }
            });
            // Runs after PlayerID is updated, because the seat-status logic skips seats without a
            // positive PlayerID and compares that ID with the local player.
            UpdateSlotStateBasedSeatStatus(config.SeatsStatus[_playerSlotModel.SlotID]);
        }
    }

    /// <summary>
    /// The sit-down analytics event goes out only when the local player's seat moves from
    /// SITTING_DOWN to ACTIVE.
    /// </summary>
    private void OnSlotStateChanged(SlotState current, SlotState next)
    {
        if(IsHeroSlot() && current == SlotState.SITTING_DOWN && next == SlotState.ACTIVE)
        {
            Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGamePreparation>.Instance.CreateSitDownEvent(Singleton<TableManager>.Instance.TableIDFromTableGID(_playerSlotModel.TableGID.Value)));
        }
    }

    /// <summary>
    /// Seats whose PlayerID is not positive are left unchanged. A player who is sitting down first
    /// has their cards cleaned. For the local player going to sit-out, the sit-out event is sent
    /// only if the current state, read before it is overwritten, is ACTIVE or CLEAN.
    /// </summary>
    private void UpdateSlotStateBasedSeatStatus(SeatStatusType seatsStatus)
    {        
        if(_playerSlotModel.PlayerID > 0)
        {
            if (seatsStatus == SeatStatusType.PlayerSittingDown)
                CleanCards();
            if (_playerSlotModel.PlayerID == Singleton<PlayerManager>.Instance.OurPlayerID.Value && seatsStatus == SeatStatusType.PlayerSitOut)
            {
                if (this.SlotState == SlotState.ACTIVE || this.SlotState == SlotState.CLEAN)
                {
                    Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGameStop>.Instance.CreateSitOutEvent(Singleton<TableManager>.Instance.TableIDFromTableGID(_playerSlotModel.TableGID.Value)));
                }
            }
            // Casts the seat status straight to SlotState, so the numeric values of the two enums
            // have to match.
            this.SlotState = (SlotState)seatsStatus;
        }
    }

    /// <summary>
    /// Forces CLEAN without the transition hook and clears the shown cards before recomputing the
    /// best rank, which then comes out empty; the fold flag is reset last.
    /// </summary>
    public void CleanCards()
    {
        SetState(SlotState.CLEAN, true);
        _playerSlotModel.ShowCards.ForceValue = null;
        UpdateBestRank();
        FoldCards = false;
    }

    /// <summary>
    /// The forced path keeps SlotStateBeforeClean up to date itself, just like the setter, but
    /// never calls OnSlotStateChanged. The other path goes through the private setter.
    /// </summary>
    public void SetState(SlotState slotState, bool force = false)
    {
        if(force)
        {
            _playerSlotModel.SlotState.ForceValue = slotState;
            if (slotState != SlotState.CLEAN) _playerSlotModel.SlotStateBeforeClean = slotState;
        }
        else
        {
            this.SlotState = slotState;
        }
        
    }

    /// <summary>
    /// Money and TimeSlots are per-seat arrays indexed by SlotID.
    /// </summary>
    public void UpdateFromGameInterfaceStatus(GameInterfaceStatus status)
    {
        _playerSlotModel.Money.Value = status.Money[(int)_playerSlotModel.SlotID];
        _playerSlotModel.LastMoveStartTime = status.LastMoveStartTime;
        _playerSlotModel.TimeSlots = status.TimeSlots[(int)_playerSlotModel.SlotID];        
    }

    public void UpdateFromTableConfig(TableConfig tableConfig)
    {
        _playerSlotModel.TableGID.Value = tableConfig.Server.GID;
        _playerSlotModel.MaxTimeToMove = tableConfig.TimeTimePerMoveSec;
        // A new table config puts the seat back to NORMAL through the forced path.
        SetState(SlotState.NORMAL, true);       
    }

    public void UpdateFromPlayerInfoMini(PlayerInfoMini info)
    {
        _playerSlotModel.PlayerID = info.ID;
        _playerSlotModel.Nick.Value = info.Nick;        
    }

    public void UpdateGameAction(GameActionElement gameActionElement)
    {
        GameActionType gameActionType = gameActionElement.GameActionType;
        // A flags string that contains "a" overrides the action type and marks the seat ALL_IN;
        // for example, a CALL with flags "a" sets ALL_IN. Action types without a case leave the
        // state as it is.
        if(gameActionElement.Flags!= null && gameActionElement.Flags.IndexOf("a") != -1)
        {
            this.SlotState = SlotState.ALL_IN;
        }
        else
        {
            switch (gameActionType)
            {                
                case GameActionType.POST_SB:
                    this.SlotState = SlotState.POST_SB;
                    break;
                case GameActionType.POST_BB:
                    this.SlotState = SlotState.POST_BB;
                    break;
                case GameActionType.RAISE:
                    this.SlotState = SlotState.RAISE;
                    break;
                case GameActionType.BET:
                    this.SlotState = SlotState.BET;
                    break;
                case GameActionType.CALL:
                    this.SlotState = SlotState.CALL;
                    break;
                case GameActionType.CHECK:
                    this.SlotState = SlotState.CHECK;
                    break;
                case GameActionType.FOLD:
                    this.SlotState = SlotState.FOLD;
                    break;
                case GameActionType.POST_JOIN:
                    this.SlotState = SlotState.POST_JOIN;
                    break;
                case GameActionType.POST_DEAD:
                    this.SlotState = SlotState.POST_DEAD;
                    break;
                case GameActionType.POST_ANTE:
                    this.SlotState = SlotState.POST_ANTE;
                    break;
                case GameActionType.RAISE_DOUBLE:
                    this.SlotState = SlotState.RAISE_DOUBLE;
                    break;

                default: break;
            }
        }
        // Checked apart from the switch, so a FOLD still sets FoldCards even when the flag turned
        // the state into ALL_IN.
        if(gameActionElement.GameActionType == GameActionType.FOLD)
        {
            FoldCards = true;
        }
    }

    public void UpdateCardsAction(CardsElement cards)
    {
        CardsActionType cardsAction = cards.CardsActionType;
        switch (cardsAction)
        {
            case CardsActionType.NONE:
                break;
            // SHOW changes the state only for other players' seats whose face-up cards are
            // present.
            case CardsActionType.SHOW:
                if (_playerSlotModel != null && cards.FaceUp != null && !IsHeroSlot())
                {
                    this.SlotState = SlotState.SHOW_CARDS;
                }
                break;
            case CardsActionType.DEAL:
                
                // A deal counts only for the local player's seat and only when the dealt seat
                // equals this SlotID; the fold flag is cleared and the label recomputed.
                if (IsHeroSlot() && _playerSlotModel.SlotID == cards.Seat)
                {
                    FoldCards = false;
                    UpdateBestRank();
                }
                break;
            default:
                break;
        }
    }

    public void UpdateSetupAction(SetupElement setupElement)
    {
        // Setup for this seat goes back to NORMAL unless the move timer is running.
        if(_playerSlotModel.SlotID == setupElement.Seat && this.SlotState != SlotState.TIMER)
        {
            this.SlotState = SlotState.NORMAL;
        }
    }

    public void UpdateRoundAction(RoundElement roundElement)
    {
        // Occupied seats go back to NORMAL at each round, except while the timer runs or when the
        // round is the showdown.
        if (_playerSlotModel.PlayerID != 0 && 
            this.SlotState != SlotState.TIMER && 
            roundElement.RoundType != RoundType.SHOWDOWN)
        {
            this.SlotState = SlotState.NORMAL;
        }
    }

    /// <summary>
    /// Updates the win cards
    /// </summary>
    /// <param name="winElement"></param>
    public void UpdateWinAction(WinElement winElement)
    {
        // The winning hand rank is stored before WIN is forced, so both are set when the state
        // changes.
        _playerSlotModel.WinningCards.Value = winElement.HandRank;
        SetState(SlotState.WIN, true);
    }

    #endregion

    public void SetShowCards(CardSet showCards)
    {
        // Shown cards are ignored for seats without a positive PlayerID.
        if(_playerSlotModel.PlayerID > 0)
            _playerSlotModel.ShowCards.Value = showCards;
    }

    public void ShowChooseDealerCard(Card card)
    {
        // A null card changes nothing; otherwise the state moves to DEALER_CARD and the card is
        // wrapped in a one-card set.
        if (card != null)
        {
            this.SlotState = SlotState.DEALER_CARD;  
            _playerSlotModel.DealerCards.Value = new CardSet(card);
        }        
    }

    public void SetDealerPosition(int position)
    {
        _playerSlotModel.DealerPosition = position;
    }

    public void SetWinPercent(float winPercent)
    {
        _playerSlotModel.WinPercent.ForceValue = winPercent;
    }

    public void SetDealCards(bool dealCards)
    {
        _playerSlotModel.DealCards.Value = dealCards;
    }

    public void SetAnimationDelayCount(int animationDelayCount)
    {
        _playerSlotModel.AnimationDelayCount = animationDelayCount;
    }


    /// <summary>
    /// Determines if the cards must be animated or just shown.
    /// </summary>
    /// <param name="withAnimation">If set to <c>true</c> shows card with animation.</param>
    public void SetWithAnimation(bool withAnimation)
    {
        _playerSlotModel.WithAnimation = withAnimation;
    }

    public void SetPlayersInGame(int playersInGame)
    {
        _playerSlotModel.PlayersInGame = playersInGame;
    }

    public void SetOddsVisible(bool oddsVisible)
    {
        _playerSlotModel.OddsVisible.ForceValue = oddsVisible;
    }

    public bool IsHeroSlot()
    {
        // Compares the seat's player with the local player's ID from PlayerManager.
        return _playerSlotModel.PlayerID == Singleton<PlayerManager>.Instance.OurPlayerID.Value;
    }

	/// <summary>
	/// Returns true is player is playing a seat
	/// </summary>
	/// <returns></returns>
	public bool IsInGame()
	{
		// In game means occupied (PlayerID above zero) and not folded.
		return !FoldCards && IsSlotOccupied();
	}


	public bool IsSlotOccupied()
	{
		return _playerSlotModel.PlayerID > 0;
	}

    #region MeterHand

    public void SetHSMValue(int value)
    {        
        _playerSlotModel.HandStrengthMeterModel.Percentage.Value = value;
    }

    #endregion

    /// <summary>
    /// Returns without touching BestRank when TableManager has no table logic for this TableGID.
    /// </summary>
    public void UpdateBestRank()
    {

        GameTableLogic _tableLogic = Singleton<TableManager>.Instance.GetGameTableLogic(_playerSlotModel.TableGID.Value);
        if (_tableLogic == null) return;

        CardSet communityCards = Singleton<TableManager>.Instance.GetGameTableLogic(_playerSlotModel.TableGID.Value).CommunityCards;
        // A label is computed only for the local player with at least two shown cards and at least
        // three community cards; any other case sets BestRank to an empty string.
        if (IsHeroSlot()
            && _playerSlotModel != null
            && _playerSlotModel.ShowCards.Value != null 
            && _playerSlotModel.ShowCards.Value.Count >= 2 
            && communityCards!=null 
            && communityCards.Count>=3 )
        {
            CardSet fullCardsHand = new CardSet();
            CardSet currentCardsHand = _playerSlotModel.ShowCards.Value;
            fullCardsHand.AddRange(currentCardsHand);
            fullCardsHand.AddRange(communityCards);
            // Pools hole and community cards and builds candidate hands with Mathf.Min(count, 5)
            // as the size argument; for example, 2 hole plus 3 community cards gives size 5. Each
            // result is copied into its own CardSet.
            List<CardSet> cardSetList = CardUtilities.Combinations(fullCardsHand, 0, Mathf.Min(fullCardsHand.Count, 5)).ConvertAll(x => { CardSet t = new CardSet(); t.AddRange(x); return t; });
            List<HandRank> listHandRank = cardSetList.ConvertAll(CardUtilities.CalculateWinCards);
            // Sorted in ascending order with HandRank.CompareTo, so Last() is the strongest hand.
            listHandRank.Sort((x, y) => x.CompareTo(y));
            HandRank maxHandRank = listHandRank.Last();
            CardSet maxHandCards = new CardSet();
            maxHandCards.AddRange(maxHandRank.HandRankCards);
            // The label is built from that hand's ranking cards alone.
            _playerSlotModel.HandStrengthMeterModel.BestRank.Value = CardUtilities.GetHandRankCardMessage(maxHandCards);
        }
        else
        {
            _playerSlotModel.HandStrengthMeterModel.BestRank.Value = string.Empty;
        }
    }

}
