/*
 * Writes an element count followed by each history element, and reads the same layout back.
 */
using System.Collections.Generic;
using System.IO;

public class PokerHandHistory : NetStructure
{
	public List<PokerHandHistoryElement> Elements = new List<PokerHandHistoryElement>();

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(Elements.Count);

		foreach (var element in Elements)
		{
			element.Serialize(writer);
		}
	}

	/// <summary>
	/// Read elements are appended without clearing Elements, so reading into a used object adds to
	/// the old entries. A negative length reads nothing.
	/// </summary>
	public override void Deserialize(BinaryReader reader)
	{
		int length = reader.ReadInt32();

		for (int i = 0; i < length; i++)
		{
			var element = new PokerHandHistoryElement();
			element.Deserialize(reader);
			Elements.Add(element);
		}
	}
}
