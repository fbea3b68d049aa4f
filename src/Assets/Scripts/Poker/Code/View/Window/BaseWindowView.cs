/*
 * Base for window views exposed through IWindow, with priority and overlay taken from serialized
 * fields. Show and Hide defer to an optional DefaultWindowAnimation on the same object. Without
 * one, they toggle the object and call the callback at once.
 */
using System;
using UnityEngine;

public abstract class BaseWindowView<TModel, TController> : View<TModel, TController>, IWindow where TModel : Model where TController : Controller<TModel>
{
    [SerializeField]
    private WindowPriority _priority = WindowPriority.NORMAL;

    [SerializeField]
    private bool _activeOverlay = true;

    private DefaultWindowAnimation _animation;

    /// <summary>
    /// The component is looked up on first use and cached; while none exists, the lookup repeats on
    /// each access.
    /// </summary>
    private DefaultWindowAnimation Animation => _animation != null ? _animation : (_animation = GetComponent<DefaultWindowAnimation>());

    public WindowPriority GetPriority()
    {
        return _priority;
    }

    public bool GetActiveOverlay()
    {
        return _activeOverlay;
    }

    public void SetParent(Transform parent)
    {
        transform.SetParent(parent, false);
    }

    public void Show(Action onCompleteFunction)
    {
        if (Animation != null)
        {
            Animation.Show(onCompleteFunction);
            return;
        }
        gameObject.SetActive(true);
        // Without an animation the callback runs synchronously, before Show returns.
        if (onCompleteFunction != null) onCompleteFunction();
    }

    public void Hide(Action onCompleteFunction)
    {
        if (Animation != null)
        {
            Animation.Hide(onCompleteFunction);
            return;
        }
        gameObject.SetActive(false);
        if (onCompleteFunction != null) onCompleteFunction();
    }

    public virtual void CloseWindow()
    {
        // Closing goes through the windows manager rather than hiding the view directly.
        WindowsManager.Instance.CloseWindow(this);
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    public IWindow Instantiate()
    {
        // Clones the whole GameObject and returns the copy's view.
        return UnityEngine.Object.Instantiate(this);
    }
}
