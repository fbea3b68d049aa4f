using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Card sprites, loaded from Resources/Deck/&lt;FULL|MINI&gt;/&lt;card&gt;, the card named as in hand-history text
/// ("Ah"), with "_4c" for the four-colour deck while the client settings ask for it; the face-down card is "back".
/// </summary>
public class DeckManager : Singleton<DeckManager>
{
    private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

    public Sprite GetCardSprite(Card card, CardSizeType cardSizeType)
    {
        bool faceDown = card.Rank == Card.RankType.X || card.Suit == Card.SuitType.X;
        string face = card.ToString() + (Singleton<ClientSettingsService>.Instance.Deck4Color.Value ? "_4c" : string.Empty);
        string path = "Deck/" + cardSizeType + "/" + (faceDown ? "back" : face);
        Sprite sprite;
        if (!_sprites.TryGetValue(path, out sprite))
        {
            sprite = Resources.Load<Sprite>(path);
            _sprites[path] = sprite;
        }
        return sprite;
    }
}
