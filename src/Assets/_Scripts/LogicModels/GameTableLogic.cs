/*
 * Turns server table messages (table config, game interface config, query and status, poker board
 * data, card moves and hand-history text) into updates on a GameTableModel and on ten
 * PlayerSlotLogic objects that wrap that model's seat models. SetGameTableModel must run before
 * any Update method, because it builds the per-seat structures that every handler indexes by seat
 * number. Parsed hand-history elements collect in _handHistory, and the status and board handlers
 * read the newest round from it to tell preflop, later streets and showdown apart. The hero is
 * found by matching seat PlayerIDs against PlayerManager's OurPlayerID. Results also flow out to
 * singletons: EFGame and AnalyticsManager for game events, TableManager for timers, SettingsModel
 * for leave and rebuy options, and ConnectionManager for automatic replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Utilities;
using UnityEngine;

public class GameTableLogic
{
	/// <summary>
	/// Elements of the hand in progress, in arrival order. UpdateFromHandHistoryElement fills it,
	/// and LastElementTypeInHandHistory scans it from the end to find the current round.
	/// </summary>
	protected HandHistory _handHistory = new HandHistory();

	/// <summary>
	/// Holds one logic per seat, and the list index is the seat id. FillGameTableModel builds it
	/// with ten entries, and GetPlayerSlotLogic indexes it directly, so it is empty until a model
	/// has been set.
	/// </summary>
	protected List<PlayerSlotLogic> _playerSlotLogics = new List<PlayerSlotLogic>();

	/// <summary>
	/// Most members dereference this without a null check, so it must be set through
	/// SetGameTableModel first. Only TableID, TableGID, ChatModel and RoomChatModel return defaults
	/// while it is null.
	/// </summary>
	protected GameTableModel _gameTableModel;

	/// <summary>
	/// Optional compact table model. When it is set, UpdateFromGameInterfaceConfig takes the
	/// re-keying branch instead of raising OnFullTableDataReceived, and the win, dealt-cards,
	/// hero-on-table and timer flags are mirrored into it.
	/// </summary>
	protected MiniGameTableModel _miniGameTableModel;

	/// <summary>
	/// Set from the hand-history ID when a hand header arrives. Later elements of the hand are
	/// stamped with it, and win chat messages show it.
	/// </summary>
	public ObservableField<string> HandNumber = new ObservableField<string>();

	public InviteSlotLogic InviteSlotLogic = new InviteSlotLogic();

	/// <summary>
	/// Raised by UpdateFromGameInterfaceConfig only when a full model is set and no mini model is.
	/// </summary>
	public GameTableLogic.FullTableDataReceived OnFullTableDataReceived;

	/// <summary>
	/// The setter writes the model and then reports the new id to EFGame. Both accessors need a
	/// model to be set.
	/// </summary>
	public int TournamentTemplateId
	{
		get
		{
			return this._gameTableModel.TournamentTemplateID.Value;
		}
		set
		{
			this._gameTableModel.TournamentTemplateID.Value = value;
			Singleton<EFGame>.Instance.SetTournamentTemplateID(this, value);
		}
	}

	/// <summary>
	/// A value above zero marks a tournament table. Zero or a negative value makes
	/// IsTournamentTable false and IsCashTable true.
	/// </summary>
	public int TournamentID
	{
		get
		{
			return this._gameTableModel.TournamentID.Value;
		}
		set
		{
			this._gameTableModel.TournamentID.Value = value;
			Singleton<EFGame>.Instance.SetTournamentID(this, value);
		}
	}

	public TableSlotCount SlotCount
	{
		get
		{
			return this._gameTableModel.GameTableSlotsContainerModel.SlotCount.Value;
		}
	}

	public bool IsTournamentTable
	{
		get
		{
			return this.TournamentID > 0;
		}
	}

	/// <summary>
	/// True when the dashboard's jackpot arena model returns a config for this table's tournament
	/// template id.
	/// </summary>
	public bool IsJackpotArena
	{
		get
		{
			return Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(this.TournamentTemplateId) != null;
		}
	}

	public bool IsCashTable
	{
		get
		{
			return !this.IsTournamentTable;
		}
	}

	/// <summary>
	/// Passing the model that is already held does nothing, so the seat structures are not rebuilt.
	/// A different model is reset to ten fresh seats before the invite slot is initialised with the
	/// new model's TableGID.
	/// </summary>
	public void SetGameTableModel(GameTableModel gameTableModel)
	{
		if (this._gameTableModel == gameTableModel)
		{
			return;
		}
		this._gameTableModel = gameTableModel;
		this.FillGameTableModel();
		this.InviteSlotLogic.Init(this._gameTableModel.GameTableSlotsContainerModel, this.TableGID);
	}

	public void SetMiniGameTableModel(MiniGameTableModel miniGameTableModel)
	{
		this._miniGameTableModel = miniGameTableModel;
	}

	/// <summary>
	/// Returns 0 while no model is set.
	/// </summary>
	public int TableID
	{
		get
		{
			return (this._gameTableModel == null) ? 0 : this._gameTableModel.TableID.Value;
		}
	}

	public string TableGID
	{
		get
		{
			return (this._gameTableModel == null) ? null : this._gameTableModel.TableGID.Value;
		}
	}

	/// <summary>
	/// False when the hero has no seat at this table.
	/// </summary>
	public bool HSMActive
	{
		get
		{
			PlayerSlotLogic heroSlotLogic = this.GetHeroSlotLogic();
			return heroSlotLogic != null && heroSlotLogic.HSMState == HandStrengthMeterStateType.ACTIVE;
		}
	}

	public CardSet CommunityCards
	{
		get
		{
			return this._gameTableModel.GameTableCommunityCardsContainerModel.CommunityCards.Value;
		}
	}

	public BuyInWindowModel BuyInWindowModel
	{
		get
		{
			return this._gameTableModel.BuyInWindowModel;
		}
	}

	public GameType GameType
	{
		get
		{
			return this._gameTableModel.GameType.Value;
		}
	}

	public long SmallBlind
	{
		get
		{
			return this._gameTableModel.SmallBlind.Value;
		}
	}

	public long BigBlind
	{
		get
		{
			return this._gameTableModel.BigBlind.Value;
		}
	}

	public ChatModel ChatModel
	{
		get
		{
			return (this._gameTableModel == null) ? null : this._gameTableModel.ChatModel;
		}
	}

	public ChatModel RoomChatModel
	{
		get
		{
			return (this._gameTableModel == null) ? null : this._gameTableModel.RoomChatModel;
		}
	}

	public void UpdateTournamentName(string tournamentName)
	{
		this._gameTableModel.TableInfoModel.TournamentName = tournamentName;
	}

	public void UpdateTournamentPrize(ulong prize)
	{
		this._gameTableModel.TableInfoModel.TournamentPrize.Value = prize;
	}

	public void UpdateTournamentStatus(TournamentStatusType status)
	{
		this._gameTableModel.TableInfoModel.TournamentStatus.Value = status;
	}

	/// <summary>
	/// Ids outside 0–9 yield null instead of throwing. The status, odds and win handlers rely on
	/// this for out-of-range seat numbers.
	/// </summary>
	public PlayerSlotLogic GetPlayerSlotLogic(int id)
	{
		if (id < 0 || id >= 10)
		{
			return null;
		}
		return this._playerSlotLogics[id];
	}

	/// <summary>
	/// Marks each seat's hole-card model as the hero's when that seat's logic reports IsHeroSlot.
	/// It runs after config and details updates so the flags follow the current seating.
	/// </summary>
	public void UpdatePlayersHeroSlotCards()
	{
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList[playerSlotLogic.SlotID].HeroHoleCards.Value = playerSlotLogic.IsHeroSlot();
		}
	}

	public void UpdateFromMoneyMove(MoneyMove moneyMove)
	{
		this._gameTableModel.GameTablePotsModel.MoneyMoves.Value = moneyMove;
	}

	public void UpdateFromBoardMessage(BoardMessage boardMessage)
	{
		// Server board messages always interrupt whatever message is currently shown.
		this.SetBoardMessage(boardMessage.FullMessage, boardMessage.TimeoutSeconds, boardMessage.ShowTimer, true);
	}

	/// <summary>
	/// For each of the ten seats flagged in Players that received no regular cards, a single extra
	/// card is shown as that seat's choose-dealer card.
	/// </summary>
	public void UpdateFromPokerCardsMove(PokerCardsMove pokerCardsMove)
	{
		for (int i = 0; i < 10; i++)
		{
			if (pokerCardsMove.Players[i] && pokerCardsMove.PlayersCards[i].Cards.Count == 0)
			{
				if (pokerCardsMove.PlayersCardsExtra[i].Cards.Count == 1)
				{
					this.ShowChooseDealerCard(i, new Card(pokerCardsMove.PlayersCardsExtra[i].Cards[0]));
				}
				else if (pokerCardsMove.PlayersCardsExtra[i].Cards.Count > 1)
				{
					CardSet cardSet = new CardSet();
					foreach (int cardId in pokerCardsMove.PlayersCardsExtra[i].Cards)
					{
						cardSet.Add(new Card(cardId));
					}
				}
			}
		}
	}

	/// <summary>
	/// PlayerStructurePlayers is the seat count. It is cast to TableSlotCount and written to the
	/// hole-cards, slots, pots and dealer-button containers, so all four lay out the same number of
	/// seats.
	/// </summary>
	public void UpdateFromTableConfig(TableConfig tableConfig)
	{
		TableSlotCount tableSlotCount = (TableSlotCount)tableConfig.PlayerStructurePlayers;
		this._gameTableModel.TableGID.Value = tableConfig.Server.GID;
		this._gameTableModel.TableID.Value = tableConfig.Server.TableID;
		this._gameTableModel.BuyInWindowModel.TableGID = tableConfig.Server.GID;
		// Only the first PlayerStructurePlayers seats receive the config. The remaining seats keep
		// their previous state.
		for (int i = 0; i < tableConfig.PlayerStructurePlayers; i++)
		{
			this.GetPlayerSlotLogic(i).UpdateFromTableConfig(tableConfig);
		}
		this._gameTableModel.GameTableHoleCardsContainerModel.SlotCount.Value = tableSlotCount;
		this._gameTableModel.GameTableSlotsContainerModel.SlotCount.Value = tableSlotCount;
		this._gameTableModel.GameTablePotsModel.SlotCount.Value = tableSlotCount;
		this._gameTableModel.GameTableDealerButtonContainerModel.SlotCount.Value = tableSlotCount;
		// Updates the hero's waiting-list flag and the mini model's hero-on-table flag before the
		// blinds are written.
		this.UpdateFromTableConfigServer(tableConfig.Server);
		this._gameTableModel.SmallBlind.Value = tableConfig.MoneyStructureSb;
		this._gameTableModel.BigBlind.Value = tableConfig.MoneyStructureLb;
		this._gameTableModel.TableInfoModel.BigBlind = tableConfig.MoneyStructureLb;
		this._gameTableModel.TableInfoModel.SmallBlind = tableConfig.MoneyStructureSb;
		this._gameTableModel.TableInfoModel.TableGID.Value = tableConfig.Server.GID;
		this._gameTableModel.GameTableSlotsContainerModel.InviteSlotModel.TableGID = tableConfig.Server.GID;
	}

	/// <summary>
	/// Chooses the button bit set: the hero's PlayersButtons entry when the hero is seated,
	/// otherwise MiscButtons for a spectator. Every later decision reads bits from that set by
	/// index.
	/// </summary>
	public void UpdateFromGameInterfaceQuery(GameInterfaceQuery query)
	{
		int heroSlotId = this.GetHeroSlotId();
		BitArray32 tableActionButtons = (heroSlotId != -1) ? query.PlayersButtons[heroSlotId] : query.MiscButtons;
		this._gameTableModel.TableActionButtons = tableActionButtons;
		// The stand-up button is offered only at cash tables.
		this._gameTableModel.GameActionPanelContainerModel.ActiveStandUpButton.ForceValue = (!this.IsTournamentTable && tableActionButtons[3]);
		this._gameTableModel.GameActionPanelContainerModel.ActiveBackButton.ForceValue = tableActionButtons[5];
		// The rebuy button is active if any of bits 8 to 11 is set.
		this._gameTableModel.GameActionPanelContainerModel.ActiveRebuyButton.ForceValue = (tableActionButtons[8] || tableActionButtons[9] || tableActionButtons[11] || tableActionButtons[10]);
		// Bit 11 selects the rebuy-and-addon label, otherwise bit 10 selects addon, otherwise
		// rebuy. Bit 7 overrides all of these with the plain rebuy label. Example: bits 10 and 11
		// set with bit 7 clear gives IDS_BOARD_ACTION_REBUY_ADDON.
		string rebuyButtonLabelIDS = (!tableActionButtons[11]) ? ((!tableActionButtons[10]) ? "IDS_BOARD_ACTION_REBUY" : "IDS_BOARD_ACTION_ADDON") : "IDS_BOARD_ACTION_REBUY_ADDON";
		this._gameTableModel.GameActionPanelContainerModel.RebuyButtonLabelIDS.ForceValue = ((!tableActionButtons[7]) ? rebuyButtonLabelIDS : "IDS_BOARD_ACTION_REBUY");
		// Joining needs bit 12 and a full table (see CanJoinToWaitingList). Leaving needs bit 13
		// and the hero already waiting. Tournament tables never show the button.
		bool canJoinWaitingList = tableActionButtons[12] && this.CanJoinToWaitingList();
		bool canLeaveWaitingList = tableActionButtons[13] && this.CanLeaveWaitingList();
		this._gameTableModel.GameActionPanelContainerModel.ActiveWaitingButton.ForceValue = (!this.IsTournamentTable && (canJoinWaitingList || canLeaveWaitingList));
		this._gameTableModel.GameActionPanelContainerModel.ActiveRestButton.ForceValue = tableActionButtons[4];
		// Bits are checked in the order 29, 28, 4, 3, and the first set bit decides the
		// leave-table data. Bits 29 and 28 pass true as the second argument, while 4 and 3 pass
		// false. Example: bits 29 and 3 both set record SIT_OUT_NEXT_HAND with true.
		if (tableActionButtons[29])
		{
			Singleton<DashboardModelsContainer>.Instance.SettingsModel.UpdateLeaveTableData(this.TableGID, true, this.IsTournamentTable, LeaveTableActionType.SIT_OUT_NEXT_HAND);
		}
		else if (tableActionButtons[28])
		{
			Singleton<DashboardModelsContainer>.Instance.SettingsModel.UpdateLeaveTableData(this.TableGID, true, this.IsTournamentTable, LeaveTableActionType.STAND_UP_NEXT_HAND);
		}
		else if (tableActionButtons[4])
		{
			Singleton<DashboardModelsContainer>.Instance.SettingsModel.UpdateLeaveTableData(this.TableGID, false, this.IsTournamentTable, LeaveTableActionType.SIT_OUT_NEXT_HAND);
		}
		else if (tableActionButtons[3])
		{
			Singleton<DashboardModelsContainer>.Instance.SettingsModel.UpdateLeaveTableData(this.TableGID, false, this.IsTournamentTable, LeaveTableActionType.STAND_UP_NEXT_HAND);
		}
		// Rebuy (bit 7) and HSM (bit 27) are reported as available only at cash tables.
		Singleton<DashboardModelsContainer>.Instance.SettingsModel.UpdateRebuyAvailable(this.TableGID, !this.IsTournamentTable && tableActionButtons[7]);
		Singleton<DashboardModelsContainer>.Instance.SettingsModel.UpdateHSMAvailable(this.TableGID, !this.IsTournamentTable && tableActionButtons[27]);
		PlayerSlotLogic heroSlotLogic = this.GetHeroSlotLogic();
		// Runs only when the hero is seated. It disables the hero's HSM when HSM is unavailable,
		// and opens a rebuy window for the table when tournament data exists and bit 9 is set.
		if (heroSlotLogic != null)
		{
			bool hsmAvailable = !this.IsTournamentTable && tableActionButtons[27];
			if (!hsmAvailable)
			{
				heroSlotLogic.HSMState = HandStrengthMeterStateType.DISABLED;
			}
			TournamentData tournamentData = Singleton<TournamentsManager>.Instance.GetTournamentData(this.TournamentID);
			if (tournamentData != null && tableActionButtons[9])
			{
				Singleton<WindowsManager>.Instance.ShowWindow(Singleton<WindowViewFactory>.Instance.CreateRebuyWindow(this.TableGID, tournamentData, tableActionButtons), this.TableGID);
			}
		}
	}

	public void UpdateFromGameInterfaceStatus(GameInterfaceStatus status)
	{
		// Forwards the status to one seat per Money entry. Entries past seat 9 get a null logic
		// from GetPlayerSlotLogic and are skipped.
		for (int i = 0; i < status.Money.Length; i++)
		{
			PlayerSlotLogic playerSlotLogic = this.GetPlayerSlotLogic(i);
			if (playerSlotLogic != null)
			{
				playerSlotLogic.UpdateFromGameInterfaceStatus(status);
			}
		}
		PlayerSlotLogic sideToMoveSlot = this.GetPlayerSlotLogic(status.SideToMove);
		// No round element yet counts as not at showdown. In that state the seat to move still
		// gets its timer.
		HandHistoryElement handHistoryElement = this.LastElementTypeInHandHistory(HandHistoryElementType.ROUND);
		bool notAtShowdown = handHistoryElement == null || ((RoundElement)handHistoryElement).RoundType != RoundType.SHOWDOWN;
		if (sideToMoveSlot != null && notAtShowdown)
		{
			sideToMoveSlot.SetState(SlotState.TIMER, true);
		}
		this.UpdateAutoActionsPanel();
		PlayerSlotLogic heroSlotLogic = this.GetHeroSlotLogic();
		// Registers a move timer with the hero's MaxTimeToMove only when it is the hero's turn
		// outside showdown and the table is not in a blinds answer. UpdateFromPokerBoardData sets
		// AnswerBlinds.
		if (heroSlotLogic != null && sideToMoveSlot != null && sideToMoveSlot.PlayerID == heroSlotLogic.PlayerID && notAtShowdown && !this._gameTableModel.AnswerBlinds)
		{
			Singleton<TableManager>.Instance.AddTableEvent(this._gameTableModel.TableGID.Value, heroSlotLogic.MaxTimeToMove);
		}
		// On the hero's turn, an armed auto action is sent at once. Otherwise the panel state
		// follows the newest round: none or preflop gives PREFLOP, showdown gives AUTO, and any
		// other round gives POSTFLOP.
		if (this.IsHeroAction(status.SideToMove))
		{
			handHistoryElement = this.LastElementTypeInHandHistory(HandHistoryElementType.ROUND);
			if (this._gameTableModel.GameActionPanelContainerModel.IsAutoAction)
			{
				this.ApplyAutoAction();
			}
			else if (handHistoryElement == null || ((RoundElement)handHistoryElement).RoundType == RoundType.PREFLOP)
			{
				this._gameTableModel.GameActionPanelContainerModel.ActionPanelState.Value = GameActionPanelState.PREFLOP;
			}
			else if (((RoundElement)handHistoryElement).RoundType == RoundType.SHOWDOWN)
			{
				this._gameTableModel.GameActionPanelContainerModel.ActionPanelState.ForceValue = GameActionPanelState.AUTO;
			}
			else
			{
				this._gameTableModel.GameActionPanelContainerModel.ActionPanelState.Value = GameActionPanelState.POSTFLOP;
			}
		}
		else if (heroSlotLogic != null && heroSlotLogic.PlayerTakePartInGame && !this._gameTableModel.GameActionPanelContainerModel.ActiveBackButton.Value && !this._gameTableModel.GameActionPanelContainerModel.GameSuspended && this._gameTableModel.GameActionPanelContainerModel.ActiveAutoFoldButtonInteractable.Value)
		{
			this._gameTableModel.GameActionPanelContainerModel.ActionPanelState.ForceValue = GameActionPanelState.AUTO;
		}
		else if (this._gameTableModel.GameActionPanelContainerModel.ShowdownAllIn && heroSlotLogic != null && heroSlotLogic.PlayerTakePartInGame && !heroSlotLogic.FoldCards)
		{
			this._gameTableModel.GameActionPanelContainerModel.ActionPanelState.ForceValue = GameActionPanelState.HIDDEN;
		}
		else
		{
			this._gameTableModel.GameActionPanelContainerModel.ActionPanelState.ForceValue = GameActionPanelState.FOLD;
		}
		// Recomputes the raise presets from the panel state that was just chosen.
		this.UpdateHeroRaiseActionPanel();
		// This runs for every status received while the newest round is preflop. It updates the
		// EFGame game status and sends a hand-started analytics event each time.
		if (handHistoryElement != null && ((RoundElement)handHistoryElement).RoundType == RoundType.PREFLOP)
		{
			Singleton<EFGame>.Instance.UpdateGameStatus(this);
			Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGame>.Instance.CreateHandStartedEvent(this));
		}
		// Clears the table's time to move whenever the side to move is not the hero's seat, and
		// also when no hero is seated.
		if (heroSlotLogic == null || status.SideToMove != heroSlotLogic.SlotID)
		{
			Singleton<TableManager>.Instance.SetTimeToMove(this._gameTableModel.TableGID.Value, 0f);
		}
	}

	public bool IsHeroOnTable()
	{
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			if (playerSlotLogic.IsHeroSlot())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the id of the first seat in TIMER state, or -1 when no seat is timing.
	/// </summary>
	public int GetSlotMoveId()
	{
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			if (playerSlotLogic.SlotState == SlotState.TIMER)
			{
				return playerSlotLogic.SlotID;
			}
		}
		return -1;
	}

	/// <summary>
	/// When a full model is set and no mini model is, this raises OnFullTableDataReceived and
	/// pushes the game type to every seat and hole-card model. When both models are set and their
	/// GIDs differ, it re-keys the mini model, action panel, both chats and TableManager's current
	/// table to the new GID. Seat offsets, occupancy and empty-seat states are then updated in both
	/// cases.
	/// </summary>
	public void UpdateFromGameInterfaceConfig(GameInterfaceConfig config)
	{
		if (this._gameTableModel != null && this._miniGameTableModel == null)
		{
			if (this.OnFullTableDataReceived != null)
			{
				this.OnFullTableDataReceived(this._gameTableModel, config);
			}
			foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
			{
				playerSlotLogic.UpdateGameType((GameType)config.GameType);
			}
			foreach (GameTableHoleCardsModel gameTableHoleCardsModel in this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList)
			{
				gameTableHoleCardsModel.GameType.Value = (GameType)config.GameType;
				gameTableHoleCardsModel.TableGID = this._gameTableModel.TableGID.Value;
			}
		}
		else if (this._gameTableModel != null && this._miniGameTableModel != null && !this._gameTableModel.TableGID.Value.Equals(this._miniGameTableModel.TableGID))
		{
			// The old GID is kept so TableManager's current table switches only if it pointed at
			// this table.
			string tableGID = this._miniGameTableModel.TableGID;
			string newTableGID = this._gameTableModel.TableGID.Value;
			this._miniGameTableModel.TableGID = newTableGID;
			this._gameTableModel.GameActionPanelContainerModel.TableGID = newTableGID;
			this._gameTableModel.ChatModel.TableGID.Value = newTableGID;
			this._gameTableModel.RoomChatModel.TableGID.Value = newTableGID;
			if (Singleton<TableManager>.Instance.CurrentTableGID == tableGID)
			{
				Singleton<TableManager>.Instance.CurrentTableGID = newTableGID;
			}
		}
		Singleton<TableManager>.Instance.UpdateFromGameInterfaceConfig(this._gameTableModel, config);
		// The hero's seat is the index of our player id in config.Slots. When the player is
		// absent, heroOnTable is false and the offset falls back to 0.
		int heroSeat = Array.FindIndex(config.Slots, (PlayerInfoMini x) => x.ID == Singleton<PlayerManager>.Instance.OurPlayerID.Value);
		bool heroOnTable = heroSeat >= 0;
		if (heroSeat < 0)
		{
			heroSeat = 0;
		}
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			playerSlotLogic.UpdateFromGameInterfaceConfig(config);
		}
		this.UpdatePlayersHeroSlotCards();
		// Per-seat participation is copied only when more than one player takes part. At most
		// min(bit count, 10) seats are copied.
		if (config.PlayersTakePartInGame.GetSetBitCount() > 1)
		{
			for (int i = 0; i < Mathf.Min(config.PlayersTakePartInGame.Bits.Length, 10); i++)
			{
				GameTablePlayerSlotModel gameTablePlayerSlotModel = this._gameTableModel.GameTableSlotsContainerModel.PlayerSlotModels[i];
				if (gameTablePlayerSlotModel != null)
				{
					gameTablePlayerSlotModel.PlayerTakePartInGame = config.PlayersTakePartInGame.Bits[i];
				}
			}
		}
		this._gameTableModel.GameTableSlotsContainerModel.IsTournamentTable = this.IsTournamentTable;
		// The same hero seat offset goes to the slots, dealer button, pots and hole-cards
		// containers and to the action panel, so every layer uses one seat arrangement.
		this._gameTableModel.GameTableSlotsContainerModel.SlotSeatOffset.Value = heroSeat;
		this._gameTableModel.GameTableSlotsContainerModel.IsHeroOnTable.Value = heroOnTable;
		this._gameTableModel.GameTableDealerButtonContainerModel.SlotSeatOffset.Value = heroSeat;
		this._gameTableModel.GameTablePotsModel.SlotSeatOffset.Value = heroSeat;
		this._gameTableModel.GameTableHoleCardsContainerModel.SlotSeatOffset.Value = heroSeat;
		this._gameTableModel.GameActionPanelContainerModel.HeroSlotPosition = heroSeat;
		// Unoccupied seats become SIT_DOWN for a spectator at a cash table, and EMPTY when the
		// hero is seated or the table is a tournament. Their cards are cleared as well.
		this.SetEmptySlotToState((!heroOnTable && !this.IsTournamentTable) ? SlotState.SIT_DOWN : SlotState.EMPTY);
		this.InviteSlotLogic.UpdateInviteSlot(this.TableID, this.TableGID);
		if (this._gameTableModel != null)
		{
			Singleton<EFGame>.Instance.UpdateGameConfig(this, config, this.GetHeroSlotId());
			// Any mode other than GAME marks the game suspended. The status handler reads this
			// flag before offering the AUTO panel.
			this._gameTableModel.GameActionPanelContainerModel.GameSuspended = (config.GameMode != GameInterface.GameModeType.GAME);
			// A tournament sit-down analytics event is sent when the hero is seated and the mode
			// is PRE_GAME.
			if (this.IsTournamentTable && this.IsHeroOnTable() && config.GameMode == GameInterface.GameModeType.PRE_GAME)
			{
				Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGamePreparation>.Instance.CreateSitDownEvent(this.TableID));
			}
		}
	}

	public void UpdateFromTableConfigServer(TableConfigServer tableConfigServer)
	{
		// List.Find returns 0 when nothing matches, so a non-zero result means our id is in the
		// list. Example: WaitingID {12, 47} with our id 47 returns 47, so the waiting flag is
		// true.
		this._gameTableModel.GameActionPanelContainerModel.PlayerIsWaiting.Value = (tableConfigServer.WaitingID.Find((int x) => x == Singleton<PlayerManager>.Instance.OurPlayerID.Value) != 0);
		bool heroOnTable = false;
		// The same Find test on PlayersID decides whether the hero is seated. Only the mini model
		// receives this result.
		int heroPlayerId = tableConfigServer.PlayersID.Find((int x) => x == Singleton<PlayerManager>.Instance.OurPlayerID.Value);
		if (heroPlayerId > 0)
		{
			heroOnTable = true;
		}
		if (this._miniGameTableModel != null)
		{
			this._miniGameTableModel.IsHeroOnTable.Value = heroOnTable;
		}
	}

	/// <summary>
	/// Overwrites all ten seats from details.Players, so that array needs at least ten entries. The
	/// hero hole-card flags are refreshed afterwards.
	/// </summary>
	public void UpdateFromTableConfigServerDetails(TableConfigServerDetails details)
	{
		for (int i = 0; i < 10; i++)
		{
			this._playerSlotLogics[i].UpdateFromPlayerInfoMini(details.Players[i]);
		}
		this.UpdatePlayersHeroSlotCards();
	}

	/// <summary>
	/// Clears and rebuilds four parallel lists with ten entries each. Index i of the slot logics,
	/// slot models, player bets and hole-cards models then refers to seat i. Each seat starts
	/// EMPTY, with a new HSM model and the current table GID.
	/// </summary>
	private void FillGameTableModel()
	{
		this._playerSlotLogics.Clear();
		this._gameTableModel.GameTableSlotsContainerModel.PlayerSlotModels.Clear();
		this._gameTableModel.GameTablePotsModel.PlayerBets.Clear();
		this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList.Clear();
		for (int i = 0; i < 10; i++)
		{
			GameTablePlayerSlotModel gameTablePlayerSlotModel = new GameTablePlayerSlotModel();
			PlayerSlotLogic playerSlotLogic = new PlayerSlotLogic();
			playerSlotLogic.SetPlayerSlotModel(gameTablePlayerSlotModel);
			gameTablePlayerSlotModel.HandStrengthMeterModel = new HandStrengthMeterModel();
			gameTablePlayerSlotModel.SlotID = i;
			gameTablePlayerSlotModel.TableGID.Value = this._gameTableModel.TableGID.Value;
			playerSlotLogic.SetState(SlotState.EMPTY, true);
			this._playerSlotLogics.Add(playerSlotLogic);
			this._gameTableModel.GameTableSlotsContainerModel.PlayerSlotModels.Add(gameTablePlayerSlotModel);
			this._gameTableModel.GameTablePotsModel.PlayerBets.Add(0L);
			this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList.Add(new GameTableHoleCardsModel
			{
				SlotID = i
			});
		}
		// Copies every later TableGID change into the pots model.
		this._gameTableModel.TableGID.AddListener(delegate(string value)
		{
			this._gameTableModel.GameTablePotsModel.TableGID = value;
		}, true);
	}

	private int GetHeroSlotId()
	{
		return this.GetPlayerSlotId(Singleton<PlayerManager>.Instance.OurPlayerID.Value);
	}

	/// <summary>
	/// Linear scan that returns the first seat whose PlayerID matches. It returns -1 when there is
	/// no match or no model.
	/// </summary>
	private int GetPlayerSlotId(int playerId)
	{
		if (this._gameTableModel != null)
		{
			for (int i = 0; i < this._gameTableModel.GameTableSlotsContainerModel.PlayerSlotModels.Count; i++)
			{
				GameTablePlayerSlotModel gameTablePlayerSlotModel = this._gameTableModel.GameTableSlotsContainerModel.PlayerSlotModels[i];
				if (gameTablePlayerSlotModel.PlayerID == playerId)
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Shows the 3BB and 9BB buttons only in PREFLOP state, and the Raise12 and Raise34 buttons
	/// only in POSTFLOP state. It then decides which raise controls can be used from the hero's
	/// stack and the raise bounds.
	/// </summary>
	private void UpdateHeroRaiseActionPanel()
	{
		if (!this.IsHeroOnTable())
		{
			return;
		}
		GameActionPanelModel gameActionPanelContainerModel = this._gameTableModel.GameActionPanelContainerModel;
		gameActionPanelContainerModel.Active3BBButton.Value = (gameActionPanelContainerModel.ActionPanelState.Value == GameActionPanelState.PREFLOP);
		gameActionPanelContainerModel.Active9BBButton.Value = (gameActionPanelContainerModel.ActionPanelState.Value == GameActionPanelState.PREFLOP);
		gameActionPanelContainerModel.ActiveRaise12Button.Value = (gameActionPanelContainerModel.ActionPanelState.Value == GameActionPanelState.POSTFLOP);
		gameActionPanelContainerModel.ActiveRaise34Button.Value = (gameActionPanelContainerModel.ActionPanelState.Value == GameActionPanelState.POSTFLOP);
		// IsHeroOnTable passed above, so a hero logic exists here.
		PlayerSlotLogic heroSlotLogic = this.GetHeroSlotLogic();
		long slotMoney = heroSlotLogic.SlotMoney;
		long raiseMin = gameActionPanelContainerModel.RaiseMin;
		long raiseMax = gameActionPanelContainerModel.RaiseMax;
		long callCost = gameActionPanelContainerModel.CallCost;
		// When calling costs at least the whole stack, or both bounds are zero, manual raising is
		// disabled. The preset flags keep their previous values on this path.
		if (callCost >= slotMoney || (raiseMax == 0L && raiseMin == 0L))
		{
			gameActionPanelContainerModel.ActiveRaiseManualPanelInteractable.ForceValue = false;
			return;
		}
		gameActionPanelContainerModel.ActiveRaiseManualPanelInteractable.ForceValue = true;
		// Each preset is usable only when its target lies within RaiseMin to RaiseMax. Example:
		// min 40, max 500 and RaiseToPot 600 leaves the pot button disabled, while RaiseTo3BB 60
		// stays enabled.
		gameActionPanelContainerModel.Active3BBButtonInteractable.ForceValue = (gameActionPanelContainerModel.RaiseTo3BB >= raiseMin && gameActionPanelContainerModel.RaiseTo3BB <= raiseMax);
		gameActionPanelContainerModel.Active9BBButtonInteractable.ForceValue = (gameActionPanelContainerModel.RaiseTo9BB >= raiseMin && gameActionPanelContainerModel.RaiseTo9BB <= raiseMax);
		gameActionPanelContainerModel.ActiveRaise12ButtonInteractable.ForceValue = (gameActionPanelContainerModel.RaiseTo12Pot >= raiseMin && gameActionPanelContainerModel.RaiseTo12Pot <= raiseMax);
		gameActionPanelContainerModel.ActiveRaise34ButtonInteractable.ForceValue = (gameActionPanelContainerModel.RaiseTo34Pot >= raiseMin && gameActionPanelContainerModel.RaiseTo34Pot <= raiseMax);
		gameActionPanelContainerModel.ActiveRaisePotButtonInteractable.ForceValue = (gameActionPanelContainerModel.RaiseToPot >= raiseMin && gameActionPanelContainerModel.RaiseToPot <= raiseMax);
		// All-in is allowed when the stack fits under RaiseMax, or at any amount when betting is
		// not POT_LIMIT.
		gameActionPanelContainerModel.ActiveAllInButtonInteractable.ForceValue = (slotMoney <= raiseMax || gameActionPanelContainerModel.BettingType != BettingType.POT_LIMIT);
	}

	private void SetEmptySlotToState(SlotState slotState)
	{
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			if (!playerSlotLogic.IsSlotOccupied())
			{
				playerSlotLogic.SetState(slotState, false);
				playerSlotLogic.CleanCards();
			}
		}
	}

	/// <summary>
	/// Checks the four armed auto actions in a fixed order and disarms each one it checks. A later
	/// armed flag overwrites an earlier query, so an armed auto-fold wins over the others. The
	/// resulting query goes to the table connection, is logged with the call cost when it is a
	/// CALL, and triggers the table event.
	/// </summary>
	private void ApplyAutoAction()
	{
		PokerQuery pokerQuery = null;
		GameActionPanelModel gameActionPanelContainerModel = this._gameTableModel.GameActionPanelContainerModel;
		if (gameActionPanelContainerModel.AutoCheckFoldEnabled.Value)
		{
			// ActionsPossible bit 2 gates CHECK and bit 4 gates CALL. Example: with check/fold
			// armed and bit 2 clear, a FOLD is built.
			if (gameActionPanelContainerModel.ActionsPossible[2])
			{
				pokerQuery = this.BuildResponse(PokerQueryType.CHECK, gameActionPanelContainerModel);
			}
			else
			{
				pokerQuery = this.BuildResponse(PokerQueryType.FOLD, gameActionPanelContainerModel);
			}
			gameActionPanelContainerModel.AutoCheckFoldEnabled.Value = false;
		}
		if (gameActionPanelContainerModel.AutoCheckCallEnabled.Value)
		{
			// Check/call falls back to CHECK when CALL is not allowed. When neither is allowed, it
			// only disarms.
			if (gameActionPanelContainerModel.ActionsPossible[4])
			{
				pokerQuery = this.BuildResponse(PokerQueryType.CALL, gameActionPanelContainerModel);
			}
			else if (gameActionPanelContainerModel.ActionsPossible[2])
			{
				pokerQuery = this.BuildResponse(PokerQueryType.CHECK, gameActionPanelContainerModel);
			}
			gameActionPanelContainerModel.AutoCheckCallEnabled.Value = false;
		}
		if (gameActionPanelContainerModel.AutoCallAnyEnabled.Value)
		{
			if (gameActionPanelContainerModel.ActionsPossible[2])
			{
				pokerQuery = this.BuildResponse(PokerQueryType.CHECK, gameActionPanelContainerModel);
			}
			else
			{
				pokerQuery = this.BuildResponse(PokerQueryType.CALL, gameActionPanelContainerModel);
			}
			gameActionPanelContainerModel.AutoCallAnyEnabled.Value = false;
		}
		if (gameActionPanelContainerModel.AutoFoldEnabled.Value)
		{
			pokerQuery = this.BuildResponse(PokerQueryType.FOLD, gameActionPanelContainerModel);
			gameActionPanelContainerModel.AutoFoldEnabled.Value = false;
		}
		if (pokerQuery != null)
		{
			if (pokerQuery.QueryType == PokerQueryType.CALL)
			{
				Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGame>.Instance.CreateHandActionEvent(this, pokerQuery.QueryType, gameActionPanelContainerModel.CallCost, true));
			}
			else
			{
				Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGame>.Instance.CreateHandActionEvent(this, pokerQuery.QueryType, 0L, true));
			}
			Singleton<ConnectionManager>.Instance.GetTableConnection(this._gameTableModel.TableGID.Value).SendPokerQueryMessage(pokerQuery);
			Singleton<TableManager>.Instance.TriggerTableEvent(this._gameTableModel.TableGID.Value, true);
		}
	}

	private bool IsHeroAction(int sideToMove)
	{
		// True when the hero's seat index equals the seat to move.
		return this.GetHeroSlotId() == sideToMove;
	}

	/// <summary>
	/// Whenever the current call cost differs from the stored AutoCallCost, the new cost is stored
	/// and armed check/call is disarmed. An earlier check/call choice is therefore dropped when the
	/// amount to call changes.
	/// </summary>
	private void UpdateAutoActionsPanel()
	{
		if (this._gameTableModel.GameActionPanelContainerModel.CallCost != this._gameTableModel.GameActionPanelContainerModel.AutoCallCost.Value)
		{
			this._gameTableModel.GameActionPanelContainerModel.AutoCallCost.Value = this._gameTableModel.GameActionPanelContainerModel.CallCost;
			this._gameTableModel.GameActionPanelContainerModel.AutoCheckCallEnabled.Value = false;
		}
	}

	/// <summary>
	/// Copies Step and answer category from the panel, so the reply answers the request the server
	/// last sent.
	/// </summary>
	private PokerQuery BuildResponse(PokerQueryType action, GameActionPanelModel actionPanelModel)
	{
		return new PokerQuery
		{
			QueryType = action,
			Step = actionPanelModel.Step,
			AnswerCategory = actionPanelModel.PokerAnswerCategory.Value
		};
	}

	/// <summary>
	/// Scans from the newest element backwards and returns the latest element of the given type, or
	/// null.
	/// </summary>
	private HandHistoryElement LastElementTypeInHandHistory(HandHistoryElementType handHistoryElementType)
	{
		if (this._handHistory != null)
		{
			for (int i = this._handHistory.Count - 1; i >= 0; i--)
			{
				HandHistoryElement handHistoryElement = this._handHistory[i];
				if (handHistoryElement.ElementType == handHistoryElementType)
				{
					return handHistoryElement;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// True only when every seat with id below SlotCount is occupied. Example: at a six-seat table
	/// with seat 4 empty it returns false. Seats from SlotCount upwards are ignored.
	/// </summary>
	private bool CanJoinToWaitingList()
	{
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			if (playerSlotLogic.SlotID < (int)this.SlotCount && !playerSlotLogic.IsSlotOccupied())
			{
				return false;
			}
		}
		return true;
	}

	private bool CanLeaveWaitingList()
	{
		return this._gameTableModel.GameActionPanelContainerModel.PlayerIsWaiting.Value;
	}

	public void UpdateFromHandHistoryElement(PokerHandHistoryElement pokerHandHistoryElement)
	{
		// Null or empty text is ignored.
		if (pokerHandHistoryElement == null || string.IsNullOrEmpty(pokerHandHistoryElement.Text))
		{
			return;
		}
		string handText = pokerHandHistoryElement.Text;
		// Text containing a closing hand tag ends the hand: a hand-ended event is sent and the
		// table visuals are reset.
		if (handText.Contains("</hand>"))
		{
			Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGame>.Instance.CreateHandEndedEvent(this));
			this.ClearHandHistory();
		}
		else
		{
			// A hand header is made self-closing by replacing its last character, so "<hand
			// a=\"1\">" becomes "<hand a=\"1\"/>" before it is deserialized. The hand's game
			// details, hand number and both game trackers are then set from the result.
			if (handText.StartsWith("<hand"))
			{
				if (!handText.EndsWith("/>"))
				{
					handText = handText.Substring(0, handText.Length - 1) + "/>";
				}
				this._handHistory.Deserialize(handText);
				this.SetGameDetailsFromHandsHistory();
				this.HandNumber.ForceValue = ((this._handHistory != null) ? this._handHistory.ID : string.Empty);
				Singleton<EFGame>.Instance.StartNewHand(this, this._handHistory);
				Singleton<EFGameStop>.Instance.StartNewHand(this._gameTableModel.TableID.Value);
				return;
			}
			// Any other text is parsed as a single element. Text that cannot be parsed is dropped.
			HandHistoryElement historyElement = HandHistoryElement.Parse(handText);
			if (historyElement == null)
			{
				return;
			}
			historyElement.HandID = this.HandNumber.Value;
			InfoElement element = historyElement as InfoElement;
			if (element != null)
			{
				// Rake values from info elements go to EFGame. CANCEL_HAND clears the table and
				// returns before the element is recorded.
				switch (element.InfoActionType)
				{
				case InfoActionType.RAKE:
					Singleton<EFGame>.Instance.SetTotalRake(this, element.Value);
					break;
				case InfoActionType.RAKE_RAKE_HSM:
					Singleton<EFGame>.Instance.SetHSMRake(this, element.Value);
					break;
				case InfoActionType.CANCEL_HAND:
					this.ClearHandHistory();
					return;
				}
			}
			// The element is recorded first, then applied to the seats, then used for the board
			// label.
			this._handHistory.Add(historyElement);
			this.UpdatePlayerData(historyElement);
			this.UpdateGameTableMessageLabel(historyElement);
		}
	}

	public void UpdateFromPokerBoardData(PokerBoardData pokerBoardData)
	{
		// Order matters here. All action buttons are switched off first, so any button that is not
		// re-enabled below stays off. The answer category is stored before the panel data because
		// it may send an automatic reply. Panel costs and bounds are written before
		// SetActionPanelButtons, because that method recomputes the raise presets from them.
		this._gameTableModel.AnswerBlinds = (pokerBoardData.AnswerCategory == PokerAnswerCategory.BLINDS);
		this.DeactivateAllActionPanelButtons(this._gameTableModel);
		this.UpdateAnswerCategory(pokerBoardData.Step, pokerBoardData.AnswerCategory);
		this._gameTableModel.GameTableCommunityCardsContainerModel.CommunityCards.Value = pokerBoardData.CommunityCards.ToCardSet();
		this._gameTableModel.GameTableCommunityCardsContainerModel.TableGID = this.TableGID;
		this.UpdateHeroBestRank();
		this.UpdateDealerPosition(pokerBoardData);
		this.UpdateTotalPot(pokerBoardData);
		this.UpdateActionPanelData(pokerBoardData);
		this.UpdateBetsAndPots(pokerBoardData);
		this.SetActionPanelButtons(this._gameTableModel, pokerBoardData);
		// Snapshot of the seats reporting IsInGame, used for all-in odds and deal animations.
		List<PlayerSlotLogic> playersInGame = this._playerSlotLogics.ToList<PlayerSlotLogic>().FindAll((PlayerSlotLogic x) => x.IsInGame());
		this.UpdateSlotsBetsAndOdds(pokerBoardData, playersInGame);
		this.UpdateSlots(pokerBoardData, playersInGame);
		// The game counts as in progress when more than one seat has a PlayerID above zero.
		this._gameTableModel.IsGameInProgress.Value = (this._gameTableModel.GameTableSlotsContainerModel.PlayerSlotModels.FindAll((GameTablePlayerSlotModel x) => x.PlayerID > 0).Count > 1);
		this._gameTableModel.GameTableCommunityCardsContainerModel.IsGameInProgress.Value = this._gameTableModel.IsGameInProgress.Value;
	}

	public PlayerSlotLogic GetHeroSlotLogic()
	{
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			if (playerSlotLogic.IsHeroSlot())
			{
				return playerSlotLogic;
			}
		}
		return null;
	}

	/// <summary>
	/// A message replaces the current one only when interrupting, or when the current DisplayTime
	/// is zero or less. Non-interrupting round labels are therefore dropped while a timed message
	/// is still set.
	/// </summary>
	public void SetBoardMessage(string messageText, float displayTime, bool showTimeout, bool interruptCurrentMessage)
	{
		GameTableMessageLabelContainerModel gameTableMessageLabelContainerModel = this._gameTableModel.GameTableMessageLabelContainerModel;
		if (interruptCurrentMessage || gameTableMessageLabelContainerModel.DisplayTime <= 0f)
		{
			gameTableMessageLabelContainerModel.DisplayTime = displayTime;
			gameTableMessageLabelContainerModel.ShowTimeout = showTimeout;
			gameTableMessageLabelContainerModel.MessageText.ForceValue = messageText;
		}
	}

	/// <summary>
	/// Source or target -5 routes to the room chat, and -6 routes to the table chat. The -5 check
	/// comes first, and any other ids drop the message.
	/// </summary>
	public void AddChatMessage(int sourceId, int targetId, ChatItemData chatItemData)
	{
		ChatModel chatModel = null;
		if (sourceId == -5 || targetId == -5)
		{
			chatModel = this._gameTableModel.RoomChatModel;
		}
		else if (sourceId == -6 || targetId == -6)
		{
			chatModel = this._gameTableModel.ChatModel;
		}
		if (chatModel != null)
		{
			chatModel.ChatMessages.Add(chatItemData);
		}
	}

	private void ShowChooseDealerCard(int slotId, Card card)
	{
		this.GetPlayerSlotLogic(slotId).ShowChooseDealerCard(card);
	}

	/// <summary>
	/// Hole cards are visible when the set is non-empty and the seat is not already in SHOW_CARDS.
	/// With two or more cards, visibility is instead set by whether the first two cards are equal.
	/// </summary>
	private void SetPlayerCards(int slotId, CardSet cards)
	{
		PlayerSlotLogic playerSlotLogic = this.GetPlayerSlotLogic(slotId);
		playerSlotLogic.SetShowCards(cards);
		if (slotId < this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList.Count)
		{
			this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList[slotId].Visibility.Value = (cards.Count > 0 && playerSlotLogic.SlotState != SlotState.SHOW_CARDS);
			if (cards.Count > 1)
			{
				this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList[slotId].Visibility.Value = cards[0].Equals(cards[1]);
			}
		}
	}

	/// <summary>
	/// Sets the main buttons from ActionsPossible: bits 6 or 11 enable raise, bit 16 picks the
	/// raise/bet label, bit 1 enables fold, and bits 2 or 4 enable check/call. The raise presets
	/// are recomputed before the new ActionsPossible is stored on the panel.
	/// </summary>
	private void SetActionPanelButtons(GameTableModel tableModel, PokerBoardData pokerBoardData)
	{
		GameActionPanelModel gameActionPanelContainerModel = tableModel.GameActionPanelContainerModel;
		bool canRaise = pokerBoardData.ActionsPossible[6] || pokerBoardData.ActionsPossible[11];
		gameActionPanelContainerModel.ActiveRaiseButtonInteractable.Value = canRaise;
		gameActionPanelContainerModel.RaiseBetButtonLabel.Value = pokerBoardData.ActionsPossible[16];
		gameActionPanelContainerModel.ActiveFoldButtonInteractable.Value = pokerBoardData.ActionsPossible[1];
		gameActionPanelContainerModel.ActiveCheckButtonInteractable.Value = (pokerBoardData.ActionsPossible[2] || pokerBoardData.ActionsPossible[4]);
		this.UpdateHeroRaiseActionPanel();
		gameActionPanelContainerModel.ActionsPossible = pokerBoardData.ActionsPossible;
		// Availability of the auto buttons: bit 0 for check/fold, bits 2 or 4 for check/call, bits
		// 5 or 3 for call-any, and bit 1 for auto-fold.
		gameActionPanelContainerModel.ActiveAutoCheckFoldButtonInteractable.Value = pokerBoardData.ActionsPossible[0];
		gameActionPanelContainerModel.ActiveAutoCheckCallButtonInteractable.Value = (pokerBoardData.ActionsPossible[2] || pokerBoardData.ActionsPossible[4]);
		gameActionPanelContainerModel.ActiveAutoCallAnyButtonInteractable.Value = (pokerBoardData.ActionsPossible[5] || pokerBoardData.ActionsPossible[3]);
		gameActionPanelContainerModel.ActiveAutoFoldButtonInteractable.Value = pokerBoardData.ActionsPossible[1];
		// An armed check/fold that is no longer offered turns into an armed plain fold, so the
		// hero still folds when the turn comes.
		if (gameActionPanelContainerModel.AutoCheckFoldEnabled.Value && !gameActionPanelContainerModel.ActiveAutoCheckFoldButtonInteractable.Value)
		{
			gameActionPanelContainerModel.AutoCheckFoldEnabled.Value = false;
			gameActionPanelContainerModel.AutoFoldEnabled.Value = true;
		}
	}

	private void DeactivateAllActionPanelButtons(GameTableModel tableModel)
	{
		tableModel.GameActionPanelContainerModel.ActiveCheckButtonInteractable.Value = false;
		tableModel.GameActionPanelContainerModel.ActiveFoldButtonInteractable.Value = false;
		tableModel.GameActionPanelContainerModel.ActiveRaiseButtonInteractable.Value = false;
		tableModel.GameActionPanelContainerModel.ActiveRaisePotButtonInteractable.Value = false;
		tableModel.GameActionPanelContainerModel.ActiveAllInButtonInteractable.Value = false;
		tableModel.GameActionPanelContainerModel.ActiveAutoCheckCallButtonInteractable.Value = false;
		tableModel.GameActionPanelContainerModel.ActiveAutoFoldButtonInteractable.Value = false;
		tableModel.GameActionPanelContainerModel.ActiveAutoCallAnyButtonInteractable.Value = false;
		tableModel.GameActionPanelContainerModel.ActiveAutoCheckFoldButtonInteractable.Value = false;
	}

	/// <summary>
	/// Resets the table visuals and clears the mini model's win flag and time to move.
	/// </summary>
	private void ClearHandHistory()
	{
		this.ClearTableElements();
		if (this._miniGameTableModel != null)
		{
			this._miniGameTableModel.Win.ForceValue = false;
			this._miniGameTableModel.TimeToMakeMove.ForceValue = 0f;
		}
	}

	private void ClearTableElements()
	{
		// Clears the board message with an interrupt, zeroes every bet and pot, and removes the
		// community cards.
		this.SetBoardMessage(string.Empty, 0f, false, true);
		for (int i = 0; i < this._gameTableModel.GameTablePotsModel.PlayerBets.Count; i++)
		{
			this._gameTableModel.GameTablePotsModel.PlayerBets.Update(i, 0L);
		}
		this._gameTableModel.GameTablePotsModel.MainPot.ForceValue = 0L;
		this._gameTableModel.GameTablePotsModel.SidePot2.ForceValue = 0L;
		this._gameTableModel.GameTablePotsModel.SidePot1.ForceValue = 0L;
		this._gameTableModel.GameTablePotsModel.TotalPot.ForceValue = 0L;
		this._gameTableModel.GameTableCommunityCardsContainerModel.CommunityCards.ForceValue = null;
		// Dealer 10 lies outside the seat range 0–9. The hero's best rank is then recomputed
		// against the emptied board.
		this._gameTableModel.GameTableDealerButtonContainerModel.Dealer.ForceValue = 10;
		this.UpdateHeroBestRank();
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			playerSlotLogic.CleanCards();
		}
	}

	/// <summary>
	/// Game type, betting type and blinds are copied from the hand header only while the hero is
	/// seated. The raise presets rely on BettingType.
	/// </summary>
	private void SetGameDetailsFromHandsHistory()
	{
		if (this._gameTableModel != null && this.IsHeroOnTable())
		{
			this._gameTableModel.GameActionPanelContainerModel.GameType = this._handHistory.GameType;
			this._gameTableModel.GameActionPanelContainerModel.BettingType = this._handHistory.BettingType;
			this._gameTableModel.GameActionPanelContainerModel.BigBlind = this._handHistory.BigBlind;
			this._gameTableModel.GameActionPanelContainerModel.SmallBlind = this._handHistory.SmallBlind;
		}
	}

	/// <summary>
	/// FLOP, TURN and RIVER rounds show their enum name for one second without interrupting the
	/// current message.
	/// </summary>
	private void UpdateGameTableMessageLabel(HandHistoryElement hhe)
	{
		if (this._gameTableModel != null && hhe.ElementType == HandHistoryElementType.ROUND)
		{
			RoundElement roundElement = (RoundElement)hhe;
			RoundType roundType = roundElement.RoundType;
			if (roundType == RoundType.FLOP || roundType == RoundType.TURN || roundType == RoundType.RIVER)
			{
				this.SetBoardMessage(roundType.ToString(), 1f, false, false);
			}
		}
	}

	/// <summary>
	/// Routes each element type to its handler. GAME_ACTION is also passed to TableManager, and WIN
	/// also produces a chat line.
	/// </summary>
	private void UpdatePlayerData(HandHistoryElement hhe)
	{
		switch (hhe.ElementType)
		{
		case HandHistoryElementType.SETUP:
			this.UpdateSetupAction(hhe);
			break;
		case HandHistoryElementType.GAME_ACTION:
			this.UpdateGameAction(hhe);
			Singleton<TableManager>.Instance.UpdateGameAction(this._gameTableModel, hhe);
			break;
		case HandHistoryElementType.INFO:
			this.UpdateInfoAction(hhe);
			break;
		case HandHistoryElementType.CARDS:
			this.UpdateCardsAction(hhe);
			break;
		case HandHistoryElementType.WIN:
			this.UpdateWinAction(hhe);
			this.AddWinChatMessage(hhe);
			break;
		case HandHistoryElementType.ROUND:
			this.UpdateRoundAction(hhe);
			break;
		}
	}

	/// <summary>
	/// The pot amount goes to EFGame for every win element. Seat, winning cards and hero winnings
	/// are applied only for seats 0–9, and a hero win sets the mini model's Win flag.
	/// </summary>
	private void UpdateWinAction(HandHistoryElement hhe)
	{
		WinElement winElement = (WinElement)hhe;
		Singleton<EFGame>.Instance.AddPot(this, winElement.Amount);
		if (winElement.Seat >= 0 && winElement.Seat < 10)
		{
			PlayerSlotLogic playerSlotLogic = this.GetPlayerSlotLogic(winElement.Seat);
			playerSlotLogic.UpdateWinAction(winElement);
			this._gameTableModel.GameTableCommunityCardsContainerModel.WinningCards.Value = winElement.HandRank;
			if (playerSlotLogic.IsHeroSlot())
			{
				Singleton<EFGame>.Instance.AddWinnings(this, winElement.Amount);
				if (this._miniGameTableModel != null)
				{
					this._miniGameTableModel.Win.ForceValue = true;
				}
			}
		}
	}

	private void AddWinChatMessage(HandHistoryElement hhe)
	{
		WinElement winElement = (WinElement)hhe;
		if (winElement.Seat >= 0 && winElement.Seat < 10)
		{
			PlayerSlotLogic playerSlotLogic = this.GetPlayerSlotLogic(winElement.Seat);
			// Pot 0 uses the main-pot text. Any other pot number is formatted into the side-pot
			// text.
			string potText = (winElement.Pot == 0L) ? LocalizationManager.GetText("IDS_RESULT_MAIN_POT_FULL") : string.Format(LocalizationManager.GetText("IDS_RESULT_SIDE_POT_FULL"), new object[]
			{
				winElement.Pot
			});
			string chatMessage;
			// A hand rank with exactly five cards counts as a shown hand, and its rank description
			// is added as a fifth format argument. Otherwise the no-show template takes four
			// arguments: hand number, nick, pot text and amount.
			bool showdown = winElement.HandRank != (CardSet)null && winElement.HandRank.Count == 5;
			if (showdown)
			{
				string handRankCardMessage = CardUtilities.GetHandRankCardMessage(winElement.HandRank);
				chatMessage = string.Format("<color=#789ABB>" + LocalizationManager.GetText("IDS_HAND_RESULT") + "</color>", new object[]
				{
					"<color=#8bc34a>#" + this.HandNumber.Value + "</color>",
					playerSlotLogic.PlayerNick,
					potText,
					winElement.Amount,
					handRankCardMessage
				});
			}
			else
			{
				chatMessage = string.Format("<color=#789ABB>" + LocalizationManager.GetText("IDS_HAND_RESULT_NOSHOW") + "</color>", new object[]
				{
					"<color=#8bc34a>#" + this.HandNumber.Value + "</color>",
					playerSlotLogic.PlayerNick,
					potText,
					winElement.Amount
				});
			}
			// Posted to the table chat (-6) with PlayerID 0.
			this.AddChatMessage(-6, -6, new ChatItemData
			{
				ChatMessage = chatMessage,
				PlayerID = 0
			});
		}
	}

	/// <summary>
	/// Only CANCEL_HAND has an effect, which is to clear the table visuals.
	/// </summary>
	private void UpdateInfoAction(HandHistoryElement hhe)
	{
		InfoElement infoElement = (InfoElement)hhe;
		InfoActionType infoActionType = infoElement.InfoActionType;
		if (infoActionType != InfoActionType.CANCEL_HAND)
		{
			return;
		}
		this.ClearTableElements();
	}

	/// <summary>
	/// A new round is passed to every seat, and all four armed auto actions are disarmed so they do
	/// not carry into the next street.
	/// </summary>
	private void UpdateRoundAction(HandHistoryElement hhe)
	{
		RoundElement roundElement = (RoundElement)hhe;
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			playerSlotLogic.UpdateRoundAction(roundElement);
		}
		this._gameTableModel.GameActionPanelContainerModel.AutoCheckCallEnabled.Value = false;
		this._gameTableModel.GameActionPanelContainerModel.AutoFoldEnabled.Value = false;
		this._gameTableModel.GameActionPanelContainerModel.AutoCallAnyEnabled.Value = false;
		this._gameTableModel.GameActionPanelContainerModel.AutoCheckFoldEnabled.Value = false;
	}

	private void UpdateSetupAction(HandHistoryElement hhe)
	{
		SetupElement setupElement = (SetupElement)hhe;
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			playerSlotLogic.UpdateSetupAction(setupElement);
		}
	}

	/// <summary>
	/// The element's Seat picks the seat logic. When the hero is dealt cards at that seat, the mini
	/// model's HaveCards flag is set.
	/// </summary>
	private void UpdateCardsAction(HandHistoryElement hhe)
	{
		CardsElement cardsElement = (CardsElement)hhe;
		PlayerSlotLogic playerSlotLogic = this.GetPlayerSlotLogic((int)cardsElement.Seat);
		playerSlotLogic.UpdateCardsAction(cardsElement);
		if (cardsElement.CardsActionType == CardsActionType.DEAL && playerSlotLogic.IsHeroSlot() && playerSlotLogic.SlotID == (int)cardsElement.Seat && this._miniGameTableModel != null)
		{
			this._miniGameTableModel.HaveCards.Value = true;
		}
	}

	private void UpdateGameAction(HandHistoryElement hhe)
	{
		GameActionElement gameActionElement = (GameActionElement)hhe;
		PlayerSlotLogic playerSlotLogic = this.GetPlayerSlotLogic((int)gameActionElement.Seat);
		playerSlotLogic.UpdateGameAction(gameActionElement);
	}

	/// <summary>
	/// Step and category are stored for BuildResponse. BLINDS and SHOWCARDS requests are answered
	/// at once with YES and zero money, and logged with false as the last argument, whereas
	/// ApplyAutoAction passes true.
	/// </summary>
	private void UpdateAnswerCategory(int step, PokerAnswerCategory answerCategory)
	{
		this._gameTableModel.GameActionPanelContainerModel.Step = step;
		this._gameTableModel.GameActionPanelContainerModel.PokerAnswerCategory.ForceValue = answerCategory;
		if (answerCategory == PokerAnswerCategory.BLINDS || answerCategory == PokerAnswerCategory.SHOWCARDS)
		{
			Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGame>.Instance.CreateHandActionEvent(this, PokerQueryType.YES, 0L, false));
			Singleton<ConnectionManager>.Instance.GetTableConnection(this._gameTableModel.TableGID.Value).SendPokerQueryMessage(new PokerQuery
			{
				QueryType = PokerQueryType.YES,
				Step = step,
				AnswerCategory = answerCategory,
				MoneyCount = 0L
			});
		}
	}

	/// <summary>
	/// The dealer seat is written to the button container, every seat logic and every hole-cards
	/// model, so the dealer-relative layouts agree.
	/// </summary>
	private void UpdateDealerPosition(PokerBoardData pokerBoardData)
	{
		this._gameTableModel.GameTableDealerButtonContainerModel.Dealer.Value = pokerBoardData.Dealer;
		foreach (PlayerSlotLogic playerSlotLogic in this._playerSlotLogics)
		{
			playerSlotLogic.SetDealerPosition(pokerBoardData.Dealer);
		}
		this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList.ForEach(delegate(GameTableHoleCardsModel x)
		{
			x.DealerPosition = pokerBoardData.Dealer;
		});
		this._gameTableModel.GameTableHoleCardsContainerModel.DealerPosition = pokerBoardData.Dealer;
	}

	/// <summary>
	/// For each of ten seats this adds PotHand[i] plus either a positive SlotMoney[i] or, when
	/// SlotMoney[i] is not positive, the sum of that seat's four street bets, and finally adds
	/// PotDead. Example: PotHand[0] 300, seat 2 with SlotMoney 0 and street bets 20, 40, 0, 0,
	/// PotDead 10 and everything else 0 gives 370.
	/// </summary>
	private void UpdateTotalPot(PokerBoardData pokerBoardData)
	{
		long totalPot = 0L;
		for (int i = 0; i < 10; i++)
		{
			totalPot += pokerBoardData.PotHand[i];
			if (pokerBoardData.SlotMoney[i] > 0L)
			{
				totalPot += pokerBoardData.SlotMoney[i];
			}
			else
			{
				for (int j = 0; j < 4; j++)
				{
					totalPot += pokerBoardData.BetsStreetStacks[i, j];
				}
			}
		}
		totalPot += pokerBoardData.PotDead;
		this._gameTableModel.GameActionPanelContainerModel.TotalPot = totalPot;
		this._gameTableModel.GameTablePotsModel.TotalPot.Value = totalPot;
	}

	private void UpdateActionPanelData(PokerBoardData boardData)
	{
		// The raise bounds come from the board data's RaiseTo and RaiseToMax.
		this._gameTableModel.GameActionPanelContainerModel.CallCost = boardData.CallCost;
		this._gameTableModel.GameActionPanelContainerModel.RaiseMin = boardData.RaiseTo;
		this._gameTableModel.GameActionPanelContainerModel.RaiseMax = boardData.RaiseToMax;
		long raiseTo = this._gameTableModel.GameActionPanelContainerModel.RaiseTo;
		// The stored raise target is clamped into the new bounds, minimum first and then maximum.
		// Example: min 80, max 400 turns 50 into 80 and 500 into 400. When min exceeds max, max
		// wins.
		raiseTo = ((raiseTo >= boardData.RaiseTo) ? raiseTo : boardData.RaiseTo);
		this._gameTableModel.GameActionPanelContainerModel.RaiseTo = ((raiseTo <= boardData.RaiseToMax) ? raiseTo : boardData.RaiseToMax);
		this._gameTableModel.GameActionPanelContainerModel.Rake = boardData.Rake;
		this._gameTableModel.GameActionPanelContainerModel.ShowdownAllIn = boardData.IsShowdownAllin;
		// The call cost is kept only when bit 4 (call) is allowed, and is otherwise zero.
		if (boardData.ActionsPossible[4])
		{
			this._gameTableModel.GameActionPanelContainerModel.CallCost = boardData.CallCost;
		}
		else
		{
			this._gameTableModel.GameActionPanelContainerModel.CallCost = 0L;
		}
	}

	private void UpdateBetsAndPots(PokerBoardData pokerBoardData)
	{
		// Covers only seats below the pots model's SlotCount.
		int slotCount = (int)this._gameTableModel.GameTablePotsModel.SlotCount.Value;
		for (int i = 0; i < slotCount; i++)
		{
			// A positive SlotMoney is shown as the seat's bet. Otherwise the bet is the sum of the
			// four street bets, and only in that case is the hero's street sum stored on the
			// panel.
			if (pokerBoardData.SlotMoney[i] > 0L)
			{
				this._gameTableModel.GameTablePotsModel.PlayerBets[i] = pokerBoardData.SlotMoney[i];
			}
			else
			{
				long betsStreetSum = 0L;
				for (int j = 0; j < 4; j++)
				{
					betsStreetSum += pokerBoardData.BetsStreetStacks[i, j];
				}
				this._gameTableModel.GameTablePotsModel.PlayerBets.Update(i, betsStreetSum);
				if (i == this._gameTableModel.GameActionPanelContainerModel.HeroSlotPosition)
				{
					this._gameTableModel.GameActionPanelContainerModel.BetsStreetSum = betsStreetSum;
				}
			}
		}
		// The main pot falls back to PotDead when PotHand[0] is zero or less. Side pots come from
		// PotHand[1] and PotHand[2].
		this._gameTableModel.GameTablePotsModel.MainPot.Value = ((pokerBoardData.PotHand[0] <= 0L) ? pokerBoardData.PotDead : pokerBoardData.PotHand[0]);
		this._gameTableModel.GameTablePotsModel.SidePot1.Value = pokerBoardData.PotHand[1];
		this._gameTableModel.GameTablePotsModel.SidePot2.Value = pokerBoardData.PotHand[2];
	}

	/// <summary>
	/// The hero's stack is reported before BetsHand is overwritten, so EFGame receives Money minus
	/// the previous BetsHand. During an all-in showdown, players still in the hand switch to
	/// SHOW_CARDS, and odds appear only for those who have not folded.
	/// </summary>
	private void UpdateSlotsBetsAndOdds(PokerBoardData pokerBoardData, List<PlayerSlotLogic> playersInGame)
	{
		for (int i = 0; i < pokerBoardData.BetsHand.Length; i++)
		{
			PlayerSlotLogic playerSlotLogic = this.GetPlayerSlotLogic(i);
			if (playerSlotLogic != null)
			{
				if (playerSlotLogic.IsHeroSlot())
				{
					Singleton<EFGame>.Instance.UpdateStack(this, playerSlotLogic.Money - playerSlotLogic.BetsHand, playerSlotLogic.Money);
				}
				playerSlotLogic.BetsHand = pokerBoardData.BetsHand[i];
			}
		}
		for (int j = 0; j < pokerBoardData.ShowdownOdds.Length; j++)
		{
			PlayerSlotLogic playerSlotLogic = this.GetPlayerSlotLogic(j);
			if (playerSlotLogic != null)
			{
				playerSlotLogic.SetWinPercent(pokerBoardData.ShowdownOdds[j]);
			}
		}
		if (pokerBoardData.IsShowdownAllin)
		{
			foreach (PlayerSlotLogic playerSlotLogic in playersInGame)
			{
				playerSlotLogic.SetOddsVisible(!playerSlotLogic.FoldCards);
				playerSlotLogic.SetState(SlotState.SHOW_CARDS, true);
			}
		}
	}

	private void UpdateHeroBestRank()
	{
		PlayerSlotLogic heroSlotLogic = this.GetHeroSlotLogic();
		if (heroSlotLogic != null)
		{
			heroSlotLogic.UpdateBestRank();
		}
	}

	/// <summary>
	/// Walks every seat once, starting after the dealer and wrapping around. Example: Dealer 3 and
	/// ten entries visits 4 to 9, then 0 to 3. dealtCount counts earlier seats that hold two or
	/// more cards and becomes each seat's animation delay, so cards animate out in dealing order.
	/// </summary>
	private void UpdateSlots(PokerBoardData pokerBoardData, List<PlayerSlotLogic> playersInGame)
	{
		int firstSeat = pokerBoardData.Dealer + 1 >= GameInterface.SlotCount ? 0 : (pokerBoardData.Dealer + 1);
		int dealtCount = 0;
		for (int i = firstSeat; i < pokerBoardData.PlayerCards.Length + firstSeat; i++)
		{
			int slotId = i % pokerBoardData.PlayerCards.Length;
			if (slotId < this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList.Count)
			{
				if (pokerBoardData.PlayerCards[slotId].ToCardSet().Count > 1)
				{
					CardsLine32 cardsLine = pokerBoardData.PlayerCards[slotId];
					// The hero's cards are applied through the hero logic, and only while the hero
					// is seated. Other seats have the delay, animation and player count written to
					// their hole-cards model.
					if (this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList[slotId].HeroHoleCards.Value)
					{
						if (this.IsHeroOnTable())
						{
							PlayerSlotLogic heroSlotLogic = this.GetHeroSlotLogic();
							heroSlotLogic.SetAnimationDelayCount(dealtCount);
							// Deal animation runs only while the board has no community cards.
							heroSlotLogic.SetWithAnimation(pokerBoardData.CommunityCards.Cards.Count == 0);
							heroSlotLogic.SetPlayersInGame(playersInGame.Count);
							heroSlotLogic.SetDealCards(cardsLine.ToCardSet().Count > 1);
							this.SetPlayerCards(slotId, cardsLine.ToCardSet());
						}
					}
					else
					{
						this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList[slotId].AnimationDelayCount = dealtCount;
						this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList[slotId].WithAnimation = (pokerBoardData.CommunityCards.Cards.Count == 0);
						this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList[slotId].PlayersInGame = playersInGame.Count;
						this.SetPlayerCards(slotId, cardsLine.ToCardSet());
					}
					if (cardsLine.ToCardSet().Count > 1)
					{
						dealtCount++;
					}
				}
				else if (this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList[slotId].HeroHoleCards.Value)
				{
					if (this.IsHeroOnTable())
					{
						this.GetHeroSlotLogic().SetDealCards(false);
					}
				}
				else
				{
					// A non-hero seat with fewer than two cards has its hole cards hidden.
					this._gameTableModel.GameTableHoleCardsContainerModel.HoleCardsModelList[slotId].Visibility.Value = false;
				}
			}
		}
	}

	/// <summary>
	/// Handlers receive the full model and the config that triggered the event.
	/// </summary>
	public delegate void FullTableDataReceived(GameTableModel gameTableModel, GameInterfaceConfig config);
}
