/*
 * Builds TutorialWindowModel instances by cloning a Tutorial prefab, either one passed in or one
 * of two inspector-set prefabs, and wrapping the clone's Tutorial component. Each call produces a
 * fresh copy, which the tutorial window later moves into its viewport and destroys.
 */
using UnityEngine;

public class TutorialsFactory : Singleton<TutorialsFactory>
{
    [SerializeField]
    private Tutorial _jackpotArena;

    [SerializeField]
    private Tutorial _dailyBonus;

    public TutorialWindowModel CreateTutorial(Tutorial tutorial)
    {
        var go = Instantiate(tutorial.gameObject);
        return CreateTutorial(go);
    }

    public TutorialWindowModel CreateDailyBonusTutorial()
    {
        var go = Instantiate(_dailyBonus.gameObject);
        return CreateTutorial(go);
    }

    /// <summary>
    /// Wraps the Tutorial component found on an already-instantiated object.
    /// </summary>
    private TutorialWindowModel CreateTutorial(GameObject go)
    {
        var model = new TutorialWindowModel()
        {
            Tutorial = go.GetComponent<Tutorial>()
        };

        return model;
    }

    public TutorialWindowModel CreateJackpotArenaTutorial()
    {
        var model = CreateTutorial(_jackpotArena);

        var tutorial = model.Tutorial;

        return model;
    }
}
