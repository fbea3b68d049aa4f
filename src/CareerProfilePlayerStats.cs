/*
 * Fills a career profile panel with the local player's avatar, nick, cash-game totals, VIP
 * progress and lifetime detail stats. Awake reads the default game type once. For Texas it shows
 * two header buttons that switch the detail stats between Texas and Omaha. Otherwise it shows a
 * single Omaha header and keeps the detail stats on Omaha. OnEnable fills every widget, wires the
 * header buttons and subscribes to VIP updates, and OnDisable undoes the listeners and the
 * subscription so repeated enables do not stack them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

public class CareerProfilePlayerStats : MonoBehaviour
{
    [SerializeField] private SpriteFromUrlDownloader _avatarImage;
    [SerializeField] private Text _nick;
    [SerializeField] private Image _vipProgressSlider;
    [SerializeField] private Text _biggestBankroll;
    [SerializeField] private Text _biggestPotWon;
    [SerializeField] private Text _handsPlayed;
    [SerializeField] private Text _gamechipsWon;
    [SerializeField] private Text _vipLevel;
    [SerializeField] private Text _vipLevelProgress;

    [SerializeField] private Text _vpip;
    [SerializeField] private Text _preFlopRaise;
    [SerializeField] private Text _totalAF;
    [SerializeField] private Text _cBet;
    [SerializeField] private Text _potsWon;
    [SerializeField] private Image _vipLevelIcon;
    [SerializeField] private Sprite[] _vipIcons;

    [SerializeField] private Button _texasHeaderButton;
    [SerializeField] private Button _omahaHeaderButton;
    [SerializeField] private GameObject _omahaOnlyHeader;
    [SerializeField] private Color _colorSelected;
    [SerializeField] private Color _colorDeselected;
    [SerializeField] private Color _colorTextSelected;
    [SerializeField] private Color _colorTextDeselected;

    /// <summary>
    /// Fixed in Awake; decides whether the Texas/Omaha header toggle exists at all.
    /// </summary>
    private bool _isTexas;
    /// <summary>
    /// Which lifetime stats set is shown. It starts true when the default game is not Texas and
    /// false for Texas, and only header clicks change it later.
    /// </summary>
    private bool _omahaActive;

    private void Awake()
    {
        _isTexas = Singleton<ConnectionManager>.Instance.DefaultGameType == GameType.POKER_TEXAS;
        _texasHeaderButton.gameObject.SetActive(_isTexas);
        _omahaHeaderButton.gameObject.SetActive(_isTexas);
        _omahaOnlyHeader.SetActive(!_isTexas);
        _omahaActive = !_isTexas;
    }

    private void OnEnable()
    {
        // Uses _omahaActive as it was left, since OnEnable does not reset it, so the last chosen
        // game survives a disable/enable cycle.
        UpdateDetailStats();

        if(_isTexas)
        {
            // Listeners are added on every enable; OnDisable's RemoveAllListeners keeps them from
            // piling up across cycles.
            _texasHeaderButton.onClick.AddListener(() => UpdateButtons(false));
            _omahaHeaderButton.onClick.AddListener(() => UpdateButtons(true));
        }

        Singleton<VIPManager>.Instance.OnVIPStatusUpdate += OnVipStatusUpdate;

        PlayerStatistics stats = Singleton<PlayerManager>.Instance.PlayerStats;
        // A value of zero or below is shown as "-" instead of a number; the same rule applies to
        // the three lines below.
        _handsPlayed.text = stats.CashGamesPlayed.Value > 0 ? Utilities.FormatMoneyDelimiter(stats.CashGamesPlayed.Value) : "-";
        _biggestPotWon.text = stats.CashGamesBiggestPotWon.Value > 0 ? Utilities.FormatMoneyDelimiter(stats.CashGamesBiggestPotWon.Value) : "-";
        _gamechipsWon.text = stats.CashGamesMoneyWon.Value > 0 ? Utilities.FormatMoneyDelimiter(stats.CashGamesMoneyWon.Value) : "-";
        _biggestBankroll.text = stats.BiggestBankroll.Value > 0 ? Utilities.FormatMoneyDelimiter(stats.BiggestBankroll.Value) : "-";
        // Applies the current status directly so the VIP widgets are filled without waiting for
        // the next OnVIPStatusUpdate event.
        OnVipStatusUpdate(Singleton<VIPManager>.Instance.VipStatus);

        UpdateProfileData();
    }

    private void OnDisable()
    {
        _texasHeaderButton.onClick.RemoveAllListeners();
        _omahaHeaderButton.onClick.RemoveAllListeners();
        // The unsubscribe is skipped when the VIPManager instance is null.
        if (Singleton<VIPManager>.Instance != null)
        {
            Singleton<VIPManager>.Instance.OnVIPStatusUpdate -= OnVipStatusUpdate;
        }
    }

    /// <summary>
    /// Repeats the unsubscribe from OnDisable; removing a handler that is no longer attached is a
    /// no-op for C# events, so running both is harmless.
    /// </summary>
    private void OnDestroy()
    {
        if (Singleton<VIPManager>.Instance != null)
        {
            Singleton<VIPManager>.Instance.OnVIPStatusUpdate -= OnVipStatusUpdate;
        }
    }

    private void OnVipStatusUpdate(VIPProgramInfo info)
    {
        // A null status leaves all VIP widgets unchanged.
        if(info != null)
        {
            bool isCompleted = Singleton<VIPManager>.Instance.IsCompleted();
            // Fill is the points ratio, e.g. 250 of 1000 required gives 0.25; a completed program
            // always shows a full bar.
            _vipProgressSlider.fillAmount = isCompleted ? 1 : ((float)info.Points / info.PointRequired);
            // CurrentLevel is zero-based: level 0 is shown as "1" and uses _vipIcons[0], so the
            // icon array needs one sprite per level.
            _vipLevel.text = (info.CurrentLevel + 1).ToString();
            _vipLevelIcon.sprite = _vipIcons[info.CurrentLevel];
            _vipLevelProgress.text = isCompleted? LocalizationManager.GetText("IDS_MOBILE_VIP_MAX"): 
                    "<color=#FFCD47FF>" + Utilities.FormatMoneyDelimiter(info.Points) + "</color>" + " / " + (Utilities.FormatMoneyDelimiter(info.PointRequired)); 
        }
       
    }

    private void UpdateProfileData()
    {

        // The callback runs whenever the info arrives, which can be after the panel was disabled
        // again; it only writes the avatar URL and the nick.
        Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(Singleton<PlayerManager>.Instance.OurPlayerID.Value, (BasicPlayerInfo info) =>
        {
            _avatarImage.URL = info.AvatarURL;
            _nick.text = info.Nick;
        });
    }

    private void UpdateButtons(bool omahaActive)
    {
        _omahaActive = omahaActive;

        // The header components are looked up on every click rather than cached.
        UIPolyLine texasHeaderPolyline = _texasHeaderButton.GetComponent<UIPolyLine>();
        UIPolyLine omahaHeaderPolyline = _omahaHeaderButton.GetComponent<UIPolyLine>();
        Text texasHeaderButtonText = _texasHeaderButton.GetComponentInChildren<Text>();
        Text omahaHeaderButtonText = _omahaHeaderButton.GetComponentInChildren<Text>();

        if(_omahaActive)
        {
            // The chained assignment sets both the outline color and the fill of the polyline to
            // the same value.
            texasHeaderPolyline.color = texasHeaderPolyline.fill = _colorDeselected;
            texasHeaderButtonText.color = _colorTextDeselected;

            omahaHeaderPolyline.color = omahaHeaderPolyline.fill = _colorSelected;
            omahaHeaderButtonText.color = _colorTextSelected;
        }
        else
        {
            texasHeaderPolyline.color = texasHeaderPolyline.fill = _colorSelected;
            texasHeaderButtonText.color = _colorTextSelected;

            omahaHeaderPolyline.color = omahaHeaderPolyline.fill = _colorDeselected;
            omahaHeaderButtonText.color = _colorTextDeselected;
        }

        UpdateDetailStats();
    }

    private void UpdateDetailStats()
    {
        PlayerStatistics.GameStatistics stats;

        // Texas stats are used only for a Texas default with the Texas header selected; every
        // other combination reads Omaha stats.
        if (_isTexas && !_omahaActive)
        {
            stats = Singleton<PlayerManager>.Instance.PlayerStats.GetLifetimeGameTypeStatistics(GameType.POKER_TEXAS);
        }
        else
        {
            stats = Singleton<PlayerManager>.Instance.PlayerStats.GetLifetimeGameTypeStatistics(GameType.POKER_OMAHA);
        }

        // VPIP and pre-flop raise are percentages of hands played, AF compares bets with calls,
        // c-bet is fired over opportunities, and pots won is the count of showdown plus
        // non-showdown wins.
        _vpip.text = Utilities.FormatPercent(stats.GamesVPIPBeforeFlop, stats.HandsPlayed);
        _preFlopRaise.text = Utilities.FormatPercent(stats.GamesRaisedPreflop, stats.HandsPlayed);
        _totalAF.text = Utilities.FormatFactor(stats.TotalBets, stats.TotalCalls, Utilities.FactorNotTrimmedMode.EXPLICIT_ZERO_AFTER_PERIOD);
        _cBet.text = Utilities.FormatPercent(stats.GamesCBetFired, stats.GamesCBetFireOpportunity);
        _potsWon.text = (stats.GamesShowdownWon + stats.GamesWonWithoutShowdown).ToString();
    }
}
