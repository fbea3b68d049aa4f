/// <summary>
/// Value bundle for a guest transfer: login type, social data, session ID, password, email, login
/// and player ID.
/// </summary>
public struct GuestTransferData
{
    #region Variables

    public LoginType LoginType;

    public string SocialData;

    public string SessionID;

    public string Password;

    public string Email;

    public string Login;

    public int PlayerID;

    #endregion
}
