/*
 * Shows the model's buddy list as one instantiated row per buddy, online buddies first. The rows
 * are rebuilt whenever the list reports an item added, removed or updated. Bind subscribes and
 * builds the rows, and Unbind unsubscribes and destroys them, so the two calls must pair up. A
 * row's nick is coloured when that buddy is the selected player and is fetched later when empty.
 * The row's button invites that buddy to the current table, and it is clickable only in the table
 * buddies panel type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayersPanel : View<PlayersPanelModel, EmptyController<PlayersPanelModel>>
{
    [SerializeField]
    private Transform _content;

    [SerializeField]
    private GameObject _rowPrefab;

    [SerializeField]
    private GameObject _emptyListInfo;

    [SerializeField]
    private Color _selectedColor = Color.white;

    [SerializeField]
    private Color _normalColor = Color.gray;

    private readonly List<GameObject> _rows = new List<GameObject>();

    protected override void Bind()
    {
        base.Bind();
        // With no list, no handler is attached and no rows are built; Unbind checks for the same
        // case.
        if (Model.BuddiesList == null)
            return;
        Model.BuddiesList.ItemAdded += OnBuddyChanged;
        Model.BuddiesList.ItemRemoved += OnBuddyChanged;
        Model.BuddiesList.ItemUpdated += OnBuddyUpdated;
        Rebuild();
    }

    protected override void Unbind()
    {
        base.Unbind();
        if (Model.BuddiesList != null)
        {
            Model.BuddiesList.ItemAdded -= OnBuddyChanged;
            Model.BuddiesList.ItemRemoved -= OnBuddyChanged;
            Model.BuddiesList.ItemUpdated -= OnBuddyUpdated;
        }
        ClearRows();
    }

    private void OnBuddyChanged(Buddy buddy)
    {
        Rebuild();
    }

    private void OnBuddyUpdated(int index, Buddy buddy)
    {
        Rebuild();
    }

    private void Rebuild()
    {
        ClearRows();
        // Sorts a copy, so the model's own order is left as it is.
        var buddies = new List<Buddy>(Model.BuddiesList);
        // This puts online buddies (true) before offline ones. List.Sort is not stable, so buddies
        // with the same status can come out in any order.
        buddies.Sort((a, b) => b.Online.CompareTo(a.Online));
        foreach (Buddy buddy in buddies)
        {
            GameObject row = Instantiate(_rowPrefab, _content, false);
            row.SetActive(true);
            Text nick = row.GetComponentInChildren<Text>();
            if (nick != null)
            {
                nick.text = buddy.Nick;
                nick.color = buddy.ID == Model.SelectedPlayerID ? _selectedColor : _normalColor;
                if (string.IsNullOrEmpty(buddy.Nick))
                {
                    // The reply can arrive after a rebuild has destroyed this row. Unity's ==
                    // treats a destroyed Text as null, so such a late reply is ignored.
                    Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(buddy.ID, info =>
                    {
                        if (nick != null)
                            nick.text = info.Nick;
                    });
                }
            }
            Button button = row.GetComponent<Button>();
            if (button != null)
            {
                // The ID is copied into a local so that each listener invites its own row's buddy.
                int playerId = buddy.ID;
                // In other panel types the button stays visible but cannot be clicked.
                button.interactable = Model.PanelType == PlayersPanelType.TABLE_BUDDIES_PANEL;
                button.onClick.AddListener(() => InviteToTable(playerId));
            }
            _rows.Add(row);
        }
        if (_emptyListInfo != null)
            _emptyListInfo.SetActive(buddies.Count == 0);
    }

    private void InviteToTable(int playerId)
    {
        string tableGID = Singleton<TableManager>.Instance.CurrentTableGID;
        // Converts the current table's GID to its table ID for the invitation, then switches to
        // the tables view.
        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendInviteToTableMessage(playerId, Singleton<TableManager>.Instance.TableIDFromTableGID(tableGID));
        Singleton<ViewsManager>.Instance.ShowTables();
    }

    /// <summary>
    /// Destroys only the rows this panel created; the prefab and the empty-list info object are
    /// left in place.
    /// </summary>
    private void ClearRows()
    {
        foreach (GameObject row in _rows)
            Destroy(row);
        _rows.Clear();
    }
}
