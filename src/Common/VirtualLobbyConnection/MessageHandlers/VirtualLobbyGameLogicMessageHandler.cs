/*
 * Reads a game-logic message from the virtual lobby, takes its command name and JSON payload, and
 * passes the payload to the command class for that name. Each command class gets the connection,
 * the name and the raw payload. An exception from a command is caught and logged with the command
 * name instead of propagating.
 */
using System;
using System.IO;
using UnityEngine;

// Body of IGM_GAME_LOGIC_MESSAGE: str command, str JSON payload; of IGM_GAME_LOGIC_BIG_MESSAGE: str command,
// big str JSON payload. Each reply command the lobby receives is routed by its name below.
public class VirtualLobbyGameLogicMessageHandler : VirtualLobbyMessageHandler
{
	public VirtualLobbyGameLogicMessageHandler(VirtualLobbyConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		// The first int32 is read and discarded. The second is the message type, which chooses the
		// payload's length prefix.
		reader.ReadInt32();
		Messages.MessageType messageType = (Messages.MessageType)reader.ReadInt32();
		string text = reader.ReadUTFString();
		// Any other message type leaves the payload empty, but the command is still dispatched.
		string payload = string.Empty;
		switch (messageType)
		{
		case Messages.MessageType.IGM_GAME_LOGIC_MESSAGE:
			payload = reader.ReadUTFString();
			break;
		case Messages.MessageType.IGM_GAME_LOGIC_BIG_MESSAGE:
			payload = reader.ReadUTFBigString();
			break;
		}
		// Parsing happens before the try, so a malformed header or payload throws to the caller
		// unlogged.
		try
		{
			// An unknown command name falls through with no action and no log.
			switch (text)
			{
			case "client_settings":
				GameLogicClientSettingsCommand.Execute(_connection, text, payload);
				break;
			case "cash_grind":
				GameLogicCashGrindCommand.Execute(_connection, text, payload);
				break;
			case "cash_grind_basic_info":
				GameLogicCashGrindBasicInfoCommand.Execute(_connection, text, payload);
				break;
			case "cash_grind_status":
				GameLogicCashGrindStatusCommand.Execute(_connection, text, payload);
				break;
			case "cash_grind_stakes_modifiers":
				GameLogicCashGrindStakesModifiersCommand.Execute(_connection, text, payload);
				break;
			case "arena_grind_stakes_modifiers":
				GameLogicArenaGrindStakesModifiersCommand.Execute(_connection, text, payload);
				break;
			case "auto_stakes":
				GameLogicAutoStakesCommand.Execute(_connection, text, payload);
				break;
			case "tables_summary":
				GameLogicTablesSummaryCommand.Execute(_connection, text, payload);
				break;
			case "jackpot_arena_info":
				GameLogicJackpotArenaInfoCommand.Execute(_connection, text, payload);
				break;
			case "jackpot_arena_bonus":
				GameLogicJackpotArenaBonusCommand.Execute(_connection, text, payload);
				break;
			case "progressive_bonus":
				GameLogicProgressiveBonusCommand.Execute(_connection, text, payload);
				break;
			case "missions_status":
				GameLogicMissionsStatusCommand.Execute(_connection, text, payload);
				break;
			case "player_stats_poker":
			// Both stats commands share one handler, which receives the command name as its second
			// argument.
			case "other_player_stats_poker":
				GameLogicPlayerStatsCommand.Execute(_connection, text, payload);
				break;
			case "mutual_friends_count":
				GameLogicMutualFriendsCountCommand.Execute(_connection, text, payload);
				break;
			case "vip_program_config":
				GameLogicVIPProgramConfigCommand.Execute(_connection, text, payload);
				break;
			case "vip_program":
				GameLogicVIPProgramInfoCommand.Execute(_connection, text, payload);
				break;
			case "vip_bundles":
				GameLogicVipBundleCommand.Execute(_connection, text, payload);
				break;
			case "grind_case":
				GameLogicGrindCaseCommand.Execute(_connection, text, payload);
				break;
			case "tournament_template":
				GameLogicTournamentTemplateCommand.Execute(_connection, text, payload);
				break;
			case "crm_promotion_info":
				GameLogicCrmPromotionInfoCommand.Execute(_connection, text, payload);
				break;
			case "crm_promotion_claim":
				GameLogicCrmPromotionClaimCommand.Execute(_connection, text, payload);
				break;
			case "mobile_abtests":
				ABTestsMessageHandler.Execute(_connection, text, payload);
				break;
			case "subscribe_offer":
				SubscribeOfferMessageHandler.Execute(_connection, text, payload);
				break;
			case "confirm_payment":
				// confirm_payment ignores its payload and only requests the first-time offer
				// status.
				Singleton<SpecialOfferManager>.Instance.GetFirstTimeOfferStatus();
				break;
			}
		}
		catch (Exception ex)
		{
			// The exception text and its stack trace are passed separately, with
			// LogType.Exception.
			Singleton<ApplicationLogger>.Instance.HandleLog("Handle GameLogicMessage | command: " + text + " " + ex, ex.StackTrace, LogType.Exception);
		}
	}
}
