/// <summary>
/// Model to save the data of HandStrengthMeter
/// </summary>
public class HandStrengthMeterModel : Model
{
    /// <summary>
    /// State of meter
    /// </summary>
    public ObservableField<HandStrengthMeterStateType> State = new ObservableField<HandStrengthMeterStateType>();
    /// <summary>
    /// Percentage value
    /// </summary>
    public ObservableField<int> Percentage = new ObservableField<int>();

    /// <summary>
    /// Text naming the hero's best hand. It is empty when there is no hand to rank.
    /// </summary>
    public ObservableField<string> BestRank = new ObservableField<string>();

    /// <summary>
    /// Static, so one value is shared by every meter rather than kept per instance.
    /// </summary>
    public static HandStrengthMeterBonusStatusType HandStrengthMeterBonusStatusType = HandStrengthMeterBonusStatusType.NONE;
}
