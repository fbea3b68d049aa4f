/*
 * Maps a 0–1 slider value onto a list of stake configs and draws it as a chart. Setting the config
 * list sorts it by small blind and splits the range into equal slices, one per StakeGroup, each
 * shared evenly by that group's configs. Setting Fill reshapes the chart and picks the config
 * whose slice holds the value. It then publishes that config's ID through CurrentStakeID and
 * refreshes the blind, buy-in and grind texts and the group tiles. SetBuyinMultiple should come
 * before the first Fill so the buy-in texts use real multiples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

class ChooseStakesChartController : MonoBehaviour
{
    #region Inspector Editable
    [SerializeField] private LocalizableText _playersCountText;
    [SerializeField] private Text _smallAndBigBlindText;
    [SerializeField] private LocalizableText _buyInText;
    [SerializeField] private UIPolyLine _chartMask;
    [SerializeField] private UIPolyLine _chartLine;
    [SerializeField] private Image _chartImage;
    [SerializeField] private RectTransform _chartPointerImage;
    [SerializeField] private RectTransform _chartMaskRect;
    [SerializeField] private RectTransform _chartBackgroundRect;
    [SerializeField] private Image _sliderFiller;
    [SerializeField] private Text _stakeGrindMultiplier;
    [SerializeField] private List<Color> _stakeColors;
    [SerializeField] private Color _highlightedTileColor;
    [SerializeField] private Color _smartStakesTileColor;
    [SerializeField] private Image[] _tiles;
    #endregion

    private const float CHANGE_STAKE_COLOR_DURATION = 0.20f;

    private int _minBuyinMultiple;
    private int _maxBuyinMultiple;

    /// <summary>
    /// Changes only when the slider moves into another config's slice, not on every Fill.
    /// </summary>
    public ObservableField<int> CurrentStakeID = new ObservableField<int>(0);

    public List<TableStakeConfig> TableStakeConfigList
    {
        get
        {
            return _tableStakeConfigList;
        }
        set
        {
            // The configs sorted by small blind must also come in StakeGroup order, because
            // _stakesRange is built group by group and matched to this list by index.
            _tableStakeConfigList = value.OrderBy(c => c.SmallBlind).ToList();
            UpdateStakesRange();
        }
    }

    private List<TableStakeConfig> _tableStakeConfigList = new List<TableStakeConfig>();
    private List<float> _stakesRange = new List<float>();
    /// <summary>
    /// Starting at -1 makes the first Fill publish a stake even when it lands on index 0.
    /// </summary>
    private int _currentRangeIndex = -1;

    private float _fill;

    /// <summary>
    /// Tile index of the auto-stakes stake's group, from StakeGroup cast to int.
    /// </summary>
    private int _autoStakesTileIndex;

    public float Fill
    {
        get { return _fill; }
        set
        {
            _fill = value;

            UpdateChartFill(value);
            // The range index must be updated before the tiles, because the tiles read the
            // CurrentStakeID it sets.
            UpdateRangeIndex(value);
            UpdateTiles();
        }
    }

    public void SetAutoStakeId(int value)
    {
        var config = _tableStakeConfigList.Find(c => c.StakesID == value);
        if(config != null)
        {
            _autoStakesTileIndex = (int)config.StakeGroup;
            UpdateTiles();
        }
    }

    public void SetBuyinMultiple(int min, int max)
    {
        _minBuyinMultiple = min;
        _maxBuyinMultiple = max;
    }

    /// <summary>
    /// Returns the middle of the config's slice so the slider lands inside it. With bounds 0.125
    /// and 0.25, the second config gets 0.1875 and the first gets 0.0625. An unknown ID gives 0.
    /// </summary>
    public float GetStakesSliderValue(int stakeId)
    {
        var config = _tableStakeConfigList.Find(c => c.StakesID == stakeId);

        if(config == null)
        {
            return 0;
        }

        var index = _tableStakeConfigList.IndexOf(config);

        if(index > 0)
        {
            return (_stakesRange[index - 1] + _stakesRange[index])/2;
        }

        return _stakesRange[index]/2;
    }

    public bool InAutoStakesTile()
    {
        var config = _tableStakeConfigList.Find(c => c.StakesID == CurrentStakeID.Value);
        var stakeGroup = (int)(config != null ? config.StakeGroup : StakeGroup.MICRO);

        return stakeGroup == _autoStakesTileIndex;
    }

    private void UpdateTiles()
    {
        var config = _tableStakeConfigList.Find(c => c.StakesID == CurrentStakeID.Value);
        // An ID missing from the list counts as MICRO. Only that group's tile is coloured, using
        // the smart-stakes colour when it is also the auto-stakes tile; every other tile is made
        // fully transparent.
        var stakeGroup = (int)(config != null ? config.StakeGroup : StakeGroup.MICRO);

        for (var i = 0; i < _tiles.Length; i++)
        {
            var tile = _tiles[i];

            if (i == stakeGroup)
            {
                tile.color = i == _autoStakesTileIndex ? _smartStakesTileColor : _highlightedTileColor;
            }
            else
            {
                tile.color = new Color(0, 0, 0, 0);
            }
        }
    }

    private void UpdateChartFill(float fillValue)
    {
        _chartMask.shape[1].scaleX = fillValue;
        _chartMask.shape[2].scaleX = fillValue;
        _chartMask.shape[2].scaleY = fillValue;
        _chartMask.SetAllDirty();

        _chartLine.shape[1].scaleX = fillValue;
        _chartLine.shape[1].scaleY = fillValue;
        _chartLine.SetAllDirty();

        // update chart pointer position
        _chartPointerImage.localPosition = new Vector3((fillValue - _chartMaskRect.pivot.x) * _chartMaskRect.rect.width, (fillValue - _chartMaskRect.pivot.y) * _chartMaskRect.rect.height, 0);

        // update chart fill sprite height
        _chartBackgroundRect.sizeDelta = new Vector2(_chartBackgroundRect.rect.width, (fillValue - _chartMaskRect.pivot.y) * _chartMaskRect.rect.height);

        // Four colour bands across the fill. A fill of 0.6 gives floor(2.4) = 2, and 1.0 would
        // give 4, which is clamped to 3, so _stakeColors needs at least four entries.
        var chartColor = _stakeColors[Math.Min((int)Math.Floor(fillValue * 4), 3)];

        _chartImage.color = chartColor;
        _sliderFiller.color = chartColor;
    }

    private void UpdateStakeDescription(TableStakeConfig config)
    {
        _smallAndBigBlindText.text = Utilities.FormatMoneyShort(config.SmallBlind, string.Empty, string.Empty) + "/" + Utilities.FormatMoneyShort(config.BigBlind, string.Empty, string.Empty);
        _playersCountText.SetParameter(1, Utilities.FormatMoneyShort(config.PlayersCount, string.Empty, string.Empty));
        // Buy-in texts are the big blind times the multiples from SetBuyinMultiple. A big blind of
        // 100 with multiples 40 and 100 gives 4000 and 10000 before formatting.
        _buyInText.SetParameter(0, Utilities.FormatMoneyShort(config.BigBlind * _minBuyinMultiple, string.Empty, string.Empty));
        _buyInText.SetParameter(1, Utilities.FormatMoneyShort(config.BigBlind * _maxBuyinMultiple, string.Empty, string.Empty));
    }

    private void UpdateStakeGrindMultiplier(TableStakeConfig config)
    {
        float multiplier = 1f;

        if (Singleton<GrindManager>.Instance.GrindStakeModifiers != null)
        {
            // Takes the first modifier with bb_min <= big blind <= bb_max and adds it to the base
            // of 1. For example, 0.5 shows as "x 1.5", and no match shows "x 1.0".
            var modifier = Singleton<GrindManager>.Instance.GrindStakeModifiers.Find(x =>
                x.bb_min <= config.BigBlind &&
                !(x.bb_max < config.BigBlind));
            if (modifier != null)
            {
                multiplier += modifier.modifier;
            }
        }

        _stakeGrindMultiplier.text = "x " + string.Format("{0:0.0#}", multiplier);
    }

    #region Stores Stakes Ranges
    private void UpdateStakesRange()
    {
        int groupIndex = 0;
        int groupCount = Enum.GetNames(typeof(StakeGroup)).Length;
        
        _stakesRange.Clear();

        foreach (StakeGroup stakeGroup in Enum.GetValues(typeof(StakeGroup)))
        {
            var count = _tableStakeConfigList.Count(x => x.StakeGroup == stakeGroup);

            for(int i = 1; i <= count; i++)
            {
                // Each entry is the upper bound of one config's slice. With four groups and two
                // configs in the first group, the bounds are 0.125 and 0.25. A group with no
                // configs adds nothing but still uses up its quarter.
                _stakesRange.Add(groupIndex * (1f / groupCount) + i * (1f / groupCount) / count);
            }

            groupIndex++;
        }
    }

    private void UpdateRangeIndex(float sliderValue)
    {
        for(int i = 0; i < _stakesRange.Count; i++)
        {
            // Picks the first bound above the slider, or the last config if there is none. A value
            // of 0.2 against bounds 0.125 and 0.25 picks index 1. An empty list changes nothing.
            if(_stakesRange[i] > sliderValue || i == _stakesRange.Count - 1)
            {
                if(i != _currentRangeIndex)
                {
                    _currentRangeIndex = i;
                    CurrentStakeID.Value = _tableStakeConfigList[i].StakesID;
                    UpdateStakeDescription(_tableStakeConfigList[i]);
                    UpdateStakeGrindMultiplier(_tableStakeConfigList[i]);
                }

                break;
            }
        }
    }
    #endregion
}
