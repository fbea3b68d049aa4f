/*
 * Swaps the mouse cursor to a hand or text cursor while the pointer is over this object, and back
 * to the default on exit, disable or destroy. When a Button or Toggle sits on the same object and
 * is not interactable, enter and exit do nothing. The _pointerEnter flag records that the cursor
 * was changed, so disable and destroy know to restore it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CursorHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	private CursorStyle _cursorStyle;

	private Texture2D _pointerTexture;

	private Texture2D _textTexture;

	private bool _pointerEnter;

	private Button _button;

	private Toggle _toggle;

	/// <summary>
	/// Textures are loaded by name from a Resources folder. A missing one gives null, and
	/// Cursor.SetCursor treats null as the default cursor.
	/// </summary>
	public void Awake()
	{
		_pointerTexture = Resources.Load<Texture2D>("CursorHand");
		_textTexture = Resources.Load<Texture2D>("CursorText");
		_button = base.gameObject.GetComponent<Button>();
		_toggle = base.gameObject.GetComponent<Toggle>();
	}

	public void OnDisable()
	{
		if (_pointerEnter)
		{
			ShowNormalCursor();
		}
	}

	public void OnDestroy()
	{
		if (_pointerEnter)
		{
			ShowNormalCursor();
		}
	}

	public void SetCursorStyle(CursorStyle value)
	{
		_cursorStyle = value;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (CheckIfCanSetCursor())
		{
			_pointerEnter = true;
			SetCursorStyleInternal(_cursorStyle);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (CheckIfCanSetCursor())
		{
			_pointerEnter = false;
			ShowNormalCursor();
		}
	}

	private void ShowNormalCursor()
	{
		SetCursorStyleInternal(CursorStyle.DEFUALT);
	}

	private void SetCursorStyleInternal(CursorStyle style)
	{
		if (!CheckIfToggleOrButtonNotInteractable())
		{
			switch (style)
			{
			case CursorStyle.POINTER:
				// Hotspots are pixel offsets into each texture that mark the click point.
				// ForceSoftware makes Unity draw the cursor itself rather than use the hardware
				// cursor.
				Cursor.SetCursor(_pointerTexture, new Vector2(7f, 1f), CursorMode.ForceSoftware);
				break;
			case CursorStyle.TEXT:
				Cursor.SetCursor(_textTexture, new Vector2(4f, 15f), CursorMode.ForceSoftware);
				break;
			default:
				Cursor.SetCursor(null, Vector2.zero, CursorMode.ForceSoftware);
				break;
			}
		}
	}

	/// <summary>
	/// True when there is no Button or Toggle, or when each one present is interactable.
	/// </summary>
	private bool CheckIfCanSetCursor()
	{
		return !(_button && !_button.interactable) && !(_toggle && !_toggle.interactable);
	}

	/// <summary>
	/// Blocks a cursor change only for a non-interactable control while no entry is recorded.
	/// Example: the pointer enters an interactable button and _pointerEnter becomes true; the
	/// button is then made non-interactable and the object disabled. This returns false, so the
	/// cursor still resets.
	/// </summary>
	private bool CheckIfToggleOrButtonNotInteractable()
	{
		return (bool)_button && !_button.interactable && !_pointerEnter || (bool)_toggle && !_toggle.interactable && !_pointerEnter;
	}
}
