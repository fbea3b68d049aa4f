/*
 * A List<T> whose own Add, AddRange, Remove, RemoveAt, Clear and Update raise ItemAdded,
 * ItemRemoved or ItemUpdated after the list has changed. These methods hide List<T> members rather
 * than override them, so calls made through a List<T> or interface reference, and other methods
 * such as Insert, raise no events.
 */
using System.Collections.Generic;

/// <summary>
/// A list that notifies on changes.
/// </summary>
public class ObservableList<T> : List<T>
{
    public delegate void ItemAddedEventHandler(T item);

    public ItemAddedEventHandler ItemAdded;

    public delegate void ItemRemovedEventHandler(T item);

    public ItemRemovedEventHandler ItemRemoved;

    public delegate void ItemUpdatedEventHandler(int index, T item);

    public ItemUpdatedEventHandler ItemUpdated;

    public new void Add(T item)
    {
        base.Add(item);
        OnItemAdded(item);
    }

    public void AddRange(IEnumerable<T> items)
    {
        if (items != null)
        {
            base.AddRange(items);
            // Events fire once per item, after all items are added, so handlers already see the
            // full list.
            foreach (var item in items)
            {
                OnItemAdded(item);
            }
        }
    }

    public new void Remove(T item)
    {
        // Removing an item that is not in the list raises nothing.
        if (Contains(item))
        {
            base.Remove(item);
            OnItemRemoved(item);
        }
    }

    public void Update(int index, T item)
    {
        // An out-of-range index is ignored without throwing an exception.
        if (index < 0 || index >= Count)
        {
            return;
        }

        this[index] = item;
        OnItemUpdated(index, item);
    }

    public new void RemoveAt(int index)
    {
        if (index >= 0 && index < Count)
        {
            var list = this[index];
            base.RemoveAt(index);
            OnItemRemoved(list);
        }
    }

    public new void Clear()
    {
        // The items are copied before clearing so each removed item can be reported after the list
        // is empty.
        var copy = this.ToArray();
        base.Clear();
        foreach (var item in copy)
        {
            OnItemRemoved(item);
        }
    }

    protected void OnItemAdded(T item)
    {
        if (ItemAdded != null)
        {
            ItemAdded(item);
        }
    }

    protected void OnItemRemoved(T item)
    {
        if (ItemRemoved != null)
        {
            ItemRemoved(item);
        }
    }

    protected void OnItemUpdated(int index, T item)
    {
        if (ItemUpdated != null)
        {
            ItemUpdated(index, item);
        }
    }
}
