/*
 * A chat variant on channel -5 that follows the table's RoomChatModel and shows its content only
 * for tournament tables. On Start it instantiates a not-available placeholder under
 * _notAvailableParent and sizes it to that parent. UpdateState runs after Start, Bind and Unbind,
 * showing either the content parent or the placeholder parent, or neither when there is no model
 * or no table logic.
 */
using UnityEngine;

public class RoomChatView : ChatView
{
    [SerializeField]
    private RectTransform  _contentParent;
    [SerializeField]
    private GameObject     _notAvailablePrefab;
    [SerializeField]
    private RectTransform  _notAvailableParent;

    private GameObject     _notAvailable;


    protected override int GetChannelId()
    {
        return -5;
    }

    /// <summary>
    /// Unlike the base version, a null or empty GID keeps the current Model rather than clearing
    /// it.
    /// </summary>
    protected override void UpdateModel(string tableGID)
    {
        if (string.IsNullOrEmpty(tableGID) == false)
        {
            GameTableLogic     tableLogic  = TableManager.Instance.GetGameTableLogic(tableGID);
            if (tableLogic != null)
            { Model = tableLogic.RoomChatModel; }
        }
    }

    protected override void Start()
    {
        base.Start();

        _notAvailable = Instantiate(_notAvailablePrefab);

        RectTransform dummyRectTransform  = _notAvailable.GetComponent<RectTransform>();
        dummyRectTransform.SetParent(_notAvailableParent);
        // Unit scale and zero offsets put the placeholder's edges on its anchors within the new
        // parent.
        dummyRectTransform.localScale     = Vector3.one;
        dummyRectTransform.offsetMin      = Vector2.zero;
        dummyRectTransform.offsetMax      = Vector2.zero;

        UpdateState();
    }

    protected override void Bind()
    {
        base.Bind();

        UpdateState();
    }

    protected override void Unbind()
    {
        base.Unbind();

        UpdateState();
    }

    private void UpdateState()
    {
        _contentParent.gameObject.SetActive(IsContentActive());
        _notAvailableParent.gameObject.SetActive(IsDummyActive());
    }

    /// <summary>
    /// Content is shown only when the model's table exists and is a tournament table.
    /// </summary>
    private bool IsContentActive()
    {
        if (TableManager.Instance != null && Model != null)
        {
            GameTableLogic     tableLogic  = TableManager.Instance.GetGameTableLogic(Model.TableGID.Value);
            if (tableLogic != null)
            { return tableLogic.IsTournamentTable; }
            else
            { return false; }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The placeholder is shown only for an existing non-tournament table, so at most one of the
    /// two checks is true.
    /// </summary>
    private bool IsDummyActive()
    {
        if (TableManager.Instance != null && Model != null)
        {
            return TableManager.Instance.GetGameTableLogic(Model.TableGID.Value) != null && 
                   !TableManager.Instance.GetGameTableLogic(Model.TableGID.Value).IsTournamentTable;
        }
        else
        {
            return false;
        }
    }
}
