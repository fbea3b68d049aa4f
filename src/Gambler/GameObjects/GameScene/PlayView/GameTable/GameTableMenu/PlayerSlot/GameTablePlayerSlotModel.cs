using System;

/** Model for slot of player on table. */
[Serializable]
public class GameTablePlayerSlotModel : Model
{
	/// <summary>
	/// Unlike the ObservableField members below, these plain fields notify no listeners when
	/// changed.
	/// </summary>
	public int SlotID;
	public ulong LastMoveStartTime;
	public ulong TimeSlots;
	public int MaxTimeToMove;
	public int PlayerID;
	public GameType GameType;
	public int DealerPosition;
	public HandStrengthMeterModel HandStrengthMeterModel;
	public bool PlayerTakePartInGame;
	public int AnimationDelayCount;
	public int PlayersInGame;
	public SlotState SlotStateBeforeClean;
	/// <summary>
	/// Animation is on unless turned off for this slot.
	/// </summary>
	public bool WithAnimation = true;

	/// <summary>
	/// A new slot starts with odds hidden, no fold and a 0.0 win percent. DealCards starts true and
	/// SlotState starts EMPTY.
	/// </summary>
	public ObservableField<bool> OddsVisible = new ObservableField<bool>(false);
	/* Cards with the game result have to be removed from renderers. */
	public ObservableField<bool> FoldCards = new ObservableField<bool>(false);
	public ObservableField<float> WinPercent = new ObservableField<float>(0.0f);
	/* Gid of the game board this slot belongs to. */
	public ObservableField<string> TableGID = new ObservableField<string>();
	/* Name of the player in the slot. */
	public ObservableField<string> Nick = new ObservableField<string>(string.Empty);
	/* Amount of money of the player in the slot. */
	public ObservableField<long> Money = new ObservableField<long>();
	/* Bet contributed by the player in the slot to the pot. */
	public ObservableField<long> BetsHand = new ObservableField<long>();
	/* Avatar of the player in the slot. */
	public ObservableField<string> Avatar = new ObservableField<string>(string.Empty);
	/* Cards the player in the slot needs to show. */
	public ObservableField<CardSet> ShowCards = new ObservableField<CardSet>();
	/* Cards which won the game for the player in the slot. */
	public ObservableField<CardSet> WinningCards = new ObservableField<CardSet>();
	/* Start dealing cards animation. */
	public ObservableField<bool> DealCards = new ObservableField<bool>(true);
	/* State of the slot (Empty, Sitting down, Player card, Dealer's card, Playing ...). */
	public ObservableField<SlotState> SlotState = new ObservableField<SlotState>(global::SlotState.EMPTY);
	/* Cards of the dealer -- only when dealing and first card for swithing tables.*/
	public ObservableField<CardSet> DealerCards = new ObservableField<CardSet>();
}
