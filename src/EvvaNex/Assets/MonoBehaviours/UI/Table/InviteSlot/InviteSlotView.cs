/*
 * Wires the invite button so that a click asks the controller to open the buddies panel, and
 * removes all button listeners on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class InviteSlotView : View<InviteSlotModel, InviteSlotController<InviteSlotModel>>
{
	[SerializeField]
	protected Button _inviteButton;

	protected override void Awake()
	{
		base.Awake();
		_inviteButton.onClick.AddListener(GoToProfile);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_inviteButton.onClick.RemoveAllListeners();
	}

	private void GoToProfile()
	{
		Controller.OpenBuddiesPanel();
	}
}
