/*
 * Shows one table's chat and sends what the user types. On Start the view subscribes to
 * TableManager's current-table change and takes the ChatModel of that table's GameTableLogic as
 * its Model. Bind subscribes to the model's message list and replays the messages already in it
 * into _chatList, and Unbind removes those subscriptions and empties the list. Consecutive
 * messages from the same positive player ID are merged into one item. Enter or the send button
 * submits the text on the channel from GetChannelId, which subclasses override.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChatView : View<ChatModel, ChatController<ChatModel>> 
{
    [SerializeField]
    protected   ChatMessageList                 _chatList;
    [SerializeField]
    private     InputField                      _inputField;
    [SerializeField]
    private     Button                          _sendButton;
    
    /// <summary>
    /// Channel number sent with every message from this view; RoomChatView returns -5 instead.
    /// </summary>
    protected virtual int                       GetChannelId()              { return -6; }
    /// <summary>
    /// A non-empty GID with known table logic switches Model to that table's ChatModel, a GID with
    /// no table logic leaves the current Model in place, and a null or empty GID clears Model.
    /// </summary>
    protected virtual void                      UpdateModel(string tableGID){  if (string.IsNullOrEmpty(tableGID) == false)
                                                                                        {
                                                                                            GameTableLogic     tableLogic  = TableManager.Instance.GetGameTableLogic(tableGID);
                                                                                            if (tableLogic != null)
                                                                                            { Model = tableLogic.ChatModel; }
                                                                                        }
                                                                                        else
                                                                                        { Model = null; }
                                                                                        }
    
    protected override void Start()
    {
        base.Start();

        // Subscribing before the first UpdateModel call means later table switches are followed as
        // well; OnDestroy removes this handler.
        TableManager.Instance.OnCurrentTableGIDChanged               += UpdateModel;

        UpdateModel(TableManager.Instance.CurrentTableGID);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // TableManager.Instance can already be gone during teardown, so the unsubscribe is
        // guarded.
        if (TableManager.Instance != null)
        {
            TableManager.Instance.OnCurrentTableGIDChanged           -= UpdateModel;
        }
    }

    protected void Update()
    {
        // GetKeyDown is read globally, so Return submits whether or not the input field has focus.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            SubmitMessage();
        }
    }

    protected override void Bind()
    {
        base.Bind();

        // A change of the model's own TableGID also reroutes the view through UpdateModel.
        Model.TableGID.AddListener(UpdateModel, true);

        Model.ChatMessages.ItemAdded                                += AddMessage;
        _sendButton.onClick.AddListener(SubmitMessage);

        // Replays the history already in the model so a newly bound chat is not empty.
        foreach (ChatItemData message in Model.ChatMessages)
        {
            AddMessage(message);
        }
    }

    protected override void Unbind()
    {
        base.Unbind();

        Model.TableGID.RemoveListener(UpdateModel);

        Model.ChatMessages.ItemAdded                                -= AddMessage;
        _sendButton.onClick.RemoveAllListeners();
        // Emptying the list here keeps the next model's replay in Bind from stacking on old items.
        _chatList.Clear();
    }

    private void AddMessage(ChatItemData message)
    {
        // Messages with empty text add no item, but the trimming below still runs.
        if (string.IsNullOrEmpty(message.ChatMessage) == false)
        {
            // A new item starts when the sender ID is zero or negative, the list is empty, or the
            // sender differs from the last item; e.g. senders 7, 7, 3 give two items, the first
            // holding two texts.
            if (message.PlayerID <= 0 || _chatList.Items.Count == 0 || message.PlayerID != _chatList.Items.Last().PlayerID)
            {
                ChatItemModel       item            = new ChatItemModel();
                // Every sender other than the local player gets the avatar on the left.
                item.AvatarOnLeft  = message.PlayerID != PlayerManager.Instance.OurPlayerID.Value;
                item.PlayerID      = message.PlayerID;
                
                _chatList.AddItem(item);
                item.Texts.Add(message.ChatMessage);
            }
            else
            {
                _chatList.AddTextToLastItem(message.ChatMessage);
            }
        }
        
        int        MAX_CHAT_MESSAGES        = 50;
        // The trim count comes from the model's message count, not from _chatList: with 53 model
        // messages each call removes 3 oldest entries, and at 50 or fewer the loop does not run.
        int        REMOVE_COUNT             = Model.ChatMessages.Count - MAX_CHAT_MESSAGES;
        
        for (int i = 0; i < REMOVE_COUNT; i++)
        {
            _chatList.RemoveOldestMessage();
        }
    }

    private void SendMessage()
    {
        // Nothing is sent when the field is missing or its text is empty.
        if (_inputField != null && _inputField.text != string.Empty)
        {
			Controller.SendMessage(GetChannelId(), _inputField.text, Model.TableGID.Value);
        }
    }

    private void SubmitMessage()
    {
        SendMessage();

        if (_inputField != null)
        {
            // The field is cleared and refocused after every submit, even when nothing was sent.
            _inputField.text                       = string.Empty;
            _inputField.Select();
            _inputField.ActivateInputField();
        }
    }
}
