/*
 * Shows a hand-strength panel with a fill bar and a best-rank label, driven by three observable
 * values on the model. Awake registers the view with the parent TablesView and hides the panel.
 * Bind subscribes to state, best rank and percentage, and Unbind removes those listeners and hides
 * the panel again. The panel is visible only while the state is ACTIVE, and the label also needs a
 * non-empty best rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandStrengthMeterMobileView : View<HandStrengthMeterModel, EmptyController<HandStrengthMeterModel>>
{
	#region Declarations

	[SerializeField]
	private LocalizableText _bestRankLocalizableText;
	
	[SerializeField]
	private Image _meter;

	[SerializeField]
	private GameObject _hsmPanel;

	#endregion

	#region Unity methods

	protected override void Awake()
	{
		base.Awake();
		gameObject.GetComponentInParent<TablesView>().SetHandStrengthMeterView(this);
		_hsmPanel.SetActive(false);
	}

	protected override void Bind()
	{
		base.Bind();
		Model.State.AddListener(OnStateChange, true);
		Model.BestRank.AddListener(OnBestRankChanged, true);
		Model.Percentage.AddListener(OnPercentageChanged, true);
	}

	protected override void Unbind()
	{
		base.Unbind();
		Model.State.RemoveListener(OnStateChange);
		Model.BestRank.RemoveListener(OnBestRankChanged);
		Model.Percentage.RemoveListener(OnPercentageChanged);
		_hsmPanel.SetActive(false);
	}

	#endregion

	#region Listeners
	private void OnBestRankChanged(string bestRank)
	{
		_bestRankLocalizableText.gameObject.SetActive(Model.State.Value == HandStrengthMeterStateType.ACTIVE ? !string.IsNullOrEmpty(bestRank) : false);
		_bestRankLocalizableText.SetParameter(1, bestRank);
	}

	private void OnPercentageChanged(int percentage)
	{
		_hsmPanel.SetActive(Model.State.Value == HandStrengthMeterStateType.ACTIVE ? true : false);
		// Maps a 0..100 percentage to a 0..1 fill amount; e.g. 65 gives 0.65.
		_meter.fillAmount = percentage / 100.0f;
	}

	private void OnStateChange(HandStrengthMeterStateType state)
	{
		_hsmPanel.SetActive(state == HandStrengthMeterStateType.ACTIVE ? true : false);
		_bestRankLocalizableText.gameObject.SetActive(state == HandStrengthMeterStateType.ACTIVE ? !string.IsNullOrEmpty(Model.BestRank.Value) : false);
	}
	#endregion
}
