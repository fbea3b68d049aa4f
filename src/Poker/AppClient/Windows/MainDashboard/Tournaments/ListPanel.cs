/*
 * Hands out copies of one prefab as list rows and reuses them. ClearItems deactivates and pools
 * all rows given out, and RequestItem reuses the most recently pooled row before creating a new
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject _itemPrefab;

    [SerializeField]
    private Transform _content;

    private readonly List<GameObject> _items = new List<GameObject>();

    private readonly List<GameObject> _pool = new List<GameObject>();

    public GameObject RequestItem()
    {
        GameObject item;
        if (_pool.Count > 0)
        {
            item = _pool[_pool.Count - 1];
            _pool.RemoveAt(_pool.Count - 1);
        }
        else
        {
            // New rows go under the content transform, or under this object when none is set.
            item = Instantiate(_itemPrefab, _content != null ? _content : transform, false);
        }
        // Moving the row last means its on-screen order follows the order of requests, including
        // for reused rows.
        item.transform.SetAsLastSibling();
        item.SetActive(true);
        _items.Add(item);
        return item;
    }

    public void ClearItems()
    {
        foreach (GameObject item in _items)
        {
            item.SetActive(false);
            _pool.Add(item);
        }
        _items.Clear();
    }
}
