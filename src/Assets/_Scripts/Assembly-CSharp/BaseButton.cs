/*
 * Tracks hover, press and an interactable flag for a UI button and turns them into one ButtonState
 * that subclasses draw through ApplyState. Each pointer callback and the Interactable setter
 * changes a flag and then calls UpdateState. OnImmediateClick fires on a left press, and OnClick
 * fires on the later click. Both are skipped while the button is not interactable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public abstract class BaseButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public enum ButtonState
    {
        NORMAL,
        HIGHLIGHTED,
        PRESSED,
        DISABLED
    }

    public UnityEvent OnClick = new UnityEvent();

    public UnityEvent OnImmediateClick = new UnityEvent();

    private bool _interactable = true;
    private bool _pointerOver;
    private bool _pointerDown;

    public bool Interactable
    {
        get { return _interactable; }
        set
        {
            _interactable = value;
            UpdateState();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _pointerOver = true;
        UpdateState();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _pointerOver = false;
        UpdateState();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only a left press while interactable sets the pressed flag, so any other press leaves
        // the button HIGHLIGHTED rather than PRESSED.
        if (!_interactable || eventData.button != PointerEventData.InputButton.Left)
            return;
        _pointerDown = true;
        UpdateState();
        OnImmediateClick.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pointerDown = false;
        UpdateState();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_interactable && eventData.button == PointerEventData.InputButton.Left)
            OnClick.Invoke();
    }

    /// <summary>
    /// A disabled object gets no exit or up events, so the flags are cleared here. Otherwise
    /// re-enabling it could show a stale press or hover. No redraw happens here.
    /// </summary>
    protected virtual void OnDisable()
    {
        _pointerOver = false;
        _pointerDown = false;
    }

    protected void UpdateState()
    {
        // Priority runs DISABLED, PRESSED, HIGHLIGHTED, NORMAL. For example, a held button made
        // non-interactable shows DISABLED.
        if (!_interactable)
            ApplyState(ButtonState.DISABLED);
        else if (_pointerDown)
            ApplyState(ButtonState.PRESSED);
        else if (_pointerOver)
            ApplyState(ButtonState.HIGHLIGHTED);
        else
            ApplyState(ButtonState.NORMAL);
    }

    protected abstract void ApplyState(ButtonState state);
}
