/*
 * Builds a message dialog at runtime. Callers set a title and a message, and each text object is
 * hidden when its value is null or empty. Callers then add buttons cloned from a prefab into a
 * group, each colored from two inspector arrays indexed by ButtonColor. Each button runs the
 * caller's action, if one is given, and then closes the window. On destruction, listeners are
 * removed from every button under the group.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MessageWindowView : BaseWindowView<Model, EmptyController<Model>>
{
	#region Enums

	/// <summary>
	/// Index into both color arrays: RED is 0, YELLOW 1, GREEN 2 and BLUE 3.
	/// </summary>
	public enum ButtonColor
	{
		RED,
		YELLOW,
		GREEN,
		BLUE
	}

	#endregion

	#region SerializeField

	[SerializeField]
	private Text _title;

	[SerializeField]
	private Text _message;

	[SerializeField]
	private Transform _buttonsGroup;

	[SerializeField]
	private GameObject _buttonPrefab;

	[SerializeField]
	private Color[] _buttonColors;

	[SerializeField]
	private Color[] _buttonTextColors;

	#endregion

	#region Public

	public void SetTitle(String title)
	{
		_title.gameObject.SetActive(!String.IsNullOrEmpty(title));
		_title.text = title;
	}

	public void SetMessage(String message)
	{
		_message.gameObject.SetActive(!String.IsNullOrEmpty(message));
		_message.text = message;
	}

	public void AddButton(String label, ButtonColor buttonColor, UnityAction onClickAction)
	{
		Color buttonColorStateNormal = Color.black;
		Color buttonTextColor = Color.white;
		// Fallback colors are a black fill and white text. For example, BLUE (3) with a
		// three-entry color array keeps the black fill.
		int buttonColorIndex = (int) buttonColor;

		if (_buttonColors != null && buttonColorIndex < _buttonColors.Length)
		{
			buttonColorStateNormal = _buttonColors[buttonColorIndex];
		}

		if (_buttonTextColors != null && buttonColorIndex < _buttonTextColors.Length)
		{
			buttonTextColor = _buttonTextColors[buttonColorIndex];
		}

		GameObject buttonObject = Instantiate(_buttonPrefab, _buttonsGroup);

		Text buttonText = buttonObject.GetComponentInChildren<Text>();
		buttonText.text = label;
		buttonText.color = buttonTextColor;

		Button button = buttonObject.GetComponentInChildren<Button>();
		ColorBlock buttonColors = button.colors;
		buttonColors.normalColor = buttonColorStateNormal;
		buttonColors.highlightedColor = buttonColorStateNormal;
		// The pressed state darkens the fill. Multiplying by gray (0.5,0.5,0.5,1) halves RGB and
		// keeps alpha, so red becomes (0.5,0,0,1).
		buttonColors.pressedColor = buttonColorStateNormal * Color.gray;
		button.colors = buttonColors;

		if (onClickAction != null)
		{
			button.onClick.AddListener(onClickAction);
		}

		// This listener is added after the caller's action, so the window closes once that action
		// has run.
		button.onClick.AddListener(CloseWindow);
	}

	#endregion

	#region Protected

	protected override void OnDestroy()
	{
		foreach (Button button in _buttonsGroup.GetComponentsInChildren<Button>())
		{
			button.onClick.RemoveAllListeners();
		}
	}

	#endregion
}
