/*
 * Binds a table's pot totals and per-seat bets to text labels, hiding every label whose amount is
 * zero or less. Bet labels are laid out by board position, and each is mapped to a model seat
 * through the slot offset and slot count, so a change to the bets, the offset or the count redraws
 * all of them. Each non-null money move plays a chip sound for this table.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTablePotsView : View<GameTablePotsModel, EmptyController<GameTablePotsModel>>
{
    [SerializeField]
    private Text _totalPotText;
    [SerializeField]
    private Text _mainPotText;
    [SerializeField]
    private Text _sidePot1Text;
    [SerializeField]
    private Text _sidePot2Text;
    [SerializeField]
    private Text[] _betTexts = new Text[0];

    protected override void Bind()
    {
        base.Bind();
        Model.TotalPot.AddListener(value => SetMoney(_totalPotText, value), true);
        Model.MainPot.AddListener(value => SetMoney(_mainPotText, value), true);
        Model.SidePot1.AddListener(value => SetMoney(_sidePot1Text, value), true);
        Model.SidePot2.AddListener(value => SetMoney(_sidePot2Text, value), true);
        // The offset and the slot count both feed the board-to-model mapping, so a change to
        // either remaps every bet label.
        Model.SlotSeatOffset.AddListener(value => UpdateBets(), true);
        Model.SlotCount.AddListener(value => UpdateBets(), true);
        Model.MoneyMoves.AddListener(OnMoneyMove, false);
        // Adding or updating a bet does not patch a single label; either event redraws the full
        // row through UpdateBets.
        Model.PlayerBets.ItemAdded += OnBetAdded;
        Model.PlayerBets.ItemUpdated += OnBetUpdated;
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.TotalPot.RemoveAllListeners(this);
        Model.MainPot.RemoveAllListeners(this);
        Model.SidePot1.RemoveAllListeners(this);
        Model.SidePot2.RemoveAllListeners(this);
        Model.SlotSeatOffset.RemoveAllListeners(this);
        Model.SlotCount.RemoveAllListeners(this);
        Model.MoneyMoves.RemoveAllListeners(this);
        Model.PlayerBets.ItemAdded -= OnBetAdded;
        Model.PlayerBets.ItemUpdated -= OnBetUpdated;
    }

    private void OnBetAdded(long bet)
    {
        UpdateBets();
    }

    private void OnBetUpdated(int index, long bet)
    {
        UpdateBets();
    }

    private void UpdateBets()
    {
        // With a slot count of 0, no index is below the count, so seated is false everywhere and
        // every bet label is hidden.
        int slotCount = (int)Model.SlotCount.Value;
        for (int i = 0; i < _betTexts.Length; i++)
        {
            int modelIndex = slotCount > 0 ? GameTableViewUtilities.BoardIndexToModelIndexTransform(i, Model.SlotSeatOffset.Value, slotCount) : i;
            // Labels beyond the slot count show 0 and so are hidden. For example, with 9 labels
            // and 6 slots, labels 6 to 8 stay blank.
            bool seated = i < slotCount && modelIndex < Model.PlayerBets.Count;
            SetMoney(_betTexts[i], seated ? Model.PlayerBets[modelIndex] : 0L);
        }
    }

    private void OnMoneyMove(MoneyMove moneyMove)
    {
        // Null moves are ignored, so only a real move makes a sound.
        if (moneyMove != null)
        {
            Singleton<SoundManager>.Instance.PlaySound(SoundName.chip_bet_1, SoundType.SFX, Model.TableGID);
        }
    }

    private static void SetMoney(Text text, long value)
    {
        // Unassigned labels are skipped, so the inspector may leave some of them empty.
        if (text == null) return;
        // The label is hidden when the amount is zero or negative, but its text is still updated.
        text.gameObject.SetActive(value > 0);
        text.text = Utilities.FormatMoneyShort(value);
    }
}
