/// <summary>
/// Login methods. None is explicitly zero, and the rest count upward from one.
/// </summary>
public enum LoginType
{
    None = 0,
    GarvoTia,
    Facebook,
    Google,
    Guest,
    VKontakte
}
