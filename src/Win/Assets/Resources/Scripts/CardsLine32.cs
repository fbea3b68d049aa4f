using System.Collections.Generic;
using System.IO;

// Wire: int32 count, then count × int32 card id (the id Card(int) decodes).
public partial class CardsLine32 : NetStructure
{
	public List<int> Cards = new List<int>();

	public override void Deserialize(BinaryReader reader)
	{
		int count = reader.ReadInt32();
		Cards = new List<int>(count);
		for (int i = 0; i < count; i++)
		{
			Cards.Add(reader.ReadInt32());
		}
	}
}
