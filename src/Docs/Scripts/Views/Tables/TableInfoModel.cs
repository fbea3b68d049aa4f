/*
 * Serializable data for one table's info panel. Views listen to the observable fields and read the
 * plain fields whenever one of those fires.
 */
using System;

[Serializable]
public class TableInfoModel : Model
{
    public ObservableField<string> TableGID = new ObservableField<string>();
    /// <summary>
    /// The blinds are not observable. TableInfoView reads them when TableGID fires, so they must be
    /// set before TableGID changes.
    /// </summary>
    public long SmallBlind;
    public long BigBlind;
    public string TournamentName;
    public ObservableField<ulong> TournamentPrize = new ObservableField<ulong>();
    public ObservableField<TournamentStatusType> TournamentStatus = new ObservableField<TournamentStatusType>();
}
