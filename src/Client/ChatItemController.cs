/*
 * Chat row controller; its profile request only writes a debug log.
 */
using UnityEngine;

public class ChatItemController : InfiniteListItemController<ChatItemModel>
{
    public void GoToProfile(int playerId)
    {
        Debug.Log("ChatItemController.GoToProfile");
    }
}
