/*
 * Base for the authentication screens. UpdateFade forwards fade requests to whatever OnUpdateFade
 * handler the views manager assigns, and UpdateMessagePanel does nothing unless a subclass
 * overrides it.
 */
using System;
using UnityEngine;

public class MobileAuthenticationView : MonoBehaviour
{
    public Action<bool> OnUpdateFade;
    public bool ShowBackButton = true;

    public virtual void UpdateMessagePanel(string message)
    {

    }

    private void OnDestroy()
    {
        OnUpdateFade = null;
    }

    protected void UpdateFade(bool visibility)
    {
        if (OnUpdateFade != null)
        {
            OnUpdateFade(visibility);
        }
    }
}
