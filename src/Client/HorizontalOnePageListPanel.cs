/*
 * Shows one full-viewport page of a grid at a time, sliding between pages by tweening the left
 * padding of a horizontal layout group on the viewport. Start sets the cell size to the viewport
 * size. The item count is tracked from child changes under the content. Every page or count change
 * restarts a half-second tween towards the clamped page's offset.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class HorizontalOnePageListPanel : MonoBehaviour
{
    [SerializeField]
    private RectTransform _viewport;
    [SerializeField]
    private GridLayoutGroup _gridLayoutGroup;
    [SerializeField]
    private RectTransform _content;

    private int _currentPage;

    private int _itemCount;
    private Vector2 _cellSize;
    RectTransform _gridRectTransform;
    private OnTransformChildrenChangedListener _childrenListChangedListener;
    private HorizontalLayoutGroup _horizontalLayoutGroup;

    private Tween _switchTween = null;

	public HorizontalLayoutGroup HorizontalLayoutGroup
	{
		get
		{
			// Adds the layout group lazily, and adds it again if the cached one is no longer on
			// the viewport.
			if (_horizontalLayoutGroup == null || _viewport.GetComponent<HorizontalLayoutGroup>() == null)
			{
                _horizontalLayoutGroup = _viewport.gameObject.AddComponent<HorizontalLayoutGroup>();
			}
			return _horizontalLayoutGroup;
		}
	}

    public int CurrentPage
    {
        get
        {
            return _currentPage;
        }
        set
        {
            if (_currentPage != value)
            {
                _currentPage = value;
                ChangePage();
            }
        }
    }

    /// <summary>
    /// Unlike CurrentPage, this reapplies the page and restarts the tween even when the value is
    /// unchanged.
    /// </summary>
    public int ForceCurrentPage
    {
        set
        {
            _currentPage = value;
            ChangePage();
        }
    }

    public float CellWidth
    {
        get
        {
            return _cellSize.x;
        }
    }

    private void Awake()
    {
        _gridRectTransform = _gridLayoutGroup.GetComponent<RectTransform>();

        _childrenListChangedListener = _content.gameObject.AddComponent<OnTransformChildrenChangedListener>();
        _childrenListChangedListener.TransformChildrenChanged += OnTransformChildrenChanged;
    }

    private void OnDestroy()
    {
        _childrenListChangedListener.TransformChildrenChanged -= OnTransformChildrenChanged;
    }

    private void OnTransformChildrenChanged()
    {
        // Only a change in child count moves the page; reordering children alone does not.
        if (_itemCount != _gridRectTransform.childCount)
        {
            _itemCount = _gridRectTransform.childCount;
            ChangePage();
        }
    }
    private void Start()
    {
        _content.pivot = new Vector2(0.5f, 0.5f);

        _cellSize = _viewport.rect.size;
        _gridLayoutGroup.cellSize = _cellSize;

        ChangePage();
    }

    private void ChangePage()
    {
        // Kills any running tween so two tweens never compete for the padding.
        if (_switchTween != null)
        {
            _switchTween.Kill();
            _switchTween = null;
        }
        _switchTween = DOVirtual.Float(HorizontalLayoutGroup.padding.left, GetDestinationOffset(), 0.5f, (value) =>
        {
            HorizontalLayoutGroup.padding = new RectOffset((int)value, 0, 0, 0);
        });
    }

    private int GetDestinationPage()
    {
        int curPage = _currentPage;
        // Out-of-range pages are pulled back to the nearest item, e.g. page 7 with 5 items becomes
        // 4.
        if (_currentPage < 0 || _currentPage >= _itemCount)
        {
            curPage = Mathf.Clamp(_currentPage, 0, _itemCount - 1);
        }

        return curPage;
    }

    private float GetDestinationOffset()
    {
        // Negative so that later pages shift left: page 2 with 400-wide cells gives a padding of
        // -800.
        return -GetDestinationPage() * _cellSize.x;
    }
}
