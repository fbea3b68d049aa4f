/// <summary>
/// Audio channel for a sound: background music or sound effects.
/// </summary>
public enum SoundType
{
    MUSIC,
    SFX
}
