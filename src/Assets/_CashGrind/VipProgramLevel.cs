/*
 * Renders one VIP level column. UpdateData fills the badge, the title and the benefit texts from a
 * LevelInfo. The Selected setter recolors the benefit texts and shows or hides the highlight
 * background; the level title keeps its color.
 */
using UnityEngine;
using UnityEngine.UI;

public class VipProgramLevel : MonoBehaviour
{
    [SerializeField] private Image _vipBadge = null;
    [SerializeField] private Text _vipLevel = null;
    [SerializeField] private Text _levelBonus = null;
    [SerializeField] private Text _happyHours = null;
    [SerializeField] private Text _dailyBonus = null;
    [SerializeField] private Text _freeArena = null;
    [SerializeField] private Text _missions = null;
    [SerializeField] private Text _grindCase = null;
    [SerializeField] private Image _background = null;
    [SerializeField] private Color _selected = Color.black;
    [SerializeField] private Color _deselected = Color.black;
    [SerializeField] private Sprite[] _badges = null;

    private bool _highlighted = false;

    public bool Selected
    {
        get
        {
            return _highlighted;
        }

        set
        {
            _highlighted = value;

            var color = _highlighted ? _selected : _deselected;
            _levelBonus.color = color;
            _happyHours.color = color;
            _dailyBonus.color = color;
            _freeArena.color = color;
            _missions.color = color;
            _grindCase.color = color;
            _background.gameObject.SetActive(_highlighted);
        }
    }

    public void UpdateData(int level, VipProgramModel.LevelInfo levelInfo)
    {
        // Level is a zero-based index into _badges. When it is out of range the badge is hidden,
        // and nothing here shows it again.
        if (_badges != null && level < _badges.Length)
            _vipBadge.sprite = _badges[level];
        else
            _vipBadge.gameObject.SetActive(false);

        // Shown one-based, so level 0 reads as VIP 1.
        _vipLevel.text = LocalizationManager.GetText("IDS_MOBILE_VIP") + " " + (level + 1).ToString();
        _freeArena.text = LocalizationManager.GetText(Utilities.GetVipBonusTicketIDS(levelInfo.FreeArenaName));
        _levelBonus.text = Utilities.FormatMoneyDelimiter(levelInfo.LevelBonus);
        // HappyHoursPercent is an absolute percentage, so 125 is shown as "+25%".
        _happyHours.text = "+" + (levelInfo.HappyHoursPercent - 100).ToString() + "%";
        _dailyBonus.text = Utilities.FormatVipBonusFactor(levelInfo.DailyBonusFactor);
        _missions.text = Utilities.FormatVipBonusFactor(levelInfo.MissionsFactor);
        _grindCase.text = Utilities.FormatVipBonusFactor(levelInfo.GrindCaseFactor);
    }
}
