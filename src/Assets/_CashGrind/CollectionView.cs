/*
 * Builds and refreshes one list of collection buttons for two grinds, the cash grind and the
 * jackpot arena grind, from GrindManager's singleton data. Start draws whatever data already
 * exists and then subscribes to the manager's change events. OnDestroy unsubscribes. Each refresh
 * walks a collection by index and looks for a button with that index and grind type. It creates
 * one through CreateButton when none exists, otherwise it only updates it. Buttons persist for the
 * view's lifetime and are keyed by index plus type, so both grinds share one list without
 * clashing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionView : MonoBehaviour
{
    [SerializeField] private GameObject _buttonPrefab = null;
    [SerializeField] private RectTransform _buttonContent = null;

    private const string COLOR_PREFIX = "<color=#ffcd47ff>";
    private const string COLOR_POSTFIX = "</color>";

    /// <summary>
    /// Holds buttons of both grind types together. Entries are told apart only by the ButtonId and
    /// ButtonType pair.
    /// </summary>
    private List<CollectionButton> _buttons = new List<CollectionButton>();

    private void Start()
    {
        if (Singleton<GrindManager>.Instance != null && Singleton<GrindManager>.Instance.CashGrind != null)
        {
            UpdateCashGrindCollection(Singleton<GrindManager>.Instance.CashGrind);
        }

        if (Singleton<GrindManager>.Instance != null && Singleton<GrindManager>.Instance.JackpotArenaGrind != null)
        {
            UpdateJackpotArenaGrindCollection();
        }

        Singleton<GrindManager>.Instance.OnCashGrindChanged += UpdateCashGrindCollection;
        Singleton<GrindManager>.Instance.OnJackpotArenaGrindChanged += UpdateJackpotArenaGrindCollection;
    }

    private void OnDestroy()
    {
        if (Singleton<GrindManager>.Instance != null)
        {
            Singleton<GrindManager>.Instance.OnCashGrindChanged -= UpdateCashGrindCollection;
            Singleton<GrindManager>.Instance.OnJackpotArenaGrindChanged -= UpdateJackpotArenaGrindCollection;
        }
    }

    private void UpdateJackpotArenaGrindCollection()
    {
        var jackpotArenaGrind = Singleton<GrindManager>.Instance.JackpotArenaGrind;

        for (int i = 0; i < jackpotArenaGrind.arena_collection.Count; i++)
        {
            var collectionItem = jackpotArenaGrind.arena_collection[i];
            // A linear search per item, so each refresh is quadratic in collection size. It stays
            // cheap for short collections.
            var buttonItem = _buttons.Find(x => x.ButtonId == i && x.ButtonType == CollectionButton.CollectionButtonType.JACKPOT_ARENA_GRIND);
            if (buttonItem == null)
            {
                CreateJackpotArenaGrindButton(collectionItem, jackpotArenaGrind, i);
            }
            else
            {
                UpdateJackpotArenaButtonData(collectionItem, buttonItem, jackpotArenaGrind);
            }
        }
    }

    private void UpdateJackpotArenaButtonData(JackpotArenaGrindCollectionItem item, CollectionButton button, JackpotArenaGrind jackpotArenaGrind)
    {
        // if NOT current (just created) && NOT claimed => locked button
        // away from current unlocked
        bool locked = !item.claimed && jackpotArenaGrind.GetCurrentMilestone() != button.ButtonId;
        // Example with current milestone 2: item 0 claimed is unlocked, item 3 unclaimed is
        // locked, and item 2 unclaimed is unlocked and gets a progress bar.
        if (locked)
        {
            button.Locked();
        }
        else
        {
            button.Unlocked();
            // Only the current milestone shows progress. Claimed earlier milestones are unlocked
            // without a progress update.
            if (jackpotArenaGrind.GetCurrentMilestone() == button.ButtonId)
            {
                // A percent of 40 yields the text "40%" with the number colored, and a fill of
                // 0.4.
                string progress = COLOR_PREFIX + jackpotArenaGrind.GetCurrentMilestonePercent() + COLOR_POSTFIX + "%";
                button.UpdateProgress(((float)jackpotArenaGrind.GetCurrentMilestonePercent()) / 100f, progress);
            }
        }
    }

    private void CreateJackpotArenaGrindButton(JackpotArenaGrindCollectionItem item, JackpotArenaGrind jackpotArenaGrind, int itemID)
    {
        var button = CreateButton(CollectionButton.CollectionButtonType.JACKPOT_ARENA_GRIND, itemID);
        UpdateJackpotArenaButtonData(item, button, jackpotArenaGrind);
    }

    private void CreateCashGrindButton(CashGrindCollectionItem item, CashGrind cashGrind, int itemID)
    {
        var button = CreateButton(CollectionButton.CollectionButtonType.CASH_GRIND, itemID);
        UpdateCashGrindButtonData(item, button, cashGrind);
    }

    private void UpdateCashGrindCollection(CashGrind cashGrind)
    {
        for (int i = 0; i < cashGrind.collection.Count; i++)
        {
            var collectionItem = cashGrind.collection[i];
            var buttonItem = _buttons.Find(x => x.ButtonId == i && x.ButtonType == CollectionButton.CollectionButtonType.CASH_GRIND);
            if (buttonItem == null)
            {
                CreateCashGrindButton(collectionItem, cashGrind, i);
            }
            else
            {
                UpdateCashGrindButtonData(collectionItem, buttonItem, cashGrind);
            }
        }
    }

    private void UpdateCashGrindButtonData(CashGrindCollectionItem item, CollectionButton button, CashGrind cashGrind)
    {
        // if NOT current (just created) && NOT claimed => locked button
        // away from current unlocked
        bool locked = !item.claimed && cashGrind.GetCurrentMilestone() != button.ButtonId;
        if (locked)
        {
            button.Locked();
        }
        else
        {
            button.Unlocked();
            if (cashGrind.GetCurrentMilestone() == button.ButtonId)
            {
                // Level 3 of levels_count 10 yields "3/10" with the 3 colored, and a fill of 0.3.
                // The division is in float, so levels_count 0 gives infinity or NaN instead of
                // throwing.
                string progress = $"{COLOR_PREFIX}{cashGrind.GetCurrentLevel()}{COLOR_POSTFIX}/{item.levels_count}";
                button.UpdateProgress((float)cashGrind.GetCurrentLevel() / (float)item.levels_count, progress);
            }
        }
    }

    private CollectionButton CreateButton(CollectionButton.CollectionButtonType type, int index)
    {
        // The instance is created unparented and its transform is reset. SetParent with
        // worldPositionStays false then keeps those local values under the content.
        var item = Instantiate(_buttonPrefab);
        Utilities.ResetTransform(item.transform);
        item.transform.SetParent(_buttonContent, false);

        var button = item.GetComponent<CollectionButton>();
        // Hands the button its type and index. The Find lookups in both refresh methods later
        // match on ButtonType and ButtonId.
        button.UpdateData(type, index);
        _buttons.Add(button);
        return button;
    }
}
