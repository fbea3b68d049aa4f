/*
 * Draws a set of cards, one renderer per slot parent, and animates dealing, folding, revealing and
 * highlighting them with DOTween. Assigning CardSet is the base step: it lays the cards out at
 * rest at full opacity. DealCardsAnimation first assigns the set, then flies the cards in from a
 * source. The other animations act only on the first ShownCount renderers, so they depend on a set
 * already being assigned.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CardSetRenderer : MonoBehaviour
{
    /// <summary>
    /// Seconds between successive deals around the table. It is multiplied by a card's position in
    /// the overall deal order.
    /// </summary>
    private const float DEAL_DELAY = 0.1f;
    private const float MOVE_TIME = 0.25f;
    private const float FADE_TIME = 0.25f;
    /// <summary>
    /// Opacity given to cards outside the winning hand in ShowWinningCards.
    /// </summary>
    private const float LOSING_CARD_ALPHA = 0.5f;

    [SerializeField]
    private RectTransform[] _cardTransformParents = new RectTransform[0];

    [SerializeField]
    private CardRenderer _cardPrefab;

    private readonly List<CardRenderer> _cardRenderers = new List<CardRenderer>();

    private CardSet _cardSet;

    public RectTransform[] CardTransformParents
    {
        get { return _cardTransformParents; }
    }

    public CardSet CardSet
    {
        get { return _cardSet; }
        // The setter walks every slot, not just the new cards, so any slot left over from a longer
        // previous set is hidden.
        set
        {
            _cardSet = value;
            for (int i = 0; i < _cardTransformParents.Length; i++)
            {
                bool shown = _cardSet != null && i < _cardSet.Count;
                // An empty slot that never had a renderer is skipped, so renderers are only
                // created when a card needs one.
                if (!shown && i >= _cardRenderers.Count) continue;
                CardRenderer cardRenderer = GetCardRenderer(i);
                // Passing true completes any running tween first, so a half-finished deal or fold
                // cannot move the card after it is reset.
                cardRenderer.transform.DOKill(true);
                cardRenderer.gameObject.SetActive(shown);
                if (shown)
                {
                    cardRenderer.Card = _cardSet[i];
                    cardRenderer.transform.localPosition = Vector3.zero;
                    SetAlpha(cardRenderer, 1f);
                }
            }
        }
    }

    public void DealCardsAnimation(CardSet cardSet, RectTransform from, int delayIndex, int playersInGame, bool withAnimation, string tableGID)
    {
        CardSet = cardSet;
        if (!withAnimation || from == null) return;
        // Only cards that are both in the set and have a renderer are animated.
        for (int i = 0; i < ShownCount(); i++)
        {
            Transform cardTransform = _cardRenderers[i].transform;
            // The card jumps to the source in world space, then tweens its local position back to
            // zero in its own slot.
            cardTransform.position = from.position;
            cardTransform.DOLocalMove(Vector3.zero, MOVE_TIME)
                .SetDelay((delayIndex + i * playersInGame) * DEAL_DELAY)
                .OnStart(() =>
                {
                    if (!string.IsNullOrEmpty(tableGID))
                        Singleton<SoundManager>.Instance.PlaySound(SoundName.card_deal_6, SoundType.SFX, tableGID);
                });
        }
    }

    /// <summary>Sends the shown cards to the target (the dealer), fading them on the way if asked, then hides them.</summary>
    public void FoldCardsAnimation(RectTransform to, bool fade)
    {
        for (int i = 0; i < ShownCount(); i++)
        {
            CardRenderer cardRenderer = _cardRenderers[i];
            Transform cardTransform = cardRenderer.transform;
            cardTransform.DOKill(true);
            // When there is no target, the card stays where it is, but it is still hidden at the
            // end of the tween.
            Vector3 target = to == null ? cardTransform.localPosition : to.position - cardTransform.parent.position;
            if (fade)
                cardRenderer.FadeCard(0f, MOVE_TIME, 0f);
            // Each card is deactivated once its move completes. Assigning CardSet again
            // reactivates it.
            cardTransform.DOLocalMove(target, MOVE_TIME).OnComplete(() => cardRenderer.gameObject.SetActive(false));
        }
    }

    /// <summary>Shows the first shownCount cards at once and fades in the next addCount one after another.</summary>
    public void ShowCardsWithAnimation(int shownCount, int addCount, string tableGID, SoundName soundName)
    {
        // Cards below shownCount are set to full opacity at once, and the rest become invisible.
        int count = ShownCount();
        for (int i = 0; i < count; i++)
            SetAlpha(_cardRenderers[i], i < shownCount ? 1f : 0f);
        // Example: with shownCount 3, addCount 2 and 5 cards, cards 3 and 4 fade in with delays of
        // 0 and 0.25 s. The loop also stops at the number of cards shown.
        for (int i = shownCount; i < shownCount + addCount && i < count; i++)
            _cardRenderers[i].FadeCard(1f, FADE_TIME, (i - shownCount) * FADE_TIME, tableGID ?? string.Empty, soundName);
    }

    /// <summary>Keeps the winning cards bright and dims the others.</summary>
    public void ShowWinningCards(CardSet winningCards)
    {
        // Contains matches on Card.Equals, meaning rank and suit, so winningCards may be separate
        // Card objects.
        for (int i = 0; i < ShownCount(); i++)
            _cardRenderers[i].FadeCard(winningCards.Contains(_cardRenderers[i].Card) ? 1f : LOSING_CARD_ALPHA, FADE_TIME, 0f);
    }

    private int ShownCount()
    {
        // Returns 0 when there is no set, which makes every animation method do nothing.
        return _cardSet == null ? 0 : Mathf.Min(_cardSet.Count, _cardRenderers.Count);
    }

    private CardRenderer GetCardRenderer(int index)
    {
        // Renderers are created in slot order, each under the slot parent at its own index, until
        // the requested index exists.
        while (_cardRenderers.Count <= index)
        {
            CardRenderer cardRenderer = Instantiate(_cardPrefab, _cardTransformParents[_cardRenderers.Count], false);
            cardRenderer.transform.localPosition = Vector3.zero;
            _cardRenderers.Add(cardRenderer);
        }
        return _cardRenderers[index];
    }

    private static void SetAlpha(CardRenderer cardRenderer, float alpha)
    {
        // Either image may be missing, so each one is checked on its own. Any running fade is
        // completed before the alpha is overwritten.
        if (cardRenderer.CardImage)
        {
            cardRenderer.CardImage.DOKill(true);
            Color color = cardRenderer.CardImage.color;
            cardRenderer.CardImage.color = new Color(color.r, color.g, color.b, alpha);
        }
        if (cardRenderer.CardReverseImage)
        {
            cardRenderer.CardReverseImage.DOKill(true);
            Color color = cardRenderer.CardReverseImage.color;
            cardRenderer.CardReverseImage.color = new Color(color.r, color.g, color.b, alpha);
        }
    }
}
