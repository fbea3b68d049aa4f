/*
 * Chat-specific infinite list: a row can group several texts, and the view only snaps to the
 * newest message when our own player sent it.
 */
using System.Linq;
using UnityEngine;

public class ChatMessageList : InfiniteList<ChatItemModel, ChatItemView, ChatItemController>
{
    protected override bool IsScrollAutoMovePermitted()
    {
        return _lastAddedItem != null && _lastAddedItem.PlayerID == Singleton<PlayerManager>.Instance.OurPlayerID.Value;
    }

    public void RemoveOldestMessage()
    {
        if (Items.Count > 0)
        {
            ChatItemModel item = Items[0];
            // A grouped row loses only its oldest text; the row itself is removed once it holds a
            // single text.
            if (item.Texts.Count > 1)
            {
                item.Texts.RemoveAt(0);
            }
            else
            {
                RemoveItem(item);
            }
        }
    }

    public void AddTextToLastItem(string text)
    {
        ChatItemModel lastItem = Items.Last();
        lastItem.Texts.Add(text);

        if (lastItem.PlayerID == Singleton<PlayerManager>.Instance.OurPlayerID.Value)
        {
            MoveScrollToAutoPosition();
        }
    }
}
