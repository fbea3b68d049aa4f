/*
 * Shows the face-down hole cards of one seat, using one of three renderers chosen by game type:
 * Omaha with 4 cards, five-card draw with 5, and Texas with 2 for any other type. Visibility
 * changes animate dealing out from, or folding back to, the dealer button position taken from the
 * table's GameTableView. When HeroHoleCards is true the renderer is hidden and the deal and fold
 * animations are skipped. ShowCards hides all three renderers and re-shows the active one only
 * when a model is present, the game type is defined and the seat is visible; it runs at Awake,
 * Bind and Unbind.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class GameTableHoleCardsView : View<GameTableHoleCardsModel, EmptyController<GameTableHoleCardsModel>>
{
    [SerializeField]
    private CardSetRenderer            _texas;
    [SerializeField]
    private CardSetRenderer            _omaha;
    [SerializeField]
    private CardSetRenderer            _fiveCardDraw;

    // кол-во секунд до начала раздачи карт
    const  float                       DEAL_DELAY                = 0.25f;
    // кол-во секунд анимации раздачи
    const  float                       ANIMATION_TIME            = 0.25f;

    protected override void Bind()
    {
        base.Bind();

        // Each visibility change runs either a deal or a fold animation.
        Model.Visibility.AddListener((value) =>
        {
            AnimationCards();
        }, false);
        
        Model.GameType.AddListener((value) =>
        {
            if (Model.GameType.Value != GameType.UNDEFINED)
            {
                // For a defined game type the renderer gets a set of rank X, suit X cards of the
                // right count with no dealer transform, zero delay and animation off, and then
                // ShowCards decides whether it is shown.
                GetActiveCard().DealCardsAnimation(new CardSet(new Card(Card.RankType.X, Card.SuitType.X), GetActiveCardCount()), null, 0, 1, false, string.Empty);
                ShowCards();
            }
        }
        , true);
        
        Model.HeroHoleCards.AddListener((value) =>
        {
            // Only a true value acts, hiding the renderer; showing it again is left to ShowCards
            // and DealCard.
            if (value)
            {
               GetActiveCard().gameObject.SetActive(!value);
            }
        }, true);
        

        ShowCards();
    }

    protected override void Unbind()
    {
        base.Unbind();

        Model.Visibility.RemoveAllListeners(this);
        Model.GameType.RemoveAllListeners(this);
       
        ShowCards();
    }

    protected override void Awake()
    {
        base.Awake();

        // If Model is still null here, ShowCards only hides all three renderers.
        ShowCards();
    }

    private void AnimationCards()
    {
        if (Model.Visibility.Value == true)
        {
            DealCard();
        }
        else
        {
            FoldCard();
        }
    }

    private void DealCard()
    {
        GameTableView   tableView               = TableManager.Instance.GetGameTableView(Model.TableGID);
        
        // Dealing is skipped when there is no renderer, no table view, or the hero holds these
        // cards.
        if (GetActiveCard() != null && tableView != null && Model.HeroHoleCards.Value != true)
        {
            // The dealer's absolute seat is converted to a relative seat, and that seat's dealer
            // button position becomes the origin of the card flight.
            RectTransform buttonTransform    = tableView.GetDealerButtonPosition(tableView.AbsoluteToRelativePosition(Model.DealerPosition));
            
            if (buttonTransform != null)
            {
                GetActiveCard().gameObject.SetActive(true);
                // The delay count, number of players in the game, animation flag and table GID are
                // handed to the renderer to time the deal.
                GetActiveCard().DealCardsAnimation(new CardSet(new Card(Card.RankType.X, Card.SuitType.X), GetActiveCardCount()), 
                                                    buttonTransform, Model.AnimationDelayCount, Model.PlayersInGame, 
                                                    Model.WithAnimation, Model.TableGID);
            }
        }
    }   

    private void FoldCard()
    {
        if (GetActiveCard() != null && Model.HeroHoleCards.Value != true)
        {
            GameTableView       tableView               = TableManager.Instance.GetGameTableView(Model.TableGID);
            RectTransform       buttonTransform         = tableView != null ? tableView.GetDealerButtonPosition(tableView.AbsoluteToRelativePosition(Model.DealerPosition)) : null;
            
            // Cards fly back to the dealer button unless the seat is in SHOW_CARDS state or no
            // button position is found, in which case the renderer is simply hidden.
            if (buttonTransform != null && TableManager.Instance.GetGameTableLogic(Model.TableGID).GetPlayerSlotLogic(Model.SlotID).SlotState != SlotState.SHOW_CARDS)
            {
                GetActiveCard().FoldCardsAnimation(buttonTransform, false);
            }
            else
            {
                GetActiveCard().gameObject.SetActive(false);
            }
        }
    }
   
    private void ShowCards()
    {
        _texas.gameObject.SetActive(false);
        _omaha.gameObject.SetActive(false);
        _fiveCardDraw.gameObject.SetActive(false);

        if (Model != null && Model.GameType.Value != GameType.UNDEFINED && Model.Visibility.Value == true)
        {
            GetActiveCard().gameObject.SetActive(!Model.HeroHoleCards.Value);
        }
    }

    /// <summary>
    /// Returns null only when Model is null; otherwise any game type other than Omaha and five-card
    /// draw falls back to Texas.
    /// </summary>
    protected CardSetRenderer GetActiveCard()
    {
        if (Model != null)
        {
            switch (Model.GameType.Value)
            {
                case GameType.POKER_OMAHA:
                    return _omaha;
                case GameType.POKER_5CARD_DRAW:
                    return _fiveCardDraw;
                default:
                    return _texas;
            }
        }
        return null;
    }

    private void KillAllTween(Image card)
    {
        if (card != null)
        {
            // Passing true completes the running tweens on the image and its transform before
            // killing them.
            card.transform.DOKill(true);
            card.DOKill(true);
        }
    }

    /// <summary>
    /// Card counts match the renderers chosen in GetActiveCard, and 0 is returned when Model is
    /// null.
    /// </summary>
    private int GetActiveCardCount()
    {
        if (Model != null)
        {
            switch (Model.GameType.Value)
            {
                case GameType.POKER_OMAHA:
                    return 4;
                case GameType.POKER_5CARD_DRAW:
                    return 5;
                default:
                    return 2;
            }
        }
        return 0;
    }

}
