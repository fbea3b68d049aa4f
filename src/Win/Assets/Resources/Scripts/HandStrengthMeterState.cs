/*
 * Reads one int32 and casts it to the enum; the cast keeps any value, including ones the enum does
 * not name.
 */
using System.IO;

// Wire (IGM_HAND_STRENGTH_METER_STATUS): int32 State (HandStrengthMeterStateType).
public class HandStrengthMeterState : NetStructure
{
	public HandStrengthMeterStateType State;

	public override void Deserialize(BinaryReader reader)
	{
		State = (HandStrengthMeterStateType)reader.ReadInt32();
	}
}
