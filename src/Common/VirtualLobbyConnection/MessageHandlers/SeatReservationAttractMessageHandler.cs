/*
 * Turns a seat-reservation attraction from the server into an in-app notification that offers a
 * cash table. HandleInternal reads a SeatReservationAttract, converts its expiry to whole seconds
 * and picks one of three notification builders by attraction type. Each builder posts a
 * notification only when the hero is not already at that table and holds more chips than its
 * minimum buy-in. Accepting the notification connects through OpenCashTable, and declining it
 * cancels the reservation on the virtual lobby connection.
 */
using System.IO;

public class SeatReservationAttractMessageHandler : MessageHandler
{
	public SeatReservationAttractMessageHandler(Connection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		SeatReservationAttract seatReservationAttract = new SeatReservationAttract();
		seatReservationAttract.Deserialize(reader);
		// Expiry arrives in milliseconds and integer division truncates, so 90500 ms gives a
		// lifetime of 90 seconds.
		uint lifetime = (uint)(seatReservationAttract.ReservationExpirationTime / 1000L);
		// Attraction types not listed here fall through the switch, and no notification is posted.
		switch (seatReservationAttract.AttractionType)
		{
		case AttractionSourceType.ATTRACT_PLAYER_TO_LONELY_TABLE:
			InviteLonelyPlayer(seatReservationAttract, lifetime);
			break;
		case AttractionSourceType.ATTRACT_LONELY_PLAYER_TO_OTHER_TABLE:
			InviteToHigherStakes(seatReservationAttract, lifetime);
			break;
		case AttractionSourceType.ATTRACT_INVITED_PLAYER_TO_TABLE:
		case AttractionSourceType.ATTRACT_INVITED_OFFLINE_PLAYER:
			// Both invited cases pass AttractionSource as the inviting player's ID.
			InvitedFromPlayer(seatReservationAttract.AttractionSource, seatReservationAttract, lifetime);
			break;
		}
	}

	private void InvitedFromPlayer(int invitingPlayerId, SeatReservation reservation, uint lifetime)
	{
		// The chip check is strict: with a minimum buy-in of 2000, a balance of exactly 2000 gets
		// no notification.
		if (!Singleton<TableManager>.Instance.HeroOnTable(reservation.TableConfig.Server.GID) && Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value > reservation.TableConfig.MoneyStructureMinBuyin)
		{
			Singleton<NotificationsManager>.Instance.AddNotification(Singleton<NotificationsFactory>.Instance.CreateBuddyInvitedToTableNotification(invitingPlayerId, FormatStakes(reservation.TableConfig), lifetime, delegate
			{
				OpenCashTable(reservation);
			}, delegate
			{
				RejectInviteToTable(reservation);
			}));
		}
	}

	private void InviteLonelyPlayer(SeatReservation reservation, uint lifetime)
	{
		if (!Singleton<TableManager>.Instance.HeroOnTable(reservation.TableConfig.Server.GID) && Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value > reservation.TableConfig.MoneyStructureMinBuyin)
		{
			Singleton<NotificationsManager>.Instance.AddNotification(Singleton<NotificationsFactory>.Instance.CreateLonelyPlayerNotification(FormatStakes(reservation.TableConfig), lifetime, delegate
			{
				OpenCashTable(reservation);
			}, delegate
			{
				RejectInviteToTable(reservation);
			}));
		}
	}

	private void InviteToHigherStakes(SeatReservation reservation, uint lifetime)
	{
		if (!Singleton<TableManager>.Instance.HeroOnTable(reservation.TableConfig.Server.GID) && Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value > reservation.TableConfig.MoneyStructureMinBuyin)
		{
			Singleton<NotificationsManager>.Instance.AddNotification(Singleton<NotificationsFactory>.Instance.CreateHigherTableNotification(FormatStakes(reservation.TableConfig), lifetime, delegate
			{
				OpenCashTable(reservation);
			}, delegate
			{
				RejectInviteToTable(reservation);
			}));
		}
	}

	private void OpenCashTable(SeatReservation reservation)
	{
		// Checked again because this runs when the player accepts, by which time the hero may
		// already have joined that table another way.
		if (!Singleton<TableManager>.Instance.HeroOnTable(reservation.TableConfig.Server.GID))
		{
			// Uses the same Mode value the ask handler sets before it connects.
			reservation.TableConfig.Server.Mode = 6;
			Singleton<ConnectionManager>.Instance.ConnectToTable(reservation);
		}
	}

	private void RejectInviteToTable(SeatReservation reservation)
	{
		// Declining releases the reservation on the server, using the room and table IDs the
		// reservation came with.
		Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.CancelSeatReservation(reservation.RoomID, reservation.TableConfig.Server.TableID);
	}

	private string FormatStakes(TableConfig tableConfig)
	{
		// Builds the stakes label as small blind, a slash, then big blind, each formatted by
		// FormatMoneyShort with both extra arguments empty.
		return Utilities.FormatMoneyShort(tableConfig.MoneyStructureSb, string.Empty, string.Empty) + "/" + Utilities.FormatMoneyShort(tableConfig.MoneyStructureLb, string.Empty, string.Empty);
	}
}
