/*
 * Re-raises Unity's children-changed message as a C# event for other components.
 */
using System;
using UnityEngine;

public class OnTransformChildrenChangedListener : MonoBehaviour
{
    public event Action TransformChildrenChanged;

    private void OnTransformChildrenChanged()
    {
        if (TransformChildrenChanged != null) TransformChildrenChanged();
    }
}
