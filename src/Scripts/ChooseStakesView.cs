/*
 * Keeps a stake-selection screen in step with ChooseStakesModel. The screen has a slider, a stakes
 * chart, a table-count button and an auto-stakes toggle. Moving the slider moves the chart fill,
 * may switch auto-stakes off, writes Stakes and AutoStakes back to the model, and refreshes the
 * contextual offer's buy-in. Changing the table count, or turning auto-stakes on, animates the
 * slider to the stake that AutoStakesConfig gives for the current table count. Model events for
 * game type and config changes rebuild or refresh the chart, and the play button hands the chart
 * to the controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;


public class ChooseStakesView : View<ChooseStakesModel, ChooseStakesController>
{
	#region Fields
    [SerializeField]
    private TableCountButtonController _tableCountButton;
    [SerializeField]
    private Slider _stakesSlider;
    [SerializeField]
    private ChooseStakesChartMobileController _chooseStakesChart;
    [SerializeField]
    private SliderToggle _autoStakesToggle;
    [SerializeField]
    private Button _playButton;
    [SerializeField]
    private Image _background;
    [SerializeField]
    private Sprite _texasBackgroud;
    [SerializeField]
    private Sprite _omahaBackgroud;
    [SerializeField]
    private ContextualOffer _contextualOffer;

    /// <summary>
    /// True while the slider is tweening to the auto stake. Each intermediate slider value fires
    /// OnStakeSliderChanged, and without this flag those values would switch auto-stakes off before
    /// the tween reaches the auto tile.
    /// </summary>
    private bool _duringAutoStakesAnimation = false;
    #endregion
	
    /// <summary>
    /// Slider listener added in Start. The toggle update that runs after Fill is set judges the new
    /// chart position against the auto-stake tile, then records the resulting stake id in the model
    /// before the offer is refreshed.
    /// </summary>
    public void OnStakeSliderChanged(float value)
    {
        UpdateAutoStakesToggle();
        _chooseStakesChart.Fill = value;
        UpdateAutoStakesToggle();
        UpdateSpecialOffer();
    }

    /// <summary>
    /// Only has an effect when the toggle is now on; turning it off leaves the slider where it is.
    /// </summary>
    public void OnAutoStakesToogle()
    {
        UpdateSlider();
    }
	
	#region Callbacks

    /// <summary>
    /// Stores the new count in the model first, because the auto stake id is looked up by table
    /// count.
    /// </summary>
    public void OnTableCountChanged()
    {
        Model.OpenTablesCount = _tableCountButton.CurrentTableCount;
        UpdateSlider();
    }
	#endregion

    #region View
    protected override void Awake()
    {
        base.Awake();
        // Falls back to the shared dashboard model when nothing assigned a model before Awake.
        if (Model == null)
        {
            Model = DashboardModelsContainer.Instance.ChooseStakeModel;
        }
        Model.OnGameTypeChange += GameTypeChange;
		_tableCountButton.OnTableCountChange += OnTableCountChanged;
        _playButton.onClick.AddListener(() => {
            Controller.Play(_chooseStakesChart);
        });
    }

    protected override void Start()
    {
        base.Start();
        _stakesSlider.onValueChanged.AddListener(OnStakeSliderChanged);
    }

	/// <summary>
	/// Fills the widgets from the model before subscribing to config events. A SwipeableView on the
	/// same object, if present, hands the stakes settings to the controller whenever it hides.
	/// </summary>
	protected override void Bind()
	{
        base.Bind();
        UpdateStakesData();
        Model.OnStakesConfigChange += StakesConfigChange;
        Model.OnAutoStakesConfigChange += AutoStakesConfigChange;

        SwipeableView swipeableView = GetComponent<SwipeableView>();
        if (swipeableView != null)
        {
            swipeableView.OnHide += Controller.UpdateStakesSettings;
        }
	}

    protected override void Unbind()
    {
        base.Unbind();

        Model.OnGameTypeChange -= GameTypeChange;
        Model.OnStakesConfigChange -= StakesConfigChange;
        Model.OnAutoStakesConfigChange -= AutoStakesConfigChange;

        SwipeableView swipeableView = GetComponent<SwipeableView>();
        if (swipeableView != null)
        {
            swipeableView.OnHide -= Controller.UpdateStakesSettings;
        }
    }

    /// <summary>
    /// Removes the listeners added in Awake and Start.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        _stakesSlider.onValueChanged.RemoveListener(OnStakeSliderChanged);
        _tableCountButton.OnTableCountChange -= OnTableCountChanged;
        _playButton.onClick.RemoveAllListeners();
    }
    #endregion
	
    /// <summary>
    /// Rebuilds the whole widget set from the model. If AutoStakes is set, the saved Stakes id is
    /// replaced by the auto id for the current table count. The slider is set from the chart's
    /// Fill, so the slider and chart both start at the chosen stake.
    /// </summary>
    private void UpdateStakesData()
    {
        _tableCountButton.CurrentTableCount = Model.OpenTablesCount;
        // Caps the table-count button at 4 tables.
        _tableCountButton.SetMaxTableCount(4);

        int stakeID = Model.Stakes;

        if (Model.AutoStakes)
        {
            _autoStakesToggle.IsOn = true;
            stakeID = GetAutoStakeID();
        }

        _chooseStakesChart.SetBuyinMultiple(40, 100);
        _chooseStakesChart.TableStakeConfigList = Model.StakesConfigs.Values.ToList<TableStakeConfig>();
        _chooseStakesChart.SetAutoStakeId(GetAutoStakeID());
        _chooseStakesChart.Fill = _chooseStakesChart.GetStakesSliderValue(stakeID);
        _stakesSlider.value = _chooseStakesChart.Fill;
    }

    /// <summary>
    /// Omaha gets its own background and every other game type gets the Texas one; the stakes data
    /// is then rebuilt for the new configs.
    /// </summary>
    private void GameTypeChange()
    {
        _background.sprite = Model.GameType == GameType.POKER_OMAHA ? _omahaBackgroud : _texasBackgroud;
        UpdateStakesData();
    }

    /// <summary>
    /// Tweens the slider to the auto stake's position over 0.1 s. Once the tween completes, the
    /// flag is cleared and the toggle is checked again, so the final position is written to the
    /// model.
    /// </summary>
    private void UpdateSlider()
    {
        if (_autoStakesToggle.IsOn)
        {
            _chooseStakesChart.SetAutoStakeId(GetAutoStakeID());
            _stakesSlider.DOValue(_chooseStakesChart.GetStakesSliderValue(GetAutoStakeID()), 0.1f).OnStart(() => {
                _duringAutoStakesAnimation = true;
            }).OnComplete(() => {
                _duringAutoStakesAnimation = false;
                UpdateAutoStakesToggle();
            });
        }
    }

    /// <summary>
    /// Switches auto-stakes off when the chart has left the auto-stakes tile outside an animation,
    /// then mirrors the toggle and the chart's current stake id into the model.
    /// </summary>
    private void UpdateAutoStakesToggle()
    {
        if (!_duringAutoStakesAnimation && !_chooseStakesChart.InAutoStakesTile() && _autoStakesToggle.IsOn)
        {
            _autoStakesToggle.IsOn = false;
        }
        Model.AutoStakes = _autoStakesToggle.IsOn;
        Model.Stakes = _chooseStakesChart.CurrentStakeID.Value;
    }

    /// <summary>
    /// Looks up the auto stake by open-table count. For example, with 3 tables and no entry for 3,
    /// it falls back to the config with the lowest MaxBuyin. First() throws when StakesConfigs is
    /// empty.
    /// </summary>
    private int GetAutoStakeID()
    {
        var openTableCount = _tableCountButton.CurrentTableCount;
        var autoStakeConfig = Model.AutoStakesConfig;
        if (autoStakeConfig.ContainsKey(openTableCount))
        {
            return autoStakeConfig[openTableCount];
        }
        else
        {
            return Model.StakesConfigs.OrderBy(x => x.Value.MaxBuyin).First().Value.StakesID;
        }
    }

    private void StakesConfigChange()
    {
        _chooseStakesChart.TableStakeConfigList = Model.StakesConfigs.Values.ToList();
    }

    private void AutoStakesConfigChange()
    {
        _chooseStakesChart.SetAutoStakeId(GetAutoStakeID());
    }

    /// <summary>
    /// Offers a buy-in of 40 big blinds for the current stake, for example a BigBlind of 50 gives
    /// 2000. Nothing happens when the stake id has no config.
    /// </summary>
    private void UpdateSpecialOffer()
    {
        if (Model.StakesConfigs.ContainsKey(_chooseStakesChart.CurrentStakeID.Value))
        {
            _contextualOffer.UpdateBuyIn(Model.StakesConfigs[_chooseStakesChart.CurrentStakeID.Value].BigBlind * 40);
        }
    }
}
