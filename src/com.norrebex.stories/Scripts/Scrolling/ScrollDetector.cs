/*
 * Turns single-pointer mouse or touch input into scroll, scroll-end and swipe callbacks, each
 * limited by the horizontal and vertical detection flags. A gesture starts only when a press lands
 * on the raycast target. The axis is chosen once the pointer passes a small share of screen width,
 * then OnScroll reports each frame's movement. On release, OnSwipe fires if the motion across the
 * position buffer filled in FixedUpdate is long enough; otherwise OnScrollEnd fires. A
 * ScrollObject hit by the press can take the whole gesture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent (typeof (Canvas))]
public class ScrollDetector : MonoBehaviour 
{
    /// <summary>
    /// Share of Screen.width the pointer must move from the press point before an axis is picked;
    /// on a 1080 px wide screen that is 21.6 px.
    /// </summary>
    private const float MOVE_THRESHOLD_PERCENT = 0.02f;
    /// <summary>
    /// Swipe distance as a share of Screen.width, measured between the oldest and newest buffered
    /// samples; 1080 px wide gives 86.4 px.
    /// </summary>
    private const float SWIPE_THRESHOLD_PERCENT = 0.08f;

    public Action<Direction, float> OnScroll;
    public Action<Direction> OnScrollEnd;
    public Action<Direction> OnSwipe;

    [SerializeField]
    private GameObject _raycastTarget;
    private Vector2 _start;
    private Vector2 _previous;
    private bool _pointerDown;
    private bool _horizontalDetection = true;
    private bool _verticalDetection = true;
    /// <summary>
    /// Last five positions sampled in FixedUpdate, oldest at index 0, so a swipe is judged over a
    /// short fixed time window.
    /// </summary>
    private Vector2[] _mouseLastPositions = new Vector2[5];
    private Direction _direction;
    /// <summary>
    /// Set when the press hit a ScrollObject that claims an axis this detector handles; while set,
    /// no callbacks fire until release.
    /// </summary>
    private bool _scrollObjectIsActive = false;
    private PointerEventData _pointerEventData;

    public bool HorizontalDetection
    {
        set { _horizontalDetection = value; }
    }

    public bool VerticalDetection
    {
        set { _verticalDetection = value; }
    }

    private void Start()
    {
        _pointerEventData = new PointerEventData(EventSystem.current);
        Input.multiTouchEnabled = false;
        SetRaycastTargetState(false);
    }

    private void Update()
    {
        var pointerDown = Input.GetMouseButton(0);

        if (!pointerDown && _pointerDown) {
            if (!_scrollObjectIsActive) {
                // Uses the buffer rather than _start, so a slow long drag ends as a scroll, not a
                // swipe.
                if ((_mouseLastPositions[_mouseLastPositions.Length - 1] - _mouseLastPositions[0]).magnitude >= SWIPE_THRESHOLD_PERCENT * Screen.width) {
                    var direction = GetDirection();

                    if (DirectionExtensions.IsHorizontal(direction) && _horizontalDetection && OnSwipe != null) {
                        OnSwipe(direction);
                        Reset();
                        return;
                    }

                    if (DirectionExtensions.IsVertical(direction) && _verticalDetection && OnSwipe != null) {
                        OnSwipe(direction);
                        Reset();
                        return;
                    }
                }
                if (_horizontalDetection && _direction.IsHorizontal() && OnScrollEnd != null) {
                    OnScrollEnd(_direction);
                }
                if (_verticalDetection && _direction.IsVertical() && OnScrollEnd != null) {
                    OnScrollEnd(_direction);
                }
            }
            Reset();
        }

        if (pointerDown && !_scrollObjectIsActive) {
            var position = (Vector2) Input.mousePosition;

            if (!_pointerDown) {
                // A gesture can only start on the press frame itself; a pointer pressed elsewhere
                // and dragged onto the target is ignored.
                if (Input.GetMouseButtonDown(0) && CheckIfRaycastTargetIsHit()) {
                    _pointerDown = true;
                    _start = position;
                    for (var i = 0; i < _mouseLastPositions.Length; i++) {
                        _mouseLastPositions[i] = _start;
                    }                   
                    _previous = position;
                    _direction = Direction.NONE;
                }
                else {
                    return;
                }
            }
            // Once an axis is locked the threshold drops to zero, so every later frame is handled.
            var threshold = _direction == Direction.NONE ? MOVE_THRESHOLD_PERCENT * Screen.width : 0;
            if ((position - _start).magnitude >= threshold) {
                if (_direction == Direction.NONE) {
                    // GetDirection reads _previous, which is one frame behind position.
                    _direction = GetDirection();
                    // Brings the target to the front while the gesture lasts.
                    SetRaycastTargetState(true);
                }
                else {
                    var idealDirection = GetDirection();
                    // The direction may flip within the locked axis, LEFT to RIGHT for example,
                    // but never switch axes.
                    if ((_direction.IsHorizontal() && idealDirection.IsHorizontal())||
                    (_direction.IsVertical() && idealDirection.IsVertical())) {
                        _direction = idealDirection;
                    }
                }
                var delta = position - _previous;
                // Frames with almost no movement send no OnScroll.
                if (delta.magnitude > 0.001f) {
                    if (DirectionExtensions.IsHorizontal(_direction) && _horizontalDetection && OnScroll != null) {
                        OnScroll(_direction, delta.x);
                    }
                    if (DirectionExtensions.IsVertical(_direction) && _verticalDetection && OnScroll != null) {
                        OnScroll(_direction, delta.y);
                    }
                }
            }
            _previous = position;
        }

        // A gesture taken by a ScrollObject is cleared on release without any callback.
        if (!pointerDown && _scrollObjectIsActive) {
            Reset();
        }
    }

    private void FixedUpdate() 
    {
        if (_pointerDown) {
            UpdateMouseLastPositions((Vector2) Input.mousePosition);
        }
    }

    private void UpdateMouseLastPositions(Vector2 position)
    {
        for(var i = 0; i < _mouseLastPositions.Length - 1; i++)
        {
            _mouseLastPositions[i] = _mouseLastPositions[i + 1];
        }
        _mouseLastPositions[_mouseLastPositions.Length - 1] = position;
    }

    private Direction GetDirection() 
    {
        // Example: start (100,100), previous (160,130) gives d = (60,30), so RIGHT; equal
        // components fall through to UP or DOWN.
        var d = _previous - _start;
        if (d.magnitude == 0) {
           return Direction.NONE;
        }
        if (Mathf.Abs(d.x) > Mathf.Abs(d.y)) {
            return d.x < 0 ? Direction.LEFT : Direction.RIGHT;
        }
        return d.y < 0 ? Direction.DOWN : Direction.UP;
    }

    private void Reset() 
    {
        _pointerDown = false;
        SetRaycastTargetState(false);
        _direction = Direction.NONE;
        _scrollObjectIsActive = false;
    }

    private void BlockMainScroll(ScrollDirection scrollDirection) 
    {
        // OR-ed with the old value, so once blocked the gesture stays blocked until Reset.
        _scrollObjectIsActive = _scrollObjectIsActive ||
        scrollDirection == ScrollDirection.BOTH ||
        (scrollDirection == ScrollDirection.HORIZONTAL && _horizontalDetection) ||
        (scrollDirection == ScrollDirection.VERTICAL && _verticalDetection);
    }

    private bool CheckIfRaycastTargetIsHit()
    {
        _pointerEventData = new PointerEventData(EventSystem.current);
        _pointerEventData.position = Input.mousePosition;
        var raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(_pointerEventData, raycastResults);
        foreach (RaycastResult result in raycastResults)
        {
           if(result.gameObject.GetComponent<ScrollObject>() != null) {
               BlockMainScroll(result.gameObject.GetComponent<ScrollObject>().ScrollDirection);
           } 
           // Returns at the target, so only ScrollObjects listed before it in the raycast results
           // can block.
           if(result.gameObject.Equals(_raycastTarget)) {
               return true;
           }
        } 
        return false;
    }

    private void SetRaycastTargetState(bool active)
    {
        if(active) {
            // Last sibling is drawn on top and receives UI raycasts first; first sibling goes
            // behind its siblings.
            _raycastTarget.transform.SetAsLastSibling();
        } else {
            _raycastTarget.transform.SetAsFirstSibling();
        }
    }
}
