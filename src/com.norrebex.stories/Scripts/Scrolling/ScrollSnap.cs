using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// In charge of managing the position and action of the view uppon swipes
/// </summary>
public class ScrollSnap : MonoBehaviour 
{
    public Action OnMoveToNoneView;
    public Action OnMoveToNextView;

    private const int DEFAULT_CELL_MARGIN = 40;
    private const float CHANGE_SCREEN_ANIMATION_DURATION = 0.15f;
    private const float CHANGE_SCREEN_PERCENTAGE_THRESHOLD = 0.33f;
    private const float BACK_BUTTON_FADE_DURATION = 0.125f;

    [SerializeField]
    private float _itemWidth;
    [SerializeField]
    private float _itemHeight;

    [SerializeField]
    private Canvas _scrollCanvas;
    [SerializeField]
    private RectTransform _scrollCanvasRectTransform;
    [SerializeField]
    private RectTransform _content;
    [SerializeField]
    private ScrollDetector _scrollDetector;
    [SerializeField]
    private Image _fade;
    [SerializeField]
    private Button _backButton;
    [SerializeField]
    private CanvasGroup _backButtonCanvasGroup;
    [SerializeField]
    private Image _backButtonMaskImage;

    private List<SwipeableView> _viewInstances = new List<SwipeableView>();
    private List<SwipeableView> _roots = new List<SwipeableView>();

    private SwipeableView _currentView;
    private SwipeableView _nextView;
    private SwipeableView _noneView; //To navigate starting from a "none" point, helps make life easier when dealing with instatiation and separation of the stories scene and main app's scene

    private bool _duringAnimation = false;
    private bool _horizontalSwipeEnabled = true;
    private bool _canBackFromRootView = false;
    private ScrollDirection _primaryDirection = ScrollDirection.HORIZONTAL;

    public bool UseFade
    {
        set { if(_fade != null) _fade.gameObject.SetActive(value); }
    }

    public bool CanBackFromRootView
    {
        get { return _canBackFromRootView; }
        set {
            _canBackFromRootView = value;
            UpdateBackButtonForView(_currentView);
            UpdateScrollDetection();
        }
    }

    public bool HorizontalSwipeEnabled
    {
        set {
            _horizontalSwipeEnabled = value;
            UpdateScrollDetection();
        }
    }

    public ScrollDirection PrimaryDirection
    {
        get { return _primaryDirection; }
        set {
            _primaryDirection = value;
            UpdateScrollDetection();
        }
    }

    public SwipeableView GetCurrentView() 
    {
        return _currentView;
    }

    public SwipeableView GetRootCurrentView()
    {
        var result = _currentView;
        while(result.ViewBelow != null)
        {
            result = result.ViewBelow;
        }
        return result;
    }

    public bool IsCurrentViewRoot()
    {
        return _currentView != null && _currentView.ViewBelow == null;
    }

    /// <summary>
    /// Init all scripts components und put the first view active on screen
    /// </summary>
    public void Initialize()
    {
        if (_backButtonMaskImage != null) {
            _backButtonMaskImage.alphaHitTestMinimumThreshold = 0.95f;
        }

        #if UNITY_EDITOR
        //When using editor, the proportions of the screen sometimes get confused
        _itemWidth = _scrollCanvasRectTransform.rect.size.x * 0.75f;
        _itemHeight = _scrollCanvasRectTransform.rect.size.y * 0.75f;
        #endif

        if (_backButton != null) {
            _backButton.onClick.AddListener(GoBack);
        }
        _scrollDetector.OnScroll += OnScroll;
        _scrollDetector.OnScrollEnd += OnScrollEnd;
        _scrollDetector.OnSwipe += OnSwipe;

        if (_viewInstances.Count > 0) {
            SetCurrentView(_viewInstances[0]);
            _currentView.gameObject.SetActive(true);
        }

        AddNoneView();
    }

