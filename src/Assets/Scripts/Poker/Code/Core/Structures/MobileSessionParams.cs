/// <summary>
/// Plain value bundle of session data for a mobile client: player and session identifiers, access
/// source and referer, new-user info, promo eligibility and paying status.
/// </summary>
public struct MobileSessionParams
{
    #region Variables

    public int PlayerID;

    public string SID;

    public string AccessSource;

    public uint NewUserInfo;

    public string Source;

    public string Referer;

    public bool IsEligiblePromo;

    public bool SocialFriends;

    public bool IsPayingUser;

    public string ExternalID;

    #endregion
}
