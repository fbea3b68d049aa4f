/*
 * One clickable step marker in a tutorial row. It shows a selected image, a hover image and side
 * lines, and reports clicks and hover changes with its Index. Selection is set from outside, while
 * hover is tracked here.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialStepIndicator : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private GameObject _selectedImage;

    [SerializeField]
    private GameObject _highlightedImage;

    [SerializeField]
    private GameObject _leftLine;

    [SerializeField]
    private GameObject _rightLine;

    public int Index;

    public event Action<int> OnIndicatorClick;

    public event Action<int> OnIndicatorHighlighted;

    private bool _selected;
    private bool _interactable = true;

    public bool Highlighted { get; private set; }

    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            _selectedImage.SetActive(value);
        }
    }

    public void SetInteractable(bool interactable)
    {
        _interactable = interactable;
        // Turning interaction off also drops any active highlight.
        if (!interactable)
            SetHighlighted(false);
    }

    public void SetLeftLineActive(bool active)
    {
        _leftLine.SetActive(active);
    }

    public void SetRightLineActive(bool active)
    {
        _rightLine.SetActive(active);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_interactable && OnIndicatorClick != null)
            OnIndicatorClick(Index);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_interactable)
            SetHighlighted(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Exit is not gated by _interactable, so a highlight always clears when the pointer
        // leaves.
        SetHighlighted(false);
    }

    private void SetHighlighted(bool highlighted)
    {
        // Repeated events with no change do nothing. The event fires on real transitions both on
        // and off, and listeners read Highlighted to tell which.
        if (Highlighted == highlighted)
            return;
        Highlighted = highlighted;
        _highlightedImage.SetActive(highlighted);
        if (OnIndicatorHighlighted != null) OnIndicatorHighlighted(Index);
    }
}
