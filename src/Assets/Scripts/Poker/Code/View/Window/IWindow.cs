/*
 * Contract for a window: priority, overlay flag, parenting, show and hide with completion
 * callbacks, closing, destruction and creating a new instance.
 */
using System;
using UnityEngine;

public interface IWindow
{
    WindowPriority GetPriority();

    Boolean GetActiveOverlay();

    void SetParent(Transform parent);

    void Show(Action onCompleteFunction);

    void Hide(Action onCompleteFunction);

    void CloseWindow();

    void Destroy();

    IWindow Instantiate();
}
