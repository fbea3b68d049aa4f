/*
 * Shows the arena choice screen as two ChooseArenaButtonView cards, the preliminary round and the
 * jackpot arena, driven by ChooseArenaModel. Bind chains controller actions onto the buttons'
 * clicks, subscribes this view's redraw methods to the model callbacks, and subscribes the
 * controller to TournamentsManager events. Unbind removes the same handlers and detaches the
 * button models. UpdateLayout hands Rounds[0] and Rounds[1] to the buttons and, when a close time
 * is set, polls the TimerService to leave the screen once that time passes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ChooseArenaView : View<ChooseArenaModel, ChooseArenaController>
{
    [SerializeField]
    private ChooseArenaButtonView _buttonPreliminary;

    [SerializeField]
    private ChooseArenaButtonView _buttonArena;

    [SerializeField]
    private Sprite[] _arenaImages;

    protected override void Awake()
    {
        base.Awake();
        // Falls back to the container's shared model when none was assigned before Awake.
        if (Model == null)
        {
            Model = Singleton<DashboardModelsContainer>.Instance.ChooseArenaModel;
        }
    }

    protected override void Bind()
    {
        ChooseArenaButtonView buttonPreliminary = _buttonPreliminary;
        // Click handlers are chained onto the buttons' OnClick before UpdateLayout gives the
        // buttons their models. Delegate.Combine keeps any handlers already attached.
        buttonPreliminary.OnClick = (UnityAction)Delegate.Combine(buttonPreliminary.OnClick, new UnityAction(Controller.RegisterToPreliminary));
        ChooseArenaButtonView buttonArena = _buttonArena;
        buttonArena.OnClick = (UnityAction)Delegate.Combine(buttonArena.OnClick, new UnityAction(Controller.RegisterToJackpotArena));
        Model.OnArenaChanged = (Action)Delegate.Combine(Model.OnArenaChanged, new Action(UpdateLayout));
        Model.OnArenaBonusUpdated = (Action)Delegate.Combine(Model.OnArenaBonusUpdated, new Action(UpdateFreeEntry));
        Model.OnTicketsCountUpdate = (Action)Delegate.Combine(Model.OnTicketsCountUpdate, new Action(UpdateTicketCount));
        Model.OnTournamentDataChanged = (Action<int>)Delegate.Combine(Model.OnTournamentDataChanged, new Action<int>(UpdateRegistered));
        Singleton<TournamentsManager>.Instance.OnTournamentDataChanged = (Action<TournamentData>)Delegate.Combine(Singleton<TournamentsManager>.Instance.OnTournamentDataChanged, new Action<TournamentData>(Controller.TournamentDataChanged));
        // The signed and started events both recompute registration through the same controller
        // method.
        Singleton<TournamentsManager>.Instance.OnTournamentsSingedChanged = (Action<System.Collections.Generic.List<int>>)Delegate.Combine(Singleton<TournamentsManager>.Instance.OnTournamentsSingedChanged, new Action<System.Collections.Generic.List<int>>(Controller.TournamentsSignedOrStarted));
        Singleton<TournamentsManager>.Instance.OnTournamentsStartedChanged = (Action<System.Collections.Generic.List<int>>)Delegate.Combine(Singleton<TournamentsManager>.Instance.OnTournamentsStartedChanged, new Action<System.Collections.Generic.List<int>>(Controller.TournamentsSignedOrStarted));
        // Layout needs filled rounds; an empty model is drawn later, when OnArenaChanged fires.
        if (Model.Rounds.Count > 0)
        {
            UpdateLayout();
        }
    }

    protected override void Unbind()
    {
        ChooseArenaButtonView buttonPreliminary = _buttonPreliminary;
        // Delegate.Remove matches by target and method, so a newly created delegate removes the
        // one added in Bind.
        buttonPreliminary.OnClick = (UnityAction)Delegate.Remove(buttonPreliminary.OnClick, new UnityAction(Controller.RegisterToPreliminary));
        ChooseArenaButtonView buttonArena = _buttonArena;
        buttonArena.OnClick = (UnityAction)Delegate.Remove(buttonArena.OnClick, new UnityAction(Controller.RegisterToJackpotArena));
        Model.OnArenaChanged = (Action)Delegate.Remove(Model.OnArenaChanged, new Action(UpdateLayout));
        Model.OnArenaBonusUpdated = (Action)Delegate.Remove(Model.OnArenaBonusUpdated, new Action(UpdateFreeEntry));
        Model.OnTicketsCountUpdate = (Action)Delegate.Remove(Model.OnTicketsCountUpdate, new Action(UpdateTicketCount));
        Model.OnTournamentDataChanged = (Action<int>)Delegate.Remove(Model.OnTournamentDataChanged, new Action<int>(UpdateRegistered));
        // Skipped when no TournamentsManager instance exists.
        if (Singleton<TournamentsManager>.Instance != null)
        {
            Singleton<TournamentsManager>.Instance.OnTournamentDataChanged = (Action<TournamentData>)Delegate.Remove(Singleton<TournamentsManager>.Instance.OnTournamentDataChanged, new Action<TournamentData>(Controller.TournamentDataChanged));
            Singleton<TournamentsManager>.Instance.OnTournamentsSingedChanged = (Action<System.Collections.Generic.List<int>>)Delegate.Remove(Singleton<TournamentsManager>.Instance.OnTournamentsSingedChanged, new Action<System.Collections.Generic.List<int>>(Controller.TournamentsSignedOrStarted));
            Singleton<TournamentsManager>.Instance.OnTournamentsStartedChanged = (Action<System.Collections.Generic.List<int>>)Delegate.Remove(Singleton<TournamentsManager>.Instance.OnTournamentsStartedChanged, new Action<System.Collections.Generic.List<int>>(Controller.TournamentsSignedOrStarted));
        }
        _buttonPreliminary.Model = null;
        _buttonArena.Model = null;
        if (Singleton<TimerService>.Instance != null)
        {
            Singleton<TimerService>.Instance.Unsubscribe(CheckAutoClose);
        }
    }

    private void UpdateLayout()
    {
        // Unsubscribing first stops repeated layouts from stacking CheckAutoClose subscriptions.
        Singleton<TimerService>.Instance.Unsubscribe(CheckAutoClose);
        // The arena background is picked by the name's position in JackpotArenaTypes. An unknown
        // name keeps the current sprite.
        int arenaIndex = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.IndexOf(Model.ArenaName);
        if (_arenaImages != null && arenaIndex >= 0 && arenaIndex < _arenaImages.Length)
        {
            _buttonArena.SetBackground(_arenaImages[arenaIndex]);
        }
        // Rounds must hold at least two entries: index 0 is the preliminary and index 1 is the
        // arena.
        _buttonPreliminary.Model = Model.Rounds[0];
        _buttonArena.Model = Model.Rounds[1];
        // Ticket and free-entry updates only touch the arena button's buy-in.
        UpdateTicketCount();
        UpdateFreeEntry();
        _buttonPreliminary.UpdateRegistered();
        _buttonArena.UpdateRegistered();
        // A CloseTimestamp of 0 or less means the screen never closes by itself.
        if (Model.CloseTimestamp > 0)
        {
            Singleton<TimerService>.Instance.Subscribe(CheckAutoClose, false);
        }
    }

    private void UpdateTicketCount()
    {
        _buttonArena.UpdateBuyin();
    }

    private void UpdateFreeEntry()
    {
        _buttonArena.UpdateBuyin();
    }

    private void UpdateRegistered(int templateId)
    {
        // Both checks run, so a template id shared by both rounds refreshes both buttons.
        if (templateId == Model.Rounds[0].TemplateId)
        {
            _buttonPreliminary.UpdateRegistered();
        }
        if (templateId == Model.Rounds[1].TemplateId)
        {
            _buttonArena.UpdateRegistered();
        }
    }

    private void CheckAutoClose(long serverTime)
    {
        if (serverTime >= Model.CloseTimestamp)
        {
            // Unsubscribes before closing so the screen is left only once.
            Singleton<TimerService>.Instance.Unsubscribe(CheckAutoClose);
            Controller.CloseArena();
        }
    }
}
