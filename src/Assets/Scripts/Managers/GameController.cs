/*
 * Sends a take-seat click to the named table's connection, doing nothing when there is no
 * connection for that id. Also quits the application.
 */
using UnityEngine;

public class GameController : Singleton<GameController>
{
    public void ReserveSeat(string tableGID, int seatId)
    {
        TableConnection tableConnection = Singleton<ConnectionManager>.Instance.GetTableConnection(tableGID);
        if (tableConnection != null)
        {
            tableConnection.SendButtonClickedMessage(TablePlayerActionSourceType.GAME, TablePlayerActionType.TAKE_SEAT, seatId);
        }
    }

    public static void Quit()
    {
        Application.Quit();
    }
}
