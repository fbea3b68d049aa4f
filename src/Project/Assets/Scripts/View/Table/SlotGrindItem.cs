/*
 * Seat badge that shows a player's grind progress: a ring sprite for cash grind or a trophy sprite
 * for arena milestones, loaded from Resources by milestone count. SetIndex rotates the root by a
 * per-seat angle for the table size and rotates the panel back by the same angle, so the panel
 * stays upright. SetPlayerId moves the milestone listener from the previous player's grind info to
 * the new player's. Clicks on the panel button are passed on to OnClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotGrindItem : MonoBehaviour
{
    public System.Action OnClick;

    [SerializeField]
    private float[] _angles2;
    [SerializeField]
    private float[] _angles6;
    [SerializeField]
    private float[] _angles10;

    [SerializeField]
    private RectTransform _root;
    [SerializeField]
    private RectTransform _panel;
    [SerializeField]
    private Button _panelButton;
    [SerializeField]
    private Image _loader;

    private PlayerCashGrindBasicInfo _grindInfo;
    /// <summary>
    /// Selects which milestone field is listened to; ClearGrindInfo reads it to remove the listener
    /// from the same field.
    /// </summary>
    private bool _isCashGrind;

    private int _playerId;

    public void Awake()
    {
        _panel.gameObject.SetActive(false);
        // Clicks only count where the button image's alpha is at least 0.05, so transparent
        // corners let clicks through.
        _panelButton.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.05f;
        _panelButton.onClick.AddListener(delegate { OnClick?.Invoke(); });
    }

    public void OnDestroy()
    {
        ClearGrindInfo();
    }

    /// <summary>
    /// A negative index leaves the rotation alone. Each angle array needs one entry per seat index,
    /// and table sizes other than these three use an angle of 0.
    /// </summary>
    public void SetIndex(int index, TableSlotCount slotCount)
    {
        if (index >= 0)
        {
            float angle = 0;
            switch (slotCount)
            {
                case TableSlotCount.SLOTS2:
                    angle = _angles2[index];
                    break;
                case TableSlotCount.SLOTS6:
                    angle = _angles6[index];
                    break;
                case TableSlotCount.SLOTS10:
                    angle = _angles10[index];
                    break;
            }

            _root.localRotation = Quaternion.Euler(0, 0, angle);
            _panel.localRotation = Quaternion.Euler(0, 0, -angle);
        }
    }

    public void SetPlayerId(int playerId, bool isCashGrind)
    {
        // The mode is stored on every call, but listeners are swapped only when the player ID
        // changes.
        _isCashGrind = isCashGrind;
        if (_playerId != playerId)
        {
            // Detaches from the old player's info before switching; a player ID of zero or less
            // hides the panel and leaves no listener.
            ClearGrindInfo();
            _playerId = playerId;
            if (playerId > 0)
            {
                _grindInfo = Singleton<GrindManager>.Instance.GetCashGrindBasicInfo(playerId);
                if (_isCashGrind)
                {
                    _grindInfo.MilestonesCompleted.AddListener(OnGrindChanged, true);
                }
                else
                {
                    _grindInfo.ArenaMilestonesCompleted.AddListener(OnGrindChanged, true);
                }
            }
            else
            {
                _panel.gameObject.SetActive(false);
            }
        }
    }

    private void ClearGrindInfo()
    {
        if (_grindInfo != null)
        {
            if (_isCashGrind)
            {
                _grindInfo.MilestonesCompleted.RemoveListener(OnGrindChanged);
            }
            else
            {
                _grindInfo.ArenaMilestonesCompleted.RemoveListener(OnGrindChanged);
            }
        }
        _grindInfo = null;
    }

    /// <summary>
    /// The panel is hidden first and shown again only when the count is positive. For example, 3
    /// cash milestones load "Bundles/grind_common/mini_ring_3".
    /// </summary>
    private void OnGrindChanged(int value)
    {
        _panel.gameObject.SetActive(false);
        if ((_isCashGrind && _grindInfo.MilestonesCompleted.Value > 0) ||
            (!_isCashGrind && _grindInfo.ArenaMilestonesCompleted.Value > 0))
        {
            string spriteName = _isCashGrind
                ? "mini_ring_" + _grindInfo.MilestonesCompleted.Value
                : "mini_trophy_" + _grindInfo.ArenaMilestonesCompleted.Value;
            _loader.sprite = Resources.Load<Sprite>("Bundles/grind_common/" + spriteName);
            _panel.gameObject.SetActive(true);
        }
    }
}
