using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс для отображения карт игрока за столом.
/// </summary>
public class GameTableHoleCardsContainerView : View<GameTableHoleCardsContainerModel, EmptyController<GameTableHoleCardsContainerModel>>
{
    /// <summary>
    /// Родительский класс для позиции карт.
    /// </summary>
    [SerializeField]
    protected RectTransform _playerCardsTransformsParent;
    /// <summary>
    /// Набор контейнеров для отображения карт игрока.
    /// </summary>
    [SerializeField]
    protected TransformSet _2TransformSetPrefab;
    [SerializeField]
    protected TransformSet _6TransformSetPrefab;
    [SerializeField]
    protected TransformSet _10TransformSetPrefab;
    /// <summary>
    /// Префаб для карт игрока.
    /// </summary>
    [SerializeField]
    private GameObject _playerCardsPrefab;

    /// <summary>
    /// Replaced whenever SlotCount changes; it supplies the parent transforms for newly created
    /// hole-card views.
    /// </summary>
    protected TransformSet _currentTransformSet;

    /// <summary>
    /// Стопка карт в руке игрока
    /// </summary>
    private readonly List<GameTableHoleCardsView> _holeCardsList = new List<GameTableHoleCardsView>();

    /// <summary>
    /// Связать.
    /// </summary>
    protected override void Bind()
    {
        base.Bind();
        // A new seat count needs a new transform set before CreateHoleCards parents any new views
        // to it.
        Model.SlotCount.AddListener(value =>
        {
            _currentTransformSet = GameTableViewUtilities.CreateSlotTransforms(_currentTransformSet, Model.SlotCount.Value, _2TransformSetPrefab,
                _6TransformSetPrefab, _10TransformSetPrefab, _playerCardsTransformsParent);
            CreateHoleCards();
        }, true);

        // A seat offset change only remaps which model each seat shows.
        Model.SlotSeatOffset.AddListener(seatOffset =>
        {
            CreateHoleCards();
        }, true);
    }

    /// <summary>
    /// Отвязать.
    /// </summary>
    protected override void Unbind()
    {
        base.Unbind();

        Model.SlotCount.RemoveAllListeners(this);
        Model.SlotSeatOffset.RemoveAllListeners(this);
    }

    /// <summary>
    /// Создать карты игроков.
    /// </summary>
    private void CreateHoleCards()
    {
        // The enum value is used directly as the number of seats.
        var slotCount = (int)Model.SlotCount.Value;
        // The pool only grows and views are never destroyed, so extras left after a smaller table
        // are detached below. Views created earlier keep their old parents.
        for (var i = _holeCardsList.Count; i < slotCount; i++)
        {
            var holeCardsGO = Instantiate(_playerCardsPrefab);
            var holeCardsTransform = holeCardsGO.GetComponent<RectTransform>();
            holeCardsTransform.SetParent(GetHoleCardsTransform(i));
            Utilities.ResetTransform(holeCardsTransform);
            // Scale is taken from the prefab after the reset.
            holeCardsTransform.localScale = _playerCardsPrefab.transform.localScale;

            var holeCardsView = holeCardsGO.GetComponent<GameTableHoleCardsView>();
            _holeCardsList.Add(holeCardsView);
        }
		for (var i = 0; i < slotCount; i++)
		{
            // A negative index leaves that seat's view with its previous model. HoleCardsModelList
            // must have an entry for every non-negative index returned.
            var modelIndex = GameTableViewUtilities.BoardIndexToModelIndexTransform(i, Model.SlotSeatOffset.Value, slotCount);
			if (modelIndex >= 0)
			{
				_holeCardsList[i].Model = Model.HoleCardsModelList[modelIndex];
				_holeCardsList[i].Model.SlotSeatOffset.Value = Model.SlotSeatOffset.Value;
			}
		}
		// Seats beyond the current count lose their model.
		for (var i = slotCount; i < _holeCardsList.Count; i++)
		{
			_holeCardsList[i].Model = null;
		}
    }

    /// <summary>
    /// Получить точку для одной пары карт.
    /// </summary>
    /// <param name="index">Номер места за столом.</param>
    /// <returns>RectTransform точки для карт.</returns>
    private RectTransform GetHoleCardsTransform(int index)
    {
        // Throws if the set has fewer transforms than the seat count.
        return _currentTransformSet.Transforms[index];
    }
}
