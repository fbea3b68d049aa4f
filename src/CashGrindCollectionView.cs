/*
 * Builds and refreshes a horizontally scrolling cash grind collection: an info card, one
 * CashGrindCard per level of the current milestone, then a closing ring. The model comes from a
 * shared container. Each change of Model.Level rebuilds the children with CreateCollection, fills
 * them with UpdateMilestoneData and scrolls to the first unclaimed card. GrindManager events
 * trigger later animated refreshes, and card and ring clicks go through the controller. While the
 * parent SwipeableView is moving, horizontal scrolling is switched off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashGrindCollectionView : View<CashGrindCollectionModel, CashGrindCollectionController>
{
    [SerializeField] private GameObject _infoCardPrefab;
    [SerializeField] private CashGrindCard _cashGrindCardPrefab;
    [SerializeField] private CashGrindRing _cashGrindRingPrefab;
    [SerializeField] private ScrollRect _scrollRect;

    private int _currentMilestone;
    private int _cardsCount;
    private bool _isClaimedCollection;

    private CashGrindRing _ring;

    /// <summary>
    /// Cards in item-number order; the info card and the ring are not in this list.
    /// </summary>
    private List<CashGrindCard> _cards = new List<CashGrindCard>();

    protected override void Awake()
    {
        base.Awake();

        Model = Singleton<DashboardModelsContainer>.Instance.CashGrindCollectionModel;
    }

    protected override void Start()
    {
        base.Start();

        SetOffests();
        SwipeableView svc = GetComponent<SwipeableView>();
        svc.OnMove += OnMove;
    }

    protected override void OnDestroy()
    {
        SwipeableView svc = GetComponent<SwipeableView>();
        svc.OnMove -= OnMove;

        base.OnDestroy();
    }

    protected override void Bind()
    {
        base.Bind();

        Singleton<GrindManager>.Instance.OnCashGrindChanged += UpdateMilestoneData;
        Singleton<GrindManager>.Instance.OnCashGrindMilestoneClaimChanged += OnMilestoneClaimed;

        Model.Level.AddListener(UpdateView, true);
    }

    protected override void Unbind()
    {
        base.Unbind();

        if (Singleton<GrindManager>.Instance)
        {
            Singleton<GrindManager>.Instance.OnCashGrindChanged -= UpdateMilestoneData;
            Singleton<GrindManager>.Instance.OnCashGrindMilestoneClaimChanged -= OnMilestoneClaimed;
        }

        Model.Level.RemoveListener(UpdateView);
    }

    protected override void OnEnable()
    {
        if (Singleton<GrindManager>.Instance != null && Singleton<GrindManager>.Instance.CashGrind != null)
        {
            // Returns -1 when every level is claimed, in which case the view scrolls fully right
            // to the ring.
            int index = Singleton<GrindManager>.Instance.CashGrind.GetFirstNotClaimedLevelIndex(Model.Level.Value);
            if (index != -1)
            {
                // Centers after a frame because the cards may have been created this frame.
                StartCoroutine(CenterOnActiveCard(index));
            }
            else
            {
                _scrollRect.horizontalNormalizedPosition = 1.0f;
            }
        }
    }

    private void OnMove(bool move)
    {
        _scrollRect.horizontal = !move;
    }

    private IEnumerator CenterOnActiveCard(int index)
    {
        // Waits one frame so the card and content sizes are read after layout.
        yield return null;

        RectTransform rect = _cards[index].GetComponent<RectTransform>();
        float contentWidth = _scrollRect.content.rect.width;
        float viewWidth = _scrollRect.content.parent.GetComponent<RectTransform>().rect.width;
        // Maps the card position to a 0–1 scroll value, e.g. card x 900, view 600, content 2400
        // gives (900 − 300) / 1800 ≈ 0.33.
        float value = (rect.anchoredPosition.x - viewWidth / 2.0f) / (contentWidth - viewWidth);
        _scrollRect.horizontalNormalizedPosition = value;
    }

    private void SetOffests()
    {
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        // Zeroes the horizontal offsets so the view spans its parent's full width.
        rect.offsetMin = new Vector2(0, rect.offsetMin.y);
        rect.offsetMax = new Vector2(0, rect.offsetMax.y);
    }

    private void UpdateView(int value)
    {
        _currentMilestone = value;
        // Remove-then-add leaves exactly one subscription of each handler, and reattaches them
        // after OnMilestoneClaimed has dropped them.
        Singleton<GrindManager>.Instance.OnCashGrindChanged -= UpdateMilestoneData;
        Singleton<GrindManager>.Instance.OnCashGrindChanged += UpdateMilestoneData;
        Singleton<GrindManager>.Instance.OnCashGrindMilestoneClaimChanged -= OnMilestoneClaimed;
        Singleton<GrindManager>.Instance.OnCashGrindMilestoneClaimChanged += OnMilestoneClaimed;
        // The milestone value indexes CashGrind.collection directly, so it must be a valid index.
        _cardsCount = Singleton<GrindManager>.Instance.CashGrind.collection[_currentMilestone].levels_count;
        _isClaimedCollection = Singleton<GrindManager>.Instance.CashGrind.collection[_currentMilestone].claimed;

        CreateCollection();
        UpdateMilestoneData();

        // Calls OnEnable directly to re-center on the first unclaimed card of the rebuilt
        // collection.
        OnEnable();
    }

    private void CreateCollection()
    {
        ClearCollection();

        // The info card is always the first child, which is why _cards indices line up with item
        // numbers and not with child order.
        Instantiate(_infoCardPrefab, _scrollRect.content, false);

        for (int i = 0; i < _cardsCount; i++)
        {
            GameObject cashGrindCard = Instantiate(_cashGrindCardPrefab.gameObject, _scrollRect.content, false);
            CashGrindCard cashGrind = cashGrindCard.GetComponent<CashGrindCard>();
            cashGrind.UpdateMilestoneNumber(_currentMilestone);
            cashGrind.ItemNumber = i;
            cashGrind.SetView();

            cashGrind.OnItemClickAction += ClaimLevel;
            _cards.Add(cashGrind);
        }

        GameObject ringObject = Instantiate(_cashGrindRingPrefab.gameObject, _scrollRect.content, false);
        _ring = ringObject.GetComponent<CashGrindRing>();
        _ring.UpdateMilestoneNumber(_currentMilestone);
        _ring.SetView();

        _ring.OnItemClickAction += ClaimMilestone;
    }

    private void ClearCollection()
    {
        // Destroy is deferred to the end of the frame, so the list is cleared by hand instead of
        // being rebuilt from the content's children.
        foreach (Transform child in _scrollRect.content)
        {
            Destroy(child.gameObject);
        }

        _cards.Clear();
    }

    private void UpdateMilestoneData(CashGrind cashGrind = null)
    {
        // Set when any card is still unclaimed in an unclaimed collection; passed to the ring.
        bool gotFreeBonus = false;

        List<CashGrindMilestoneItem> items = Singleton<GrindManager>.Instance.CashGrind.milestone;

        int currentLevel = Singleton<GrindManager>.Instance.CashGrind.GetCurrentLevel();

        foreach (CashGrindCard card in _cards)
        {
            // Milestone items are indexed by card number; with no items, every card counts as
            // claimed with zero points.
            bool cardClaimed = items != null? items[card.ItemNumber].claimed : true;
            bool claimed = !_isClaimedCollection ? cardClaimed : true;
            // A card is locked when its number is above the current level, e.g. level 2 locks
            // cards 3 and up; a claimed collection locks nothing.
            bool locked = !_isClaimedCollection ? currentLevel < card.ItemNumber : false;
            long points = items != null ? items[card.ItemNumber].points : 0;
            long pointsRequired = items != null ? items[card.ItemNumber].points_required : 0;

            // Animates only for event-driven refreshes, where GrindManager passes a CashGrind; the
            // direct call from UpdateView passes null.
            card.UpdateCradState(claimed, locked, points, pointsRequired, cashGrind != null);

            if(!cardClaimed && !_isClaimedCollection)
            {
                gotFreeBonus = true;
            }

            // Prizes are rebuilt only on that direct call, not on event refreshes.
            if (cashGrind == null)
            {
                card.UpdatePrizes(items != null ? items[card.ItemNumber].prizes : null);
            }
        }

        _ring.UpdateCardState(_isClaimedCollection, gotFreeBonus, cashGrind != null);
    }

    private void OnMilestoneClaimed(int milestone)
    {
        if (Singleton<GrindManager>.Instance)
        {
            // After the milestone is claimed the view stops listening; UpdateView subscribes again
            // if the level changes.
            Singleton<GrindManager>.Instance.OnCashGrindMilestoneClaimChanged -= OnMilestoneClaimed;
            Singleton<GrindManager>.Instance.OnCashGrindChanged -= UpdateMilestoneData;
        }

        _isClaimedCollection = true;
        _ring.UpdateCardState(_isClaimedCollection, false, true);
    }

    private void ClaimLevel(int cardNumber)
    {
        Controller.ClaimCashGrindLevel(cardNumber);
    }

    private void ClaimMilestone()
    {
        Controller.ClaimMilestone();
    }
}
