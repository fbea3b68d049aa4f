/*
 * Drives the play dashboard: buttons pass clicks to the controller, and a vertical list gets one
 * button per arena from the model, plus placeholder buttons as padding. Bind wires the button
 * listeners and model events. While no stakes configs exist, it disables the three game buttons
 * and waits for the stakes-config event to enable them. The model's arena-info event rebuilds the
 * list, while ticket and bonus events only refresh the layouts of the existing buttons. A move on
 * the sibling SwipeableView freezes vertical scrolling while it lasts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlayView : View<PlayModel, PlayController>
{
   [SerializeField] Button _quickPlay = null;
   [SerializeField] Button _playHoldem = null;
   [SerializeField] Button _playOmaha = null;
   [SerializeField] Button _playOmahaWide = null;

   [SerializeField] GameObject _playLiveProGroup = null;
   [SerializeField] GameObject _playOmahaGroup = null;

   [SerializeField] VerticalLayoutGroup _arenaList = null;
   [SerializeField] GameObject _arenaButtonPrefab = null;
   /// <summary>
   /// Lower bound on the list length; CreateArenaButtons pads with placeholder buttons up to this
   /// count.
   /// </summary>
   [SerializeField] int _minimalArenaButtons = 3;
   /// <summary>
   /// Backgrounds and prize colours are indexed by the button's position in the list, not by arena.
   /// </summary>
   [SerializeField] Sprite[] _arenaImages = null;
   [SerializeField] Color[] _arenaPrizeColors = null;

   [SerializeField] ScrollRect _scrollRect = null;

   protected override void Awake()
   {
      base.Awake();

      // Falls back to the shared play model from the dashboard container when none was assigned,
      // so Bind and the handlers have a model to use.
      if (Model == null)
      {
         Model = Singleton<DashboardModelsContainer>.Instance.PlayModel;
      }

      // Game number 3000 shows the live pro group and hides the Omaha group; any other value does
      // the reverse, so exactly one of the two is active.
      int gameNumber = Singleton<MobileAppParams>.Instance.GetStartParams().GameNumber;
      _playLiveProGroup.SetActive(gameNumber == 3000);
      _playOmahaGroup.SetActive(!(gameNumber == 3000));
   }

   protected override void Bind()
   {
      _quickPlay.onClick.AddListener(Controller.QuickPlay);
      _playHoldem.onClick.AddListener(Controller.PlayPrimary);
      _playOmaha.onClick.AddListener(Controller.PlaySecondary);
      _playOmahaWide.onClick.AddListener(Controller.PlayPrimary);

      Model.OnArenaInfoUpdated += CreateArenaButtons;
      Model.OnTicketsCountUpdate += UpdateArenaButtons;
      Model.OnArenaBonusUpdated += UpdateArenaButtons;

      // With no stakes configs loaded yet, the game buttons stay disabled until UpdatePlayButtons
      // sees at least one config.
      if (Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.StakesConfigs.Count == 0)
      {
         Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OnStakesConfigChanges += UpdatePlayButtons;
         _playOmaha.interactable = false;
         _playHoldem.interactable = false;
         _playOmahaWide.interactable = false;
      }

      // Builds and refreshes the list once now, because the model events only fire on later
      // changes.
      CreateArenaButtons();
      UpdateArenaButtons();
   }

   protected override void Unbind()
   {
      _quickPlay.onClick.RemoveListener(Controller.QuickPlay);
      _playHoldem.onClick.RemoveListener(Controller.PlayPrimary);
      _playOmaha.onClick.RemoveListener(Controller.PlaySecondary);
      _playOmahaWide.onClick.RemoveListener(Controller.PlayPrimary);

      Model.OnArenaInfoUpdated -= CreateArenaButtons;
      Model.OnTicketsCountUpdate -= UpdateArenaButtons;
      Model.OnArenaBonusUpdated -= UpdateArenaButtons;

      // Buttons that are still disabled mean UpdatePlayButtons has not yet found configs, so its
      // stakes-config handler is still attached and is removed here.
      if (!_playOmaha.interactable)
      {
         Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OnStakesConfigChanges -= UpdatePlayButtons;
      }
   }

   protected override void Start()
   {
      base.Start();

      SwipeableView swipeableView = GetComponent<SwipeableView>();
      swipeableView.OnMove += OnMove;
   }

   protected override void OnDestroy()
   {
      SwipeableView swipeableView = GetComponent<SwipeableView>();
      swipeableView.OnMove -= OnMove;
      base.OnDestroy();
   }

   void OnMove(bool move)
   {
      // Locks vertical scrolling while a swipe move is in progress, so a horizontal swipe does not
      // also scroll the arena list.
      _scrollRect.vertical = !move;
   }

   void UpdatePlayButtons()
   {
      if (Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.StakesConfigs.Count > 0)
      {
         // Detaches itself once configs exist, so the buttons are enabled only once; Unbind then
         // reads their interactable state to know the handler is gone.
         Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OnStakesConfigChanges -= UpdatePlayButtons;
         _playOmaha.interactable = true;
         _playHoldem.interactable = true;
         _playOmahaWide.interactable = true;
      }
   }

   void CreateArenaButtons()
   {
      Transform parent = _arenaList.transform;

      for (int i = parent.childCount - 1; i >= 0; --i)
      {
         // Destroy only takes effect at the end of the frame, so DetachChildren below removes the
         // old buttons from the parent at once, and the new buttons are the only children from
         // then on.
         Destroy(parent.GetChild(i).gameObject);
      }
      parent.DetachChildren();

      int arenaIdx = 0;

      foreach (string jackpotArena in Model.ArenaOrder)
      {
         PlayArenaButtonView arenaButtonView = CreateArenaButtonView(parent, jackpotArena, arenaIdx, false);
         // Each lambda gets its own copy of the arena name, so every button launches the arena it
         // was built for.
         string arenaTemp = jackpotArena;
         arenaButtonView.OnClick = () => { PlayArenaUtilities.PlayArena(arenaTemp); };
         arenaButtonView.OnRequestBonusRefresh = () => { Controller.RequestJackpotArenaBonusInfo(); };

         arenaIdx++;
      }

      //Copying empty buttons if arena button under min size
      for (; arenaIdx < _minimalArenaButtons; ++arenaIdx)
      {
         CreateArenaButtonView(parent, PlayArenaUtilities.DefaultArena(arenaIdx), arenaIdx, true);
      }
   }

   void UpdateArenaButtons()
   {
      foreach (PlayArenaButtonView arenaButtonView in GetComponentsInChildren<PlayArenaButtonView>())
      {
         arenaButtonView.UpdateLayout();
      }
   }

   PlayArenaButtonView CreateArenaButtonView(Transform parent, string arena, int index, bool placeholder)
   {
      GameObject view = Instantiate(_arenaButtonPrefab, parent, false);
      PlayArenaButtonView arenaButtonView = view.GetComponent<PlayArenaButtonView>();
      PlayArenaButtonModel buttonModel = Model.GetArenaButtonModel(arena);
      buttonModel.Placeholder = placeholder;
      arenaButtonView.Model = buttonModel;
      arenaButtonView.SetTitle(JackpotArenaUtilities.GetArenaDashboardIDSFromType(arena));
      // A missing array, or a position past the end of one, gets a null sprite or white; for
      // example, with two images index 2 gets null.
      arenaButtonView.SetBackground(_arenaImages != null && index < _arenaImages.Length ? _arenaImages[index] : null,
         _arenaPrizeColors != null && index < _arenaPrizeColors.Length ? _arenaPrizeColors[index] : Color.white);

      return arenaButtonView;
   }
}
