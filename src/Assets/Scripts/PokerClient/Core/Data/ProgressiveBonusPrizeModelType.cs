/// <summary>
/// Progressive bonus prize models: unknown (zero), game chips or random.
/// </summary>
public enum ProgressiveBonusPrizeModelType
{
    EPBPT_UNKNOWN = 0,
    EPBPT_GAMECHIPS,
    EPBPT_RANDOM
}
