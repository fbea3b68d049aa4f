/// <summary>
/// Data for the arena lose window: table, final placement and arena template.
/// </summary>
internal class JackpotArenaLoseWindowModel : Model
{
    public string TableGID;

    public int Placement;

    public int TemplateId;
}