    private void Awake() 
    {
        if(_backButtonCanvasGroup != null)
           _backButtonCanvasGroup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Call onHide for the previous current view, onMove for the new current view
    /// AND set ScrollDetection accordingly
    /// 
    /// This should be the only place where we set the current view
    /// </summary>
    private void SetCurrentView(SwipeableView view)
    {
        if(_currentView == view) return;
        //Call onHide and OnMove for Old current View
        if(_currentView != null && _currentView.OnHide != null) 
        {
            if(_currentView.OnHide != null)
                _currentView.OnHide();
            if(_currentView.OnMove != null)
                _currentView.OnMove(false);
        }
        _currentView = view;
        UpdateScrollDetection();
        if (OnMoveToNextView != null) 
        {
            OnMoveToNextView();
        }
        if(_currentView != null)
        {
            if(_currentView.OnShow != null)
                _currentView.OnShow();
            if(_currentView.OnMove != null)
                _currentView.OnMove(false);
        }
    }

    /// <summary>
    /// Allow horizontal and vertical swipes accordingly to the current view properties
    /// Prevent going back from root view if needed.
    /// </summary>
    private void UpdateScrollDetection()
    {
        bool isHorizontalSwipeEnabled = _horizontalSwipeEnabled;
        var isVerticalSwipeEnabled = true;
        if (_currentView != null) 
        {
            isHorizontalSwipeEnabled = _currentView.HorizontalSwipeEnabled && _horizontalSwipeEnabled;
            isVerticalSwipeEnabled = _canBackFromRootView || !_roots.Contains(_currentView);
        }

        if (_primaryDirection == ScrollDirection.HORIZONTAL) {
            _scrollDetector.HorizontalDetection = isHorizontalSwipeEnabled;
            _scrollDetector.VerticalDetection = isVerticalSwipeEnabled;
        } else {
            _scrollDetector.VerticalDetection = isHorizontalSwipeEnabled;
            _scrollDetector.HorizontalDetection = isVerticalSwipeEnabled;
        }
    }

    /// <summary>
    /// Initiate the neighborhood of a view
    /// </summary>
    /// <param name="view">Center view</param>
    /// <param name="left">Left neighborhood</param>
    /// <param name="right">Right neighborhood</param>
    /// <param name="below">Deeper view</param>
	public void AddView(
            SwipeableView view, 
            SwipeableView left = null, SwipeableView right = null, SwipeableView below = null) 
    {
        var viewRectTransform = view.GetComponent<RectTransform>();
        viewRectTransform.SetParent(_content);
        viewRectTransform.localPosition = Vector3.zero;
        viewRectTransform.localScale = Vector3.one;
        view.gameObject.SetActive(false);
        _viewInstances.Add(view);
        view.ViewOnLeft = left;
        view.ViewOnRight = right;
        view.ViewBelow = below;
        if(below == null) 
            _roots.Add(view);
    }

    public void GoToViewImmediately(SwipeableView view) 
    {
        GoToView(view, false, false, true);
    }

    /// <summary>
    /// Move to a direction if is possible
    /// </summary>
    /// <param name="direction">Direction.</param>
    public void GoToView(Direction direction) 
    {
        if (!CanMove()) return;

        SetNextView(GetView(direction), direction);
        if (_nextView != null) 
            MoveToNextView();
        else 
            MoveToCurrentView();
    }

    /// <summary>
    /// Move to the view below
    /// </summary>
    public void GoBack() 
    {
        if (CanMove()) 
        {
            GoToView(_currentView.ViewBelow == null ? _noneView : _currentView.ViewBelow);
        }
    }

    /// <summary>
    /// Move to a view farther in the app
    /// </summary>
    /// <param name="view"></param>
    /// <param name="forceDownward">Allow to go to any view if needed. False by default, restricting travel to main views only</param>
    /// <param name="forceHideCurrentView">Force hiding of current View. Use if previous view was .activeSelf = false</param>
    public void GoToView(SwipeableView view, bool forceDownward = false, bool forceHideCurrentView = false, bool immediately = false)
    {
        if (!CanMove() || view == null || (view == _currentView && !forceDownward)) return;

        if(forceHideCurrentView) 
        {
            _currentView.gameObject.SetActive(false);
        }

        Direction leftShiftDirection               = Direction.LEFT;
        Direction rightShiftDirection              = Direction.RIGHT;
        Direction bottomShiftDirection             = Direction.DOWN;
        Direction topShiftDirection                = Direction.UP;

        if (_primaryDirection == ScrollDirection.VERTICAL) 
        {
            leftShiftDirection  = Direction.UP;
            rightShiftDirection = Direction.DOWN;
            bottomShiftDirection= Direction.LEFT;
            topShiftDirection   = Direction.RIGHT;
        }

        if (view == _noneView) 
        {
            SetNextView(view, bottomShiftDirection);
            MoveToNextView(immediately);
        } 
        else 
        {
            var root = GetRoot(_currentView);
            var viewRoot = GetRoot(view);
            if (root != viewRoot) 
            {
                var indexRoot = _roots.IndexOf(root);
                var indexViewRoot = _roots.IndexOf(viewRoot);
                SetNextView(view, forceDownward ? 
                        topShiftDirection : indexRoot < indexViewRoot ?
                            rightShiftDirection : leftShiftDirection);
                MoveToNextView(immediately);
            } 
            else 
            {
                SetNextView(view, forceDownward ? 
                        topShiftDirection : IsChildOf(_currentView, view) ?
                            bottomShiftDirection : topShiftDirection);
                MoveToNextView(immediately);
            }
        }
    }

    /// <summary>
    /// Remove all listeners
    /// </summary>
    private void OnDestroy() 
    {
        if (_backButton != null) {
            _backButton.onClick.RemoveListener(GoBack);
        }
        _scrollDetector.OnScroll -= OnScroll;
        _scrollDetector.OnScrollEnd -= OnScrollEnd;
        _scrollDetector.OnSwipe -= OnSwipe;
    }

    /// <summary>
    /// Set correct state for back button, in case scene is reloaded to new state
    /// </summary>
    private void OnEnable()
    {
        UpdateBackButtonForView(_currentView);
    }

    /// <summary>
    /// Reset back button
    /// </summary>
    private void OnDisable()
    {
        SetCanvasGroupState(false);
    }

    /// <summary>
    /// All the swipes happen within a canvas
    /// when needed, they will be outside of the swipeable area
    /// Gameobject has no relevance in path, otherwise, add to the path
    /// </summary>
    private void AddNoneView() 
    {
        var noneViewGO = new GameObject("None");
        noneViewGO.AddComponent<RectTransform>();
        var noneView = noneViewGO.AddComponent<SwipeableView>();
        noneView.CanShow = true;
        noneView.HorizontalSwipeEnabled = false;
        var viewRectTransform = noneView.GetComponent<RectTransform>();
        viewRectTransform.SetParent(_content);
        viewRectTransform.localPosition = Vector3.zero;
        viewRectTransform.localScale = Vector3.one;
        noneView.gameObject.SetActive(false);
        _viewInstances.Add(noneView);
        _noneView = noneView;
    }

    private void OnSwipe(Direction swipeDirection) 
    {
        if (!enabled) 
        {
            return;
        }

        if (swipeDirection.IsVertical() || (swipeDirection.IsHorizontal() && _horizontalSwipeEnabled)) 
        {
            GoToView(swipeDirection.Reverse());
        }
    }

    private void OnScroll(Direction direction, float scroll) 
    {
        if (!CanMove() || !enabled) return;

        var scale = 1f / _scrollCanvasRectTransform.transform.localScale.x;
        var scaledScroll = scroll * scale;
        var screenWidth = Screen.width * scale;
        var screenHeight = Screen.height * scale;
        var xScroll = direction.IsHorizontal() ? scaledScroll : 0f;
        var yScroll = direction.IsVertical() ? scaledScroll : 0f;

        var currentViewPivot = _currentView.transform.position;
        var pivot = new Vector2(currentViewPivot.x / Screen.width, currentViewPivot.y / Screen.height) - 
            Vector2.one / 2f;

        // Change _nextView on horizontal scrolls
        var currentDirection = Direction.NONE;
        if (direction.IsHorizontal()) {
            currentDirection = pivot.x < 0f ? Direction.RIGHT : Direction.LEFT;
        }
        // Change _nextView on vertical scrolls
        else if (direction.IsVertical()) {
            currentDirection = pivot.y < 0f ? Direction.UP : Direction.DOWN;
        }
        SetNextView(GetView(currentDirection), currentDirection);

        pivot.x *= screenWidth;
        pivot.y *= screenHeight;

        var spacing = GetSpacing();
        var margin = new Vector2(2f * spacing.x, 0.5f * spacing.y);
        // Ugly but necessary to prevent fade hole on scroll
        var leftBorder = -screenWidth * 0.75f;
        var rightBorder = screenWidth * 0.75f;
        var topBorder = -screenHeight * 0.75f;
        var bottomBorder = screenHeight * 0.75f;
        if (_nextView == null) {
            switch (currentDirection) {
            case Direction.RIGHT:
                leftBorder = -margin.x;
                break;
            case Direction.LEFT:
                rightBorder = margin.x;
                break;
            case Direction.UP:
                topBorder = -margin.y;
                break;
            case Direction.DOWN:
                bottomBorder = margin.y;
                break;
            }
        }

        var newPivot = new Vector2(Mathf.Clamp(pivot.x + xScroll, leftBorder, rightBorder), 
            Mathf.Clamp(pivot.y + yScroll, topBorder, bottomBorder));
        var realScroll = newPivot - pivot;
        _content.localPosition = _content.localPosition + new Vector3(realScroll.x, realScroll.y, 0);

        if (_currentView != null && _currentView.OnMove != null) 
            _currentView.OnMove(currentDirection.IsHorizontal() || currentDirection.IsVertical());
    }

    private void OnScrollEnd(Direction swipeDirection) 
    {
        if (!CanMove() || !enabled) return;

        var currentViewPivot = _currentView.transform.position;
        var pivot = new Vector2(currentViewPivot.x / Screen.width, currentViewPivot.y / Screen.height) - 
            Vector2.one / 2f;

        if (swipeDirection.IsHorizontal()) {
            pivot.y = 0;
        } else if (swipeDirection.IsVertical()) {
            pivot.x = 0;
        }

        if (_currentView != null && _currentView.OnMove != null) 
            _currentView.OnMove(false);

        if (pivot.magnitude > CHANGE_SCREEN_PERCENTAGE_THRESHOLD) 
            MoveToNextView();
        else 
            MoveToCurrentView();
    }

    private bool CanMove() 
    {
        return !_duringAnimation && 
            _currentView != null && 
            _viewInstances.Count > 0;
    }

    private Vector2 GetSpacing() 
    {
        var xSpacing = 0.5f * (_scrollCanvasRectTransform.rect.size.x - _itemWidth) + DEFAULT_CELL_MARGIN;
        var ySpacing = 0.5f * (_scrollCanvasRectTransform.rect.size.y - _itemHeight) + DEFAULT_CELL_MARGIN;
        return new Vector2(xSpacing, ySpacing);
    }

    private Vector3 GetOffset(Direction direction) {
        var spacing = GetSpacing();
        var x = 0f;
        var y = 0f;
        switch(direction) {
        case Direction.LEFT:
            x = -_itemWidth - spacing.x;
            break;
        case Direction.RIGHT:
            x = _itemWidth + spacing.x;
            break;
        case Direction.DOWN:
            y = -_itemHeight - spacing.y;
            break;
        case Direction.UP:
            y = _itemHeight + spacing.y;
            break;
        }

        return new Vector3(x, y, 0);
    }

    private void SetNextView(SwipeableView view, Direction direction) 
    {
        if (_nextView != view) 
        {
            ResetNextView();
            if (view != null && view.CanShow) {
                _nextView = view;
                _nextView.transform.localPosition = _currentView.transform.localPosition + GetOffset(direction);
                _nextView.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Get the view on the specified direction
    /// </summary>
    private SwipeableView GetView(Direction direction) 
    {
        if (_primaryDirection == ScrollDirection.HORIZONTAL) 
        {
            switch(direction)
            {
            case Direction.UP:
                return null; //No Neighbor above in horizontal mode
            case Direction.DOWN:
                if(_currentView.ViewBelow != null)
                {
                    return _currentView.ViewBelow;
                }
                else if(_canBackFromRootView)
                {
                    return _noneView;
                }
                break;
            case Direction.LEFT:
                return _currentView.ViewOnLeft;
            case Direction.RIGHT: 
                return _currentView.ViewOnRight;
            }
        }
        else 
        {
            switch(direction)
            {
            case Direction.UP:
                return _currentView.ViewOnLeft;
            case Direction.DOWN:
                return _currentView.ViewOnRight;
            case Direction.LEFT:
                return null; //No Neighbor on left in vertical mode
            case Direction.RIGHT:
                if(_currentView.ViewBelow != null)
                {
                    return _currentView.ViewBelow;
                }
                else if(_canBackFromRootView)
                {
                    return _noneView;
                }
                break;
            }
        }

        return null;
    }

    /// <summary>
    /// Main animation part for both back and forward view switch
    /// </summary>
    private void MoveToCurrentView(bool immediately = false) {
        if (_currentView != null) 
        {
            _duringAnimation = true;
            _content.DOKill();
            _content.DOLocalMove(-_currentView.transform.localPosition, immediately ? 0 : CHANGE_SCREEN_ANIMATION_DURATION).OnComplete(() =>
            {
                ResetNextView();
                _duringAnimation = false;
                UpdateBackButtonForView(_currentView);
            });
        }
    }
    private void MoveToNextView(bool immediately = false) 
    {
        if (_nextView != null) 
        {
            _duringAnimation = true;
            _content.DOKill();
            _content.DOLocalMove(-_nextView.transform.localPosition, immediately ? 0 : CHANGE_SCREEN_ANIMATION_DURATION).OnStart(() =>
            {
                UpdateBackButtonForView(_nextView);
            }).OnComplete(() =>
            {
                if (_nextView != null && _currentView != _nextView) 
                {
                    //Setting the oldView as the new NextView, so it can just swap and go back on next movement
                    var oldView = _currentView;
                    SetCurrentView(_nextView);
                    _nextView = oldView;
                    ResetNextView();
                } 
                else 
                {
                    _nextView = null;
                }
                _duringAnimation = false;
                UpdateBackButtonForView(_currentView);
            });
            if(_nextView == _noneView && OnMoveToNoneView != null)
                OnMoveToNoneView();
        } 
        else 
        {
            MoveToCurrentView(immediately);
        }
    }

    private void ResetNextView() 
    {
        if (_nextView != null) 
        {
            _nextView.gameObject.SetActive(false);
            _nextView = null;
        }
    }

    /// <summary>
    /// Recursivly go down to find the view in the neighborhood that has no ViewBelow (root)
    /// </summary>
    private SwipeableView GetRoot(SwipeableView view) 
    {
        var loopDepth = 0;//To prevent crash from infinite loop
        while (view.ViewBelow != null)
        {
            view = view.ViewBelow;

            loopDepth++;
            if(loopDepth > 20)
            {
                Debug.LogError("GetRoot => Possible loop in views hierarchy for object: " + view.name);
                return view;
            }
        }
        return view;
    }

    /// <summary>
    /// Check if a view is a child of another
    /// </summary>
    private bool IsChildOf(SwipeableView view, SwipeableView parent) 
    {
        var loopDepth = 0;//To prevent crash from infinite loop
        while (view != null && view.ViewBelow != null) 
        {
            if (view.ViewBelow == parent) return true;
            view = view.ViewBelow;

            loopDepth++;
            if(loopDepth > 20)
            {
                Debug.LogError("IsChildOf => Possible loop in views hierarchy for object: " + view.name);
            }
        }
        return false;
    }

    /// <summary>
    /// Update canvas group state based on current view
    /// </summary>
    private void UpdateBackButtonForView(SwipeableView view) 
    {
        if (_backButtonCanvasGroup != null) 
        {
            if (view == null || !enabled) 
            {
                SetCanvasGroupState(false);
            } else 
            {
                var isRootView = _roots.Contains(view);
                SetCanvasGroupState((!isRootView && view != _noneView) || (isRootView && _canBackFromRootView));
            }
        }
    }

    /// <summary>
    /// Manage canvas group
    /// </summary>
    private void SetCanvasGroupState(bool active)
    {
        if (_backButtonCanvasGroup != null) 
        {
            _backButtonCanvasGroup.DOKill();
            _backButtonCanvasGroup.DOFade(active ? 1f : 0f, BACK_BUTTON_FADE_DURATION).OnStart(() => {
                _backButtonCanvasGroup.blocksRaycasts = false;
            }).OnComplete(() => {
                _backButtonCanvasGroup.blocksRaycasts = active;
            });
        }
    }
}
