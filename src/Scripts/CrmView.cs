/*
 * Fills a news item from a CrmModel promotion. It shows a background loaded from a URL and picks
 * one of several layout groups by the model's layout. It sets the short and long texts, an
 * optional countdown, and one button per ButtonData. Button clicks forward their ButtonData to
 * CrmController. Everything is built in Bind, and OnDestroy releases the created buttons and the
 * timer subscription.
 */
using UnityEngine;
using System.Collections.Generic;
public class CrmView : NewsItemView<CrmModel, CrmController>
{

	[SerializeField] private UnityEngine.UI.Image _background;
	[SerializeField] private GameObject _buttonPrefab;
	[SerializeField] private CrmLayoutGroup[] _groups;

	private CountdownTimer _timer;
	/// <summary>
	/// Button components created in Bind, kept so OnDestroy can destroy them.
	/// </summary>
	private readonly List<GradientButtonInstantiator> _buttons = new List<GradientButtonInstantiator>();
	protected override void Bind ()
	{
		base.Bind ();
		// The background object is hidden when there is no URL, but the downloader still receives
		// the value.
		_background.gameObject.SetActive (!string.IsNullOrEmpty (Model.BackgroundUrl));
		SpriteFromUrlDownloader backgroundDownloader = _background.GetComponent<SpriteFromUrlDownloader>();
		backgroundDownloader.URL = Model.BackgroundUrl;

		// The layout enum's integer value indexes _groups. A value past the end, for example 3
		// with two groups, falls back to the first group.
		CrmLayoutGroup layoutGroup = (int)Model.Layout < _groups.Length ? _groups[(int)Model.Layout] : _groups[0];
		layoutGroup.gameObject.SetActive (true); 

		_timer = layoutGroup.timer;

		layoutGroup.shortDescription.gameObject.SetActive (!string.IsNullOrEmpty(Model.ShortDescription));
		layoutGroup.shortDescription.text = Model.ShortDescription;

		layoutGroup.longDescription.gameObject.SetActive (!string.IsNullOrEmpty(Model.LongDescription));
		layoutGroup.longDescription.text = Model.LongDescription;

		// The separator appears only when both descriptions have text.
		layoutGroup.separator.SetActive (!string.IsNullOrEmpty(Model.ShortDescription) && !string.IsNullOrEmpty(Model.LongDescription));

		// The countdown starts only when the timer is enabled and the end timestamp is still ahead
		// of now. Only then is PromotionEnd subscribed and the timer activated.
		if (Model.TimerVisible && Model.EndTimestamp - TimeUtils.GetTimestampNow() > 0)
		{
			_timer.StartTimer (Model.StartTimestamp, Model.EndTimestamp);
			_timer.OnEndTime += PromotionEnd;
			_timer.gameObject.SetActive (true);
		}
		else 
		{
			_timer.gameObject.SetActive (false);
		}

		CreateButtons (layoutGroup);
	}
	protected override void OnDestroy ()
	{
		foreach (var item in _buttons)
		{
			Destroy(item);
		}
		// The timer is active only in the branch that subscribed PromotionEnd, so the unsubscribe
		// is paired with that subscription.
		if (_timer.gameObject.activeSelf)
		{
			_timer.OnEndTime -= PromotionEnd;
		}
		base.OnDestroy ();
	}

	private void CreateButtons(CrmLayoutGroup layoutGroup)
	{
		foreach (ButtonData button in Model.Buttons) 
		{
			CreateButton(button, layoutGroup.buttonsPanel);
		}
	}

	/// <summary>
	/// Instantiates one button under the panel without keeping world position and resets its
	/// transform. It applies the label and colour, and routes clicks with this button's data to the
	/// controller.
	/// </summary>
	private void CreateButton(ButtonData buttonData, RectTransform parentTransform)
	{
		GameObject buttonGo = Instantiate(_buttonPrefab.gameObject);
		RectTransform buttonTransform = buttonGo.GetComponent<RectTransform>();
		buttonTransform.SetParent(parentTransform.transform,false);
		buttonTransform.ResetTransform();

		GradientButtonInstantiator instance = buttonGo.GetComponent<GradientButtonInstantiator>();
		instance.SetRightPanelIDS(buttonData.Label);
		instance.SetColor(buttonData.GradientButtonColor);
		instance.OnImmediateClick.AddListener(() => {
			Controller.OnButtonClick(buttonData);
		});
		_buttons.Add(instance);
	}
	private void PromotionEnd ()
	{
	}
}
