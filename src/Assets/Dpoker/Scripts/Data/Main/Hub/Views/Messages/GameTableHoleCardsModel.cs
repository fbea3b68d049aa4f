/// <summary>
/// Модель для пары карт игрока.
/// </summary>
public class GameTableHoleCardsModel : Model
{
    /// <summary>
    /// GID стола, к которому относится игрок.
    /// </summary>
    public string TableGID;
    /// <summary>
    /// Карты игрока за столом.
    /// </summary>
    public ObservableField<bool> HeroHoleCards = new ObservableField<bool>(false);
    /// <summary>
    /// Позиция дилера.
    /// </summary>
    public int DealerPosition;
    /// <summary>
    /// Игра за столом (Холдем или Омаха).
    /// </summary>
    public ObservableField<GameType> GameType = new ObservableField<global::GameType>(global::GameType.UNDEFINED);
    /// <summary>
    /// Видимы ли карты.
    /// </summary>
    public ObservableField<bool> Visibility = new ObservableField<bool>();
    /// <summary>
    /// ID игрока. Для показа анимации раздачи карт.
    /// </summary>
    public int AnimationDelayCount;
    /// <summary>
    /// Активные пользователи за столом.
    /// </summary>
    public int PlayersInGame;

    /// <summary>
    /// Нужно ли показывать активные карты игрока при раздаче всем карт.
    /// </summary>
    public bool WithAnimation;
    /// <summary>
    /// Смещение модели мест
    /// </summary>
    public ObservableField<int> SlotSeatOffset = new ObservableField<int>(0);
    /// <summary>
    /// Конкретный слот
    /// </summary>
    public int SlotID;
}
