/*
 * Holds the tournament list's filter, selection, satellites mode and update callback.
 */
using System;

public class TournamentListModel : Model
{
    public Action Update;
    public TournamentsFilterType Filter;
    public int TournamentIdToSelect = -1;
    public int MainTournamentId = -1;
}
