/*
 * Shows the player's VIP status above a horizontal strip of all levels. Bind subscribes to the
 * model's callbacks and draws right away. ConfigReady builds the level columns once LevelsInfo
 * exists, and DataChanged refreshes the badge, points, progress and claim button. Both select the
 * current level, which copies that level's benefits into the header texts and scrolls the strip to
 * it. Scrolling fades an overlay out near the right end. Claiming disables the button and clears
 * the model flag before asking VIPManager to claim.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VipProgramView : View<VipProgramModel, EmptyController<VipProgramModel>>
{
    [SerializeField] private Text _vipLevel = null;
    [SerializeField] private Text _vipPoints = null;
    [SerializeField] private Image _vipBadge = null;
    [SerializeField] private Image _vipProgress = null;
    [SerializeField] private Button _claimLevelPrizes = null;
    [SerializeField] private Text _levelBonus = null;
    [SerializeField] private Text _happyHours = null;
    [SerializeField] private Text _dailyBonus = null;
    [SerializeField] private Text _freeArena = null;
    [SerializeField] private Text _missions = null;
    [SerializeField] private Text _grindCase = null;
    [SerializeField] private ScrollRect _scrollRect = null;
    [SerializeField] private Transform _levelsGroup = null;
    [SerializeField] private VipProgramLevel _levelPrefab = null;
    [SerializeField] private GameObject _separatorPrefab = null;
    [SerializeField] private Image _overlay = null;
    [SerializeField] private Sprite[] _badges = null;

    private List<VipProgramLevel> _levels;

    protected override void Awake()
    {
        base.Awake();
        // Falls back to the shared model from DashboardModelsContainer when none was assigned.
        if (Model == null)
            Model = Singleton<DashboardModelsContainer>.Instance.VipProgramModel;
        _scrollRect.onValueChanged.AddListener(OnsScrollValueChanged);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _scrollRect.onValueChanged.RemoveListener(OnsScrollValueChanged);
    }

    protected override void Bind()
    {
        Model.OnConfigReady += ConfigReady;
        Model.OnDataChanged += DataChanged;
        _claimLevelPrizes.onClick.AddListener(ClaimPrizes);

        // If the config arrived before binding, its callback was missed, so the levels are built
        // here instead.
        if (Model.LevelsInfo != null)
            ConfigReady();
        DataChanged();
    }

    protected override void Unbind()
    {
        Model.OnConfigReady -= ConfigReady;
        Model.OnDataChanged -= DataChanged;
        _claimLevelPrizes.onClick.RemoveListener(ClaimPrizes);
    }

    private void OnsScrollValueChanged(Vector2 value)
    {
        _overlay.DOKill();
        // DOKill stops a running fade so two tweens don't fight. At a horizontal position of 0.95
        // or more the overlay fades to clear over 0.25 s, otherwise back to opaque.
        _overlay.DOFade(value.x >= 0.95f ? 0f : 1f, 0.25f);
    }

    private void ConfigReady()
    {
        // This guard builds the columns only once, even if OnConfigReady fires again.
        if (_levels == null)
        {
            CreateLevels();
            SelectLevel(Model.VipLevel);
        }
    }

    private void DataChanged()
    {
        _claimLevelPrizes.gameObject.SetActive(Model.ClaimPrizes);
        _claimLevelPrizes.interactable = Model.ClaimPrizes;
        // Badges are indexed by the zero-based VipLevel. Unlike VipProgramLevel, this path turns
        // the badge back on when a sprite exists.
        if (_badges != null && Model.VipLevel < _badges.Length)
        {
            _vipBadge.gameObject.SetActive(true);
            _vipBadge.sprite = _badges[Model.VipLevel];
        }
        else
            _vipBadge.gameObject.SetActive(false);

        _vipLevel.text = (Model.VipLevel + 1).ToString();

        if(Singleton<VIPManager>.Instance.IsCompleted())
        {
            _vipPoints.text = LocalizationManager.GetText("IDS_MOBILE_VIP_MAX");
            _vipProgress.fillAmount = 1.0f;
        }
        else
        {
            _vipPoints.text = "<color=#FFCD47FF>" + Utilities.FormatMoneyDelimiter(Model.CurrentPoints) + "</color> / " + Utilities.FormatMoneyDelimiter(Model.LevelPoints);
            // 250 of 1000 points gives a fill of 0.25. A LevelPoints of 0 gives infinity or NaN
            // rather than an exception.
            _vipProgress.fillAmount = (float)Model.CurrentPoints / Model.LevelPoints;
        }

        SelectLevel(Model.VipLevel);
    }

    private void CreateLevels()
    {

        _levels = new List<VipProgramLevel>();
        for (int i = 0; i < Model.LevelsInfo.Count; i++)
        {
            // Separators go only between columns: three levels give level, separator, level,
            // separator, level.
            if (i > 0)
                AddSeparator();
            AddLevel(i, Model.LevelsInfo[i]);
        }
    }

    private void SelectLevel(int level)
    {
        // Before the config is built nothing is highlighted, but a scroll is still scheduled. That
        // coroutine then exits early.
        if (_levels != null)
        {
            for (int i = 0; i < _levels.Count; i++)
            {
                if (level == i)
                {
                    _levels[i].Selected = true;
                    VipProgramModel.LevelInfo currentLevelInfo = Model.LevelsInfo[i];
                    _freeArena.text = LocalizationManager.GetText(Utilities.GetVipBonusTicketIDS(currentLevelInfo.FreeArenaName));
                    _levelBonus.text = Utilities.FormatMoneyDelimiter(currentLevelInfo.LevelBonus);
                    _happyHours.text = "+" + (currentLevelInfo.HappyHoursPercent - 100).ToString() + "%";
                    _dailyBonus.text = Utilities.FormatVipBonusFactor(currentLevelInfo.DailyBonusFactor);
                    _missions.text = Utilities.FormatVipBonusFactor(currentLevelInfo.MissionsFactor);
                    _grindCase.text = Utilities.FormatVipBonusFactor(currentLevelInfo.GrindCaseFactor);
                }
                else
                    _levels[i].Selected = false;
            }
        }

        StartCoroutine(ScrollToIndex(level));
    }

    IEnumerator ScrollToIndex(int index)
    {
        // Waits one frame so the layout group has sized the content before its widths are read.
        yield return null;
        if (_levels == null || _levels.Count == 0)
            yield break;
        var content = _levelsGroup.GetComponent<RectTransform>();
        float contentWidth = content.rect.width;
        float viewWidth = content.parent.GetComponent<RectTransform>().rect.width;
        float columnWidth = _levels[0].GetComponent<RectTransform>().rect.width;
        float spacing = content.GetComponent<HorizontalLayoutGroup>().spacing;
        // Each column moves the strip by its width plus spacing, over the scrollable width. With
        // column 200, spacing 20, content 2000 and view 900, each step is 0.2, so index 3 gives
        // 0.6.
        var newValue = index * ((columnWidth + spacing) / (contentWidth - viewWidth));
        _scrollRect.horizontalNormalizedPosition = newValue;
    }

    private void AddLevel(int index, VipProgramModel.LevelInfo info)
    {
        // Separators are not stored in _levels, so list indices stay aligned with LevelsInfo and
        // with VipLevel.
        var level = Instantiate(_levelPrefab, _levelsGroup);
        level.UpdateData(index, info);
        _levels.Add(level);
    }

    private void AddSeparator()
    {
        Instantiate(_separatorPrefab, _levelsGroup);
    }

    private void ClaimPrizes()
    {
        // The button and the flag are cleared before the request, so repeated clicks can't send it
        // twice and a later DataChanged keeps the button hidden.
        _claimLevelPrizes.interactable = false;
        Model.ClaimPrizes = false;
        Singleton<VIPManager>.Instance.ClaimVIP();
    }
}
