/*
 * Holds the lobby's tournaments by id, the hero's state per tournament, and the open tournament
 * room connections by room number, and raises events as they change. Lobby configs create or
 * update TournamentData records. The lobby's signed-up list marks records registered and opens
 * each registered tournament's room. Player messages from a room create or update the hero state
 * of every tournament in that room, which in turn sets Registered. After signed-list or hero-state
 * changes, the signed and ready-to-seat id lists are sent to listeners again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TournamentsManager : Singleton<TournamentsManager>
{
    public Action<TournamentData> OnTournamentDataAdded;
    public Action<TournamentData> OnTournamentDataChanged;
    public Action<TournamentData> OnTournamentDataRemoved;
    public Action<HeroTournamentState> OnHeroTournamentStateAdded;
    public Action<HeroTournamentState> OnHeroTournamentStateChanged;
    public Action<HeroTournamentState> OnHeroTournamentStateRemoved;
    public Action<List<int>> OnTournamentsSingedChanged;
    public Action<List<int>> OnTournamentsStartedChanged;

    /// <summary>
    /// Keyed by TournamentID, like the hero-state map, which lets SetRegistered and
    /// UpdateFromTournamentConfig look one up from the other.
    /// </summary>
    private readonly Dictionary<int, TournamentData> _tournaments = new Dictionary<int, TournamentData>();
    private readonly Dictionary<int, HeroTournamentState> _heroTournamentStates = new Dictionary<int, HeroTournamentState>();
    /// <summary>
    /// Keyed by room number. Entries are only added, by GetTournamentRoomConnections, and OnDestroy
    /// closes all of them.
    /// </summary>
    private readonly Dictionary<int, TournamentRoomConnection> _tournamentRoomConnections = new Dictionary<int, TournamentRoomConnection>();

    public override void OnDestroy()
    {
        foreach (TournamentRoomConnection connection in _tournamentRoomConnections.Values)
        {
            connection.Close();
        }
        base.OnDestroy();
    }

    public List<TournamentData> GetTournaments()
    {
        return _tournaments.Values.ToList();
    }

    public TournamentData GetTournamentData(int tournamentId)
    {
        TournamentData data;
        return _tournaments.TryGetValue(tournamentId, out data) ? data : null;
    }

    public TournamentData GetTournamentDataByTemplateId(int templateId)
    {
        return _tournaments.Values.FirstOrDefault(x => x.TemplateID == templateId);
    }

    public TournamentData GetFirstRegisteredTournamentData(int templateId)
    {
        // Among registered records of a template, the one with the earliest TournamentStart wins.
        // Returns null when there is none.
        return _tournaments.Values.Where(x => x.TemplateID == templateId && x.Registered).OrderBy(x => x.TournamentStart).FirstOrDefault();
    }

    public List<TournamentData> GetSatellitesForTournament(int tournamentId)
    {
        // Satellites are the records whose TargetID is this id, earliest start first. The list is
        // empty when there are none.
        return _tournaments.Values.Where(x => x.TargetID == tournamentId).OrderBy(x => x.TournamentStart).ToList();
    }

    public TournamentData GetMainTournament(int satelliteId)
    {
        TournamentData satellite = GetTournamentData(satelliteId);
        // Null when the id is unknown or the record is not a satellite, and also when its target
        // record is not loaded.
        return satellite != null && satellite.IsSatellite() ? GetTournamentData(satellite.TargetID) : null;
    }

    public void RequestTournamentDetails(int tournamentId)
    {
        ConnectionManager.Instance.VirtualLobbyConnection.SendUserCommandMessage(UserCommandType.EUCMD_TOURNAMENT_POKER_CONFIG, tournamentId);
    }

    public List<int> GetTournamentsReadyToTakeSeat()
    {
        return _heroTournamentStates.Values.Where(x => x.CanTakeSeat()).Select(x => x.TournamentID).ToList();
    }

    public int GetTournamentsReadyToTakeSeatCount()
    {
        return _heroTournamentStates.Values.Count(x => x.CanTakeSeat());
    }

    public HeroTournamentState GetHeroTournamentState(int tournamentId)
    {
        HeroTournamentState state;
        return _heroTournamentStates.TryGetValue(tournamentId, out state) ? state : null;
    }

    public TournamentRoomConnection GetTournamentRoomConnections(int roomNumber)
    {
        TournamentRoomConnection connection;
        // Opens a room connection on first request and caches it. A null connection is not cached,
        // so the next call tries again.
        if (!_tournamentRoomConnections.TryGetValue(roomNumber, out connection))
        {
            connection = Singleton<ConnectionManager>.Instance.ConnectToTournamentRoom(roomNumber);
            if (connection != null)
            {
                _tournamentRoomConnections[roomNumber] = connection;
            }
        }
        return connection;
    }

    public void UpdateFromTournamentConfig(TournamentConfig config)
    {
        TournamentData data = GetTournamentData(config.TournamentID);
        // A new record takes Registered from any hero state already stored for this id. Only Added
        // fires for it, not Changed.
        if (data == null)
        {
            data = new TournamentData(config);
            HeroTournamentState state = GetHeroTournamentState(config.TournamentID);
            data.Registered = state != null && state.IsRegistered();
            _tournaments[data.TournamentID] = data;
            if (OnTournamentDataAdded != null) OnTournamentDataAdded(data);
            return;
        }
        // An existing record is refreshed in place, and its Registered flag is kept because the
        // config update does not touch it.
        data.UpdateFromTournamentConfig(config);
        if (OnTournamentDataChanged != null) OnTournamentDataChanged(data);
    }

    public void UpdateFromTournamentConfigServer(int tournamentId, TournamentConfigServer config)
    {
        // A server config for an unknown id is dropped, not queued.
        TournamentData data = GetTournamentData(tournamentId);
        if (data != null)
        {
            data.UpdateFromTournamentConfigServer(config);
            if (OnTournamentDataChanged != null) OnTournamentDataChanged(data);
        }
    }

    // The hero's state in a tournament comes from its room: the room of each tournament signed up for is opened.
    public void UpdateTournamentsSigned(List<int> tournamentIds)
    {
        // Loops over a snapshot, so handlers reached through SetRegistered can change the map
        // without breaking the loop.
        foreach (TournamentData data in _tournaments.Values.ToList())
        {
            // Records missing from the list are unregistered. Ids in the list that have no record
            // are ignored.
            SetRegistered(data.TournamentID, tournamentIds.Contains(data.TournamentID));
            if (data.Registered)
            {
                // Called only to open and cache the room connection. The result is not used here.
                GetTournamentRoomConnections(data.RoomNumber);
            }
        }
        NotifyHeroTournamentsChanged();
    }

    public void RemoveTournament(int tournamentId)
    {
        TournamentData data = GetTournamentData(tournamentId);
        if (data != null)
        {
            _tournaments.Remove(tournamentId);
            if (OnTournamentDataRemoved != null) OnTournamentDataRemoved(data);
        }
    }

    public void UpdateFromTournamentPokerConfig(TournamentPokerConfig config)
    {
        TournamentData data = GetTournamentData(config.TournamentID);
        if (data != null)
        {
            data.UpdateFromTournamentPokerConfig(config);
            if (OnTournamentDataChanged != null) OnTournamentDataChanged(data);
        }
    }

    public void UpdateFromTournamentPokerStandings(int tournamentId, TournamentPokerStandings standings)
    {
        TournamentData data = GetTournamentData(tournamentId);
        // Standings change no stored field; they only raise Changed again for a known record.
        if (data != null && OnTournamentDataChanged != null)
        {
            OnTournamentDataChanged(data);
        }
    }

    public void UpdateFromTournamentPlayer(uint roomNumber, TournamentPlayer player)
    {
        // Player and server player messages are handled the same way.
        UpdateHeroTournamentState(roomNumber, player.Status, player.TableNumber);
    }

    public void UpdateFromTournamentPlayerServer(uint roomNumber, TournamentPlayer player)
    {
        UpdateHeroTournamentState(roomNumber, player.Status, player.TableNumber);
    }

    public void RemoveHeroTournamentState(uint roomNumber)
    {
        // Every hero state in this room is dropped, and its tournament is unregistered and fires
        // Removed. The lists are then sent once.
        foreach (HeroTournamentState state in _heroTournamentStates.Values.Where(x => x.RoomNumber == roomNumber).ToList())
        {
            _heroTournamentStates.Remove(state.TournamentID);
            SetRegistered(state.TournamentID, false);
            if (OnHeroTournamentStateRemoved != null) OnHeroTournamentStateRemoved(state);
        }
        NotifyHeroTournamentsChanged();
    }

    // A room's player list replaces the states; whether the hero is signed up stays as the lobby's list says.
    public void ClearHeroTournamentStates()
    {
        // The snapshot is taken before Clear, so each cleared state can still go to the Removed
        // handlers, which then see an empty map.
        List<HeroTournamentState> states = _heroTournamentStates.Values.ToList();
        _heroTournamentStates.Clear();
        foreach (HeroTournamentState state in states)
        {
            if (OnHeroTournamentStateRemoved != null) OnHeroTournamentStateRemoved(state);
        }
        NotifyHeroTournamentsChanged();
    }

    private void UpdateHeroTournamentState(uint roomNumber, TournamentPlayerStatus status, int tableNumber)
    {
        // Several tournament records can share one room number. Each gets its own state with the
        // same status and table.
        foreach (TournamentData data in _tournaments.Values.Where(x => x.RoomNumber == roomNumber).ToList())
        {
            HeroTournamentState state = GetHeroTournamentState(data.TournamentID);
            bool added = state == null;
            if (added)
            {
                state = new HeroTournamentState { TournamentID = data.TournamentID, RoomNumber = roomNumber };
                _heroTournamentStates[data.TournamentID] = state;
            }
            state.Status = status;
            state.TableNumber = tableNumber;
            // Status PLAYING at table 3 marks the record registered and ready to seat. A status
            // outside the four registered ones unregisters it.
            SetRegistered(data.TournamentID, state.IsRegistered());
            // A new state fires Added and an existing one fires Changed, both after Registered has
            // been updated.
            Action<HeroTournamentState> handler = added ? OnHeroTournamentStateAdded : OnHeroTournamentStateChanged;
            if (handler != null) handler(state);
        }
        NotifyHeroTournamentsChanged();
    }

    private void SetRegistered(int tournamentId, bool registered)
    {
        TournamentData data = GetTournamentData(tournamentId);
        // Changed fires only when the flag actually flips, so repeated identical updates stay
        // silent.
        if (data != null && data.Registered != registered)
        {
            data.Registered = registered;
            if (OnTournamentDataChanged != null) OnTournamentDataChanged(data);
        }
    }

    private void NotifyHeroTournamentsChanged()
    {
        // The signed list comes from the records' Registered flags. The started list comes from
        // hero states that can take a seat.
        if (OnTournamentsSingedChanged != null) OnTournamentsSingedChanged(_tournaments.Values.Where(x => x.Registered).Select(x => x.TournamentID).ToList());
        if (OnTournamentsStartedChanged != null) OnTournamentsStartedChanged(GetTournamentsReadyToTakeSeat());
    }
}
