/*
 * Turns a chat ticket into a rich-text line and adds it to the table's chat. Known player nicks
 * are highlighted, and the sender's nick is prefixed unless the message is our own.
 */
using System.IO;
using Messages;
using System.Collections.Generic;

public class ChatMessageHandler : TableConnectionMessageHandler
{
	public ChatMessageHandler(TableConnection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);

		TicketChat chatTicket = new TicketChat();
		chatTicket.Deserialize(reader);

		string messagePayload = chatTicket.Text;
		List<string> allNicks = PlayerManager.Instance.GetAllNicks();
		// Replace matches plain substrings, so a nick that appears inside a longer word or another
		// nick is wrapped as well.
		foreach (string nick in allNicks)
		{
			messagePayload = messagePayload.Replace(nick, "<color=#8bc34aff>" + nick + "</color>");
		}
		// Our own messages carry no "nick: " prefix; a message from anyone else gets one.
		string text = "<color=#afafafff>" + 
			(chatTicket.SourceID != PlayerManager.Instance.OurPlayerID.Value ? chatTicket.SourceNick + ": " : string.Empty) + 
			messagePayload + "</color>";
		GameTableLogic.AddChatMessage(chatTicket.SourceID, chatTicket.TargetID,
			new ChatItemData { PlayerID = chatTicket.SourceID, ChatMessage = text });
	}
}
