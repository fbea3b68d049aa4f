/*
 * Renders one row of a tournament blind schedule: the level number, a blind text and the level
 * duration. Break levels show localized labels, rebuy levels add " + R" after the blinds, and
 * normal levels show small/big blind plus the ante when it is positive. TournamentBlind is a plain
 * pair of value and time strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentBlind
{
    public string Value;
    public string Time;
}

public class TournamentBlindsItem : MonoBehaviour
{
    [SerializeField]
    private Text _number;
    [SerializeField]
    private Text _blindValue;
    [SerializeField]
    private Text _time;

    public void SetData(int number, TournamentBlindsLevel tournamentBlindsLevel)
    {
        _number.text = number + ".";

        // Level types not listed in the switch leave the blind text empty.
        var level = string.Empty;
        switch (tournamentBlindsLevel.Type)
        {
            case BlindsLevelType.ADDON_BREAK:
                level = LocalizationManager.GetText("IDS_TOURNAMENT_SETTINGS_BLINDS_ADDON_BREAK");
                break;
            case BlindsLevelType.BREAK:
                level = LocalizationManager.GetText("IDS_TOURNAMENT_SETTINGS_BLINDS_BREAK");
                break;
            case BlindsLevelType.REBUYS:
                level = FormatBlind(tournamentBlindsLevel) + " + R";
                break;
            case BlindsLevelType.NORMAL:
                level = FormatBlind(tournamentBlindsLevel);
                break;
        }

        _blindValue.text = level;

        _time.text = LocalizationManager.GetText("IDS_LEVEL_TIME", tournamentBlindsLevel.DurationMinutes);
    }

    /// <summary>
    /// Example: small 100, large 200, ante 25 give FormatMoneyShort(100) + "/" +
    /// FormatMoneyShort(200) + " + " + FormatMoneyShort(25). An ante of 0 or less adds nothing.
    /// </summary>
    private string FormatBlind(TournamentBlindsLevel tournamentBlindsLevel)
    {
        var ante = tournamentBlindsLevel.Ante;
        return Utilities.FormatMoneyShort(tournamentBlindsLevel.SmallBlind) + "/" + Utilities.FormatMoneyShort(tournamentBlindsLevel.LargeBlind) +
            (ante > 0 ? " + " + Utilities.FormatMoneyShort(ante) : string.Empty);
    }
}
