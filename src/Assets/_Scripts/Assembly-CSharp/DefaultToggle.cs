/*
 * Wraps a Unity Toggle so its interactable and on state can be set before Awake. It forwards value
 * changes to onChange and greys the label when not interactable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class DefaultToggle : MonoBehaviour
{
	public Action<bool> onChange;

	[SerializeField]
	private Text _labelText;

	[SerializeField]
	private Color _nonInteractableTextColor = new Color32(53, 54, 59, byte.MaxValue);

	private Color _normalTextColor;

	private Toggle _toggle;

	/// <summary>
	/// These cached values are applied to the Toggle in Awake, so settings made before it are kept.
	/// </summary>
	private bool _interactable = true;

	private bool _isOn;

	public bool Interactable
	{
		get
		{
			return _interactable;
		}
		set
		{
			_interactable = value;
			if ((bool)_toggle)
			{
				_toggle.interactable = _interactable;
				if (!value)
				{
					// Before Awake the label color is not touched.
					_labelText.color = _nonInteractableTextColor;
				}
				else
				{
					_labelText.color = _normalTextColor;
				}
			}
		}
	}

	public bool IsOn
	{
		get
		{
			return _isOn;
		}
		set
		{
			_isOn = value;
			if ((bool)_toggle)
			{
				// After Awake, setting isOn raises onValueChanged when the value differs, so
				// onChange also fires for changes made in code.
				_toggle.isOn = _isOn;
			}
		}
	}

	protected void Awake()
	{
		_toggle = GetComponent<Toggle>();
		_toggle.interactable = _interactable;
		// Applied before the listener is added, so the initial state does not fire onChange.
		_toggle.isOn = _isOn;
		_toggle.onValueChanged.AddListener(delegate(bool value)
		{
			_isOn = value;
			if (onChange != null)
			{
				onChange(value);
			}
		});
		// The label's color at Awake becomes the color restored when Interactable is set back to
		// true.
		_normalTextColor = _labelText.color;
	}
}
