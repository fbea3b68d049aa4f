/*
 * Shows one level of the jackpot arena grind collection, either with its progress and prizes or in
 * a claimed state. The model is the dashboard's shared collection model. Bind subscribes to grind
 * manager events, three buttons and Level changes, and Unbind removes the same set. Each level
 * change or grind event goes through FadeDetailsCanvasWithAction, which fades the details out,
 * rebuilds them with UpdateView while hidden, and fades them back in. Button clicks are handed to
 * the controller.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaGrindCollectionView : View<ArenaGrindCollectionModel, ArenaGrindCollectionController>
{
	[SerializeField]
	private Image _icon = null;
	[SerializeField]
	private Color _disabledTint = new Color();
	[SerializeField]
	private LocalizableText _levelName = null;
	[SerializeField]
	private Text _progressPoints = null;
	[SerializeField]
	private Text _progressPercent = null;
	[SerializeField]
	private Image _progressFill = null;
	[SerializeField]
	private ListPanel _prizes = null;
	[SerializeField]
	private Button _playMore = null;
	[SerializeField]
	private Button _claim = null;
	[SerializeField]
	private Button _goToNextLevel = null;
	[SerializeField]
	private GameObject _progressPanel = null;
	[SerializeField]
	private GameObject _prizesPanel = null;
	[SerializeField]
	private Color _highlightedTextColor = new Color();
	[SerializeField]
	private CanvasGroup _levelDetailsCanvasGroup = null;
	/// <summary>
	/// Both arrays are indexed by Model.Level.Value in UpdateView, so each needs an entry for every
	/// reachable level; Level 2 reads the id at index 2 and the sprite at index 2.
	/// </summary>
	[SerializeField]
	private string[] _arenaGrindIds;
	[SerializeField]
	private Sprite[] _arenaGrindIcons;
	[SerializeField]
	private float _levelDetailsFadeDuration = 0.25f;

	protected override void Awake()
	{
		base.Awake();

		// The shared instance from the dashboard container is used, so the view and the controller
		// act on the same Level field.
		Model = Singleton<DashboardModelsContainer>.Instance.ArenaGrindCollectionModel;
	}

	protected override void Bind()
	{
		base.Bind();

		Singleton<GrindManager>.Instance.OnJackpotArenaGrindChanged += OnJackpotArenaGrindChanged;
		Singleton<GrindManager>.Instance.OnJackpotArenaGrindMilestoneClaimChanged += OnJackpotArenaGrindMilestoneClaimChanged;

		_playMore.onClick.AddListener(OnPlayMoreClick);
		_claim.onClick.AddListener(OnClaimClick);
        _goToNextLevel.onClick.AddListener(OnGoToNextCollectionClick);
        
        Model.Level.AddListener(OnLevelChanged, initValue: true);

		// Calling UpdateView directly fills the panel at once, because refreshes scheduled through
		// the fade only run after the fade-out step.
		UpdateView();
	}

	protected override void Unbind()
	{
		base.Unbind();

		// Unsubscribing from the grind manager is skipped if its instance no longer exists when
		// this view unbinds.
		if (Singleton<GrindManager>.Instance)
		{
			Singleton<GrindManager>.Instance.OnJackpotArenaGrindChanged -= OnJackpotArenaGrindChanged;
			Singleton<GrindManager>.Instance.OnJackpotArenaGrindMilestoneClaimChanged -= OnJackpotArenaGrindMilestoneClaimChanged;
		}

		_playMore.onClick.RemoveListener(OnPlayMoreClick);
		_claim.onClick.RemoveListener(OnClaimClick);
		_goToNextLevel.onClick.RemoveListener(OnGoToNextCollectionClick);

		Model.Level.RemoveListener(OnLevelChanged);
    }

    private void OnLevelChanged(int value)
    {
        FadeDetailsCanvasWithAction(UpdateView);
    }

	private void OnPlayMoreClick()
	{
		Controller.PlayMore();
	}

	private void OnClaimClick()
	{
		// The claim button stays disabled until the next UpdateView turns it back on, so a second
		// tap cannot send another claim while the first is pending.
		_claim.interactable = false;
		Controller.ClaimMilestone();
	}

	private void OnJackpotArenaGrindChanged()
	{
		FadeDetailsCanvasWithAction(UpdateView);
	}

	private void OnJackpotArenaGrindMilestoneClaimChanged()
	{
		FadeDetailsCanvasWithAction(UpdateView);
	}

    private void OnGoToNextCollectionClick()
    {
        Controller.GoToNextLevel();
    }

	/// <summary>
	/// Builds a fade-out, callback, fade-in sequence. With the default duration of 0.25, alpha
	/// reaches 0 at 0.25 s, the action runs there while nothing is visible, and alpha is back at 1
	/// at 0.5 s.
	/// </summary>
	private void FadeDetailsCanvasWithAction(System.Action action)
	{
		Sequence sequence = DOTween.Sequence();
		_levelDetailsCanvasGroup.DOKill();
		sequence.Append(_levelDetailsCanvasGroup.DOFade(0, _levelDetailsFadeDuration));
		sequence.AppendCallback(() => {action?.Invoke();});
		sequence.Append(_levelDetailsCanvasGroup.DOFade(1, _levelDetailsFadeDuration));
	}

	private void UpdateView()
	{
		_levelName.IDS = _arenaGrindIds[Model.Level.Value];

		JackpotArenaGrind jackpotArenaGrind = Singleton<GrindManager>.Instance.JackpotArenaGrind;
		// Whether the displayed level is claimed decides the layout below: claimed levels show
		// only the icon and possibly the next-level button.
		bool isMilestoneClaimed = jackpotArenaGrind.IsMilestoneClaimed(Model.Level.Value);

		 _icon.sprite = _arenaGrindIcons[Model.Level.Value];
		// Claimed levels show the icon in full color, unclaimed ones in the configured disabled
		// tint.
		_icon.color = isMilestoneClaimed ? Color.white : _disabledTint;

        // Every refresh re-enables all three buttons, which undoes the disabling done in
        // OnClaimClick.
        _playMore.interactable = true;
        _claim.interactable = true;
        _goToNextLevel.interactable = true;

		if (isMilestoneClaimed)
		{
			_progressPanel.SetActive(false);
			_prizesPanel.SetActive(false);
			_playMore.gameObject.SetActive(false);
			_claim.gameObject.SetActive(false);
            // The next-level button appears only while the displayed level is below the grind's
            // current milestone. With a current milestone of 3, viewing claimed level 1 shows it,
            // and viewing level 3 hides it.
            _goToNextLevel.gameObject.SetActive(Model.Level.Value < jackpotArenaGrind.GetCurrentMilestone());
		}
		else
		{
            // Progress figures come from the grind's current milestone, not from the displayed
            // Level.
            int percent = jackpotArenaGrind.GetCurrentMilestonePercent();
			// Exactly 100 percent means the milestone is ready to claim, so the claim button
			// replaces the play-more button.
			bool isMilestoneCollected = percent == 100;
			_progressPanel.SetActive(true);
			_prizesPanel.SetActive(true);
			_playMore.gameObject.SetActive(!isMilestoneCollected);
			_claim.gameObject.SetActive(isMilestoneCollected);
            _goToNextLevel.gameObject.SetActive(false);

			// With 450 of 1000 points, this produces the colored "450" tag followed by "/1000".
			_progressPoints.text = GetTextWithColor(jackpotArenaGrind.GetCurrentMilestonePoints().ToString(), _highlightedTextColor) + "/" + jackpotArenaGrind.GetCurrentMilestonePointsRequired();
			_progressPercent.text = GetTextWithColor(percent.ToString(), _highlightedTextColor) + "%";
			// The float cast avoids integer division. With 45 percent, the fill is 0.45, whereas
			// 45 / 100 in integers would be 0.
			_progressFill.fillAmount = percent / (float)100;

			UpdatePrizes();
		}
	}

	/// <summary>
	/// Clears the prize list, converts each current prize's type string with
	/// TournamentPayoutLine.ParseTournamentPrizeType into a (type, value) pair, then requests one
	/// list item per pair in the original order and sets its prize.
	/// </summary>
	private void UpdatePrizes()
	{
		_prizes.ClearItems();
		List<System.Tuple<TournamentPrizeType, long>> list = new List<System.Tuple<TournamentPrizeType, long>>();
		List<CashGrindPrize> prizes = Singleton<GrindManager>.Instance.JackpotArenaGrind.GetCurrentPrizes();
		for (int i = 0; i < prizes.Count; i++)
		{
			CashGrindPrize prize = prizes[i];
			list.Add(new System.Tuple<TournamentPrizeType, long>(TournamentPayoutLine.ParseTournamentPrizeType(prize.type), prize.value));
		}

		foreach (var item in list)
		{
			_prizes.RequestItem().GetComponent<PrizeItem>().SetPrize(item.Item1, item.Item2);
		}
	}

	/// <summary>
	/// Wraps text in a rich-text color tag. ToHtmlStringRGBA yields eight hex digits including
	/// alpha, so opaque red gives "&lt;color=#FF0000FF&gt;text&lt;/color&gt;".
	/// </summary>
	private string GetTextWithColor(string text, Color color)
	{
		string hex = ColorUtility.ToHtmlStringRGBA(color);
		return "<color=#" + hex + ">" + text + "</color>";
	}
}
