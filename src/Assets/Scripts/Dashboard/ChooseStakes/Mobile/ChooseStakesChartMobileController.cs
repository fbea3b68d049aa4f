/*
 * Maps a slider position between 0 and 1 onto a list of table stakes sorted by small blind. It
 * shows the selected stake's blinds, buy-in range and grind multiplier, and highlights its stake
 * group. Setting TableStakeConfigList sorts the list and rebuilds _stakesRange, which holds one
 * upper bound per stake. Setting Fill picks the stake whose range holds the value, publishes its
 * id through CurrentStakeID and refreshes the texts. Each StakeGroup gets an equal share of the
 * slider, split evenly among its stakes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseStakesChartMobileController : MonoBehaviour
{
    [SerializeField]
    private Text _smallAndBigBlindText;

    [SerializeField]
    private Text _buyInText;

    [SerializeField]
    private Text _stakeGrindMultiplier;
	
    [SerializeField]
    private List<ChooseStakeName> _chooseStakesName;

    private List<TableStakeConfig> _tableStakeConfigList = new List<TableStakeConfig>();
	
    private List<float> _stakesRange = new List<float>();

    private int _minBuyinMultiple;

    private int _maxBuyinMultiple;

    /// <summary>
    /// -1 matches no index, so the first Fill always refreshes.
    /// </summary>
    private int _currentRangeIndex = -1;
    
    public ObservableField<int> CurrentStakeID = new ObservableField<int>(0);

    private float _fill;
    
    private int _autoStakesTileIndex;

    private const float CHANGE_STAKE_COLOR_DURATION = 0.2f;

    public List<TableStakeConfig> TableStakeConfigList
    {
        get
        {
            return _tableStakeConfigList;
        }
        set
        {
            // Range index i belongs to stake i only when sorting by small blind also orders the
            // stakes by StakeGroup.
            _currentRangeIndex = -1;
            _tableStakeConfigList = value.OrderBy(delegate (TableStakeConfig c)
            {
                return c.SmallBlind;
            }).ToList();
            UpdateStakesRange();
        }
    }
	
    public float Fill
    {
        get
        {
            return _fill;
        }
        set
        {
            _fill = value;
            UpdateRangeIndex(value);
            UpdateDescriptionTitle();
        }
    }

    public bool InAutoStakesTile()
    {
        TableStakeConfig tableStakeConfig = _tableStakeConfigList.Find((TableStakeConfig c) => c.StakesID == CurrentStakeID.Value);
        // A stake id that is not in the list counts as the MICRO group.
        int stakeGroup = (int)(tableStakeConfig != null ? tableStakeConfig.StakeGroup : StakeGroup.MICRO);
        return stakeGroup == _autoStakesTileIndex;
    }
      
    public void SetAutoStakeId(int value)
    {
        TableStakeConfig tableStakeConfig = _tableStakeConfigList.Find((TableStakeConfig c) => c.StakesID == value);
        if (tableStakeConfig != null)
        {
            _autoStakesTileIndex = (int)tableStakeConfig.StakeGroup;
            UpdateDescriptionTitle();
        }
    }

    public void SetBuyinMultiple(int min, int max)
    {
        _minBuyinMultiple = min;
        _maxBuyinMultiple = max;
    }
    
    /// <summary>
    /// Returns the midpoint of the stake's range so the slider lands inside it. For example, bounds
    /// 0.125 and 0.25 give 0.0625 for the first stake and 0.1875 for the second. An unknown id
    /// gives 0.
    /// </summary>
    public float GetStakesSliderValue(int stakeId)
    {
        TableStakeConfig tableStakeConfig = _tableStakeConfigList.Find((TableStakeConfig c) => c.StakesID == stakeId);
        if (tableStakeConfig == null)
        {
            return 0f;
        }
        int index = _tableStakeConfigList.IndexOf(tableStakeConfig);
        if (index > 0)
        {
            return (_stakesRange[index - 1] + _stakesRange[index]) / 2f;
        }
        return _stakesRange[index] / 2f;
    }

    private void UpdateStakeDescription(TableStakeConfig config)
    {
        _smallAndBigBlindText.text = Utilities.FormatMoneyShort(config.SmallBlind, string.Empty, string.Empty) + "/" + Utilities.FormatMoneyShort(config.BigBlind, string.Empty, string.Empty);
        _buyInText.text = Utilities.FormatMoneyShort(config.BigBlind * _minBuyinMultiple, string.Empty, string.Empty) + "-" + Utilities.FormatMoneyShort(config.BigBlind * _maxBuyinMultiple, string.Empty, string.Empty);
    }

    private void UpdateStakesRange()
    {
        int groupIndex = 0;
        int groupCount = Enum.GetNames(typeof(StakeGroup)).Length;
        _stakesRange.Clear();
        foreach (StakeGroup item in Enum.GetValues(typeof(StakeGroup)))
        {
            // Each group takes 1/groupCount of the slider, split evenly among its stakes. For
            // example, 4 groups with 2 stakes in the first give bounds 0.125 and 0.25. A group
            // with no stakes adds no bounds but still uses up its share.
            int groupSize = Enumerable.Count(_tableStakeConfigList, (TableStakeConfig x) => x.StakeGroup == item);
            for (int i = 1; i <= groupSize; i++)
            {
                _stakesRange.Add((float)groupIndex * (1f / (float)groupCount) + (float)i * (1f / (float)groupCount) / (float)groupSize);
            }
            groupIndex++;
        }
    }

    private void UpdateRangeIndex(float sliderValue)
    {
        for (int i = 0; i < _stakesRange.Count; i++)
        {
            // Picks the first bound strictly above the value, and the last stake for anything
            // beyond. For example, 0.2 against bounds 0.125, 0.25 and 0.5 gives index 1. The texts
            // update only when the index changes.
            if (_stakesRange[i] > sliderValue || i == _stakesRange.Count - 1)
            {
                if (i != _currentRangeIndex)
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

    private void UpdateStakeGrindMultiplier(TableStakeConfig config)
    {
        float multiplier = 1f;
        if (Singleton<GrindManager>.Instance.GrindStakeModifiers != null)
        {
            // The multiplier is 1 plus the first modifier whose inclusive big blind range holds
            // this stake. For example, modifier 0.25 shows "x 1.25", and no match shows "x 1.0".
            StakeModifier stakeModifier = Singleton<GrindManager>.Instance.GrindStakeModifiers.Find((StakeModifier x) => x.bb_min <= config.BigBlind && x.bb_max >= config.BigBlind);
            if (stakeModifier != null)
            {
                multiplier += stakeModifier.modifier;
            }
        }
        _stakeGrindMultiplier.text = "x " + $"{multiplier:0.0#}";
    }

    private void UpdateDescriptionTitle()
    {
        TableStakeConfig config = _tableStakeConfigList.Find((TableStakeConfig c) => c.StakesID == CurrentStakeID.Value);
        int currentTileIndex = (int)((config != null) ? config.StakeGroup : StakeGroup.MICRO);
        // Labels must follow StakeGroup order, since each label's list index is compared with the
        // group's integer value.
        for (int index = 0; index < _chooseStakesName.Count; index++)
        {
            var chooseName = _chooseStakesName[index];
            if (index == currentTileIndex)
            {
                chooseName.Activate();
            }
            else
            {
                chooseName.Deactivate();
            }
        }
    }
}
