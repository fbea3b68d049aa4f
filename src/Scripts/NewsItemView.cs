/*
 * Base class for news item views; exposes the view's transform for INewsItemView.
 */
using UnityEngine;
public abstract class NewsItemView<TModel,TController> : View<TModel,TController>, INewsItemView where TModel : Model where TController : Controller<TModel>
{
	public Transform GetTransform ()
	{
		return transform;
	}
}
