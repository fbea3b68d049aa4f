/*
 * Displays one ring milestone card in a cash-grind collection. SetView loads the ring sprite for
 * the card's milestone, and UpdateCardState stores the claimed and locked flags and derives
 * whether the card is active. UpdateCard then tints the ring and shows or hides the padlock and
 * the claim button. Clicks from the card's own Button or from the claim button reach
 * OnItemClickAction only while the card is active and unclaimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashGrindRing : CashGrindItem
{
    public System.Action OnItemClickAction = null;

    [SerializeField] private Image _ringImage = null;
    [SerializeField] private Button _claimButton = null;

    public override void SetView()
    {
        // The milestone index counts from zero but sprite names count from one, so
        // _milestoneNumber 0 loads "Cards/collection_1_ring".
        var spriteId = "collection_" + (_milestoneNumber + 1) + "_ring";
        _ringImage.sprite = Resources.Load<Sprite>("Cards/" + spriteId);
    }

    protected override void Start()
    {
        _button = GetComponent<Button>();
        if (_button != null) _button.onClick.AddListener(OnItemClick);
        _claimButton.onClick.AddListener(OnItemClick);
    }
    protected override void OnDestroy()
    {
        if (_button != null) _button.onClick.RemoveAllListeners();
        _claimButton.onClick.RemoveListener(OnItemClick);
        OnItemClickAction = null;
    }
    protected override void OnItemClick()
    {
        if (_active && OnItemClickAction != null && !_claimed)
            OnItemClickAction();
    }

    public void UpdateCardState(bool claimed, bool locked, bool withAnimation = false)
    {
        // Animation survives only if a flag actually changes. "!_locked == locked" is true when
        // the locked state flips, so re-sending the same state redraws instantly.
        withAnimation &= _claimed != claimed || !_locked == locked;
        _claimed = claimed;
        _locked = locked;
        _active = !(_claimed || _locked);

        if (withAnimation) RotateCard();
        else UpdateCard();
    }
    protected override void UpdateCard()
    {
        _ringImage.color = _claimed ? Color.white : _inactiveColor;

        _padlock.gameObject.SetActive(_locked);
        _claimButton.gameObject.SetActive(_active);
        // After a claim, the card's own button listeners are dropped, so only the claim button
        // path remains wired.
        if (_button != null && _claimed) _button.onClick.RemoveAllListeners();
    }
}
