/*
 * Keeps the news item views shown under a content transform. AddItem reparents an item and resets
 * its scale. RemoveItem destroys the item's game object only if this view had added it.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewsView : MonoBehaviour
{
    [SerializeField]
    private Transform _content;

    private readonly List<INewsItemView> _items = new List<INewsItemView>();

    public void AddItem(INewsItemView item)
    {
        Transform itemTransform = item.GetTransform();
        itemTransform.SetParent(_content != null ? _content : transform, false);
        itemTransform.localScale = Vector3.one;
        _items.Add(item);
    }

    public void RemoveItem(INewsItemView item)
    {
        if (_items.Remove(item))
            Destroy(item.GetTransform().gameObject);
    }
}
