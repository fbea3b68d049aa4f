/*
 * A generic list widget that spawns one view per model from a prefab, under the content parent or
 * else itself. It keeps the views in the order they were added and removes or clears them by
 * destroying their game objects. Subclasses react to each addition through OnItemAdded.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIList<TModel, TView, TController> : MonoBehaviour
    where TModel : Model
    where TView : View<TModel, TController>
    where TController : Controller<TModel>
{
    [SerializeField]
    private TView _itemPrefab;

    [SerializeField]
    private Transform _content;

    protected List<TView> _views = new List<TView>();

    public void AddItem(TModel model)
    {
        TView view = Instantiate(_itemPrefab, _content != null ? _content : transform, false);
        view.gameObject.SetActive(true);
        view.Model = model;
        _views.Add(view);
        OnItemAdded(view);
    }

    public void RemoveItem(TModel model)
    {
        // Only the first view whose model equals the given one is removed. An unknown model does
        // nothing.
        TView view = _views.Find(x => x.Model == model);
        if (view != null)
        {
            _views.Remove(view);
            Destroy(view.gameObject);
        }
    }

    public void Clear()
    {
        foreach (TView view in _views)
        {
            Destroy(view.gameObject);
        }
        _views.Clear();
    }

    public int GetItemsCount()
    {
        return _views.Count;
    }

    protected virtual void OnItemAdded(TView view)
    {
    }
}
