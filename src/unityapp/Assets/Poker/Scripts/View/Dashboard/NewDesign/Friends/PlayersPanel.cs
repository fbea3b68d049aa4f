using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// Buddies (or table players) page of Career: one row per player, online players first, the selected player marked.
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
        var buddies = new List<Buddy>(Model.BuddiesList);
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
            }
            _rows.Add(row);
        }
        if (_emptyListInfo != null)
            _emptyListInfo.SetActive(buddies.Count == 0);
    }

    private void ClearRows()
    {
        foreach (GameObject row in _rows)
            Destroy(row);
        _rows.Clear();
    }
}
