/*
 * Shows the board cards of one table, with empty slot placeholders behind them. Awake creates one
 * placeholder per card position of the CardSetRenderer and hides it. Bind then reacts to the
 * model's community cards, winning cards and game-in-progress flag. When the card set changes,
 * cards already shown stay still and new ones are dealt with animation, while placeholders fade
 * out under dealt cards and show where cards are still to come.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс для отображения общих карт.
/// </summary>
public class GameTableCommunityCardsContainerView : View<GameTableCommunityCardsContainerModel, EmptyController<GameTableCommunityCardsContainerModel>>
{
    /// <summary>
    /// Компонент отображения общих карт.
    /// </summary>
    [SerializeField]
    protected CardSetRenderer _communityCards;

    /// <summary>
    /// Префаб для контейнера карты.
    /// </summary>
    [SerializeField]
    private GameObject _emptyCommunityCardSlotPrefab;

    /// <summary>
    /// Лист пустых слотов для карт.
    /// </summary>
    private List<GameObject> _emptyCardSlots = new List<GameObject>();

    /// <summary>
    /// Метод, вызывающийся при запуске игровой сцены.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        CreateEmptyCardSlots();
    }


    #region View implementation
    /// <summary>
    /// Связать.
    /// </summary>
    protected override void Bind()
    {
        base.Bind();
        Model.CommunityCards.AddListener(value =>
        {
            // The check compares references, so a new CardSet object holding the same cards still
            // goes through the deal path.
            if (_communityCards.CardSet != value)
            {
                // Cards already on the renderer are shown without animation and only the extra
                // ones animate. Going from 3 to 4 cards gives 3 and 1, and going from none to 3
                // gives 0 and 3. A null new set gives the old count and 0.
                var cardsToShowWithoutAnimationCount = 0;
                var cardsToShowWithAnimationCount = 0;
                if (_communityCards.CardSet != null)
                {
                    cardsToShowWithoutAnimationCount = _communityCards.CardSet.Count;
                }
                
                if (value != null)
                {
                    cardsToShowWithAnimationCount = _communityCards.CardSet == null ? value.Count : (value.Count - _communityCards.CardSet.Count);
                }

                _communityCards.CardSet = value;
                _communityCards.ShowCardsWithAnimation(cardsToShowWithoutAnimationCount, cardsToShowWithAnimationCount, Model.TableGID, SoundName.card_deal_3);
                SetVisibleEmptyCardSlot(cardsToShowWithoutAnimationCount, cardsToShowWithAnimationCount);
            }
        }, true);
        Model.WinningCards.AddListener(ShowWinningsCard, true);
        Model.IsGameInProgress.AddListener(IsGameOnTable, true);
    }

    /// <summary>
    /// Создание пустых слотов для отображения карт.
    /// </summary>
    void CreateEmptyCardSlots()
    {
        foreach (var cardsTransformParent in _communityCards.CardTransformParents)
        {
            var cardSlot = GameObject.Instantiate(_emptyCommunityCardSlotPrefab);
            Transform cardTransform = cardSlot.transform;
            cardTransform.SetParent(cardsTransformParent.transform, false);
            cardTransform.localPosition = Vector3.zero;
            cardTransform.localScale = Vector3.one;
            _emptyCardSlots.Add(cardSlot);
            cardSlot.SetActive(true);
            var slotImage = cardSlot.GetComponent<Image>();
            // A zero-length fade hides the slot at once while keeping it active.
            slotImage.DOFade(0f, 0f);
        }
    }

    /// <summary>
    /// Подсветка пустых слотов.
    /// </summary>
    /// <param name="firstCardToShow">Начало.</param>
    /// <param name="cardsToShowCount">Конец.</param>
    private void SetVisibleEmptyCardSlot(int firstCardToShow, int cardsToShowCount)
    {
        if (cardsToShowCount > 0)
        {
            // Slots under every card up to the new total fade out one after another, each 0.25 s
            // later, and the rest up to the fifth are shown at once. For 0 and 3, slots 0 to 2
            // fade at 0, 0.25 and 0.5 s, and slots 3 and 4 appear. Both loops need at least five
            // slots to exist.
            for (var i = 0; i < firstCardToShow + cardsToShowCount; i++)
            {
                _emptyCardSlots[i].GetComponent<Image>().DOFade(0f, 0.25f).SetDelay(i * 0.25f);
            }

            for (var i = firstCardToShow + cardsToShowCount; i < 5; i++)
            {
                _emptyCardSlots[i].GetComponent<Image>().DOFade(1f, 0f);
            }
        }
        else if (Model.IsGameInProgress.Value)
        {
            // With nothing new dealt, for example when the set is cleared, all slots fade in, but
            // only while a game is in progress.
            foreach (var cardSlot in _emptyCardSlots)
            {
                var slotImage = cardSlot.GetComponent<Image>();
                slotImage.DOFade(1f, 0.25f);
            }
        }
    }

    /// <summary>
    /// Отвязать.
    /// </summary>
    protected override void Unbind()
    {
        base.Unbind();
        Model.CommunityCards.RemoveAllListeners(this);
        Model.WinningCards.RemoveAllListeners(this);
        Model.IsGameInProgress.RemoveAllListeners(this);
    }

    /// <summary>
    /// Показать выигрышную комбинацию.
    /// </summary>
    /// <param name="winningCard">Выигрышные карты.</param>
    private void ShowWinningsCard(CardSet winningCard)
    {
        if (winningCard != null)
        {
            // A null winning set does nothing here.
            _communityCards.ShowWinningCards(winningCard);
        }
    }

    /// <summary>
    /// Изменение видимости слотов.
    /// </summary>
    /// <param name="value">Играется ли игра на столе.</param>
    private void IsGameOnTable(bool value)
    {
        // Slots follow the game flag only while no cards are on the board; once cards are dealt,
        // SetVisibleEmptyCardSlot controls them.
        if (_communityCards.CardSet == null || _communityCards.CardSet.Count == 0)
        {
            foreach (var cardSlot in _emptyCardSlots)
            {
                var slotImage = cardSlot.GetComponent<Image>();
                slotImage.DOFade(value ? 1f : 0f, 0.25f);
            }
        }
    }
    #endregion
}
