/*
 * A reconnect prompt that shows its model's message and, when the close button is pressed, asks
 * the connection manager to reconnect, closes itself and opens a loader window. The controller
 * reaches both managers through singletons. The view adds the button listener in Awake and removes
 * all of them in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReconnectWindowController<TModel> : Controller<TModel> where TModel : Model
{
    public void Reconnect()
    {
        Singleton<ConnectionManager>.Instance.Reconnect();
    }

    public void ShowLoaderWindow()
    {
        var win = Singleton<WindowViewFactory>.Instance.CreateLoaderWindow();
        Singleton<WindowsManager>.Instance.ShowWindow(win);
    }
}

public class ReconnectWindowModel : Model
{
    public string Message = null;
}

public class ReconnectWindowView : BaseWindowView<ReconnectWindowModel, ReconnectWindowController<ReconnectWindowModel>>
{
    [SerializeField]
    private GradientButtonInstantiator _closeButton;
    [SerializeField]
    private Text _messageText;

    protected override void Awake()
    {
        base.Awake();
        _closeButton.OnClick.AddListener(Reconnect);
    }

    protected override void Start()
    {
        base.Start();
        // The message is copied once in Start, so later changes to Model.Message are not shown.
        _messageText.text = Model.Message;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _closeButton.OnClick.RemoveAllListeners();
    }

    /// <summary>
    /// The reconnect request goes out first, then this window closes, and only after that is the
    /// loader window created and shown.
    /// </summary>
    private void Reconnect()
    {
        Controller.Reconnect();
        CloseWindow();
        Controller.ShowLoaderWindow();
    }
}
