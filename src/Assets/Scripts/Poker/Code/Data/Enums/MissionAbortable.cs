/// <summary>
/// Whether a mission may be aborted. The value allow is zero and is the default.
/// </summary>
public enum MissionAbortable
{
    allow,
    disallow_kindly,
    disallow_force
}
