/*
 * Base view for items of an infinite list. It forwards drags to OnDragCallback and reports its
 * height whenever its RectTransform resizes, never below MinHeight.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class InfiniteListItemView<TModel, TController> : View<TModel, TController>, IDragHandler
    where TModel : InfiniteListItemModel
    where TController : InfiniteListItemController<TModel>
{
    public float MinHeight = 80f;

    public Action<PointerEventData> OnDragCallback;

    public Action<TModel, float> OnItemViewHeightChanged;

    public void OnDrag(PointerEventData eventData)
    {
        if (OnDragCallback != null) OnDragCallback(eventData);
    }

    protected virtual void OnRectTransformDimensionsChange()
    {
        if (Model != null && OnItemViewHeightChanged != null)
        {
            // For example, a rect 50 high with MinHeight 80 reports 80.
            OnItemViewHeightChanged(Model, Mathf.Max(MinHeight, ((RectTransform)transform).rect.height));
        }
    }
}
