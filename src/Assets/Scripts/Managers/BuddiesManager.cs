/// <summary>
/// Holds the buddy list and its settings. Initialize stores the social-friends flag and the game
/// number and empties the list.
/// </summary>
public class BuddiesManager : Singleton<BuddiesManager>
{
    public ObservableList<Buddy> BuddiesList = new ObservableList<Buddy>();
    public int GameNumber;
    public bool SocialFriends;

    public void Initialize(bool socialFriends, int gameNumber)
    {
        SocialFriends = socialFriends;
        GameNumber = gameNumber;
        BuddiesList.Clear();
    }
}
