/// <summary>
/// Table message text, seconds to show it, and countdown flag.
/// </summary>
public class GameTableMessageLabelContainerModel: Model
{
	public ObservableField<string> MessageText = new ObservableField<string>(string.Empty);
	public float DisplayTime;
	public bool ShowTimeout;
}
