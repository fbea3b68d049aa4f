/*
 * Virtualized list: a fixed pool of item views, sized to the viewport plus spares, is reused to
 * display a window onto a possibly long model list. The scrollbar value is the single scroll
 * state: 1 means zero offset from the first item, and 0 means the largest offset. The first
 * visible index and the content offset are both derived from it and the per-model heights in
 * _heights. Every change to Items or heights ends in UpdateUI, which resizes the scrollbar,
 * rebinds pooled views to consecutive models and repositions the content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InfiniteList<TItemModel, TItemView, TItemController> : MonoBehaviour, IScrollHandler, IDragHandler
                    where TItemModel : InfiniteListItemModel
                    where TItemView : InfiniteListItemView<TItemModel, TItemController>
                    where TItemController : InfiniteListItemController<TItemModel>, new()
{
    /// <summary>
    /// Content units moved per scroll-wheel unit; dividing by the total height turns this into a
    /// scrollbar fraction.
    /// </summary>
    private const float SCROLL_OFFSET = 81f;

    [SerializeField]
    protected Scrollbar _scroll;
    [SerializeField]
    private RectTransform _viewport;
    [SerializeField]
    private RectTransform _content;
    [SerializeField]
    private TItemView _itemPrefab;
    [SerializeField]
    private ScrollAnchorType _anchorType;
    [SerializeField]
    private bool _hideScroll;

    public List<TItemModel> Items = new List<TItemModel>();
    protected List<TItemView> _views = new List<TItemView>();
    /// <summary>
    /// Every model in Items needs an entry here, since the position lookups index this dictionary
    /// directly and throw on a missing key.
    /// </summary>
    protected Dictionary<TItemModel, float> _heights = new Dictionary<TItemModel, float>();

    /// <summary>
    /// Set by AddItem and InsertItem and cleared by MoveScrollToAutoPosition; while it is set, the
    /// base check lets scrolling follow the auto position.
    /// </summary>
    protected TItemModel _lastAddedItem;
    protected CanvasScaler _canvasScaler;

    private int _maxVisibleItems;
    private bool _scrollInitialized;
    public int Count
    {
        get
        {
            return Items.Count;
        }
    }

    protected CanvasScaler CanvasScaler
    {
        get
        {
            if (_canvasScaler == null)
            {
                _canvasScaler = GetComponentInParent<CanvasScaler>();
            }
            return _canvasScaler;
        }
    }

    private void OnRectTransformDimensionsChange()
    {
        CalculateMaxItemCounts();
        UpdateUI();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Converts pointer movement from screen pixels to reference-resolution units, then to a
        // fraction of the scrollable range; e.g. reference height 1080, screen height 540 and a 10
        // px drag give 20 units.
        float delta = CanvasScaler.referenceResolution.y * (eventData.delta.y / Screen.height);
        _scroll.value -= delta / (GetHeightSum() - _viewport.rect.height);
    }

    public void OnScroll(PointerEventData eventData)
    {
        _scroll.value += eventData.scrollDelta.y * SCROLL_OFFSET / GetHeightSum();
    }

    public void Clear()
    {
        Items.Clear();
        _heights.Clear();
        UpdateUI();
    }

    public float GetScrollValue()
    {
        return _scroll != null ? _scroll.value : 0f;
    }

    public void SetScrollValue(float value)
    {
        if (_scroll != null)
        {
            _scroll.value = value;
        }
    }

    public void MoveViewToItem(TItemModel model)
    {
        int index = Items.IndexOf(model);
        MoveViewToItem(index);
    }

    public void MoveViewToItem(int index)
    {
        if (index >= 0 && index < Items.Count)
        {
            if (index > 0)
            {
                float offset = 0;
                // Sums heights up to and including the target item; e.g. heights 100, 100, 100 and
                // index 1 give 1 - 200/300 ≈ 0.33.
                for (int i = 0; i <= index; i++)
                {
                    offset += _heights[Items[i]];
                }
                _scroll.value = 1 - offset / GetHeightSum();
            }
            else
            {
                _scroll.value = 1;
            }
        }
    }

    protected virtual void Awake()
    {
        CalculateMaxItemCounts();
    }

    protected virtual void OnDestroy()
    {
        foreach (TItemView view in _views)
        {
            view.OnDragCallback -= OnDrag;
        }
    }

    private void CalculateMaxItemCounts()
    {
        var itemHeight = _itemPrefab.MinHeight;
        
        // Pool size covers the viewport at the minimum item height plus four spares; e.g. a
        // 500-high viewport with 80-high items needs ceil(6.25) + 4 = 11 views.
        _maxVisibleItems = Mathf.CeilToInt(_viewport.rect.height / itemHeight) + 4;

        // Only views beyond the current pool are created, so repeated calls after resizes never
        // shrink the pool.
        FillContent(_content);

        if (_scroll.direction == Scrollbar.Direction.TopToBottom)
        {
            _scroll.direction = Scrollbar.Direction.BottomToTop;
        }
        else if (_scroll.direction == Scrollbar.Direction.LeftToRight)
        {
            _scroll.direction = Scrollbar.Direction.RightToLeft;
        }

        // The listener and cursor are attached once, although this method runs again on every
        // dimension change.
        if (!_scrollInitialized)
        {
            _scrollInitialized = true;
            _scroll.onValueChanged.AddListener(OnScrollValueChanged);
            _scroll.gameObject.AddComponent<CursorHandler>().SetCursorStyle(CursorStyle.POINTER);

            MoveScrollToAutoPosition();
        }
    }

    public virtual void AddItem(TItemModel item)
    {
        _lastAddedItem = item;

        Items.Add(item);

        // Totals before and after registering the new item let FixScrollValue compensate for the
        // growth.
        float previousHeight = Enumerable.Sum(_heights, x => x.Value);
        // New items start at the prefab's minimum height until their view reports its real height.
        _heights[item] = _itemPrefab.MinHeight;

        float currentHeight = Enumerable.Sum(_heights, x => x.Value);

        FixScrollValue(previousHeight, currentHeight);

        UpdateUI();
    }

    public virtual void AddRange(IEnumerable<TItemModel> items)
    {
        foreach(TItemModel item in items)
        {
            AddItem(item);
        }
    }

    public virtual void InsertItem(TItemModel item, int index)
    {
        _lastAddedItem = item;
        Items.Insert(index, item);

        float previousHeight = Enumerable.Sum(_heights, x => x.Value);
        _heights[item] = _itemPrefab.MinHeight;

        float currentHeight = Enumerable.Sum(_heights, x => x.Value);

        FixScrollValue(previousHeight, currentHeight);

        UpdateUI();
    }

    /// <summary>
    /// Heights are keyed by model, so swapping needs no change to _heights.
    /// </summary>
    public virtual void SwapItems(int source, int destination)
    {
        TItemModel item = Items[source];
        Items[source] = Items[destination];
        Items[destination] = item;
        UpdateUI();
    }

    public virtual void SwapItems(TItemModel source, TItemModel destination)
    {
        int sourceIndex = Items.IndexOf(source);
        int destinationIndex = Items.IndexOf(destination);
        if (sourceIndex >= 0 && destinationIndex >= 0)
        {
            SwapItems(sourceIndex, destinationIndex);
        }
    }

    public virtual void MoveItem(TItemModel item, int destinationIndex)
    {
        int sourceIndex = Items.IndexOf(item);
        if (sourceIndex >= 0)
        {
            // Clamped against the count before removal, so an index past the end places the item
            // last.
            int destination = Mathf.Clamp(destinationIndex, 0, Items.Count - 1);
            Items.RemoveAt(sourceIndex);
            Items.Insert(destination, item);
            UpdateUI();
        }
    }

    public virtual void RemoveItem(TItemModel item)
    {
        if (item != null)
        {
            // FixScrollValue is not run on removal, so the scroll value stays as it was while the
            // total height shrinks.
            Items.Remove(item);
            _heights.Remove(item);
            UpdateUI();
        }
    }

    public virtual void ResetListView()
    {
        Items.Clear();
        _heights.Clear();

        UpdateUI();
    }

    protected virtual bool IsScrollAutoMovePermitted()
    {
        return _lastAddedItem != null;
    }

    protected virtual void OnViewCreate(TItemView view)
    {
    }

    protected void MoveScrollToAutoPosition()
    {
        // Clearing _lastAddedItem stops the base check from forcing further auto moves until
        // another item is added.
        _lastAddedItem = null;
        _scroll.value = GetScrollAutoMoveValue();
    }

    private float GetScrollAutoMoveValue()
    {
        return _anchorType == ScrollAnchorType.BOTTOM ? 1f : 0f;
    }

    private void FixScrollValue(float previousHeight, float currentHeight)
    {
        if (Mathf.Abs(previousHeight - currentHeight) > 0.001f)
        {
            // Keeps the same absolute offset into the content: e.g. height 1000, viewport 400 and
            // value 0.5 give offset 300; with a new height of 1200 the value becomes 1 - 300/800 =
            // 0.625.
            float prevGlobalOffset = 1 - _scroll.value;
            float prevVisibleOffset = (previousHeight - _viewport.rect.height) * prevGlobalOffset;

            // A list already sitting at its auto position keeps following, even without a newly
            // added item.
            if (IsScrollAutoMovePermitted() || Math.Abs(_scroll.value - GetScrollAutoMoveValue()) < 0.001f)
            {
                MoveScrollToAutoPosition();
            }
            else
            {
                _scroll.value = 1-Mathf.Clamp01(prevVisibleOffset / (currentHeight - _viewport.rect.height));
            }
        }
    }

    //Update the content position based on the first visible item offset
    private void UpdateItemsPositions()
    {
        float firstItemOffset = GetFirstVisibleItemOffset();
        _content.localPosition = new Vector3(0, firstItemOffset, 0);
    }

    private void UpdateScroll()
    {
        if (_viewport != null)
        {
            float height = GetHeightSum();
            if (height > 0)
            {
                // The scrollbar handle never shrinks below 15% of the track.
                _scroll.size = Mathf.Max(_viewport.rect.height / height, .15f);
                _scroll.gameObject.SetActive(_scroll.size != 1);
                if (IsScrollAutoMovePermitted())
                {
                    MoveScrollToAutoPosition();
                }
            }
        }
        // This final activation overrides the one above: the scrollbar is hidden if configured,
        // otherwise shown only while the handle is smaller than the track.
        if (_hideScroll)
        {
            _scroll.gameObject.SetActive(false);
        }
        else
        {
            _scroll.gameObject.SetActive(_scroll.size < 1);
        }
    }
    
    private void FillContent(RectTransform content)
    {
        for (int i = _views.Count; i < _maxVisibleItems; i++)
        {
            GameObject obj = Instantiate(_itemPrefab.gameObject);
            RectTransform itemTransform = obj.GetComponent<RectTransform>();

            itemTransform.SetParent(content, true);
            itemTransform.localPosition = Vector3.zero;
            itemTransform.sizeDelta = new Vector2(0, itemTransform.sizeDelta.y);
            itemTransform.localScale = Vector3.one;
            obj.SetActive(false);
            obj.name = "Item " + i;

            TItemView view = obj.GetComponent<TItemView>();
            // Drags on items are forwarded to the list, so dragging over an item scrolls.
            view.OnDragCallback += OnDrag;
            _views.Add(view);
            OnViewCreate(view);

            // A view's height report updates its current model's height and runs the same scroll
            // correction as adding; reports from an unbound view are ignored.
            view.OnItemViewHeightChanged += (model, newSize) =>
            {
                if (model != null)
                {
                    float previousHeight = Enumerable.Sum(_heights, x => x.Value);
                    _heights[model] = newSize;

                    float currentHeight = Enumerable.Sum(_heights, x => x.Value);

                    FixScrollValue(previousHeight, currentHeight);
                    UpdateUI();
                }
            };
        }
    }

    private void UpdateUI()
    {
        UpdateScroll();
        UpdateItems();
    }

    // Update the model and data based on the scroll value
    private void UpdateItems()
    {
        int firstItemIndex = GetFirstVisibleItemIndex();

        for (int i = 0; i < _views.Count; i++)
        {
            TItemView view = _views[i];
            // Views past the end of Items are hidden and unbound; the rest take consecutive models
            // starting at the first visible index.
            if (firstItemIndex + i >= Items.Count)
            {
                view.gameObject.SetActive(false);
                view.Model = null;
            }
            else
            {
                view.gameObject.SetActive(true);
                view.Model = Items[firstItemIndex + i];
            }
        }
        UpdateItemsPositions();
    }

    private int GetFirstVisibleItemIndex()
    {
        float globalOffset = GetGlobalOffset();

        float offset = 0;
        for (int i = 0; i < Items.Count; i++)
        {
            float height = _heights[Items[i]];

            if (offset + height > globalOffset)
            {
                // Starts one item before the item that crosses the offset, leaving a spare view
                // above; e.g. heights of 100 and offset 250 cross at index 2, so 1 is returned.
                return Mathf.Max(0, i - 1);
            }
            offset += height;
        }
        // With no items, or an offset past all of them, this falls back to index 0.
        return 0;
    }

    //The calculated offset from the first visible item to be assigned to the content position
    //so that any list has to appear in the viewport
    private float GetFirstVisibleItemOffset()
    {
        int firstItemIndex = GetFirstVisibleItemIndex();

        // Get the offset from the start of the first visible item to the start of the list
        float offset = 0;
        for (int i = 0; i < firstItemIndex; i++)
        {
            offset += _heights[Items[i]];
        }

        // The remaining offset into the first bound item; in the example above, 250 - 100 = 150
        // becomes the content's y position.
        return GetGlobalOffset() - offset;
    }

    private float GetGlobalOffset()
    {
        float maxListOffset = GetHeightSum() - _viewport.rect.height;
        // Content shorter than the viewport cannot scroll, so its offset is zero.
        return maxListOffset >= 0 ? (1 - _scroll.value) * maxListOffset : 0;
    }

    private void OnScrollValueChanged(float value)
    {
        UpdateUI();
    }

    private float GetHeightSum()
    {
        return Mathf.Max(0, Enumerable.Sum(_heights, x => x.Value));
    }
}
