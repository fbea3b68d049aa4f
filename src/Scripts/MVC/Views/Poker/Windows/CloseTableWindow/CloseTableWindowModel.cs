/// <summary>
/// Carries the global ID of the table that a close window acts on.
/// </summary>
public class CloseTableWindowModel : Model
{
    public string TableGID;
}
