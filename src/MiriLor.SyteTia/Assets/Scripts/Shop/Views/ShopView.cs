/*
 * Builds and maintains a horizontally scrolling shop screen of purchasable tiles. Start hides the
 * special-offer panels and subscribes to the shop service, purchase manager, special-offer manager
 * and progressive bonus events. It builds the chip, bundle and gold tiles once the shop service
 * reports ready, or at once if it already is. A created tile's click passes its item ID to
 * IAPManager.Purchase. When the model's active category changes, the view scrolls to the first
 * tile of that category, counting the visible special-offer tiles ahead of it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : View<ShopModel, EmptyController<ShopModel>>
{
	/// <summary>
	/// Guards OnShopReady so tiles are built only once, even if the ready event fires after Start
	/// has already built them.
	/// </summary>
	private bool _tilesCreated;

	[SerializeField] private RectTransform _specialOfferItems = null;
	[SerializeField] private RectTransform _firstTimeOfferParent = null;
	[SerializeField] private RectTransform _progressiveBonusParent = null;
	[SerializeField] private RectTransform _grinderCaseParent = null;
	[SerializeField] private RectTransform _gamechipsItems = null;
	[SerializeField] private RectTransform _bundleItems = null;
    [SerializeField] private RectTransform _goldItems = null;
    /// <summary>
    /// Caps how many items are requested from ShopService, and sets the best-value slot to count -
    /// 1 (6 gives index 5).
    /// </summary>
    [SerializeField] private int _gamechipsItemsCount = 6;
    [SerializeField] private int _goldItemsCount = 6;

	[SerializeField] private ShopTile _gamechipsTilePrefab = null;
	[SerializeField] private BundleShopTile _bundleTilePrefab = null;
	[SerializeField] private ShopTile _goldTilePrefab = null;
	[SerializeField] private ProgressiveBonusShopTile _progressiveBonusTilePrefab = null;
	[SerializeField] private FirstTimeOfferShopTile _firstTimeOfferView = null;
	[SerializeField] private FirstTimeSubOfferShopTile _firstTimeSubOfferView = null;
	[SerializeField] private ShopCategoryIndicators _shopCategoryIndicators = null;

    [SerializeField] private ScrollRect _scrollRect = null;
    [SerializeField] private RectTransform _content = null;

    /// <summary>
    /// Only chip, bundle and gold tiles are added here. ScrollToCategory uses the first tile's
    /// width as the column width, and OnDestroy unsubscribes clicks through this list.
    /// </summary>
    private List<ShopTile> _shopTiles = new List<ShopTile>();
    /// <summary>
    /// Cached sub-offer tile, so repeated ready events only refresh its data.
    /// </summary>
    private FirstTimeSubOfferShopTile _firstTimeSubOfferTile;

    protected override void Bind()
    {
        base.Bind();

        Model.ActiveShopType.AddListener(OnActiveCategory, true);
    }

    protected override void Unbind()
    {
        base.Unbind();

        Model.ActiveShopType.RemoveListener(OnActiveCategory);
    }

    protected override void Awake()
	{
		base.Awake();

		// Falls back to the shared dashboard model when none was assigned before Awake.
		if(Model == null)
		{
			Model = DashboardModelsContainer.Instance.ShopModel;
		}
	}

	protected override void Start()
	{
		base.Start();
        // These panels stay hidden until their content is created, because SpecialOfferCount
        // counts only active panels when it works out scroll positions.
        _firstTimeOfferParent.gameObject.SetActive(false);
        _progressiveBonusParent.gameObject.SetActive(false);
        _grinderCaseParent.gameObject.SetActive(false);

        SetOffests();

        ShopService.Instance.OnShopReady += OnShopReady;

        IAPManager.Instance.OnPurchaseResult += UpdatePurchaseResult;

        SpecialOfferManager.Instance.OnFirstTimeOfferReady += CreateFirstTimeOfferView;
        SpecialOfferManager.Instance.OnFirstTimeSubOfferReady += CreateFirstTimeSubOfferView;
        SpecialOfferManager.Instance.OnFirstTimeOfferRemove += RemoveFirstTimeOfferView;
        SpecialOfferManager.Instance.OnFirstTimeSubOfferRemove += RemoveFirstTimeOfferView;

        // If the shop was ready before the subscription, the event will not arrive again, so tiles
        // are built here. _tilesCreated blocks a second build.
        if (ShopService.Instance.IsShopReadyToShow())
        {
            OnShopReady();
        }

        DashboardModelsContainer.Instance.ProgressiveBonusModel.BonusStatusReady += CreateProgressiveBonusTile;

        SwipeableView swipeableView = GetComponent<SwipeableView>();
        // Start and OnDestroy both expect a SwipeableView on this GameObject; without one
        // GetComponent returns null and the handler assignment throws.
        swipeableView.OnMove += OnMove;
	}

	protected override void OnDestroy()
	{
        if (ShopService.Instance != null)
        {
            ShopService.Instance.OnShopReady -= OnShopReady;
        }
		
        if (SpecialOfferManager.Instance)
        {
            SpecialOfferManager.Instance.OnFirstTimeOfferReady -= CreateFirstTimeOfferView;
            SpecialOfferManager.Instance.OnFirstTimeSubOfferReady -= CreateFirstTimeSubOfferView;
            SpecialOfferManager.Instance.OnFirstTimeOfferRemove -= RemoveFirstTimeOfferView;
            SpecialOfferManager.Instance.OnFirstTimeSubOfferRemove -= RemoveFirstTimeOfferView;
        }

        if (IAPManager.Instance != null)
        {
            IAPManager.Instance.OnPurchaseResult -= UpdatePurchaseResult;
        }
		
		foreach(ShopTile shopTile in _shopTiles)
		{
            shopTile.OnClick -= Purchase;
		}
        if (DashboardModelsContainer.Instance != null)
        {
            DashboardModelsContainer.Instance.ProgressiveBonusModel.BonusStatusReady -= CreateProgressiveBonusTile;
        }

        SwipeableView swipeableView = GetComponent<SwipeableView>();
        swipeableView.OnMove -= OnMove;

		base.OnDestroy();
	}

    private void OnMove(bool move)
    {
        // Horizontal scrolling is turned off while the swipe reports movement and restored when it
        // stops.
        _scrollRect.horizontal = !move;
    }

	private void CreateFirstTimeOfferView()
    {
        _firstTimeOfferParent.gameObject.SetActive(true);
		// Each ready event instantiates another tile. RemoveFirstTimeOfferView clears them all by
		// destroying every child of the parent.
		FirstTimeOfferShopTile firsTimerOfferShopTile = Instantiate(_firstTimeOfferView.gameObject).GetComponent<FirstTimeOfferShopTile>();
        firsTimerOfferShopTile.UpdateData();
		firsTimerOfferShopTile.transform.SetParent(_firstTimeOfferParent);
		firsTimerOfferShopTile.transform.localScale = Vector3.one;
        firsTimerOfferShopTile.OnClick += Purchase;
    }

    private void RemoveFirstTimeOfferView()
    {
        foreach (Transform child in _firstTimeOfferParent)
        {
            // Destroy takes effect at the end of the frame, but the parent is deactivated below,
            // so SpecialOfferCount already ignores these children.
            Destroy(child.gameObject);
        }

        _firstTimeOfferParent.gameObject.SetActive(false);
    }

    private void CreateFirstTimeSubOfferView()
    {
        // Unity's null check is true once the cached tile has been destroyed by
        // RemoveFirstTimeOfferView, so a later ready event builds a fresh one.
        if (_firstTimeSubOfferTile == null)
        {
            // Clearing comes before parenting the new tile, so only the plain first-time offer
            // tiles are destroyed and not the new sub-offer tile.
            RemoveFirstTimeOfferView();
            _firstTimeSubOfferTile = Instantiate(_firstTimeSubOfferView.gameObject).GetComponent<FirstTimeSubOfferShopTile>();
            _firstTimeSubOfferTile.transform.SetParent(_firstTimeOfferParent);
            _firstTimeSubOfferTile.transform.localScale = Vector3.one;
        }

        _firstTimeOfferParent.gameObject.SetActive(true);
        _firstTimeSubOfferTile.UpdateData();
    }

	private void SetOffests()
	{
		RectTransform rect = gameObject.GetComponent<RectTransform>();
		// Zero horizontal offsets stretch this rect across its parent's full width while keeping
		// the vertical offsets.
		rect.offsetMin = new Vector2(0, rect.offsetMin.y);
		rect.offsetMax = new Vector2(0, rect.offsetMax.y);
	}

    private void OnActiveCategory(ShopModel.ShopCategory value)
    {
        // _shopTiles[0] supplies the column width, so scrolling is skipped until tiles exist.
        // OnShopReady then repeats the current category.
        if (_shopTiles.Count > 0)
        {
            GlobalCoroutineRunner.Instance.StartCoroutine(ScrollToCategory(value));
        }
    }

    private System.Collections.IEnumerator ScrollToCategory(ShopModel.ShopCategory category)
    {
        // Sizes are read one frame later, after the frame in which tiles or panels changed.
        yield return null;

        // Categories other than GAMECHIPS and GOLD keep index 0 and scroll to the start. For gold,
        // 1 offer, 4 chip tiles and 1 bundle give index 6.
        int index = 0;
        switch (category)
        {
            case ShopModel.ShopCategory.GAMECHIPS:
                index = SpecialOfferCount();
                break;
            case ShopModel.ShopCategory.GOLD:
                index = SpecialOfferCount() + _gamechipsItems.childCount + _bundleItems.childCount;
                break;
        }

        float contentWidth = _content.rect.width;
        float viewWidth = _content.parent.GetComponent<RectTransform>().rect.width;
        float columnWidth = _shopTiles[0].GetComponent<RectTransform>().rect.width;
        float spacing = _content.GetComponent<HorizontalLayoutGroup>().spacing;

        // One column step is (columnWidth + spacing) divided by the scrollable width. With column
        // 200, spacing 20, content 2000 and view 900, the step is 220 / 1100 = 0.2, so index 3
        // gives 0.6.
        float newValue = index * ((columnWidth + spacing) / (contentWidth - viewWidth));
        
        _scrollRect.horizontalNormalizedPosition = newValue;
    }

    private int SpecialOfferCount()
    {
        int count = 0;

        // Only active parents are counted, so hidden offer panels do not shift the category index.
        if (_firstTimeOfferParent.gameObject.activeSelf)
        {
            count += _firstTimeOfferParent.childCount;
        }

        if (_progressiveBonusParent.gameObject.activeSelf)
        {
            count += _progressiveBonusParent.childCount;
        }

        if (_grinderCaseParent.gameObject.activeSelf)
        {
            count += _grinderCaseParent.childCount;
        }

        return count;
    }

	private void OnShopReady()
	{
		if(!_tilesCreated)
		{
			_tilesCreated = true;

            // Index 1 is marked most popular and the last requested slot best value. If the
            // service returns fewer items, no tile gets the best-value mark.
            CreateGamechipsTiles(1, _gamechipsItemsCount - 1);
			CreateGoldTiles(1, _goldItemsCount - 1);
			
			// Runs after both builds, so panels left empty and their category indicators are
			// hidden.
			UpdatePanels();

            OnActiveCategory(Model.ActiveShopType.Value);
		}
	}	

    private void UpdatePurchaseResult(string id, IAPPurchaseResult result)
    {
    }

	private void UpdatePanels()
	{
        UpdatePanel(_specialOfferItems);
        UpdatePanel(_gamechipsItems);
        // The bundle panel is shown or hidden by child count alone, and its indicator is left
        // unchanged.
        _bundleItems.gameObject.SetActive(_bundleItems.childCount > 0);
        UpdatePanel(_goldItems);
	}

	private void UpdatePanel(RectTransform panel)
	{
		int activeChildren = 0;

		// Counts only active children, so a panel holding only inactive tiles is hidden.
		for(int i = 0; i < panel.childCount; i++)
		{
			if(panel.GetChild(i).gameObject.activeSelf)
			{
				activeChildren++;
			}
		}

		bool active = activeChildren > 0;
		panel.gameObject.SetActive(active);
		// Expects ShopCategoryIndicators to return an indicator for every panel passed in here.
		ShopCategoryIndicator categoryIndicator = _shopCategoryIndicators.GetIndicatorForTransform(panel);
		categoryIndicator.gameObject.SetActive(active);
	}

	private void CreateProgressiveBonusTile()
	{
		ProgressiveBonusShopTile tile = Instantiate(_progressiveBonusTilePrefab.gameObject).GetComponent<ProgressiveBonusShopTile>();
		tile.transform.SetParent(_progressiveBonusParent);
		tile.transform.localScale = Vector3.one;
		tile.Model = DashboardModelsContainer.Instance.ProgressiveBonusModel;

        // Unsubscribes after the first tile, so later status events do not add more tiles.
        DashboardModelsContainer.Instance.ProgressiveBonusModel.BonusStatusReady -= CreateProgressiveBonusTile;
        _progressiveBonusParent.gameObject.SetActive(true);
    }

	private void CreateGamechipsTiles(int mostPopularIndex, int bestValueIndex)
	{
		List<IAPItemDetails> items = ShopService.Instance.GetItems(IAPItem.ItemType.GAME_CHIPS, _gamechipsItemsCount);

		for(int i = 0; i < items.Count; i++)
		{
            IAPItemDetails item = items[i];

            VipBundle bundle = GetBundle(item);
			// An item becomes a bundle when its matching VipBundle has prizes. It then uses the
			// bundle prefab and goes under _bundleItems instead of the chip panel.
			bool isBundle = bundle.prizes != null && bundle.prizes.Count > 0;
            
            ShopTile tile = Instantiate((isBundle ? _bundleTilePrefab : _gamechipsTilePrefab).gameObject).GetComponent<ShopTile>();

            // The total is Value * (1 + BonusPercent / 100) truncated to long, so 1000 at 25
            // percent gives 1250. Bundles also pass the sum of their gift_points prize values.
            if (isBundle)
			{
				(tile as BundleShopTile).SetData(
					item.ID,
					item.BonusPercent,
					bundle.vip_points,
					item.Price,
					item.Value,
					(long)(item.Value * (1 + item.BonusPercent / 100.0f)),
					bundle.prizes.FindAll(x => x.type == "gift_points").Sum(x => x.value),
					i == mostPopularIndex,
					i == bestValueIndex,
					i);
			}
			else
			{
				tile.SetData(
					item.ID,
					item.BonusPercent,
					bundle.vip_points,
					item.Price,
					item.Value,
					(long)(item.Value * (1 + item.BonusPercent / 100.0f)),				
					i == mostPopularIndex,
					i == bestValueIndex,
					i);
			}
            tile.OnClick += Purchase;

			tile.transform.SetParent(isBundle ? _bundleItems : _gamechipsItems);
			tile.transform.localScale = Vector3.one;
			
			_shopTiles.Add(tile);
		}
	}

	private void CreateGoldTiles(int mostPopularIndex, int bestValueIndex)
	{
		List<IAPItemDetails> items = ShopService.Instance.GetItems(IAPItem.ItemType.GOLD, _goldItemsCount);
		
		for(int i = 0; i < items.Count; i++)
		{
			IAPItemDetails item = items[i];
            VipBundle bundle = GetBundle(item);

			ShopTile tile = Instantiate(_goldTilePrefab.gameObject).GetComponent<ShopTile>();
            tile.SetData(
                item.ID,
                item.BonusPercent, 
				bundle.vip_points,
				item.Price, item.Value, 
				(long)(item.Value*(1 + item.BonusPercent/100.0f)), 
                i == mostPopularIndex, 
                i == bestValueIndex,
                i);

            tile.OnClick += Purchase;
            
			tile.transform.SetParent(_goldItems);
			tile.transform.localScale = Vector3.one;
			
			_shopTiles.Add(tile);
		}
	}

	private VipBundle GetBundle(IAPItemDetails item)
	{
		// The prize-type key depends on the item: "gc" for game chips and "gift_points" for
		// anything else.
		return ShopService.Instance.GetBundle(item.Value, item.Type == IAPItem.ItemType.GAME_CHIPS ? "gc" : "gift_points");
	}

	private void Purchase(string id)
	{
        IAPManager.Instance.Purchase(id);
    }
}
