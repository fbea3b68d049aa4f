/*
 * Confirmation window for closing all tables. The close and No buttons only dismiss it, while Yes
 * asks the controller to disconnect from every table and then dismisses it. In Awake it looks at
 * the tables the hero sits at. If any of them belongs to a tournament whose hero status is not
 * FINISHED, it puts a tournament warning before the close-tables text. OnDestroy removes the
 * listeners added in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CloseAllTableWindowView : BaseWindowView<Model, CloseAllTableWindowController<Model>>
{
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private GradientButtonInstantiator _yesButton;
    [SerializeField]
    private GradientButtonInstantiator _noButton;
    [SerializeField]
    private LocalizableText _description;

    protected override void Awake()
    {
        base.Awake();

        _closeButton.onClick.AddListener(CloseWindow);

        _noButton.OnClick.AddListener(CloseWindow);
        _yesButton.OnClick.AddListener(CloseAllTable);

        var tableLogics = Singleton<TableManager>.Instance.GetGameTableLogics();

        var heroTournamentStates = new List<HeroTournamentState>();
        foreach (var tableLogic in tableLogics.FindAll(x => x.IsHeroOnTable()))
        {
            var heroTournamentState = Singleton<TournamentsManager>.Instance.GetHeroTournamentState(tableLogic.TournamentID);
            // Tables whose tournament ID gives no hero state (null) are skipped, so they never
            // trigger the warning.
            if (heroTournamentState != null)
                heroTournamentStates.Add(heroTournamentState);
        }
        var isActiveTournamentOnTable = heroTournamentStates.FindAll(x => x.Status != TournamentPlayerStatus.FINISHED).Count > 0;

        var closeTableMessage = LocalizationManager.GetText("IDS_CLOSE_TABLES");
        var closeTournamentMessage = LocalizationManager.GetText("IDS_CLOSE_TOURNAMENT_CONTENT");
        if (isActiveTournamentOnTable)
        {
            // The two localized texts are joined with one space, tournament warning first.
            _description.IDS = closeTournamentMessage + " " + closeTableMessage;
        }
        else
        {
            _description.IDS = closeTableMessage;
        }        
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _closeButton.onClick.RemoveAllListeners();

        _noButton.OnClick.RemoveAllListeners();
        _yesButton.OnClick.RemoveAllListeners();
    }

    private void CloseAllTable()
    {
        Controller.CloseAllTables();
        CloseWindow();
    }
}
