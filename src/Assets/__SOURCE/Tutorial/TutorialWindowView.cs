/*
 * Pages a tutorial window horizontally. Bind moves the model's Tutorial object into the viewport
 * and turns its GridLayoutGroup into one row of viewport-sized cells. When there is more than one
 * step, it also spawns one indicator per step. Arrow buttons, indicator clicks and the two hover
 * zones all lead into GoToStep, which stores _currentStep, sends an analytics event and slides the
 * grid by one viewport width per step. While the slide runs, indicators and arrows are disabled,
 * and its completion callback re-enables them. Stepping past the last step closes the window, and
 * Unbind destroys the indicators and the viewport's children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TutorialWindowView : BaseWindowView<TutorialWindowModel, EmptyController<TutorialWindowModel>>
{
    /// <summary>
    /// Seconds for the page slide and for the arrow buttons' fades.
    /// </summary>
    private const float MOVE_ANIMATION_DURATION = 0.25f;
    /// <summary>
    /// Seconds for a hover zone to fade between FADE_ALPHA and full alpha.
    /// </summary>
    private const float FADE_ANIMATION_DURATION = 0.125f;
    /// <summary>
    /// Alpha of a hover zone while the pointer is not over it.
    /// </summary>
    private const float FADE_ALPHA = 0.5f;

    [SerializeField]
    private RectTransform _viewport;

    [SerializeField]
    private RectTransform _indicatorsParent;

    [SerializeField]
    private TutorialStepIndicator _indicatorPrefab;

    [SerializeField]
    private Button _previousStepButton;

    [SerializeField]
    private Button _nextStepButton;

    [SerializeField]
    private Button _closeButton;

    [SerializeField]
    private RectTransform _previousStepArrow;

    [SerializeField]
    private RectTransform _nextStepArrow;

    [SerializeField]
    private CanvasGroup _previousStepButtonCanvasGroup;

    [SerializeField]
    private CanvasGroup _nextStepButtonCanvasGroup;

    [SerializeField]
    private CanvasGroup _indicatorsPreviousStepCanvasGroup;

    [SerializeField]
    private CanvasGroup _indicatorsNextStepCanvasGroup;

    [SerializeField]
    private LocalizableText _indicatorsNextStepLocalizableText;

    /// <summary>
    /// Entry i is the indicator for step i; the list stays empty for tutorials with one step, so
    /// every loop over it then does nothing.
    /// </summary>
    private List<TutorialStepIndicator> _indicators = new List<TutorialStepIndicator>();
    private int _currentStep;
    /// <summary>
    /// Read once in Bind; it is both the grid cell size and the distance the grid moves per step.
    /// </summary>
    private Vector2 _viewportSize;
    private GridLayoutGroup _grid;
    /// <summary>
    /// Set by pointer-enter on a hover zone and cleared on exit or indicator click;
    /// UpdateNavigationButtons restores each zone's alpha from these flags after a step change.
    /// </summary>
    private bool _indicatorsPreviousStepHighlight;
    private bool _indicatorsNextStepHighlight;

    protected override void Start()
    {
        base.Start();

        _previousStepButton.onClick.AddListener(ShowPreviousStep);
        _nextStepButton.onClick.AddListener(ShowNextStep);
        _closeButton.onClick.AddListener(CloseWindow);

        // Entering a hover zone fades it to full alpha and marks only that zone highlighted;
        // leaving fades it back to FADE_ALPHA; clicking steps in the same way as the arrow
        // buttons.
        Utilities.AddEventTrigger(_indicatorsPreviousStepCanvasGroup.gameObject, EventTriggerType.PointerEnter, () => {
            _indicatorsPreviousStepHighlight = true;
            _indicatorsNextStepHighlight = false;
            // Stops a fade still in progress so the enter and exit tweens do not run against each
            // other.
            _indicatorsPreviousStepCanvasGroup.DOKill();
            _indicatorsPreviousStepCanvasGroup.DOFade(1, FADE_ANIMATION_DURATION);
        });

        Utilities.AddEventTrigger(_indicatorsPreviousStepCanvasGroup.gameObject, EventTriggerType.PointerExit, () => {
            _indicatorsPreviousStepHighlight = false;
            _indicatorsNextStepHighlight = false;
            _indicatorsPreviousStepCanvasGroup.DOKill();
            _indicatorsPreviousStepCanvasGroup.DOFade(FADE_ALPHA, FADE_ANIMATION_DURATION);
        });

        Utilities.AddEventTrigger(_indicatorsPreviousStepCanvasGroup.gameObject, EventTriggerType.PointerClick, () => {
            ShowPreviousStep();
        });

        Utilities.AddEventTrigger(_indicatorsNextStepCanvasGroup.gameObject, EventTriggerType.PointerEnter, () => {
            _indicatorsNextStepHighlight = true;
            _indicatorsPreviousStepHighlight = false;
            _indicatorsNextStepCanvasGroup.DOKill();
            _indicatorsNextStepCanvasGroup.DOFade(1, FADE_ANIMATION_DURATION);
        });

        Utilities.AddEventTrigger(_indicatorsNextStepCanvasGroup.gameObject, EventTriggerType.PointerExit, () => {
            _indicatorsNextStepHighlight = false;
            _indicatorsPreviousStepHighlight = false;
            _indicatorsNextStepCanvasGroup.DOKill();
            _indicatorsNextStepCanvasGroup.DOFade(FADE_ALPHA, FADE_ANIMATION_DURATION);
        });


        Utilities.AddEventTrigger(_indicatorsNextStepCanvasGroup.gameObject, EventTriggerType.PointerClick, () => {
            ShowNextStep();
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _previousStepButton.onClick.RemoveAllListeners();
        _nextStepButton.onClick.RemoveAllListeners();
        _closeButton.onClick.RemoveAllListeners();
    }

    protected override void Bind()
    {
        base.Bind();

        // With a single step there is nothing to navigate, so the indicators and both arrow groups
        // are hidden in the else branch.
        if (Model.Tutorial.Steps.Count > 1)
        {
            var arrowScale = new Vector3(0.85f, 0.85f, 1f);
            // Loops forever (-1), pulsing each arrow between its current scale and 0.85 over half
            // a second each way.
            _previousStepArrow.DOScale(arrowScale, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            _nextStepArrow.DOScale(arrowScale, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

            // Paging starts at step 0, so the previous arrow begins invisible and non-interactive.
            _previousStepButtonCanvasGroup.alpha = 0f;
            SetArrowState(_previousStepButton, false);

            for (int i = 0; i < Model.Tutorial.Steps.Count; ++i)
            {
                var go = Instantiate(_indicatorPrefab.gameObject);
                go.transform.SetParent(_indicatorsParent);
                // SetParent keeps the world transform, so the scale under the new parent is reset
                // to one.
                go.transform.localScale = Vector3.one;

                TutorialStepIndicator indicator = go.GetComponent<TutorialStepIndicator>();
                indicator.Index = i;
                // Indicators report their own Index, which leads to GoToStep and the separator
                // refresh.
                indicator.OnIndicatorClick += OnIndicatorClick;
                indicator.OnIndicatorHighlighted += OnIndicatorHighlighted;
                indicator.SetInteractable(true);
                indicator.Selected = false;

                _indicators.Add(indicator);
            }

            _currentStep = 0;
            // Step 0 starts selected and cannot be clicked because it is already shown.
            _indicators[_currentStep].Selected = true;
            _indicators[_currentStep].SetInteractable(false);
        }
        else
        {
            _indicatorsParent.gameObject.SetActive(false);
            _previousStepButtonCanvasGroup.gameObject.SetActive(false);
            _nextStepButtonCanvasGroup.gameObject.SetActive(false);
        }
            
        _viewportSize = _viewport.rect.size;
        _grid = Model.Tutorial.GetComponent<GridLayoutGroup>();
        // Each cell is exactly one viewport, so step n sits at x = n times the viewport width
        // inside the grid.
        _grid.cellSize = _viewportSize;
        _grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        _grid.constraintCount = 1;
        // Passing false keeps the local layout values, and the position is then zeroed so step 0
        // fills the viewport.
        Model.Tutorial.transform.SetParent(_viewport, false);
        Model.Tutorial.transform.localPosition = Vector3.zero;

        _indicatorsPreviousStepCanvasGroup.alpha = FADE_ALPHA;
        _indicatorsNextStepCanvasGroup.alpha = FADE_ALPHA;

        UpdateNavigationButtons();
        UpdateIndicatorsSeparationLines();

        // Reports step 0 as soon as the window opens; later steps are reported from GoToStep.
        SendAnalytics();
    }

    protected override void Unbind()
    {
        base.Unbind();

        Clear();
    }

    private void SendAnalytics()
    {
        // The event is skipped when the model, its tutorial or the tutorial name is missing.
        if (Model != null && Model.Tutorial != null && !string.IsNullOrEmpty(Model.Tutorial.Name))
        {
            AnalyticsManager.Instance.Send(EFTutorial.Instance.CreateTutorialEvent(Model.Tutorial.Name, _currentStep));
        }
    }

    private void OnIndicatorClick(int index)
    {
        // A click changes the step, so neither hover zone should stay marked highlighted.
        _indicatorsNextStepHighlight = false;
        _indicatorsPreviousStepHighlight = false;

        GoToStep(index);
        UpdateIndicatorsSeparationLines();
    }

    /// <summary>
    /// Highlight changes alter which separators must hide, so only the lines are refreshed.
    /// </summary>
    private void OnIndicatorHighlighted(int index)
    {
        UpdateIndicatorsSeparationLines();
    }

    /// <summary>
    /// Hides the separators around any selected or highlighted indicator: its own two lines and the
    /// neighbours' lines facing it. For example, with four indicators and index 1 selected, index 0
    /// hides its right line, index 1 hides both, index 2 hides its left line, and index 3 keeps
    /// both.
    /// </summary>
    private void UpdateIndicatorsSeparationLines()
    {
        for (int i = 0; i < _indicators.Count; ++i)
        {
            TutorialStepIndicator indicator = _indicators[i];

            indicator.SetLeftLineActive(true);
            indicator.SetRightLineActive(true);

            if (indicator.Selected || indicator.Highlighted)
            {
                indicator.SetLeftLineActive(false);
                indicator.SetRightLineActive(false);
            }

            if (i > 0)
            {
                TutorialStepIndicator indicatorLeft = _indicators[i - 1];

                if (indicatorLeft.Selected || indicatorLeft.Highlighted)
                {
                    indicator.SetLeftLineActive(false);
                }
            }
            if (i < _indicators.Count - 1)
            {
                TutorialStepIndicator indicatorRight = _indicators[i + 1];

                if (indicatorRight.Selected || indicatorRight.Highlighted)
                {
                    indicator.SetRightLineActive(false);
                }
            }
        }
    }

    /// <summary>
    /// In-range steps move the page. A step past the last one closes the window, and a negative
    /// step is ignored. For example, with 3 steps, step 3 closes and step -1 does nothing.
    /// </summary>
    private void GoToStep(int step)
    {
        if (step >= 0 && step < Model.Tutorial.Steps.Count)
        {
            _currentStep = step;
            SendAnalytics();
            AnimateMove();
        }
        else
        {
            if (step >= Model.Tutorial.Steps.Count)
            {
                CloseWindow();
            }
        }
    }

    private void Clear()
    {
        for (int i = 0; i < _indicators.Count; ++i)
        {
            Destroy(_indicators[i].gameObject);
        }
        _indicators.Clear();

        if (_viewport.childCount > 0)
        {
            // Collects the viewport's children, including the Tutorial object moved there in Bind,
            // before destroying each one.
            var children = new List<Transform>();

            for (int i = 0; i < _viewport.childCount; ++i)
            {
                children.Add(_viewport.GetChild(i));
            }

            for (int i = 0; i < children.Count; ++i)
            {
                Destroy(children[i].gameObject);
            }
        }       
    }

    private void ShowNextStep()
    {
        GoToStep(_currentStep + 1);
    }

    private void ShowPreviousStep()
    {
        GoToStep(_currentStep - 1);
    }

    /// <summary>
    /// Fades the arrows and moves the selection at once, but keeps indicators and arrows disabled
    /// until the slide finishes so no new step can start mid-slide from them.
    /// </summary>
    private void AnimateMove()
    {
        UpdateNavigationButtons();

        SetArrowState(_nextStepButton, false);
        SetArrowState(_previousStepButton, false);

        foreach (var indicator in _indicators)
        {
            indicator.SetInteractable(false);
            indicator.Selected = indicator.Index == _currentStep;
        }

        UpdateIndicatorsSeparationLines();

        // A newer step cancels a slide still in progress; DOTween does not run the completion
        // callback of a killed tween, so only the latest slide re-enables the controls.
        _grid.transform.DOKill();
        // Target x is minus the step times the viewport width, for example step 2 with an 800-unit
        // viewport moves the grid to -1600.
        _grid.transform.DOLocalMoveX(-_currentStep * _viewportSize.x, MOVE_ANIMATION_DURATION)
                       .OnComplete(() => {
                          foreach (var indicator in _indicators)
                          {
                              // Every indicator except the current step's becomes clickable again.
                              indicator.SetInteractable(indicator.Index != _currentStep);
                          }

                          // The next arrow stays disabled on the last step and the previous arrow
                          // on the first.
                          SetArrowState(_nextStepButton, _currentStep != Model.Tutorial.Steps.Count - 1);
                          SetArrowState(_previousStepButton, _currentStep != 0);

                          UpdateIndicatorsSeparationLines();
                      })
                      .SetEase(Ease.InOutQuad);
        
    }

    /// <summary>
    /// Each arrow needs a CursorHandler on itself or a child, because it is toggled together with
    /// the button's interactability.
    /// </summary>
    private void SetArrowState(Button arrow, bool active)
    {
        arrow.interactable = active;
        arrow.GetComponentInChildren<CursorHandler>().enabled = active;
    }

    private void UpdateNavigationButtons()
    {
        _previousStepButtonCanvasGroup.DOKill();
        // The previous button fades out and stops catching clicks on the first step; the next
        // button does the same on the last step.
        _previousStepButtonCanvasGroup.DOFade(_currentStep == 0 ? 0 : 1, MOVE_ANIMATION_DURATION);
        _previousStepButtonCanvasGroup.blocksRaycasts = _currentStep != 0;

        _nextStepButtonCanvasGroup.DOKill();
        _nextStepButtonCanvasGroup.DOFade(_currentStep == Model.Tutorial.Steps.Count - 1 ? 0 : 1, MOVE_ANIMATION_DURATION);
        _nextStepButtonCanvasGroup.blocksRaycasts = _currentStep < Model.Tutorial.Steps.Count - 1;

        _indicatorsPreviousStepCanvasGroup.gameObject.SetActive(_currentStep != 0);
        _indicatorsNextStepCanvasGroup.gameObject.SetActive(Model.Tutorial.Steps.Count > 0 || _currentStep < Model.Tutorial.Steps.Count - 1);

        // Restores each zone's alpha to its hover state, because a step change can happen while
        // the pointer is over a zone.
        _indicatorsPreviousStepCanvasGroup.alpha = _indicatorsPreviousStepHighlight ? 1f : FADE_ALPHA;
        _indicatorsNextStepCanvasGroup.alpha = _indicatorsNextStepHighlight ? 1f : FADE_ALPHA;

        // On the last step the next zone is labelled as close, and clicking it then asks GoToStep
        // for a step past the end, which closes the window.
        _indicatorsNextStepLocalizableText.IDS = _currentStep < Model.Tutorial.Steps.Count - 1 ? "IDS_NEXT" : "IDS_CLOSE";
    }

}
