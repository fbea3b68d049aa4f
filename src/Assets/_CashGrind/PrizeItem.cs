/*
 * Shows one prize as an icon plus a value label. The enum overload picks a sprite for the prize
 * type and hides the image when no sprite applies. It formats the text as an entry count for
 * buy-ins and as a delimited amount otherwise, and enables raycasts only for VIP points. The
 * string overload maps type keys to the enum first; unknown keys become ETP_NONE, which shows no
 * icon. Awake turns raycasts off before any prize is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeItem : MonoBehaviour
{
    [SerializeField] private Sprite _gamechipsSprite = null;
    [SerializeField] private Sprite _goldSprite = null;
    [SerializeField] private Sprite _bronzeTicketSprite = null;
    [SerializeField] private Sprite _silverTicketSprite = null;
    [SerializeField] private Sprite _goldenTicketSprite = null;
    [SerializeField] private Sprite _vipSprite = null;
    [SerializeField] private Sprite _buyinSprite = null;
    [SerializeField] private Image _image = null;
    [SerializeField] private Text _value = null;

    public void SetPrize(TournamentPrizeType prizeType, long prizeValue)
    {
        // Stays null for any type without a case here, including ETP_NONE, and that leads to the
        // cleared image below.
        Sprite sprite = null;

        switch (prizeType)
        {
            case TournamentPrizeType.ETP_GAME_CHIPS:
                sprite = _gamechipsSprite;
                break;
            case TournamentPrizeType.ETP_VIP_GOLD:
                sprite = _goldSprite;
                break;
            case TournamentPrizeType.ETP_POKER_TICKET_BRONZE_ARENA:
                sprite = _bronzeTicketSprite;
                break;
            case TournamentPrizeType.ETP_POKER_TICKET_SILVER_ARENA:
                sprite = _silverTicketSprite;
                break;
            case TournamentPrizeType.ETP_POKER_TICKET_GOLDEN_ARENA:
                sprite = _goldenTicketSprite;
                break;
            case TournamentPrizeType.ETP_VIP_POINTS:
                sprite = _vipSprite;
                break;
            case TournamentPrizeType.ETP_BUYIN:
                sprite = _buyinSprite;
                break;
        }

        if (sprite == null)
        {
            // The image is made transparent rather than deactivated, so its GameObject stays
            // active and keeps its place in the layout.
            _image.color = Color.clear;
        }
        else
        {
            _image.color = Color.white;
            _image.sprite = sprite;
            // Resizes the image to the sprite's own pixel size, since the icons can differ in
            // size.
            _image.SetNativeSize();
        }

        if (prizeType == TournamentPrizeType.ETP_BUYIN)
        {
            // A value of 3 shows "3x " followed by the localized entry text, while 1 or less shows
            // the entry text alone.
            if (prizeValue > 1)
                _value.text = prizeValue + "x " + LocalizationManager.GetText("IDS_ENTRY");
            else
                _value.text = LocalizationManager.GetText("IDS_ENTRY");
        }
        else
            _value.text = Utilities.FormatMoneyDelimiter(prizeValue);

        if (prizeType == TournamentPrizeType.ETP_VIP_POINTS)
        {
            // VIP points is the only clickable icon. With this threshold, clicks count only on
            // pixels whose alpha is at least 0.5, not on the transparent corners.
            _image.raycastTarget = true;
            _image.alphaHitTestMinimumThreshold = 0.5f;
        }
        else
            _image.raycastTarget = false;
    }
    public void SetPrize(string prizeType, long prizeValue)
    {
        SetPrize(GetPrizeType(prizeType), prizeValue);
    }

    /// <summary>
    /// Only these five keys map to a type. VIP points and buy-in prizes can therefore be shown only
    /// through the enum overload.
    /// </summary>
    private TournamentPrizeType GetPrizeType(string type)
    {
        switch (type)
        {
            case "gc":
                return TournamentPrizeType.ETP_GAME_CHIPS;
            case "gift_points":
                return TournamentPrizeType.ETP_VIP_GOLD;
            case "bronze_ticket":
                return TournamentPrizeType.ETP_POKER_TICKET_BRONZE_ARENA;
            case "silver_ticket":
                return TournamentPrizeType.ETP_POKER_TICKET_SILVER_ARENA;
            case "golden_ticket":
                return TournamentPrizeType.ETP_POKER_TICKET_GOLDEN_ARENA;
        }
        return TournamentPrizeType.ETP_NONE;
    }

    private void Awake()
    {
        _image.raycastTarget = false;
    }
}
