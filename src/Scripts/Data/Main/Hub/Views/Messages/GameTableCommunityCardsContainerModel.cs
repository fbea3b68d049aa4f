/// <summary>
/// Модель данных для контейнера общих карт.
/// </summary>
public class GameTableCommunityCardsContainerModel : Model
{
    /// <summary>
    /// GID стола, к которому относится игрок.
    /// </summary>
    public string TableGID;

    /// <summary>
    /// Коммьюнити карты.
    /// </summary>
    public ObservableField<CardSet> CommunityCards = new ObservableField<CardSet>();

    /// <summary>
    /// Выйгрышные карты.
    /// </summary>
    public ObservableField<CardSet> WinningCards = new ObservableField<CardSet>();

    /// <summary>
    /// While no community cards are shown, the view shows the empty card slots when this is true
    /// and hides them when it is false.
    /// </summary>
    public ObservableField<bool> IsGameInProgress = new ObservableField<bool>(); 
}
