/*
 * Shows a tournament room chat line at every table of that room. Known player nicks are
 * highlighted, and the sender's nick is prefixed unless the sender is us.
 */
using System.Collections.Generic;
using System.IO;

public class TournamentRoomChatMessageHandler : TournamentRoomConnectionMessageHandler
{
	public TournamentRoomChatMessageHandler(TournamentRoomConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TicketChat ticketChat = new TicketChat();
		ticketChat.Deserialize(reader);
		string text = ticketChat.Text;
		List<string> allNicks = Singleton<PlayerManager>.Instance.GetAllNicks();
		foreach (string item in allNicks)
		{
			// Each known nick in the text is wrapped in a color tag, one nick at a time, before
			// the line is sent to the tables.
			text = text.Replace(item, "<color=" + "#8bc34a" + "ff>" + item + "</color>");
		}
		foreach (GameTableLogic gameTableLogic in GameTableLogics)
		{
			string chatMessage = "<color=#afafaf" + "ff>" + ((ticketChat.SourceID != Singleton<PlayerManager>.Instance.OurPlayerID.Value) ? (ticketChat.SourceNick + ": ") : string.Empty) + text + "</color>";
			gameTableLogic.AddChatMessage(ticketChat.SourceID, ticketChat.TargetID, new ChatItemData
			{
				PlayerID = ticketChat.SourceID,
				ChatMessage = chatMessage
			});
		}
	}
}
