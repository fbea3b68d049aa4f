/*
 * Reads a BonusInfo from the message and hands it to the bonus manager, which handles the bonus.
 */
using System.IO;

public class BonusReceivedMessageHandler : MessageHandler
{
	public BonusReceivedMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);

		BonusInfo bonus = new BonusInfo();
		bonus.Deserialize(reader);

		BonusManager.Instance.HandleBonus(bonus);
	}
}
