/*
 * Shows a message dialog whose header sprite and close-button colour follow the dialog type. Awake
 * wires the close button, and Start fills in the message and styling. On close, the controller
 * disconnects from Model.TableGID, but only when the model's CloseTable flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDialogWindowController<TModel> : Controller<TModel> where TModel : Model
{
    public void CloseTable(string tableGID)
    {
        Singleton<ConnectionManager>.Instance.DisconnectFromTable(tableGID);
    }
}

public class MessageDialogWindowModel : Model
{
    public string Message;
    public string TableGID;
    public DialogType DialogType;
    public bool CloseTable;
}

public class MessageDialogWindowView : BaseWindowView<MessageDialogWindowModel, MessageDialogWindowController<MessageDialogWindowModel>>
{
    [SerializeField]
    private Image _popupHeader;
    [SerializeField]
    private GradientButtonInstantiator _closeButton;
    [SerializeField]
    private Text _messageText;
    [SerializeField]
    private Sprite _infoHeader;
    [SerializeField]
    private Sprite _warningHeader;
    [SerializeField]
    private Sprite _errorHeader;

    protected override void Awake()
    {
        base.Awake();
        _closeButton.OnClick.AddListener(Close);
    }

    protected override void Start()
    {
        base.Start();
        _messageText.text = Model.Message;
        SetWindowType();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears every listener on the close button, not only the one added in Awake.
        _closeButton.OnClick.RemoveAllListeners();
    }

    private void Close()
    {
        CloseWindow();
        // The table is left only when the model asks for it; TableGID is used only in that case.
        if (Model.CloseTable)
        {
            Controller.CloseTable(Model.TableGID);
        }
    }

    void SetWindowType()
    {
        // Info gets a blue button and warning a gray one; every other type, errors included, falls
        // through to the error header with a red button.
        switch (Model.DialogType)
        {
            case DialogType.DLG_INFO:
                _popupHeader.sprite = _infoHeader;
                _closeButton.SetColor(GradientButton.GradientButtonColor.BLUE);
                break;
            case DialogType.DLG_WARNING:
                _popupHeader.sprite = _warningHeader;
                _closeButton.SetColor(GradientButton.GradientButtonColor.GRAY);
                break;
            default:
                _popupHeader.sprite = _errorHeader;
                _closeButton.SetColor(GradientButton.GradientButtonColor.RED);
                break;
        }
    }
}
