/*
 * A buddy's data. The buddy counts as online exactly when at least one game is listed.
 */
using System.Collections.Generic;

public class Buddy
{
	public int ID;
	public string Nick = string.Empty;
	public int VIP;
	public ulong OfflineSince;
	public List<BuddyGame> Games = new List<BuddyGame>();

	public bool Online
	{
		get { return Games.Count > 0; }
	}
}
