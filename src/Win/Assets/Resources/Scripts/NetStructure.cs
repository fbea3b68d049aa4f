using System.IO;

// A structure of the socket protocol: its fields in declaration order, little-endian, no header of its own.
public class NetStructure
{
	public virtual void Serialize(BinaryWriter writer)
	{
	}

	public virtual void Deserialize(BinaryReader reader)
	{
	}
}
