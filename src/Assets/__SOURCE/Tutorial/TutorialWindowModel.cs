/// <summary>
/// Carries the Tutorial object that a tutorial window displays and pages through.
/// </summary>
public class TutorialWindowModel : Model
{
    public Tutorial Tutorial;
}
