/*
 * Shows a message with one action button; pressing it closes the window and runs a callback
 * supplied in the model. Start fills the text and button label and adds the click listener, and
 * OnDestroy removes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageAndActionWindowModel : Model
{
    public string Message;
    public string ActionButtonIDS;
    public Action ActionToPerform;
}

public class MessageAndActionWindowView : BaseWindowView<MessageAndActionWindowModel, EmptyController<MessageAndActionWindowModel>>
{
    [SerializeField]
    private GradientButtonInstantiator _actionButton;
    [SerializeField]
    private Text _messageText;

    protected override void Start()
    {
        base.Start();
        _messageText.text = Model.Message;
        _actionButton.SetRightPanelIDS(Model.ActionButtonIDS);
        _actionButton.OnClick.AddListener(Action);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _actionButton.OnClick.RemoveListener(Action);
    }

    private void Action()
    {
        // ActionToPerform must be set, since Invoke on null throws; it runs after the window close
        // has been requested.
        CloseWindow();
        Model.ActionToPerform.Invoke();
    }
}
