/*
 * Draws one card of a cash grind collection: card art, a prize list, a VIP point bonus, a progress
 * bar and claim/play buttons. The parent view sets the milestone and item numbers and calls
 * SetView, then pushes state through UpdateCradState and prizes through UpdatePrizes.
 * UpdateCradState stores progress and flags and either redraws at once or flips the card with
 * RotateCard when a flag changes and animation was asked for. A click reports the item number
 * through OnItemClickAction only when the card is active, full and unclaimed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CashGrindCard : CashGrindItem
{
    public System.Action<int> OnItemClickAction;

    [SerializeField] private GameObject _prizeItemsPanel;
    [SerializeField] private CardGrindProgressBar _grindProgressBar;
    [SerializeField] private Image _cardImage;
    [SerializeField] private GameObject _prizeItemPrefab;
    [SerializeField] private GameObject _prizePanel;
    [SerializeField] private CanvasGroup _prizePanelCanvasGroup;
    [SerializeField] private Button _claimButton;
    [SerializeField] private Button _playButton;
    [SerializeField] private Text _vipPoints;
    [SerializeField] private GameObject _line;

    /// <summary>
    /// Last values passed to UpdateCradState, kept so UpdateProgressBar can redraw without the
    /// caller.
    /// </summary>
    private long _points = 0;
    private long _pointsRequired = 0;

    public override void SetView()
    {
        // Item numbers are zero-based but image names are one-based: milestone 2, item 0 loads
        // "Cards/collection_2_card_1".
        string imageName = "collection_" + _milestoneNumber +  "_card_" + (_itemNumber + 1);
        _cardImage.sprite = Resources.Load<Sprite>("Cards/" + imageName);
    }

    public override void UpdatePrizes(List<CashGrindPrize> prizes)
    {
        // A null or empty list, or a card that is already claimed, keeps the previous prizes and
        // widgets.
        if (prizes != null && prizes.Count > 0 && !_claimed)
        {
            _prizes = prizes;

            // Destroy takes effect at the end of the frame, so the old prize items disappear only
            // after the new ones are added.
            foreach (Transform child in _prizeItemsPanel.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (CashGrindPrize prize in _prizes)
            {
                // VIP point prizes get no item here; UpdateBonusPoints shows them in the
                // _vipPoints text.
                if(prize.type == "vip_points")
                {
                    continue;
                }

                GameObject prizeItem = Instantiate(_prizeItemPrefab.gameObject);
                RectTransform rect = prizeItem.GetComponent<RectTransform>();
                rect.SetParent(_prizeItemsPanel.transform, false);
                Utilities.ResetTransform(rect);
                prizeItem.GetComponent<CashGrindCardPrizeItem>().UpdatePrizeItem(prize);
            }

            UpdateBonusPoints(prizes);
        }
    }

    public void UpdateProgressBar()
    {
        UpdateCradState(_claimed, _locked, _points, _pointsRequired, false);
    }


    public void UpdateCradState(bool claimed, bool locked, long points, long pointsRequired, bool withAnimation = false)
    {
        // Progress is the points ratio, e.g. 300 of 1000 gives 0.3; a required value of zero or
        // below counts as complete, 1.0.
        _progress = pointsRequired > 0 ? (float)points / pointsRequired : 1.0f;

        _points = points;
        _pointsRequired = pointsRequired;

        // Compares the incoming state with the old fields before they are overwritten, so this
        // must stay above the assignments. The flip runs only when claimed, locked or readiness
        // changes, e.g. progress going from 0.9 to 1.0.
        withAnimation &= _claimed != claimed || _locked != locked || _readyToClaim != _progress >= 1.0f;

        _claimed = claimed;
        _locked = locked;
        // A card is active only when it is neither claimed nor locked.
        _active = !(_claimed || _locked);

        _readyToClaim = _progress >= 1.0f;

        if (withAnimation)
        {
            RotateCard();
        }
        else
        {
            UpdateCard();
        }
    }

    protected override void Start()
    {
        // The Button on the card's own object is optional; the claim and play buttons are always
        // wired.
        _button = GetComponent<Button>();

        if(_button != null)
        {
            _button.onClick.AddListener(OnItemClick);
        }

        _claimButton.onClick.AddListener(OnItemClick);
        _playButton.onClick.AddListener(OnPlayButtonClick);
    }

    protected override void OnDestroy()
    {
        if(_button != null)
        {
            _button.onClick.RemoveAllListeners();
        }

        _claimButton.onClick.RemoveListener(OnItemClick);
        _playButton.onClick.RemoveListener(OnPlayButtonClick);

        // Drops all subscribers so the destroyed card cannot call back into the view.
        OnItemClickAction = null;
    }

    protected override void OnItemClick()
    {
        if (_active)
        {
            // Example: an active card at progress 1.0 that is not claimed reports its item number;
            // a locked card at full progress does nothing.
            if (_readyToClaim && !_claimed)
            {
                if (OnItemClickAction != null)
                {
                    OnItemClickAction(_itemNumber);
                }
            }
        }
    }

    private void OnPlayButtonClick()
    {
        // On the tables view the active scroll snap is closed; from any other view a default
        // stakes table is opened.
        if(Singleton<ViewsManager>.Instance.CurrentViewType == ViewsManager.ViewType.TABLES)
        {
            Singleton<ViewsManager>.Instance.CloseActiveScrollSnap();
        }
        else
        {
            StakesUtilities.OpenDefaultStakesTable();
        }
    }

    private void UpdateBonusPoints(List<CashGrindPrize> prizes)
    {
      
        // Only the first VIP point prize is used; the bonus shows only for a value above zero.
        CashGrindPrize point = prizes.Find(x => x.type == "vip_points");

        if (point != null && point.value > 0)
        {
            _vipPoints.gameObject.SetActive(true);
            _vipPoints.text = point.value.ToString();
        }
        else
        {
            _vipPoints.gameObject.SetActive(false);
        }
    }

    protected override void UpdateCard()
    {
        // Claimed cards show full color; locked and active ones are tinted with _inactiveColor.
        _cardImage.color = _claimed ? Color.white : _inactiveColor;
        _line.SetActive(_active);
        _prizePanel.SetActive(_active);
        _vipPoints.gameObject.SetActive(_active && _prizes != null && _prizes.Exists(x => x.type == "vip_points" && x.value > 0));
        _padlock.gameObject.SetActive(_locked);
        _grindProgressBar.gameObject.SetActive(_active);
        _grindProgressBar.SetLevelAndProgress(_progress);

        // Claim and play are mutually exclusive through _readyToClaim, and neither shows on a
        // claimed card; play is also hidden while locked.
        _claimButton.gameObject.SetActive(_readyToClaim && !_claimed);
        _playButton.gameObject.SetActive(!_readyToClaim && !_claimed && !_locked);

        // Once claimed, the card's own button loses its listeners, so later clicks on it do
        // nothing.
        if (_button != null && _claimed)
        {
            _button.onClick.RemoveAllListeners();
        }
    }
}
