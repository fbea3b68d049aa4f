/// <summary>
/// One chat row's data: sender ID, which side the avatar sits on, and an observable list of message
/// texts.
/// </summary>
public class ChatItemModel : InfiniteListItemModel
{
	public int PlayerID;

	public bool AvatarOnLeft = true;

    public ObservableList<string> Texts = new ObservableList<string>();
}
