/*
 * Base for settings pages: it holds a shared button prefab and six serialized anchor slots where
 * each subclass places its buttons.
 */
using UnityEngine;

public abstract class SettingViewPageBase<TModel, TController> : View<TModel, TController> where TModel : Model where TController : Controller<TModel>
{
	protected override void Start()
	{
		// InitializeContent runs first, so the subclass's buttons exist before the base View's
		// Start logic executes.
		this.InitializeContent();
		base.Start();
	}

	protected abstract void InitializeContent();

	[SerializeField]
	protected SettingButton _settingButtonPrefab;

	[SerializeField]
	protected Transform _anchor1;

	[SerializeField]
	protected Transform _anchor2;

	[SerializeField]
	protected Transform _anchor3;

	[SerializeField]
	protected Transform _anchor4;

	[SerializeField]
	protected Transform _anchor5;

	[SerializeField]
	protected Transform _anchor6;
}
