/*
 * Renders one chat row. While bound to a model, it mirrors the model's observable text list as
 * instantiated label objects, places the avatar on the left or right, and loads the sender's
 * avatar asynchronously. Bind subscribes to list changes and builds labels for texts already
 * present. Unbind unsubscribes and destroys every label, so a pooled view can be rebound to
 * another model without leftover labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChatItemView : InfiniteListItemView<ChatItemModel, ChatItemController>
{
    [SerializeField]
    private RectTransform _textsContainer;
    [SerializeField]
	private Image _avatar;
	[SerializeField]
	private GameObject _avatarContainer;
    [SerializeField]
    private Text _textPrefab;

    private List<Text> _texts = new List<Text>();

    protected override void Bind()
    {
        base.Bind();

        Model.Texts.ItemAdded += AddText;
        Model.Texts.ItemRemoved += RemoveText;

        _avatar.GetComponent<Button>().onClick.AddListener(GoToPlayerProfile);
        // Cursor feedback starts off for non-positive IDs; SetAvatar turns interactivity on later,
        // once player info arrives.
        _avatar.GetComponent<CursorHandler>().enabled = Model.PlayerID > 0;

        // Texts already in the list before binding get labels here, because the ItemAdded handler
        // only sees later additions.
        foreach (string text in Model.Texts)
        {
            AddText(text);
        }

        SetItemSide();
		SetAvatar();
    }
    
	protected override void Unbind()
	{
		base.Unbind();

        Model.Texts.ItemAdded -= AddText;
        Model.Texts.ItemRemoved -= RemoveText;
        _avatar.GetComponent<Button>().onClick.RemoveAllListeners();

        foreach (Text text in _texts)
        {
            Destroy(text.gameObject);
        }
        _texts.Clear();
    }

	public void SetItemSide()
	{
		if(Model.AvatarOnLeft)
		{
			_avatarContainer.transform.SetAsFirstSibling();
		}
		else
		{
			_avatarContainer.transform.SetAsLastSibling();
		}
	}

    private void AddText(string message)
    {
        // Null or empty texts get no label, so _texts can hold fewer entries than the model's
        // list.
        if (!string.IsNullOrEmpty(message))
        {
            GameObject textObj = Instantiate(_textPrefab.gameObject);
            Text textLabel = textObj.GetComponent<Text>();
            textLabel.text = message;

            textObj.transform.SetParent(_textsContainer);
            textObj.transform.localScale = Vector3.one;

            _texts.Add(textLabel);
        }
    }

    private void RemoveText(string message)
    {
        // Matches by text content, so with duplicate messages the first matching label is removed,
        // not necessarily the one at the removed index.
        Text textLabel = _texts.Find(x => x.text == message);
        if (textLabel != null)
        {
            _texts.Remove(textLabel);
            Destroy(textLabel.gameObject);
        }
    }

    private void GoToPlayerProfile()
    {
        if (Model.PlayerID > 0)
        {
            Controller.GoToProfile(Model.PlayerID);
        }
    }

    private void SetAvatar()
    {
        if (Model.PlayerID > 0)
        {
            Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(Model.PlayerID, info =>
            {
                // The callback can arrive after the view was rebound to another player; the ID
                // check discards such stale results.
                if (Model.PlayerID == info.PlayerID)
                {
                    _avatar.GetComponent<SpriteFromUrlDownloader>().URL = info.AvatarURL;
                    SetAvatarInteractability(true);
                }
            });
        }
        else
        {
            _avatar.GetComponent<SpriteFromUrlDownloader>().URL = null;
            SetAvatarInteractability(false);
        }
    }

    private void SetAvatarInteractability(bool active)
    {
        _avatar.GetComponent<CursorHandler>().enabled = active;
        _avatar.GetComponent<Image>().raycastTarget = active;
    }
}
