/*
 * Carries two 32-bit integers, GC and MainStakes, which are written and read in that order.
 */
using System;
using System.IO;

public class PlayerResultsPoker : NetStructure
{
	/// <summary>
	/// These stake constants are plain consecutive ints from 0 to 5; nothing in this class checks
	/// any field against them.
	/// </summary>
	public const int EPOKER_STAKES_MICRO = 0;
	public const int EPOKER_STAKES_LOW = 1;
	public const int EPOKER_STAKES_MEDIUM = 2;
	public const int EPOKER_STAKES_HIGH = 3;
	public const int EPOKER_STAKES_LAST = 4;
	public const int EPOKER_STAKES_NONE = 5;

	public int GC;
	public int MainStakes;

	public PlayerResultsPoker()
	{

	}

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(GC);
		writer.Write(MainStakes);
	}


	public override void Deserialize(BinaryReader reader)
	{
		GC = reader.ReadInt32();
		MainStakes = reader.ReadInt32();
	}
}
