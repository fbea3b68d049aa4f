/// <summary>
/// Reserves seats through the game controller and opens player profiles. The local player's own
/// profile opens directly. Any other player's profile opens with a list of every other occupied
/// seat at the same table, so the profile view can move between that table's players.
/// ToggleCardSelection has an empty body.
/// </summary>
public class GameTablePlayerSlotController<TModel> : PlayerSlotController<TModel> where TModel : Model
{
	public void Sit(string tableGID, int seatId)
	{
		Singleton<GameController>.Instance.ReserveSeat(tableGID, seatId);
	}

	internal void ToggleCardSelection(Card card)
	{
	}

	public void GoToProfile(string tableGID, int playerID)
	{ 
		if (playerID == Singleton<PlayerManager>.Instance.OurPlayerID.Value)
		{
			Singleton<ViewsManager>.Instance.ShowProfileView(0);
		}
		else
		{
			GameTableLogic gameTableModel = Singleton<TableManager>.Instance.GetGameTableLogic(tableGID);
			ObservableList<Buddy> buddies = new ObservableList<Buddy>();
			for (int i = 0; i < (int)gameTableModel.SlotCount; i++)
			{
				PlayerSlotLogic playerSlotLogic = gameTableModel.GetPlayerSlotLogic(i);
				// A PlayerID of 0 or less counts as an empty seat. The local player is left out,
				// so a table holding only us and the chosen player gives a one-entry list.
				if ((playerSlotLogic.PlayerID > 0) && (playerSlotLogic.PlayerID != Singleton<PlayerManager>.Instance.OurPlayerID.Value))
				{
					Buddy buddy = new Buddy();
					buddy.ID = playerSlotLogic.PlayerID;
					buddies.Add(buddy);
				}
			}

			Singleton<ViewsManager>.Instance.ShowProfileView(buddies, PlayersPanelType.TABLE_PLAYERS_PANEL, playerID);
		}
	}

}
