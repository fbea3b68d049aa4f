/*
 * Observable progressive bonus state: days claimed, readiness, ready timestamp and week prizes,
 * plus a BonusStatusReady callback.
 */
using System;

public class ProgressiveBonusModel : Model
{
	public Action BonusStatusReady;
	public ObservableField<int> DaysClaimed = new ObservableField<int>();
	public ObservableField<bool> BonusReady = new ObservableField<bool>();
	public ObservableList<ProgressiveBonusPrizeModel> WeekPrizes = new ObservableList<ProgressiveBonusPrizeModel>();
	public ObservableField<long> BonusReadyTimestamp = new ObservableField<long>();
}
