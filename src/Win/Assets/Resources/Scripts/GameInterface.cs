/*
 * Reads a game message as three parts in a fixed order: configuration, then query, then status.
 * Each part reads on from the same reader. The part objects are created once and refilled on every
 * Deserialize.
 */
using System.IO;

// Wire (IGM_GAME): GameInterfaceConfig, GameInterfaceQuery, GameInterfaceStatus.
public class GameInterface : NetStructure
{
	public enum GameModeType
	{
		PRE_GAME = 0,
		GAME = 1
	}

	public const int SlotCount = 10;

	public GameInterfaceConfig Config = new GameInterfaceConfig();
	public GameInterfaceQuery Query = new GameInterfaceQuery();
	public GameInterfaceStatus Status = new GameInterfaceStatus();

	public override void Deserialize(BinaryReader reader)
	{
		Config.Deserialize(reader);
		Query.Deserialize(reader);
		Status.Deserialize(reader);
	}
}
