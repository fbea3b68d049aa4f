/*
 * Fills a CRM promotion window from its model when bound. It shows the background only when a URL
 * is set, picks one layout group by the model's layout and fills its texts, sets the header key,
 * and may start a countdown that closes the window when it expires. One button is spawned per
 * ButtonData; a click reports to the controller and then closes the window. The spawned button
 * components are kept so OnDestroy can destroy them, and the timer's close handler is detached
 * there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CrmWindowView : BaseWindowView<CrmWindowModel, CrmWindowController<CrmWindowModel>>
{
    [SerializeField]
    private Image _background;
    
    [SerializeField]
    private Button _closeButton;
    
    [SerializeField]
    private GameObject _buttonPrefab;
    
    [SerializeField]
    private Text _header;
    
    [SerializeField]
    private CrmWindowGroup[] _groups;
    
    private CountdownTimer _timer;
    
    private readonly List<GradientButtonInstantiator> _buttons = new List<GradientButtonInstantiator>();
    
    protected override void Awake() {
        base.Awake();
        _closeButton.onClick.AddListener(CloseWindow);
    }
    
    protected override void Bind() {
        base.Bind();
        // The downloader still receives the URL when it is empty; only the image object is hidden.
        _background.gameObject.SetActive(!string.IsNullOrEmpty(Model.BackgroundUrl));
        var downloader = _background.GetComponent<SpriteFromUrlDownloader>();
        downloader.URL = Model.BackgroundUrl;
        // For example, layout 2 with three groups picks _groups[2], while layout 5 picks
        // _groups[0].
        var currentGroup = (int)Model.Layout < _groups.Length ? _groups[(int)Model.Layout] : _groups[0];
        currentGroup.gameObject.SetActive(true);
        _timer = currentGroup.timer;
        currentGroup.shortDescription.gameObject.SetActive(!string.IsNullOrEmpty(Model.ShortDescription));
        currentGroup.shortDescription.text = Model.ShortDescription;
        currentGroup.longDescription.gameObject.SetActive(!string.IsNullOrEmpty(Model.LongDescription));
        currentGroup.longDescription.text = Model.LongDescription;
        // The separator appears only when both descriptions have text, since it sits between them.
        currentGroup.separator.SetActive(!string.IsNullOrEmpty(Model.ShortDescription) && !string.IsNullOrEmpty(Model.LongDescription));
        if (!string.IsNullOrEmpty(Model.Header)) {
            // Header is a localization key, and IDS_INFO is used when the model gives none.
            _header.GetComponent<LocalizableText>().IDS = Model.Header;
        } else {
            _header.GetComponent<LocalizableText>().IDS = "IDS_INFO";
        }

        // The timer starts only if it is meant to be visible and the end is still ahead; with end
        // 1000 and now 1000 the difference is 0, so the timer stays hidden.
        if (Model.TimerVisible && ((Model.EndTimestamp) - TimeUtils.GetTimestampNow () > 0))
        {
            _timer.StartTimer(Model.StartTimestamp, Model.EndTimestamp);
            // Expiry closes the window; this handler is added only in this branch, which is why
            // OnDestroy checks activeSelf before removing it.
            _timer.OnEndTime += CloseWindow;
            _timer.gameObject.SetActive(true);
        }
        else
        {
            _timer.gameObject.SetActive(false);
        }

        CreateButtons(currentGroup);
    }
    
    protected override void OnDestroy() {
        foreach (var itItem in _buttons)
        {
            Object.Destroy(itItem);
        }
        
        // Active only when Bind took the branch that subscribed CloseWindow, so the removal
        // matches the subscription.
        if (_timer.gameObject.activeSelf)
        {
            _timer.OnEndTime -= CloseWindow;
        }
        base.OnDestroy();
    }

    private void CreateButtons(CrmWindowGroup layoutGroup)
    {
        foreach (var item in Model.Buttons)
            CreateButton(item,layoutGroup.buttonsPanel);
    }

    private void CreateButton(ButtonData buttonData, RectTransform parentTransform)
    {
        var tempButton = Object.Instantiate(_buttonPrefab.gameObject);
        var buttonRect = tempButton.GetComponent<RectTransform>();
        // Passing false keeps local values, so the button is placed relative to the panel rather
        // than keeping its world position.
        buttonRect.SetParent(parentTransform.transform, false);
        buttonRect.ResetTransform();
        var instantiator = tempButton.GetComponent<GradientButtonInstantiator>();
        instantiator.SetRightPanelIDS(buttonData.Label);
        instantiator.SetColor(buttonData.GradientButtonColor);
        // Each closure captures its own buttonData, so every button reports its own data before
        // the window closes.
        instantiator.OnImmediateClick.AddListener(() =>
        {
            Controller.OnButtonClick(buttonData);
            CloseWindow();
        });
        _buttons.Add(instantiator);
    }
}
