/// <summary>
/// Win part kinds. FULL, with value zero, is the only member.
/// </summary>
public enum WinPartType
{
    FULL = 0
}
