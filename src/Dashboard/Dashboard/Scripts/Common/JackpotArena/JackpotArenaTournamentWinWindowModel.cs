
/// <summary>
/// Data for a tournament win window: the prize, the top three players' nicknames and avatars, the
/// table and the template. Avatars are observable fields that start as empty strings, while the
/// nicknames are plain strings.
/// </summary>
internal class JackpotArenaTournamentWinWindowModel : Model
{
    public long Prize;

    public ObservableField<string> FirstPlayerAvatar = new ObservableField<string>(string.Empty);

    public ObservableField<string> SecondPlayerAvatar = new ObservableField<string>(string.Empty);

    public ObservableField<string> ThirdPlayerAvatar = new ObservableField<string>(string.Empty);

    public string FirstPlayerNick;

    public string SecondPlayerNick;

    public string ThirdPlayerNick;

    public string TableGID;

    public int TemplateId;
}
