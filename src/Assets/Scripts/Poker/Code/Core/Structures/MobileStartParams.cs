/// <summary>
/// Value bundle of mobile start settings: XML host, game number and instance, affiliate, lobby
/// room, locale chain and time zone.
/// </summary>
public struct MobileStartParams
{
    #region Variables

    public string XmlHost;

    public int GameNumber;

    public int AffiliateID;

    public uint VirtualLobbyRoom;

    public string LocaleChain;

    public string TimeZone;

    public int GameInstance;

    #endregion
}
