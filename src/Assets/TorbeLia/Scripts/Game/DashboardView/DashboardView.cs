/*
 * Base for dashboard views; Activate shows the object and can be overridden.
 */
using UnityEngine;

public abstract class DashboardView : MonoBehaviour
{
    public abstract DashboardViewType Type { get; }

    public virtual void Activate()
    {
        gameObject.SetActive(true);
    }
}
