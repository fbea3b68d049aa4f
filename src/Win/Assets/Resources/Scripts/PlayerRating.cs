/*
 * Writes and reads the current rating, the previous rating and Special, in that order: two 32-bit
 * floats and an int, twelve bytes in all.
 */
using System.IO;

public class PlayerRating : NetStructure
{
	public float Rating;

	public float RatingOld;

	public int Special;

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(Rating);
		writer.Write(RatingOld);
		writer.Write(Special);
	}

	public override void Deserialize(BinaryReader reader)
	{
		Rating = reader.ReadSingle();
		RatingOld = reader.ReadSingle();
		Special = reader.ReadInt32();
	}
}
