/*
 * Forwards the raw, unparsed payload string to CrmService.Parse for promotion info.
 */
using UnityEngine;

public class GameLogicCrmPromotionInfoCommand : MonoBehaviour
{
    public static void Execute(Connection connection, string command, string payload)
    {
        Singleton<CrmService>.Instance.Parse(payload);
    }
}
