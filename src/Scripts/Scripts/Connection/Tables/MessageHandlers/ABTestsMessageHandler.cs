/// <summary>
/// Hands the raw command payload, unparsed, to the AB test manager's mobile update.
/// </summary>
public class ABTestsMessageHandler
{
	public static void Execute(Connection connection, string command, string payload)
    {
		ABTestManager.Instance.UpdateMobileABtests(payload);
    }
}
