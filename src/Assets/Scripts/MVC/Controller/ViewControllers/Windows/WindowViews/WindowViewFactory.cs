/*
 * Builds window views for the UI. Each Create method calls Instantiate on one of the serialized
 * view fields, casts the result to the concrete view type and assigns a model to view.Model before
 * returning it. Some methods choose between several windows from game state, such as tournament
 * place, jackpot arena round or whether the table is a tournament table. CreateBuyInWindow can
 * instead show an out-of-gamechips window itself and return null. Where a model mirrors the
 * player's gamechips or gold, the factory subscribes a listener and removes it in the view's
 * onDestroy. ConnectionLoaderService, for one, passes the result on to WindowsManager.ShowWindow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class WindowViewFactory : Singleton<WindowViewFactory>
{
	/// <summary>
	/// These are prefabs assigned in the Inspector; each Create method calls Instantiate on one of
	/// them and casts the result to the view type it needs.
	/// </summary>
	[SerializeField]
	BuyInWindowView _buyInWindowView;
	[SerializeField]
	MessageWindowView _messageWindowView;
	[SerializeField]
	OutOfGamechipsWindowView _outOfGamechipsWindowView;
	[SerializeField]
	CloseAllTableWindowView _closeAllTableWindowView;
	[SerializeField]
	ConnectionLoaderView _connectionLoaderView;
	[SerializeField]
	JackpotArenaTournamentWinWindowView _jackpotArenaTournamentWinWindowView;
	[SerializeField]
	JackpotArenaRoundWinWindowView _jackpotArenaRoundWinWindowView;
	[SerializeField]
	JackpotArenaLoseWindowView _jackpotArenaLoseWindowView;
	[SerializeField]
	JackpotArenaPrizeWindowView _jackpotArenaPrizeView;

	[SerializeField]
	TutorialWindowView _tutorialWindowView;
	[SerializeField]
	TableCountLimitExceededWindowView _tableCountLimitExceededWindowView;
	[SerializeField]
	CheckFoldWindowView _checkFoldWindowView;

	[SerializeField]
	CloseTableWindowView _closeTableWindowView;
	[SerializeField]
	CloseTournamentTableWindowView _closeTournamentTableWindowView;
	[SerializeField]
	CrmWindowView _crmWindowView;
	[SerializeField]
	ReconnectWindowView _reconnectWindowView;

	[SerializeField]
	TournamentLoseWindowView _tournamentLoseWindowView;
	[SerializeField]
	TournamentWinWindowView _tournamentWinWindowView;
	/// <summary>
	/// The field is typed TournamentWinWindowView, but CreateTournamentWinFirstPlaceWindow casts
	/// its instance with as to TournamentWinFirstPlaceWindowView, so the prefab assigned here has
	/// to be of that type or the cast yields null.
	/// </summary>
	[SerializeField]
	TournamentWinWindowView _tournamentWinFirstPlaceWindowView;

	[SerializeField]
	RebuyWindowView _rebuyWindowView;
	[SerializeField]
	MessageAndActionWindowView _messageAndActionWindowView;
	[SerializeField]
	LoaderWindowView _loaderWindowView;
	
	public void CreateJackpotArenaGrindCollectionWindow(int activeMilestone)
	{
		Debug.Log("CreateJackpotArenaGrindCollectionWindow");
	}
	
	public void CreateCashGrindCollectionWindow(int activeMilestone)
	{
		Debug.Log("CreateCashGrindCollectionWindow");
	}

	public CrmWindowView CreateCrmWindowView(CrmWindowModel model)
	{
		CrmWindowView view = _crmWindowView.Instantiate() as CrmWindowView;
		view.Model = model;
		return view;
	}

	public TableCountLimitExceededWindowView CreateTableCountLimitExceededWindow()
	{
		TableCountLimitExceededWindowView view = _tableCountLimitExceededWindowView.Instantiate() as TableCountLimitExceededWindowView;
		return view;
	}

	public BuyInWindowView CreateBuyInWindow(string tableGID)
	{
		// The model comes from the game logic of the table named by tableGID rather than being
		// built here.
		BuyInWindowModel model = Singleton<TableManager>.Instance.GetGameTableLogic(tableGID).BuyInWindowModel;

		// The player must hold at least the table minimum plus what is already on the table. For
		// example, a minimum of 100 with 30 on the table needs 130 gamechips, so with 120 the
		// buy-in is answered with MoneyRequested = -1, an out-of-gamechips window naming 130 is
		// shown in that table's context, and null is returned, which callers must handle.
		if (Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value < model.MinValue.Value + model.MoneyOnTable.Value)
		{
			Singleton<ConnectionManager>.Instance.GetTableConnection(tableGID).SendBuyInMessage(new TicketBuyin { MoneyRequested = -1 });
			OutOfGamechipsWindowView outOfGamechipsWindowView = CreateOutOfGamechipsWindow(LocalizationManager.GetText("IDS_MORE_GC_WINDOW", model.MinValue.Value + model.MoneyOnTable.Value),false, tableGID) as OutOfGamechipsWindowView;
			Singleton<WindowsManager>.Instance.ShowWindow(outOfGamechipsWindowView, tableGID);
			return null;
		}

		BuyInWindowView view = _buyInWindowView.Instantiate() as BuyInWindowView;
		view.Model = model;
		return view;
	}
	
	/// <summary>
	/// Makes a plain titled message and adds no buttons; CreateMessageAndActionWindow adds its
	/// button afterwards.
	/// </summary>
	public MessageWindowView CreateMessageWindow(string title, string message)
	{
		MessageWindowView view = _messageWindowView.Instantiate() as MessageWindowView;
		view.SetTitle(title);
		view.SetMessage(message);
		return view;
	}

    public IWindow CreateMessageDialogWindow(string message, DialogType dialogType,bool closeTable, string tableGID = WindowsManager.DASHBOARD_CONTEXT)
    {
		// Error dialogs raised in the first 60 seconds of real time since startup are also logged
		// as a warning; the dialog is still built as usual.
		if (Time.realtimeSinceStartup < 60 && dialogType == DialogType.DLG_ERROR)
		{
			Singleton<ApplicationLogger>.Instance.HandleLog("Early Error Window", "", LogType.Warning);
		}

		// A warning that does not close the table first closes that context's open
		// BuyInWindowView, if one is found. With the default tableGID, the dashboard context is
		// the one searched.
		if (dialogType == DialogType.DLG_WARNING && !closeTable && tableGID != "")
        {
            Singleton<WindowsManager>.Instance.CloseWindowWithType(Type.GetType("BuyInWindowView"), tableGID);
        }

        // Green stays only for dialog types outside the three handled cases, which also get an
        // empty title.
        MessageWindowView.ButtonColor buttonColor = MessageWindowView.ButtonColor.GREEN;
        MessageWindowView view = _messageWindowView.Instantiate() as MessageWindowView;
        switch (dialogType)
        {
            case DialogType.DLG_ERROR:
                view.SetTitle(LocalizationManager.GetText("IDS_MOBILE_TITLE_ERROR"));
                buttonColor = MessageWindowView.ButtonColor.RED;
                break;
            case DialogType.DLG_WARNING:
                view.SetTitle(LocalizationManager.GetText("IDS_MOBILE_TITLE_WARNING"));
                buttonColor = MessageWindowView.ButtonColor.YELLOW;
                break;
            case DialogType.DLG_INFO:
                view.SetTitle(LocalizationManager.GetText("IDS_MOBILE_TITLE_INFO"));
                buttonColor = MessageWindowView.ButtonColor.BLUE;
                break;
            default:
                view.SetTitle("");
                break;
        }
        view.SetMessage(message);
		// The single OK button disconnects from tableGID only when closeTable is set; otherwise
		// pressing it runs nothing here.
		view.AddButton(LocalizationManager.GetText("IDS_OK"), buttonColor, () =>
		{
			if (closeTable)
			{
				Singleton<ConnectionManager>.Instance.DisconnectFromTable(tableGID);
			}
		});
        return view;
    }

	public IWindow CreateOutOfGamechipsWindow(string message, bool closeTable, string tableGID)
	{
		// The table's game type chooses the stakes list: Omaha tables get the Omaha stakes
		// configs, and every other type gets the standard ones.
		GameType gameType = Singleton<ConnectionManager>.Instance.GetTableConnection(tableGID).GameTableLogic.GameType;
		OutOfGamechipsWindowModel model = new OutOfGamechipsWindowModel();
		model.Message = message;
		model.CloseTable = closeTable;
		model.TableGID = tableGID;
		model.StakesConfigs = gameType == GameType.POKER_OMAHA ? 
			Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OmahaStakesConfigs : Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.StakesConfigs;
		model.GameType = gameType;

		OutOfGamechipsWindowView view = _outOfGamechipsWindowView.Instantiate() as OutOfGamechipsWindowView;
		view.Model = model;
		
		// The model's Bankroll mirrors the player's gamechips through this listener; removing the
		// same delegate in onDestroy ends the subscription together with the view.
		ObservableField<long>.ChangedEventHandler bankrollCallback = (long value) =>
		{
			model.Bankroll.Value = value;
		};
		Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.AddListener(bankrollCallback, true);

		view.onDestroy += () =>
		{
			Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.RemoveListener(bankrollCallback);
		};
	
		return view;
	}

	public IWindow CreateArenaOutOfMoneyWindow(string message, bool closeTable, int templateId, bool isArena = false)
	{
		// In the arena variant there is no table, no stakes configs and an UNDEFINED game type;
		// the window is identified instead by templateId and isArena.
		OutOfGamechipsWindowModel model = new OutOfGamechipsWindowModel();
		model.Message = message;
		model.CloseTable = closeTable;
		model.TableGID = string.Empty;
		model.StakesConfigs = null;
		model.GameType = GameType.UNDEFINED;
		model.TemplateId = templateId;
		model.IsArena = isArena;

		OutOfGamechipsWindowView view = _outOfGamechipsWindowView.Instantiate() as OutOfGamechipsWindowView;
		view.Model = model;

		ObservableField<long>.ChangedEventHandler bankrollCallback = (long value) =>
		{
			model.Bankroll.Value = value;
		};

		// Gold is mirrored alongside gamechips, and both listeners are removed when the view is
		// destroyed.
		ObservableField<int>.ChangedEventHandler bankrollGoldCallback = (int value) =>
		{
			model.BankrollGold.Value = value;
		};

		Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.AddListener(bankrollCallback, true);
		Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.AddListener(bankrollGoldCallback, true);

		view.onDestroy += () =>
		{
			Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.RemoveListener(bankrollCallback);
			Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.RemoveListener(bankrollGoldCallback);
		};

		return view;
	}

	public IWindow CreateCloseAllTableWindow()
	{
		CloseAllTableWindowView view = _closeAllTableWindowView.Instantiate() as CloseAllTableWindowView;
		return view;
	}

	public IWindow CreateCloseTableWindow(string tableGID)
	{
		CloseTableWindowModel model = new CloseTableWindowModel {TableGID = tableGID};

		// Tournament tables get the tournament close window; both variants share the same
		// CloseTableWindowModel, which holds only the table ID.
		if (Singleton<TableManager>.Instance.GetGameTableLogic(tableGID).IsTournamentTable)
		{
			CloseTournamentTableWindowView closeTournamentTableView = _closeTournamentTableWindowView.Instantiate() as CloseTournamentTableWindowView;
			closeTournamentTableView.Model = model;
			return closeTournamentTableView;
		}

		CloseTableWindowView view = _closeTableWindowView.Instantiate() as CloseTableWindowView;
		view.Model = model;
		return view;
	}

	public IWindow CreateConnectionLoader()
	{
		ConnectionLoaderView view = _connectionLoaderView.Instantiate() as ConnectionLoaderView;
		return view;
	}

	public IWindow CreateTournamentResultWindow(List<TournamentResults> resultsList, string tableGID)
	{
		// Looks up our player's entry by ID; if we are not in the results, no window is made and
		// null is returned.
		TournamentResults results = resultsList.Find(x => x.PlayerInfo.ID == Singleton<PlayerManager>.Instance.OurPlayerID.Value);

		if (results == null)
			return null;

		int place = results.CurrentPlace;

		// Place 1 gets the first-place window, any other place whose IsPrize is true gets the
		// prize window, and everything else gets the lose window. For example, place 3 with a
		// prize goes to CreateTournamentWinWindow with placement 3.
		if (place == 1)
		{
			return CreateTournamentWinFirstPlaceWindow(resultsList, results.PrizeTypes, results.PrizeValues, tableGID);
		}
		else if (results.IsPrize())
		{
			return CreateTournamentWinWindow(results.PrizeTypes, results.PrizeValues, place, tableGID);
		}

		return CreateTournamentLoseWindow(place, tableGID);
	}

	IWindow CreateTournamentWinFirstPlaceWindow(List<TournamentResults> resultsList, TournamentPrizeType[] prizeTypes, long[] prizeValues, string tableGID)
	{
		TournamentWinFirstPlaceWindowView view = _tournamentWinFirstPlaceWindowView.Instantiate() as TournamentWinFirstPlaceWindowView;
		TournamentWinWindowModel model = new TournamentWinWindowModel();
		model.PrizeTypes = prizeTypes;
		model.PrizeValues = prizeValues;
		model.TableGID = tableGID;
		// The first two entries of resultsList supply the first and second names, so the list
		// needs at least two entries.
		model.FirstPlayerNick = resultsList[0].PlayerInfo.Nick;
		model.SecondPlayerNick = resultsList[1].PlayerInfo.Nick;
		// Avatar URLs arrive later through the callbacks and are written into observable model
		// fields after the view has already been returned.
		Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(resultsList[0].PlayerInfo.ID, (info) => { model.FirstPlayerAvatar.Value = info.AvatarURL; });
		Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(resultsList[1].PlayerInfo.ID, (info) => { model.SecondPlayerAvatar.Value = info.AvatarURL; });
		// Exactly two entries mark a heads-up finish; a third name and avatar are filled only when
		// a third entry exists.
		model.HeadsUp = (resultsList.Count == 2);
		if (resultsList.Count > 2)
		{
			model.ThirdPlayerNick = resultsList[2].PlayerInfo.Nick;
			Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(resultsList[2].PlayerInfo.ID, (info) => { model.ThirdPlayerAvatar.Value = info.AvatarURL; });
		}
		view.Model = model;
		return view;
	}

	IWindow CreateTournamentWinWindow(TournamentPrizeType[] prizeTypes, long[] prizeValues, int place, string tableGID)
	{
		TournamentWinWindowView view = _tournamentWinWindowView.Instantiate() as TournamentWinWindowView;
		TournamentWinWindowModel model = new TournamentWinWindowModel();
		model.PrizeTypes = prizeTypes;
		model.PrizeValues = prizeValues;
		model.Placement = place;
		model.TableGID = tableGID;
		view.Model = model;
		return view;
	}

	IWindow CreateTournamentLoseWindow(int place, string tableGID)
	{
		TournamentLoseWindowView view = _tournamentLoseWindowView.Instantiate() as TournamentLoseWindowView;
		TournamentLoseWindowModel model = new TournamentLoseWindowModel();
		model.Placement = place;
		model.TableGID = tableGID;
		view.Model = model;
		return view;
	}

	public IWindow CreateJackpotArenaResultsWindow(List<TournamentResults> resultsList, string tableGID, JackpotArenaConfig arenaConfig)
	{
		TournamentResults results = resultsList.Find(x => x.PlayerInfo.ID == Singleton<PlayerManager>.Instance.OurPlayerID.Value);

		if (results == null)
			return null;

		int place = results.CurrentPlace;

		// For the winner, Round 0 selects the round-win window and any other round value the
		// tournament-win window. Every other place gets the lose window, and all three carry the
		// arena template ID.
		if (place == 1)
		{
			if (arenaConfig.Round == 0)
			{
				return CreateJakpotArenaRoundWinWindow(results, tableGID, arenaConfig.TemplateId);
			}
			else
			{
				return CreateJakpotArenaTournamentWinWindow(resultsList, tableGID, arenaConfig.TemplateId);
			}
		}

		return CreateJakpotArenaLoseWindow(place, tableGID, arenaConfig.TemplateId);
	}

	IWindow CreateJakpotArenaTournamentWinWindow(List<TournamentResults> resultsList, string tableGID, int templateId)
	{
		JackpotArenaTournamentWinWindowModel model = new JackpotArenaTournamentWinWindowModel();
		// The prize shown is the game-chip prize of the first entry, and entries 0 to 2 supply the
		// three names and avatars, so the list needs at least three entries.
		model.Prize = resultsList[0].GetPrize(TournamentPrizeType.ETP_GAME_CHIPS);
		model.FirstPlayerNick = resultsList[0].PlayerInfo.Nick;
		model.SecondPlayerNick = resultsList[1].PlayerInfo.Nick;
		model.ThirdPlayerNick = resultsList[2].PlayerInfo.Nick;
		Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(resultsList[0].PlayerInfo.ID, (info) => { model.FirstPlayerAvatar.Value = info.AvatarURL; });
		Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(resultsList[1].PlayerInfo.ID, (info) => { model.SecondPlayerAvatar.Value = info.AvatarURL; });
		Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(resultsList[2].PlayerInfo.ID, (info) => { model.ThirdPlayerAvatar.Value = info.AvatarURL; });
		model.TableGID = tableGID;
		model.TemplateId = templateId;
		JackpotArenaTournamentWinWindowView view = _jackpotArenaTournamentWinWindowView.Instantiate() as JackpotArenaTournamentWinWindowView;
		view.Model = model;
		return view;
	}

	IWindow CreateJakpotArenaRoundWinWindow(TournamentResults results, string tableGID, int templateId)
	{
		JackpotArenaRoundWinWindowModel model = new JackpotArenaRoundWinWindowModel();
		model.Prize = results.GetPrize(TournamentPrizeType.ETP_GAME_CHIPS);
		// Besides the game-chip prize, the round win carries whichever ticket type
		// GetAvailableTicketType reports for our result.
		model.TicketType = results.GetAvailableTicketType();
		model.TableGID = tableGID;
		model.TemplateId = templateId;
		JackpotArenaRoundWinWindowView view = _jackpotArenaRoundWinWindowView.Instantiate() as JackpotArenaRoundWinWindowView;
		view.Model = model;
		return view;
	}

	IWindow CreateJakpotArenaLoseWindow(int placement, string tableGID, int templateId)
	{
		JackpotArenaLoseWindowModel model = new JackpotArenaLoseWindowModel();
		model.TableGID = tableGID;
		model.Placement = placement;
		model.TemplateId = templateId;
		JackpotArenaLoseWindowView view = _jackpotArenaLoseWindowView.Instantiate() as JackpotArenaLoseWindowView;
		view.Model = model;
		return view;
	}

	public IWindow CreateJackpotArenaPrizeWindow(string tableGID, int templateId, long potTotal, List<long> prizesList)
	{
		JackpotArenaPrizeWindowView view = _jackpotArenaPrizeView.Instantiate() as JackpotArenaPrizeWindowView;
		JackpotArenaPrizeWindowModel model = new JackpotArenaPrizeWindowModel();
		model.TableGID = tableGID;
		model.TemplateID = templateId;
		model.PotTotal = potTotal;
		model.PrizesList = prizesList;
		view.Model = model;
		// The prize animation is started here, before the view is handed to any window manager.
		view.StartAnimation();
		return view;
	}

	public IWindow CreateTutorialWindow(TutorialWindowModel tutorialWindowModel)
	{
		TutorialWindowView view = _tutorialWindowView.Instantiate() as TutorialWindowView;
		view.Model = tutorialWindowModel;
		return view;
	}

	public CheckFoldWindowView CreateCheckFoldWindowView(int step, PokerAnswerCategory category, string tableGID, ObservableField<bool> foldButtonState)
	{
		CheckFoldWindowModel model = new CheckFoldWindowModel();
		model.Step = step;
		model.PokerAnswerCategory = category;
		model.tableGID = tableGID;
		model.FoldButtonState = foldButtonState;
		CheckFoldWindowView view = _checkFoldWindowView.Instantiate() as CheckFoldWindowView;
		view.Model = model;
		return view;
	}

	/// <summary>
	/// The refresh window is a ReconnectWindowView whose model carries only the message.
	/// </summary>
	public IWindow CreateRefreshWindow(string message)
	{
		ReconnectWindowModel model = new ReconnectWindowModel();
		model.Message = message;
		ReconnectWindowView view = _reconnectWindowView.Instantiate() as ReconnectWindowView;
		view.Model = model;
		return view;
	}

	public IWindow CreateRebuyWindow(string tableGID, TournamentData tournamentData, BitArray32 tableActionButtons)
	{
		RebuyWindowModel model = new RebuyWindowModel();
		model.TableGID = tableGID;
		model.TournamentID = tournamentData.TournamentID;
		model.Rebuy = tournamentData.RebuyFee;
		model.StackAddon = tournamentData.StackAddon;
		model.StackRebuy = tournamentData.StackStart;
		model.TableActionButtons = tableActionButtons;
		// The blinds type comes from the structure entry at the current level, so
		// CurrentBlindsLevel must be a valid index into BlindsStructure.
		model.BlindsType = tournamentData.BlindsStructure[tournamentData.CurrentBlindsLevel].Type;
		// Time left is the estimated next-round time minus the current server time. For example,
		// 1500 minus 1200 leaves 300 in the same units, and an estimate already passed gives a
		// negative value.
		model.BreakTimeLeft = tournamentData.EstimatedNextRoundTime - TimeUtils.GetCurrentServerTime();
		RebuyWindowView view = _rebuyWindowView.Instantiate() as RebuyWindowView;
		view.Model = model;

		// OurMoney follows the player's gamechips until the view's onDestroy removes the listener.
		ObservableField<long>.ChangedEventHandler ourMoneyCallback = (long value) =>
		{
			model.OurMoney.Value = value;
		};
		Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.AddListener(ourMoneyCallback, true);

		view.onDestroy += () =>
		{
			Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.RemoveListener(ourMoneyCallback);
		};

		return view;
	}
	
	public void CreateHeroProfileWindow()
	{
		Debug.Log("CreateHeroProfileWindow");
	}

	public IWindow CreateMessageAndActionWindow(string message, string actionButtonIDS, Action action)
	{
		// Builds on CreateMessageWindow with the info title and adds one green button whose text
		// is localized from actionButtonIDS; a null action makes the button do nothing here.
		MessageWindowView view = CreateMessageWindow(LocalizationManager. GetText("IDS_MOBILE_TITLE_INFO") , message);
		view.AddButton(LocalizationManager.GetText(actionButtonIDS), MessageWindowView.ButtonColor.GREEN, () =>
		{
			if (action != null)
			{
				action();
			}
		});
		return view;
	}

	public IWindow CreateLoaderWindow()
	{
		LoaderWindowView view = _loaderWindowView.Instantiate() as LoaderWindowView;
		return view;
	}
}
