/*
 * Reads a game-logic message from a table connection and routes it by command name to the cash
 * grind handler, the VIP program handler or a first-time-offer status request.
 */
using System;
using System.IO;
using UnityEngine;

public class TableConnectionGameLogicMessageHandler : TableConnectionMessageHandler
{
	public TableConnectionGameLogicMessageHandler(TableConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		// A leading int is read and discarded to reach the message type.
		reader.ReadInt32();
		Messages.MessageType messageType = (Messages.MessageType)reader.ReadInt32();
		string text = reader.ReadUTFString();
		string payload = string.Empty;
		// Any type other than the two game-logic types leaves the payload empty.
		switch (messageType)
		{
		case Messages.MessageType.IGM_GAME_LOGIC_MESSAGE:
			payload = reader.ReadUTFString();
			break;
		case Messages.MessageType.IGM_GAME_LOGIC_BIG_MESSAGE:
			payload = reader.ReadUTFBigString();
			break;
		}
		// Only failures inside the command handlers are caught and logged; errors from the reads
		// above reach the caller.
		try
		{
			switch (text)
			{
			case "cash_grind_status":
				GameLogicCashGrindStatusCommand.Execute(_connection, text, payload);
				break;
			case "vip_program":
				GameLogicVIPProgramInfoCommand.Execute(_connection, text, payload);
				break;
			case "confirm_payment":
				Singleton<SpecialOfferManager>.Instance.GetFirstTimeOfferStatus();
				break;
			}
		}
		catch (Exception ex)
		{
			Singleton<ApplicationLogger>.Instance.HandleLog("Handle GameLogicMessage | command: " + text + " " + ex, ex.StackTrace, LogType.Exception);
		}
	}
}
