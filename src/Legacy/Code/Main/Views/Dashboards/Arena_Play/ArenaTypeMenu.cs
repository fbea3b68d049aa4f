/*
 * Drives the arena-type selector: a title and two arrows that step through the arena types listed
 * in the dashboard model. ChangeArena stores the type, enables each arrow unless the type sits at
 * that end of the list, and cross-fades the title to the type's localized name. An arrow click
 * sends an analytics event, invokes the public callback, recomputes the arrows and plays a sound.
 * A click never changes _currentArenaType itself. Awake hides the title and arrows until the first
 * ChangeArena.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArenaTypeMenu: MonoBehaviour
{
	[SerializeField]
	private Text						_arenaTypeText;
	[SerializeField]
	private Button						_leftArrow;
	[SerializeField]
	private Button						_rightArrow;
	[SerializeField]
	private Image						_leftArrowImage;
	[SerializeField]
	private Image						_rightArrowImage;

	public Action						OnLeftArrowClick;
	public Action						OnRightArrowClick;

	/// <summary>
	/// Set only through ChangeArena; UpdateArrow and the title animation read it.
	/// </summary>
	protected string					_currentArenaType;

	protected void Awake()
	{
		SetActiveButton(_leftArrow, false);
		SetActiveButton(_rightArrow, false);
		// Zero-duration fades set alpha to 0 at once, so the first ActivateArrows and title update
		// fade in from invisible.
		_arenaTypeText.DOFade(0f, 0f);
		_leftArrow.onClick.AddListener(LeftArrowClick);
		_rightArrow.onClick.AddListener(RightArrowClick);
		_leftArrowImage.DOFade(0f, 0f);
		_rightArrowImage.DOFade(0f, 0f);
	}

	protected void OnDestroy()
	{
		_leftArrow.onClick.RemoveAllListeners();
		_rightArrow.onClick.RemoveAllListeners();
	}

	#region public

	public void ChangeArena(string currentArenaType)
	{
		_currentArenaType				= currentArenaType;
		UpdateArrow();
		UpdateArenaTypeTitleWithAnimation();
	}

	#endregion
	#region private

	private void ActivateArrows()
	{
		_leftArrowImage.DOFade(1f, 0.1f).SetEase(Ease.Linear);
		_rightArrowImage.DOFade(1f, 0.1f).SetEase(Ease.Linear);
	}

	private void UpdateArenaTypeTitleWithAnimation()
	{
		ActivateArrows();
		
		// The localized ID is swapped in the fade-out's OnComplete, so the new name appears only
		// once the old one is fully transparent: 0.1 s out, then 0.1 s in.
		_arenaTypeText.DOFade(0f, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
			  {
				  _arenaTypeText.GetComponent<LocalizableText>().IDS = JackpotArenaUtilities.GetArenaTypeIDSFromType(_currentArenaType);
				  _arenaTypeText.DOFade(1f, 0.1f).SetEase(Ease.Linear);
			  });
	}

	private void UpdateArrow()
	{
		// E.g. with three types and the current one at index 1, both arrows are enabled; at index
		// 0 only the right one is, at index 2 only the left one.
		SetActiveButton(_leftArrow, Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.IndexOf(_currentArenaType) != 0);
		SetActiveButton(_rightArrow, Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.IndexOf(_currentArenaType) != Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.Count - 1);
		SetScaleArrow(_leftArrowImage.transform,_leftArrow.interactable);
		SetScaleArrow(_rightArrowImage.transform,_rightArrow.interactable);
	}

	private void SetScaleArrow(Transform transform,bool active)
	{
		// DOKill(true) completes and removes any running pulse before the scale is reset to 1, so
		// repeated updates never stack pulses.
		transform.DOKill(true);
		transform.localScale = Vector3.one;
		// Enabled arrows pulse endlessly between scale 1 and 0.8 every 0.5 s (loops -1, yoyo);
		// disabled ones stay at 1.
		if (active)
			transform.DOScale(new Vector3(0.8f,0.8f,1), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
	}

	private void LeftArrowClick()
	{
		Singleton<AnalyticsManager>.Instance.Send(Singleton<EFUI>.Instance.CreateChangeArenaEvent());
		OnLeftArrowClick();
		// Recomputed after the callback, so the arrow state reflects _currentArenaType as the
		// callback left it.
		UpdateArrow();
		Singleton<SoundManager>.Instance.PlaySound(SoundName.whoosh_sound, SoundType.SFX, "CONTEXT_GLOBAL");
	}

	private void RightArrowClick()
	{
		Singleton<AnalyticsManager>.Instance.Send(Singleton<EFUI>.Instance.CreateChangeArenaEvent());
		OnRightArrowClick();
		UpdateArrow();
		Singleton<SoundManager>.Instance.PlaySound(SoundName.whoosh_sound, SoundType.SFX, "CONTEXT_GLOBAL");
	}
	
	private static void SetActiveButton(Button button, bool active)
	{
		button.interactable				= active;
		// Each arrow button needs a CursorHandler component, toggled together with interactable.
		button.gameObject.GetComponent<CursorHandler>().enabled = active;
	}

	#endregion
}
