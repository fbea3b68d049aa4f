/*
 * Sets text color and an optional polyline highlight on a Unity Button from hover, left-press and
 * interactable state, and relays the Button's click to its own onClick event. Pointer handlers
 * store hover and press flags. UpdateColors reads those flags together with interactability to
 * pick the text color and to decide whether the fill is shown.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DefaultButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// Invoked on each Button click through the listener that Awake registers.
	/// </summary>
	public UnityEvent onClick;

	[SerializeField]
	private Text _text;

	[SerializeField]
	private Color _normalTextColor = new Color(0f, 0f, 0f, 1f);

	[SerializeField]
	private Color _highlightedTextColor = new Color(0f, 0f, 0f, 1f);

	[SerializeField]
	private Color _nonInteractableTextColor = new Color32(53, 54, 59, byte.MaxValue);

	private Button _button;

	private UIPolyLine _polyLine;

	private bool _buttonDown;

	private bool _buttonOver;

	public bool Interactable
	{
		get
		{
			return _button.interactable;
		}
		set
		{
			_button.interactable = value;
			UpdateColors();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Hover is recorded even when the button is not interactable, so a later Interactable =
		// true shows the highlight if the pointer is still over it.
		_buttonOver = true;
		if (_button.interactable)
		{
			UpdateColors();
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		_buttonOver = false;
		if (_button.interactable)
		{
			UpdateColors();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Only the left mouse button counts as a press; right or middle clicks leave the visuals
		// unchanged.
		if (_button.interactable && eventData.button == PointerEventData.InputButton.Left)
		{
			_buttonDown = true;
			UpdateColors();
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (_button.interactable && eventData.button == PointerEventData.InputButton.Left)
		{
			_buttonDown = false;
			UpdateColors();
		}
	}

	protected void Awake()
	{
		_button = GetComponent<Button>();
		_button.onClick.AddListener(onClick.Invoke);
		_polyLine = GetComponent<UIPolyLine>();
		// Navigation.None keeps keyboard and gamepad navigation from selecting this button.
		_button.navigation = new Navigation
		{
			mode = Navigation.Mode.None
		};
		UpdateColors();
	}

	protected void OnEnable()
	{
		UpdateColors();
	}

	protected void OnDisable()
	{
		// No exit or up events arrive while disabled, so stale flags are cleared here and redrawn
		// by OnEnable.
		_buttonOver = false;
		_buttonDown = false;
	}

	private void UpdateColors()
	{
		// The polyline fill is white: opaque when hovered or pressed, fully transparent otherwise,
		// including when not interactable.
		float a = 0f;
		if (_button.interactable)
		{
			if (_buttonDown || _buttonOver)
			{
				_text.color = _highlightedTextColor;
				a = 1f;
			}
			else
			{
				_text.color = _normalTextColor;
			}
		}
		else
		{
			_text.color = _nonInteractableTextColor;
		}
		if ((bool)_polyLine)
		{
			_polyLine.fill = new Color(1f, 1f, 1f, a);
			// Marks the mesh for rebuild so the new fill color is drawn.
			_polyLine.SetVerticesDirty();
		}
	}
}
