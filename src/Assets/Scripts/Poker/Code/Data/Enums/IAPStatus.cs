/// <summary>
/// In-app purchase availability: ready, not available or still initializing.
/// </summary>
public enum IAPStatus
{
    READY,
    NOT_AVAILABLE,
    INITIALIZING
}
