/*
 * View contract for a news item that exposes its Unity Transform.
 */
using UnityEngine;

public interface INewsItemView
{
    #region INewsItemView

    Transform GetTransform();

    #endregion
}
