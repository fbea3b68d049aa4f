/*
 * Shared state for the arena screen: the arena name, its two rounds, an auto-close time and the
 * change callbacks the view subscribes to.
 */
using System;
using System.Collections.Generic;

public class ChooseArenaModel : Model
{
    public string ArenaName;

    public List<ChooseArenaButtonModel> Rounds = new List<ChooseArenaButtonModel>();

    public long CloseTimestamp;

    public Action OnArenaChanged;

    public Action OnArenaBonusUpdated;

    public Action OnTicketsCountUpdate;

    public Action<int> OnTournamentDataChanged;
}
