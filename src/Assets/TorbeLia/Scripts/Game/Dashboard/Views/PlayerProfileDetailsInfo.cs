/*
 * Fills the player profile panel. Awake reads cached statistics, level, XP and buddy count from
 * singleton managers. Start then asks the player manager for the avatar, nickname and best hand,
 * which arrive later through callbacks. VIP progress is drawn once in Awake from the current
 * status and again on each VIP manager update event, so the subscription made in Awake is removed
 * in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfileDetailsInfo : MonoBehaviour
{
    [SerializeField]
    private SpriteFromUrlDownloader _avatarImage;
    [SerializeField]
    private TextScroller _nick;
    [SerializeField]
    private LocalizableText _level;
    [SerializeField]
    private LocalizableText _xpCounter;
    [SerializeField]
    private Slider _vipProgressSlider;

    [SerializeField]
    private Text _biggestBankroll;
    [SerializeField]
    private Text _highestStakesPlayed;
    [SerializeField]
    private Text _biggestPotWon;
    [SerializeField]
    private Text _buddies;
    [SerializeField]
    private Text _handsPlayed;
    [SerializeField]
    private Text _gamechipsWon;
    [SerializeField]
    private CardSetRenderer _bestHandCards;

    [SerializeField]
    private Text _vipLevel;
    [SerializeField]
    private Text _vipLevelProgress;
    [SerializeField]
    private Image _vipLevelIcon;
    [SerializeField]
    private Sprite[] _vipIcons;

    private void Awake()
    {
        // Subscribed before the first draw below, so later VIP changes keep the slider, level text
        // and icon current.
        Singleton<VIPManager>.Instance.OnVIPStatusUpdate += OnVipStatusUpdate;

        PlayerStatistics playerStats = Singleton<PlayerManager>.Instance.PlayerStats;

        // Each statistic shows a dash when its value is zero or less; otherwise it is
        // short-formatted inside the colour and size tags.
        _handsPlayed.text = playerStats.CashGamesPlayed.Value > 0 ? Utilities.FormatMoneyShort(playerStats.CashGamesPlayed.Value, "<color=#24CAD0FF><size=36>", "</size></color>") : "-";
        _biggestPotWon.text = playerStats.CashGamesBiggestPotWon.Value > 0 ? Utilities.FormatMoneyShort(playerStats.CashGamesBiggestPotWon.Value, "<color=#24CAD0FF><size=36>", "</size></color>") : "-";
        _gamechipsWon.text = playerStats.CashGamesMoneyWon.Value > 0 ? Utilities.FormatMoneyShort(playerStats.CashGamesMoneyWon.Value, "<color=#24CAD0FF><size=36>", "</size></color>") : "-";
        _biggestBankroll.text = playerStats.BiggestBankroll.Value > 0 ? Utilities.FormatMoneyShort(playerStats.BiggestBankroll.Value, "<color=#24CAD0FF><size=36>", "</size></color>") : "-";
        // Shows the largest stake as small blind over big blind, taking the small blind as half
        // the stored big blind: a stored 200 becomes 100/200 before formatting.
        _highestStakesPlayed.text = playerStats.CashGamesBiggestStakeBB.Value > 0 ? Utilities.FormatMoneyShort(playerStats.CashGamesBiggestStakeBB.Value / 2, "<color=#24CAD0FF><size=36>", "</size></color>") + "/" + Utilities.FormatMoneyShort(playerStats.CashGamesBiggestStakeBB.Value, "<color=#24CAD0FF><size=36>", "</size></color>") : "-";
        _level.SetParameter(1, Singleton<PlayerManager>.Instance.PlayerInfo.Level.Value.ToString());

        _xpCounter.SetParameter(1, Utilities.FormatMoneyShort(Singleton<PlayerManager>.Instance.PlayerInfo.XPPoints.Value, "<color=#24CAD0FF><size=26>", "</size></color>"));

        _buddies.text = Singleton<BuddiesManager>.Instance.BuddiesList.Count.ToString();

        // Draws the VIP block from the status already held, rather than waiting for the event.
        OnVipStatusUpdate(Singleton<VIPManager>.Instance.VipStatus);
    }

    private void Start()
    {
        // The asynchronous replies fill in the avatar, nickname and best hand whenever they
        // arrive.
        UpdateProfileData();
    }

    private void OnDestroy()
    {
        // The manager may already be destroyed during teardown, so the handler is only removed
        // while the manager still exists.
        if (Singleton<VIPManager>.Instance != null)
        {
            Singleton<VIPManager>.Instance.OnVIPStatusUpdate -= OnVipStatusUpdate;
        }
    }

    private void OnVipStatusUpdate(VIPProgramInfo info)
    {
        if (info != null)
        {
            var completed = Singleton<VIPManager>.Instance.IsCompleted();

            // A completed status pins the slider to full; otherwise it is points over required
            // points, so 250 of 1000 gives 0.25.
            _vipProgressSlider.value = completed ? 1 : (float)info.Points / (float)info.PointRequired;

            // CurrentLevel is zero-based: level 0 shows as VIP 1 and uses the first icon, so
            // _vipIcons needs an entry for every level.
            _vipLevel.text = "VIP " + (info.CurrentLevel + 1);

            _vipLevelIcon.sprite = _vipIcons[info.CurrentLevel];

            _vipLevelProgress.text = completed ? "MAX" : "<color=#FEE077FF>" + info.Points + "</color>/" + info.PointRequired;
        }
    }

    private void UpdateProfileData()
    {
        Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(Singleton<PlayerManager>.Instance.OurPlayerID.Value,
            (BasicPlayerInfo info) =>
            {
                _avatarImage.URL = info.AvatarURL;
                _nick.Text = info.Nick;
            });


        Singleton<PlayerManager>.Instance.RequestBasicPlayerResultsAsync(Singleton<PlayerManager>.Instance.OurPlayerID.Value,
            (BasicPlayersResults results) =>
            {
                _bestHandCards.CardSet = new CardSet(results.BestHand);
            });
    }
}
