/// <summary>
/// Value pair of a login name and the HashedPassword string.
/// </summary>
public struct LoginData
{
    #region Variables

    public string Login;

    public string HashedPassword;

    #endregion
}
