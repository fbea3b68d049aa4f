/*
 * Thumbnail button for one open table. Clicking it asks the controller to switch to that table.
 * Its tint and icon show whether it is selected, whether the hero is seated and whether the hero
 * holds cards. A radial timer shows the move time left, and a glow fades in, pulses and fades out
 * when the table is won. Listeners added in Bind and removed in Unbind let the model's observables
 * drive every update.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MiniGameTableView : View<MiniGameTableModel, MiniGameTableController<MiniGameTableModel>>
{
    [SerializeField]
    private Button _tableButton;
    [SerializeField]
    private Color _normalColor;
    [SerializeField]
    private Color _normalIconColor;
    [SerializeField]
    private Color _selectedColor;
    [SerializeField]
    private Color _selectedIconColor;

    [SerializeField]
    private Image _observerIcon, _cardsIcon, _gameIcon;
    [SerializeField]
    private Image _timer, _winGlow;
    [SerializeField]
    private float _animationDuration = 0.25f;
    [SerializeField]
    private float _animationAlpha = 0.5f;
    [SerializeField]
    private int _animationLoops = 2;
    
    private bool _selected;
    /// <summary>
    /// MiniTableList sets this. Each assignment recomputes the tint, the icons and the timer
    /// visibility.
    /// </summary>
    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            UpdateState();
            UpdateTimerPanelState();
        }
    }
    protected override void Awake()
    {
        base.Awake();
        _tableButton.onClick.AddListener(() =>
        {
            Controller.SwitchCurrentTable(Model.TableGID);
        }
        );
    }

    protected override void Start()
    {
        base.Start();
        UpdateTimerPanelState();
        // The timer stays hidden here even if the call above showed it. It reappears on the next
        // TimeToMakeMove, IsHeroOnTable or HaveCards change.
        _timer.gameObject.SetActive(false);
        _winGlow.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _tableButton.onClick.RemoveAllListeners();
    }

    protected override void Bind()
    {
        base.Bind();
        Model.TimeToMakeMove.AddListener(delegate (float value)
        {
            UpdateTimerProgress();
        }, true);
        Model.Win.AddListener(delegate (bool value)
        {
            if (value)
            {
                ShowWinnerAnimation();
            }
        }, true);
        Model.IsHeroOnTable.AddListener(delegate (bool value)
        {
            UpdateState();
        }, true);
        Model.HaveCards.AddListener(delegate (bool value) {
            UpdateState();
        }, true);
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.TimeToMakeMove.RemoveAllListeners(this);
        Model.Win.RemoveAllListeners(this);
        Model.IsHeroOnTable.RemoveAllListeners(this);
        Model.HaveCards.RemoveAllListeners(this);
        // Stops any glow tweens still running on the image, so they don't keep animating a view
        // whose model is gone.
        _winGlow.DOKill(false);
    }

    private void ShowWinnerAnimation()
    {
        // Killing the previous glow first keeps a second win from stacking fades on the same
        // image.
        _winGlow.DOKill(false);
        _winGlow.gameObject.SetActive(true);
        // With the default settings the sequence runs for 0.25 s of fade-in, then 2 yoyo loops of
        // 0.5 s each, then 0.25 s of fade-out, 1.5 s in all.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(ShowGlow());
        sequence.Append(Glow(_animationLoops));
        sequence.Append(HideGlow());
    }

    private Tween ShowGlow()
    {
        // Resets the glow to transparent white, so every win fades in from alpha 0 no matter where
        // an earlier glow stopped.
        _winGlow.color = new Color(1, 1, 1, 0);
        Tween tween = _winGlow.DOFade(1f, _animationDuration)
            .SetEase(Ease.Linear);
        return tween;
    }

    private Tween Glow(int loops)
    {
        // With Yoyo and an even loop count, the alpha ends where it started. With 2 loops it goes
        // 1 → 0.5 → 1, so HideGlow fades out from full alpha.
        Tween tween = _winGlow.DOFade(_animationAlpha, _animationDuration * 2)
            .SetLoops(loops, LoopType.Yoyo)
            .SetEase(Ease.Linear);
        return tween;
    }

    private Tween HideGlow()
    {
        Tween tween = _winGlow.DOFade(0f, _animationDuration)
            .OnComplete(() =>
            {
                _winGlow.gameObject.SetActive(false);
            })
            .SetEase(Ease.Linear);
        return tween;
    }

    private void UpdateTimerProgress()
    {
        if (Model.TimeToMakeMove.Value > 0)
        {
            // Plays the warning once, as the countdown crosses 2 s. For example, at 1.99 with
            // deltaTime 0.016, 1.99 + 0.016 = 2.006 ≥ 2 and the sound plays. On the next frame, at
            // 1.97, 1.986 < 2 and it does not.
            if (Model.TimeToMakeMove.Value < 2 && Model.TimeToMakeMove.Value + Time.deltaTime >= 2)
            {
                Singleton<SoundManager>.Instance.PlaySound(SoundName.slot_timer, SoundType.SFX, Model.TableGID);
            }

            // Fill is the fraction of move time left. For example, 7.5 of 15 gives 0.5. At 0 or
            // below the fill is left as it was, but the timer is hidden below.
            float progress = Model.TimeToMakeMove.Value / Model.MaxTimeToMakeMove;
            _timer.fillAmount = progress;
        }
        UpdateTimerPanelState();
    }

    private void UpdateState()
    {
        UpdateTimerPanelState();
        UpdateColorAndIcon();
    }
    
    private void UpdateTimerPanelState()
    {
        // The timer shows only while time is left, the hero is seated and the hero holds cards.
        // With no model it stays hidden.
        bool timerVisible = Model!= null ? (Model.TimeToMakeMove.Value > 0) && (Model.IsHeroOnTable.Value) && (Model.HaveCards.Value) : false;
        _timer.gameObject.SetActive(!this._selected && timerVisible);
    }

    private void UpdateColorAndIcon()
    {
        _tableButton.image.color = _selected ? _selectedColor : _normalColor;
        _cardsIcon.color = _selected ? _selectedIconColor : _normalIconColor;
        _observerIcon.color = _selected ? _selectedIconColor : _normalIconColor;
        _gameIcon.color = _selected ? _selectedIconColor : _normalIconColor;
        //icon based on state and cards
        if (!Model.IsHeroOnTable.Value)
        {
            _cardsIcon.gameObject.SetActive(false);
            _observerIcon.gameObject.SetActive(true);
            _gameIcon.gameObject.SetActive(false);
        }
        else
        {
            _observerIcon.gameObject.SetActive(false);
            _cardsIcon.gameObject.SetActive(Model.HaveCards.Value);
            _gameIcon.gameObject.SetActive(!Model.HaveCards.Value);
        }
    }
}
