/*
 * Opens the jackpot arena tutorial window, built by the tutorials factory, in the dashboard window
 * context when the view asks for more info.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class JackpotArenaDashboardController<TModel> : Controller<TModel>
    where TModel : Model
{
    public void GetMoreInfo()
    {
        global::TutorialWindowModel tutorialWindowModel = Singleton<TutorialsFactory>.Instance.CreateJackpotArenaTutorial();
        Singleton<WindowsManager>.Instance.ShowWindow(Singleton<WindowViewFactory>.Instance.CreateTutorialWindow(tutorialWindowModel), "CONTEXT_DASHBOARD");
    }
}
