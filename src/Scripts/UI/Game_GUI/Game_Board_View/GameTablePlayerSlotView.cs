/*
 * Drives one seat of a poker table from its model: Bind subscribes handlers to the model's
 * observable fields and assigns CurrentState, and each Update* override maps the current SlotState
 * to the visibility of one group of widgets (money, cards, avatar, grind item, action label,
 * timer, sit button, info panel, odds, context menu). Card visuals go through whichever renderer
 * matches the model's game type. Animations use DOTween, and their callbacks check _isDestroyed
 * before touching GameObjects. Unbind detaches the model listeners, while OnDestroy detaches the
 * button and grind-item handlers.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.IO.Compression;
using DG.Tweening;

public class GameTablePlayerSlotView : 
    PlayerSlotView<GameTablePlayerSlotModel, GameTablePlayerSlotController<GameTablePlayerSlotModel>>
{
#pragma warning disable 649

	private const float WIN_GLOW_ANIMATION_DURATION = 0.25f;
	private const float ANIMATION_DURATION = 0.25f;
	/// <summary>
	/// Length in seconds of the idle tween that keeps dealer cards on screen before ShowDealerCards
	/// folds them away.
	/// </summary>
	private const float MOVE_CARD_ANIMATION_DURATION = 2;

	private const float DELAY_FOR_USER_ACTION = 0.999f;

	[SerializeField]
	protected GameObject _oddsObject;
	[SerializeField]
	protected Text _oddsPercent;
	[SerializeField]
	protected Button _slotAvatarButton;
	[SerializeField]
	protected Image _slotAvatarButtonMask;
	[SerializeField]
	protected GameObject _slotPanel;
	[SerializeField]
	protected GameObject _scalePanel;
	[SerializeField]
	protected Image _timer;
	[SerializeField]
	protected Button _sitButton;
	[SerializeField]
	protected Image _sitButtonArrow;
	[SerializeField]
	protected Text _actionText;
	[SerializeField]
	protected Image _actionPanelImage;
	[SerializeField]
	protected CardSetRenderer _cardsTexasRenderer;
	[SerializeField]
	protected CardSetRenderer _cardsOmahaRenderer;
	[SerializeField]
	protected CardSetRenderer _cards5CardsDrawRenderer;
	[SerializeField]
	protected CardSetRenderer _dealerCardsRenderer;
	[SerializeField]
	protected GameObject _moneyPanel;
	[SerializeField]
	protected Image _winGlow;
	[SerializeField]
	protected SlotGrindItem _slotGrindItem;
	[SerializeField]
	private Sprite _blackActionSprite;
	[SerializeField]
	private Sprite _greenActionSprite;
	[SerializeField]
	private Sprite _redActionSprite;
	[SerializeField]
	private Sprite _blueActionSprite;
	[SerializeField]
	private Sprite _goldActionSprite;

	private Color32 _timerStartColor = new Color32(136, 195, 60, 255);
	private Color32 _timerMiddleColor = new Color32(255, 237, 0, 255);
	private Color32 _timerEndColor = new Color32(255, 0, 0, 255);
	private Gradient _fullTimeGradient = new Gradient();

	/// <summary>
	/// StopTimer kills this sequence without completing it, if one is present, and then clears the
	/// reference.
	/// </summary>
	private Sequence _timerSequence;

	/// <summary>
	/// Captured in Awake so the hover bob and both exit handlers return the arrow to the same
	/// resting point.
	/// </summary>
	private Vector3 _sitButtonArrowStartPosition;
	/// <summary>
	/// Set on ALL_IN so that a later NORMAL state keeps the all-in label; cleared on WIN,
	/// SHOW_CARDS, CLEAN, or ACTIVE reached from RESERVED or SIT_OUT.
	/// </summary>
	private bool _isAllInActionLabelState;
	/// <summary>
	/// Set before base teardown so tween callbacks that fire afterwards skip touching the action
	/// panel's GameObject.
	/// </summary>
	private bool _isDestroyed = false;

#pragma warning restore 649

	public void SetIndexAndSlotCount(int index, TableSlotCount slotCount)
	{
		_slotGrindItem.SetIndex(index, slotCount);
	}

	protected override void Awake()
	{
		base.Awake();
		// Every optional widget starts hidden; the state handlers switch the relevant ones back
		// on.
		_slotGrindItem.gameObject.SetActive(false);
								  
		_cards5CardsDrawRenderer.gameObject.SetActive(false);
		_cardsOmahaRenderer.gameObject.SetActive(false);
		_cardsTexasRenderer.gameObject.SetActive(false);
		_dealerCardsRenderer.gameObject.SetActive(false);
		_actionPanelImage.gameObject.SetActive(false);
		_winGlow.gameObject.SetActive(false);

		_scalePanel.gameObject.SetActive(false);

		_sitButtonArrowStartPosition = _sitButtonArrow.transform.localPosition;
		_slotGrindItem.OnClick += GoToProfile;
		// Clicks register only where the mask's alpha is at least 0.05, so transparent areas
		// around the avatar don't open the profile.
		_slotAvatarButtonMask.alphaHitTestMinimumThreshold = 0.05f;
		_slotAvatarButton.onClick.AddListener(GoToProfile);

		_oddsObject.SetActive(false);
		_timer.gameObject.SetActive(false);

		_sitButton.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.05f;
	}

	protected override void OnDestroy()
	{
		_isDestroyed = true;
		base.OnDestroy();

		_sitButton.onClick.RemoveListener(SitButtonClick);
		_slotGrindItem.OnClick -= GoToProfile;
		_slotAvatarButton.onClick.RemoveAllListeners();
	}

	protected override void Bind()
	{
		base.Bind();

		// Money and the hand's bets both feed UpdateMoney because the displayed stack is their
		// difference.
		Model.Money.AddListener(value => UpdateMoney(), true);
		Model.BetsHand.AddListener(value => UpdateMoney(), true);
		Model.SlotState.AddListener(value => CurrentState = value, true);
		// The renderer receives a clone rather than the model's own instance; null passes straight
		// through.
		Model.ShowCards.AddListener(value => SetCardRenderer(value != null ? value.Clone() : null), true);
		Model.WinningCards.AddListener(value => ShowWinningsCard(value != null ? value.Clone() : null), true);
		Model.DealerCards.AddListener(ShowDealerCards, true);
		Model.Avatar.AddListener(value => _avatarImage.GetComponent<SpriteFromUrlDownloader>().URL = value, true);
		Model.WinPercent.AddListener(value => SetWinPercent(), true);
		Model.FoldCards.AddListener(value => FoldCard(), true);
		// OddsVisible is the only subscription here registered with false as its second argument.
		Model.OddsVisible.AddListener(value => ShowAllInPercentage(), false);
		Model.DealCards.AddListener(DealCards, true);

		_sitButton.onClick.AddListener(SitButtonClick);
		Utilities.AddEventTrigger(_sitButton.gameObject, EventTriggerType.PointerEnter, SitButtonPointerEnter);
		Utilities.AddEventTrigger(_sitButton.gameObject, EventTriggerType.PointerExit, SitButtonPointerExitWithAnimation);

		// Assigned last, so this is the state in effect when Bind returns, whatever the SlotState
		// listener set before it.
		CurrentState = Model.SlotStateBeforeClean;
	}


	protected override void Unbind()
	{
		base.Unbind();

		Model.Money.RemoveAllListeners(this);
		Model.BetsHand.RemoveAllListeners(this);
		Model.SlotState.RemoveAllListeners(this);
		Model.ShowCards.RemoveAllListeners(this);
		Model.WinningCards.RemoveAllListeners(this);
		Model.DealerCards.RemoveAllListeners(this);
		Model.Avatar.RemoveAllListeners(this);
		Model.WinPercent.RemoveAllListeners(this);
		Model.FoldCards.RemoveAllListeners(this);
		Model.OddsVisible.RemoveAllListeners(this);
		Model.DealCards.RemoveAllListeners(this);
	}

	protected override void UpdateWinView()
	{
		// WIN plays the glow pulse, SHOW_CARDS and ACTIVE leave the glow as it is, and every other
		// state fades out a visible glow.
		switch (CurrentState)
		{
			case SlotState.WIN:
			ShowWinning();
			break;
			case SlotState.SHOW_CARDS:
			case SlotState.ACTIVE:
			break;
			default:
			if (_winGlow.gameObject.activeSelf)
			{
				ShowWinning(false);
			}
			break;
		}
	}

	protected override void UpdateMoneyField()
	{
		// The money panel is hidden for seats with no seated player or that are mid-transition,
		// and shown for all other states.
		switch (CurrentState)
		{
			case SlotState.NONE:
			case SlotState.EMPTY:
			case SlotState.RESERVED:
			case SlotState.SITTING_DOWN:
			case SlotState.DISCONNECT:
			case SlotState.DISCONNECT_PROTECTED:
			case SlotState.SIT_DOWN:
			case SlotState.POST_ALL_IN:
			_moneyPanel.gameObject.SetActive(false);
			break;
			default:
			_moneyPanel.gameObject.SetActive(true);
			break;
		}
	}

	protected override void UpdateCards()
	{
		// The dealer-card renderer is hidden first, so only DEALER_CARD leaves it visible; states
		// not listed change nothing else.
		_dealerCardsRenderer.gameObject.SetActive(false);
		switch (CurrentState)
		{
			case SlotState.SHOW_CARDS:
			GetActiveCardSetRenderer().gameObject.SetActive(true);
			break;
			case SlotState.CLEAN:
			case SlotState.SITTING_DOWN:
			GetActiveCardSetRenderer().gameObject.SetActive(false);
			break;
			case SlotState.DEALER_CARD:
			_dealerCardsRenderer.gameObject.SetActive(true);
			break;
		}
	}

	protected override void UpdatePlayerAvatar()
	{
		switch (CurrentState)
		{
			case SlotState.NONE:
			case SlotState.EMPTY:
			case SlotState.SIT_DOWN:
			_avatarImage.gameObject.SetActive(false);
			_avatarProBorderPanel.SetActive(false);
			_avatarProTitlePanel.SetActive(false);
			break;
			// CLEAN leaves the avatar untouched; in other listed-out states a missing player
			// counts as not pro.
			case SlotState.CLEAN:
			break;
			default:
			_avatarImage.gameObject.SetActive(true);
			var player = PlayerManager.Instance.GetPlayer(Model.PlayerID);
			var isPro = player != null && player.IsPro();
			_avatarProBorderPanel.SetActive(isPro);
			_avatarProTitlePanel.SetActive(isPro);
			break;
		}
	}

	protected override void UpdatePlayerGrindItem()
	{
		switch (CurrentState)
		{
			case SlotState.NONE:
			case SlotState.EMPTY:
			case SlotState.SIT_DOWN:
			_slotGrindItem.gameObject.SetActive(false);
			break;
			case SlotState.CLEAN:
			break;
			default:
			var table = TableManager.Instance.GetGameTableLogic(Model.TableGID.Value);
			if (table != null)
			{
				// The grind item appears only on cash or jackpot-arena tables; an unknown table
				// hides it.
				if (table.IsCashTable || table.IsJackpotArena)
				{
					_slotGrindItem.gameObject.SetActive(true);
					_slotGrindItem.SetPlayerId(Model.PlayerID, table.IsCashTable);
				}
				else
				{
					_slotGrindItem.gameObject.SetActive(false);
				}
			}
			else
			{
				_slotGrindItem.gameObject.SetActive(false);
			}
			break;
		}
	}

	protected override void UpdateActionLabel(SlotState lastState)
	{
		switch (CurrentState)
		{
			case SlotState.CHECK:
			// Betting actions pass true, so they show only when this player takes part in the
			// hand; seat-status labels below pass nothing and always show.
			ShowActionLabel("IDS_MOBILE_BETTING_OTHER_CHECK", _blueActionSprite, true);
			SoundManager.Instance.PlaySound(SoundName.check, SoundType.SFX, Model.TableGID.Value);
			break;
			case SlotState.CALL:
			ShowActionLabel("IDS_MOBILE_BETTING_OTHER_CALL", _blueActionSprite, true);
			break;
			case SlotState.RAISE:
			ShowActionLabel("IDS_MOBILE_BETTING_OTHER_RAISE", _greenActionSprite, true);
			break;
			case SlotState.FOLD:
			ShowActionLabel("IDS_MOBILE_BETTING_OTHER_FOLD", _redActionSprite, true);
			break;
			case SlotState.ALL_IN:
			_isAllInActionLabelState = true;
			ShowActionLabel("IDS_MOBILE_BOARD_SLOT_ALL_IN", _goldActionSprite, true);
			break;
			case SlotState.POST_DEAD:
			ShowActionLabel("IDS_MOBILE_BETTING_OTHER_POST_SB_DEAD", _greenActionSprite, true);
			break;
			case SlotState.POST_BB:
			ShowActionLabel("IDS_MOBILE_BETTING_OTHER_POST_BB", _greenActionSprite, true);
			break;
			case SlotState.POST_JOIN:
			ShowActionLabel("IDS_MOBILE_BETTING_OTHER_POST_JOIN", _greenActionSprite, true);
			break;
			case SlotState.POST_SB:
			ShowActionLabel("IDS_MOBILE_BETTING_OTHER_POST_SB", _greenActionSprite, true);
			break;
			case SlotState.BET:
			ShowActionLabel("IDS_MOBILE_BETTING_OTHER_BET", _greenActionSprite, true);
			break;
			case SlotState.RESERVED:
			ShowActionLabel("IDS_MOBILE_BOARD_SLOT_RESERVED", _blackActionSprite);
			break;
			case SlotState.DISCONNECT:
			case SlotState.DISCONNECT_PROTECTED:
			ShowActionLabel("IDS_MOBILE_BOARD_SLOT_DISCONNECTED", _blackActionSprite);
			break;
			case SlotState.SIT_OUT:
			ShowActionLabel("IDS_MOBILE_BOARD_SLOT_SITTING_OUT", _blackActionSprite);
			break;
			case SlotState.NOT_PRESENT:
			ShowActionLabel("IDS_MOBILE_BOARD_SLOT_NOT_PRESENT", _blackActionSprite);
			break;
			case SlotState.NORMAL:
			// A NORMAL state after ALL_IN keeps the all-in label on screen.
			if (!_isAllInActionLabelState)
			{
				HideAllActionLabel();
			}
			break;
			case SlotState.EMPTY:
			case SlotState.SIT_DOWN:
			case SlotState.TIMER:
			HideAllActionLabel();
			break;
			case SlotState.WIN:
			case SlotState.SHOW_CARDS:
			case SlotState.CLEAN:
			_isAllInActionLabelState = false;
			HideAllActionLabel();
			break;
			case SlotState.ACTIVE:
			// ACTIVE clears the label only when arriving from RESERVED or SIT_OUT; other
			// transitions keep the last action shown.
			if (lastState == SlotState.RESERVED || lastState == SlotState.SIT_OUT)
			{
				_isAllInActionLabelState = false;
				HideAllActionLabel();
			}
			break;
		}
	}

	private void GoToProfile()
	{
		Controller.GoToProfile(Model.TableGID.Value, Model.PlayerID);
	}

	private void ShowActionLabel(string labelIDS, Sprite sprite, bool forPlayerInGame = false)
	{
		if (Model.PlayerTakePartInGame || !forPlayerInGame)
		{
			_actionText.GetComponent<LocalizableText>().IDS = labelIDS;
			_actionPanelImage.sprite = sprite;

			// Killing without completing stops a running hide fade, so its OnComplete can't
			// deactivate the panel after it has been shown.
			_actionPanelImage.DOKill();
			_actionPanelImage.DOFade(1, ANIMATION_DURATION)
				.OnStart(() =>
				{
					if (!_isDestroyed)
					{
						_actionPanelImage.gameObject.SetActive(true);
					}
					
				}).SetEase(Ease.Linear);
		}
	}

	private void HideAllActionLabel()
	{
		_actionPanelImage.DOKill();

		// The panel is deactivated only after the fade to transparent finishes.
		_actionPanelImage.DOFade(0, ANIMATION_DURATION)
			.OnComplete(() =>
			{
				if (!_isDestroyed)
				{
					_actionPanelImage.gameObject.SetActive(false);
				}
			})
			.SetEase(Ease.Linear);
	}

	protected override void UpdateTimerView()
	{
		switch (CurrentState)
		{
			case SlotState.TIMER:
			// Starting only when the timer is hidden means repeated TIMER states don't restart a
			// countdown already running.
			if (!_timer.gameObject.activeSelf)
			{
				StartTimer();
			}
			break;

			default:
			if (_timer.gameObject.activeSelf)
			{
				StopTimer();
			}
			break;
		}
	}

	protected override void UpdateSitButton()
	{
		switch (CurrentState)
		{
			case SlotState.CLEAN:
			break;
			case SlotState.SIT_DOWN:
			_sitButton.gameObject.SetActive(true);
			_sitButton.enabled = true;
			_dealerCardsRenderer.gameObject.SetActive(false);
			break;
			default:
			// Every state except CLEAN and SIT_DOWN hides the sit button and turns the dealer-card
			// renderer on.
			if (_sitButton.gameObject.activeSelf)
			{
				_sitButton.enabled = false;
				_sitButton.gameObject.SetActive(false);
			}
			_dealerCardsRenderer.gameObject.SetActive(true);
			break;
		}
	}

	protected override void UpdateInfoPanel()
	{
		switch (CurrentState)
		{
			case SlotState.NONE:
			case SlotState.EMPTY:
			case SlotState.SIT_DOWN:
			if (_scalePanel.gameObject.activeSelf)
			{
				_scalePanel.gameObject.SetActive(false);
			}
			break;
			case SlotState.SHOW_CARDS:
			case SlotState.CLEAN:
			break;
			default:
			if (!_scalePanel.gameObject.activeSelf)
			{
				_scalePanel.gameObject.SetActive(true);
			}
			break;
		}
	}

	protected override void UpdateWinPercentView()
	{
		// Only Texas hold'em tables hide odds here, and only for the listed states; any other
		// state leaves the odds object as it is.
		if (Model.GameType == GameType.POKER_TEXAS)
		{
			switch (CurrentState)
			{
				case SlotState.AUTO_REBUY:
				case SlotState.RAISE:
				case SlotState.BET:
				case SlotState.CALL:
				case SlotState.CHECK:
				case SlotState.FOLD:
				case SlotState.INVITE:
				case SlotState.NONE:
				case SlotState.EMPTY:
				case SlotState.RESERVED:
				case SlotState.CLEAN:
				_oddsObject.SetActive(false);
				break;
			}
		}
	}

	protected override void UpdateContextMenu()
	{
		switch (CurrentState)
		{
			case SlotState.NONE:
			case SlotState.EMPTY:
			case SlotState.RESERVED:
			case SlotState.SITTING_DOWN:
			case SlotState.SIT_OUT:
			case SlotState.NOT_PRESENT:
			case SlotState.DISCONNECT:
			case SlotState.DISCONNECT_PROTECTED:
			case SlotState.SIT_DOWN:
			// CLEAN also disables the menu; every state not listed enables it.
			SetContextMenuButtonsState(false);
			break;
			case SlotState.CLEAN:
			SetContextMenuButtonsState(false);
			break;
			default:
			SetContextMenuButtonsState(true);
			break;
		}
	}

	private void SetContextMenuButtonsState(bool active)
	{
		// Turning off raycastTarget on both the button image and the mask lets clicks pass through
		// the avatar while it is disabled.
		_slotAvatarButton.interactable = active;
		_slotAvatarButton.image.raycastTarget = active;
		_slotAvatarButtonMask.raycastTarget = active;
	}

	protected CardSetRenderer GetActiveCardSetRenderer()
	{
		// Returns null for any game type other than these three.
		switch (Model.GameType)
		{
			case GameType.POKER_TEXAS:
			return _cardsTexasRenderer;
			case GameType.POKER_OMAHA:
			return _cardsOmahaRenderer;
			case GameType.POKER_5CARD_DRAW:
			return _cards5CardsDrawRenderer;
		}
		return null;
	}

	protected override void StopTimer()
	{
		if (_timerSequence != null)
		{
			_timerSequence.Kill(false);
			_timerSequence = null;
		}

		_timer.DOKill();
		_timer.gameObject.SetActive(false);
	}

	private void UpdateMoney()
	{
		// Example: Money 1000 and BetsHand 250 show 750; if bets exceed money, the display clamps
		// to 0.
		var money = Model.Money.Value - Model.BetsHand.Value;
		_moneyText.TargetValue = money > 0 ? money : 0;
	}

	private void SetCardRenderer(CardSet cardSet)
	{
		GetActiveCardSetRenderer().CardSet = cardSet;
	}

	private void DealCards(bool value)
	{
		var gameTableView = TableManager.Instance.GetGameTableView(Model.TableGID.Value);
		var dealerButtonPosition = gameTableView.GetDealerButtonPosition(gameTableView.AbsoluteToRelativePosition(Model.DealerPosition));
		// Deal and fold animations play only for our own player's seat, and only when a
		// dealer-button position is found.
		if (dealerButtonPosition != null && Model.PlayerID == PlayerManager.Instance.OurPlayerID.Value)
		{
			if (value)
			{
				GetActiveCardSetRenderer().DealCardsAnimation(Model.ShowCards.Value, dealerButtonPosition, Model.AnimationDelayCount, Model.PlayersInGame, true, string.Empty);
			}
			else
			{
				GetActiveCardSetRenderer().FoldCardsAnimation(dealerButtonPosition, false);
			}
		}
	}

	private void StartTimer()
	{
		var timeleft = TimeLeft();

		_timer.DOKill();
		// Example: 15 seconds left out of MaxTimeToMove 20 starts the fill at 0.75, which then
		// drains linearly to 0 over those 15 seconds.
		_timer.fillAmount = (timeleft / Model.MaxTimeToMove);
		_timer.gameObject.SetActive(true);
		_timer.DOFillAmount(0, timeleft).SetEase(Ease.Linear);
	}

	private float TimeLeft()
	{
		// Seconds since the Unix epoch in UTC, truncated to a whole number.
		ulong nts = (ulong)((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
		int ticksPassed = (int)Model.TimeSlots;
		// Time is counted in thousandths of a second: TimeSlots is added as is, and whole elapsed
		// seconds since LastMoveStartTime are multiplied by 1000.
		ticksPassed += (int)((long)nts - (long)Model.LastMoveStartTime) * 1000;
		int time = Model.MaxTimeToMove * 1000 - ticksPassed;

		// Example: MaxTimeToMove 20, TimeSlots 0 and 5 seconds elapsed give 15000 + 999, returned
		// as 15.999; at 25 seconds elapsed the result is negative, so 0 is returned.
		time += 999;
		return time <= 0 ? 0 : time / 1000f;
	}

	private void ShowWinningsCard(CardSet winningCard)
	{
		if (winningCard != null)
		{
			GetActiveCardSetRenderer().ShowWinningCards(winningCard);
		}
	}

	private void ShowDealerCards(CardSet dealerCards)
	{
		if (dealerCards != null)
		{
			var gameTableView = TableManager.Instance.GetGameTableView(Model.TableGID.Value);
			// Dealer cards fly from this seat's own relative position, given by SlotID rather than
			// DealerPosition.
			var dealerButtonPosition = gameTableView.GetDealerButtonPosition(gameTableView.AbsoluteToRelativePosition(Model.SlotID));
			if (dealerButtonPosition != null)
			{
				_dealerCardsRenderer.gameObject.SetActive(true);
				_dealerCardsRenderer.DealCardsAnimation(dealerCards, dealerButtonPosition, 0, 1, true, Model.TableGID.Value);
				// An empty two-second tween serves as a delay before the dealer cards fold back.
				DOTween.To(() => { return 0; }, value => { }, 0, MOVE_CARD_ANIMATION_DURATION).OnComplete(() =>
				{
					_dealerCardsRenderer.FoldCardsAnimation(dealerButtonPosition, false);
				});
			}
			// The field is cleared after handling; a null value is ignored by the check above.
			Model.DealerCards.Value = null;
		}
	}

	private void SitButtonClick()
	{
		// The arrow snaps back at once because the button is about to be replaced by the seated
		// state.
		SitButtonPointerExitWithoutAnimation();
		Controller.Sit(Model.TableGID.Value, Model.SlotID);
	}

	private void ShowWinning(bool mode = true)
	{
		_winGlow.gameObject.SetActive(true);

		if (mode)
		{
			_winGlow.color = new Color(1f, 1f, 1f, 0f);
			Sequence mySequence = DOTween.Sequence();
			for (var i = 0; i < 4; i++)
			{
				mySequence.Append(_winGlow.DOFade(1f, WIN_GLOW_ANIMATION_DURATION));
				mySequence.Append(_winGlow.DOFade(0.3f, WIN_GLOW_ANIMATION_DURATION));
			}
			mySequence.Append(_winGlow.DOFade(0f, WIN_GLOW_ANIMATION_DURATION));
		}
		else
		{
			_winGlow.DOFade(0f, WIN_GLOW_ANIMATION_DURATION);
		}
	}

	private void SetWinPercent()
	{
		// Example: WinPercent 37.6 is shown as "38%".
		_oddsPercent.text = Mathf.RoundToInt(Model.WinPercent.Value).ToString() + "%";
	}

	private void FoldCard()
	{
		var gameTableView = TableManager.Instance.GetGameTableView(Model.TableGID.Value);
		// Folding animates toward the table's dealer button, and only when FoldCards is true.
		var dealerButtonPosition = gameTableView.GetDealerButtonPosition(gameTableView.AbsoluteToRelativePosition(Model.DealerPosition));
		if(dealerButtonPosition != null)
		{
			if(Model.FoldCards.Value)
			{
				GetActiveCardSetRenderer().FoldCardsAnimation(dealerButtonPosition, true);
			}
		}
	}

	private void SitButtonPointerEnter()
	{
		_sitButtonArrow.transform.DOKill();
		// Bobs the arrow 4 units down and back indefinitely, each leg taking 0.25 seconds.
		_sitButtonArrow.transform.DOLocalMoveY(_sitButtonArrowStartPosition.y - 4f, ANIMATION_DURATION)
			.SetLoops(-1, LoopType.Yoyo)
			.SetEase(Ease.Linear);
	}

	private void SitButtonPointerExitWithAnimation()
	{
		_sitButtonArrow.transform.DOKill();
		_sitButtonArrow.transform.DOLocalMoveY(_sitButtonArrowStartPosition.y, ANIMATION_DURATION)
			.SetEase(Ease.Linear);
	}

	private void SitButtonPointerExitWithoutAnimation()
	{
		_sitButtonArrow.transform.DOKill();
		_sitButtonArrow.transform.localPosition = _sitButtonArrowStartPosition;
	}

	private void ShowAllInPercentage()
	{
		// Odds visibility changes only for a player taking part in the hand; otherwise the odds
		// object keeps its current state.
		if (Model.PlayerTakePartInGame)
		{
			_oddsObject.SetActive(Model.OddsVisible.Value);
		}
	}
}
