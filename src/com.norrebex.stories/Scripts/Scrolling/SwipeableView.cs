using System;
using UnityEngine;

public class SwipeableView : MonoBehaviour 
{
    [HideInInspector]
    public SwipeableView ViewOnLeft;
    [HideInInspector]
    public SwipeableView ViewOnRight;
    /// <summary>
    /// Left null, the view is a root for ScrollSnap; chains of ViewBelow end at a root.
    /// </summary>
    [HideInInspector]
    public SwipeableView ViewBelow;

    public bool CanShow = true;

    /// <summary>
    /// Use this if the view has two states, like a toggle. UiPair is an exemple of such a state.
    /// </summary>
    public Action OnShow;
    public Action OnHide;
    public Action<bool> OnMove;

    /// <summary>
    /// Check if horizontal swipe is allowed while in this view.
    /// </summary>
    public bool HorizontalSwipeEnabled = true;
}
