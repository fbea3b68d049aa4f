/*
 * Deserializes a seat reservation from the message, sets its table server Mode to 6 and asks the
 * ConnectionManager to connect to that table.
 */
using System.IO;

public class SeatReservationAskMessageHandler : MessageHandler
{
	public SeatReservationAskMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		SeatReservation reservation = new SeatReservation();
		reservation.Deserialize(reader);
		reservation.TableConfig.Server.Mode = 6;
		Singleton<ConnectionManager>.Instance.ConnectToTable(reservation);
	}
}
