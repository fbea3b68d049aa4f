/*
 * Handles social events pushed by the server and acts only on the friend-joined-cash-game event
 * (2031). Its text payload is a query-style string that GetParams splits into decoded key/value
 * pairs. The handler parses the friend and table fields from those pairs. If the hero can afford
 * that table and is not already there, it posts a notification whose accept action asks the lobby
 * to reserve a random seat at the table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class SocialEventMessageHandler : MessageHandler
{
	private const int ACHIEVEMENTS_AWARDED_EVENT = 2018;

	private const int HIGH_SCORES_LIST_POSITION_EVENT = 2019;

	private const int EXPERIENCE_LEVEL_UP_EVENT = 2021;

	private const int FRIEND_JOINED_SITANDGO_TOURNAMENT_EVENT = 2030;

	private const int FRIEND_JOINED_CASH_GAME_EVENT = 2031;

	private const int PAYMENT_SUCCESS_EVENT = 7001;

	public SocialEventMessageHandler(Connection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		int playerID = reader.ReadInt32();
		int eventType = reader.ReadInt32();
		string text = reader.ReadUTFString();
		Dictionary<string, string> @params = GetParams(text);
		if (eventType != 2031)
		{
			return;
		}
		// Every key read here must be present, and the parsed ones must be numeric: a missing key
		// throws KeyNotFoundException and a bad number throws FormatException.
		int playerId = int.Parse(@params["playerId"]);
		string nick = @params["player_nick"];
		string tableGID = @params["table_gid"];
		int tableId = int.Parse(@params["table_id"]);
		long smallBlind = long.Parse(@params["table_sb"]);
		long bigBlind = long.Parse(@params["table_lb"]);
		FriendJoinedCashTable(playerId, nick, tableGID, tableId, smallBlind, bigBlind);
	}

	private void FriendJoinedCashTable(int playerId, string playerNick, string tableGID, int tableId, long smallBlind, long bigBlind)
	{
		// Requires strictly more than 40 big blinds: with a big blind of 50, the hero needs more
		// than 2000 chips.
		if (!Singleton<TableManager>.Instance.HeroOnTable(tableGID) && Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value > 40L * bigBlind)
		{
			string blindsString = Utilities.FormatMoneyShort(smallBlind, string.Empty, string.Empty) + "/" + Utilities.FormatMoneyShort(bigBlind, string.Empty, string.Empty);
			Singleton<NotificationsManager>.Instance.AddNotification(Singleton<NotificationsFactory>.Instance.CreateBuddyJoinedCashTableNotification(playerNick, playerId, blindsString, delegate
			{
				OpenCashTable(tableGID, tableId);
			}));
		}
	}

	private void OpenTournamentDetailsDashboard(int tournamentId)
	{
		TournamentData tournamentData = Singleton<TournamentsManager>.Instance.GetTournamentData(tournamentId);
		if (tournamentData != null)
		{
			Singleton<ViewsManager>.Instance.ShowTournamentListView(tournamentData.IsEvent() ? TournamentsFilterType.EVENTS : TournamentsFilterType.SIT_AND_GO, tournamentId);
		}
	}

	private void OpenTournamentDetailsSideView(int tournamentId)
	{
		Debug.Log("SocialEventMessageHandler.OpenTournamenDetailsSideView");
	}

	private void OpenCashTable(string tableGID, int tableId)
	{
		if (!Singleton<TableManager>.Instance.HeroOnTable(tableGID))
		{
			// Rechecked on accept because the hero may have reached the table since the
			// notification was shown.
			Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendUserCommandMessage(UserCommandType.EUCMD_RESERVE_RANDOM_SEAT, tableId);
		}
	}

	private static Dictionary<string, string> GetParams(string uri)
	{
		// Each match is a key=value pair with no & or = inside it. Group 2 is the key and group 3
		// the value, so "a=1&b=x%20y" yields a→1 and b→"x y". A repeated key makes ToDictionary
		// throw ArgumentException.
		MatchCollection matchCollection = Regex.Matches(uri, "(([^&=]+)=([^&=#]*))", RegexOptions.Compiled);
		return matchCollection.Cast<Match>().ToDictionary((Match m) => Uri.UnescapeDataString(m.Groups[2].Value), (Match m) => Uri.UnescapeDataString(m.Groups[3].Value));
	}
}
