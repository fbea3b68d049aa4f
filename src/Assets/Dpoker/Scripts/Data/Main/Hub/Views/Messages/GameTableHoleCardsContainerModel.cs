using System.Collections.Generic;

/// <summary>
/// Модель для контейнера карт игрока за столом.
/// </summary>
public class GameTableHoleCardsContainerModel : Model
{
    /// <summary>
    /// Позиция дилера.
    /// </summary>
    public int DealerPosition;
    /// <summary>
    /// Раздаются ли карты.
    /// </summary>
    public ObservableField<bool> CardsDeal = new ObservableField<bool>(false);
    
    /// <summary>
    /// Количество мест за столом
    /// </summary>
    public ObservableField<TableSlotCount> SlotCount = new ObservableField<TableSlotCount>();
    
    /// <summary>
    /// Смещение модели мест
    /// </summary>
    public ObservableField<int> SlotSeatOffset = new ObservableField<int>(0);
    
    /// <summary>
    /// Модели карт в стопке.
    /// </summary>
    public List<GameTableHoleCardsModel> HoleCardsModelList = new List<GameTableHoleCardsModel>();
}
