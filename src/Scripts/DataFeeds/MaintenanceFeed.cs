using System.Security;
using UnityEngine;

public class MaintenanceInfo
{
    public string Error;
    public bool InProgress;
    public long Start;
    public long End;
}
