/*
 * Parses a cash-grind status payload and passes it to GrindManager keyed by the table's GID. The
 * status is used only when the connection is a TableConnection; on any other connection it is
 * parsed and then dropped.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public static class GameLogicCashGrindStatusCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        CashGrindStatus status = JsonConvert.DeserializeObject<CashGrindStatus>(payload);
        TableConnection tableConnection = connection as TableConnection;
        if (tableConnection != null)
        {
            Singleton<GrindManager>.Instance.UpdateCashGrindStatus(tableConnection.TableGID, status);
        }
    }
}

public class CashGrindStatus
{
    public long add_points;
    public List<long> level_points;
    public List<long> points_per_stake;
    public List<CashGrindModifier> modifiers;
}

public class CashGrindModifier
{
    public string name;
    public float value;
}
