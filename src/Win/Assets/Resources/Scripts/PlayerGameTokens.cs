/*
 * Holds named integer tokens. Deserialize replaces the whole set, a repeated name keeps its last
 * value, and GetValue answers 0 for an unknown name.
 */
using System.Collections.Generic;
using System.IO;

// Wire (IGM_GAME_TOKENS): int32 count, then count × (str name, int32 value).
public class PlayerGameTokens : NetStructure
{
	private readonly Dictionary<string, int> _tokens = new Dictionary<string, int>();

	public int GetValue(string name)
	{
		int value;
		return _tokens.TryGetValue(name, out value) ? value : 0;
	}

	public List<string> GetNames()
	{
		return new List<string>(_tokens.Keys);
	}

	public override void Deserialize(BinaryReader reader)
	{
		_tokens.Clear();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			string name = reader.ReadUTFString();
			_tokens[name] = reader.ReadInt32();
		}
	}
}
