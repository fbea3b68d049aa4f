/*
 * Describes one in-app purchase item read from a feed: its identifier, kind, base currency amount,
 * an optional bonus percentage and the two timestamps attached to that bonus. ParseType turns the
 * feed's type strings into ItemType values.
 */
using System;

public class IAPItem
{
    public enum ItemType
    {
        UNKNOWN,
        GAME_CHIPS,
        GOLD,
        FIRST_TIME_OFFER
    }

    public string ID;
    public ItemType Type;
    public long Value;
    public int BonusPercent;
    public long TimestampStartBonus;
    public long TimestampEndBonus;

    /// <summary>
    /// Amount of game currency for the item with bonuses
    /// </summary>
    public long ValueWithBonus
    {
        get
        {
            // The multiplier is computed in single-precision float and the product is truncated
            // toward zero. For example, Value 1000 with BonusPercent 25 gives 1000 * 1.25 = 1250,
            // and BonusPercent 0 gives back Value.
            return (long)(Value * (1 + BonusPercent / 100.0f));
        }
    }

    /// <summary>
    /// Amount of game currency for the item without bonuses
    /// </summary>
    public long ValueWithoutBonus
    {
        get
        {
            return Value;
        }
    }

    public int Service
    {
        get
        {
            return Type == ItemType.GOLD ? 6 : 0;
        }
    }

    public static ItemType ParseType(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return ItemType.UNKNOWN;
        }

        // Matching is exact and case-sensitive. Null, empty or any other text all map to UNKNOWN.
        switch (type)
        {
            case "normal":
                return ItemType.GAME_CHIPS;
            case "gold":
                return ItemType.GOLD;
            case "first_time_offer":
                return ItemType.FIRST_TIME_OFFER;
            default:
                return ItemType.UNKNOWN;
        }
    }
}
