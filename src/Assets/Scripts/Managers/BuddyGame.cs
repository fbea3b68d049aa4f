// A game a buddy plays in, from IGM_ONLINE_FRIEND(S): Addr and Ports ("p1,p2") as RoomInfoLong carries them.
public class BuddyGame
{
	public int InstanceID;
	public string TableGid = string.Empty;
	public int RoomNumber;
	public int GameNumber;
	public string RoomName = string.Empty;
	public string Addr = string.Empty;
	public string Ports = string.Empty;
	public BitArray32 Flags = new BitArray32();
	public bool IsTableOpen;

	public bool IsTournament()
	{
		return Flags[RoomConfig.ERTM_TOURNAMENT];
	}
}
