/// <summary>
/// Builds a tutorial_step event carrying the tutorial name and the step reached.
/// </summary>
public class EFTutorial : AnalyticsEventFactory<EFTutorial>
{
    protected override string Category => EventCategories.TUTORIAL;

    public AnalyticsEvent CreateTutorialEvent(string tutorialName, int step)
    {
        return CreateEvent("tutorial_step", ("tutorial", tutorialName), ("step", step));
    }
}
