using System.IO;

// Wire (body of IGM_ACCESS, before the byte and the TableConfig):
// uint ServerHostServerAddrConnectedByClient, ushort ServerHostServerPortConnectedByClient,
// int AccessID, int AccessRID, int AccessOldRID, str AccessSID, str AccessLogin, str AccessPassword,
// str AccessAffiliateID, uint AccessRoomNumber, int AccessLID, str AccessLanguage.
public class ConnectionConfig : NetStructure
{
	public uint ServerHostServerAddrConnectedByClient;
	public ushort ServerHostServerPortConnectedByClient;
	public int AccessID;
	public int AccessRID;
	public int AccessOldRID;
	public string AccessSID = string.Empty;
	public string AccessLogin = string.Empty;
	public string AccessPassword = string.Empty;
	public string AccessAffiliateID = string.Empty;
	public uint AccessRoomNumber;
	public int AccessLID;
	public string AccessLanguage = string.Empty;

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(ServerHostServerAddrConnectedByClient);
		writer.Write(ServerHostServerPortConnectedByClient);
		writer.Write(AccessID);
		writer.Write(AccessRID);
		writer.Write(AccessOldRID);
		writer.WriteUTFString(AccessSID);
		writer.WriteUTFString(AccessLogin);
		writer.WriteUTFString(AccessPassword);
		writer.WriteUTFString(AccessAffiliateID);
		writer.Write(AccessRoomNumber);
		writer.Write(AccessLID);
		writer.WriteUTFString(AccessLanguage);
	}
}
