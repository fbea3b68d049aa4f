/*
 * Draws one bottom menu entry in either its clicked or its normal colors. The clicked state also
 * disables the Button and the poly line's raycasts, so the active entry cannot be tapped again
 * until SetNormal restores them.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomMenuButton : MonoBehaviour
{
	[SerializeField]
	private UIPolyLine _polyLine;
	[SerializeField]
	private Text _text;
	[SerializeField]
	private LocalizableText _localizableText;
	[SerializeField]
	private Color _clickedBg;
	[SerializeField]
	private Color _clickedFont;
	[SerializeField]
	private Color _normalBg;
	[SerializeField]
	private Color _normalFont;

	[HideInInspector]
	public SwipeableView TargetView;

	private void Awake()
	{
		// These lookups replace whatever was assigned in the inspector, so the poly line must be
		// on this object and the Text in its children.
		_polyLine = GetComponent<UIPolyLine>();
		_text = GetComponentInChildren<Text>();
	}

	public void UpdateIDS(string ids)
	{
		_localizableText.IDS = ids;
	}

	public void SetClicked()
	{
		_polyLine.color = _clickedBg;
		_polyLine.fill = _clickedBg;
		_text.color = _clickedFont;
		GetComponent<Button>().interactable = false;
		_polyLine.raycastTarget = false;
	}

	public void SetNormal()
	{
		_polyLine.color = _normalBg;
		_polyLine.fill = _normalBg;
		_text.color = _normalFont;
		GetComponent<Button>().interactable = true;
		_polyLine.raycastTarget = true;
	}
}
