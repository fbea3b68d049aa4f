/*
 * Supplies a list of RectTransforms. If none were assigned in the inspector, Awake fills the list
 * with the direct children in hierarchy order.
 */
using UnityEngine;

public class TransformSet : MonoBehaviour
{
    public RectTransform[] Transforms;

    private void Awake()
    {
        if (Transforms != null && Transforms.Length > 0)
            return;
        Transforms = new RectTransform[transform.childCount];
        // This is an explicit cast, so a child without a RectTransform throws
        // InvalidCastException.
        for (int i = 0; i < Transforms.Length; i++)
            Transforms[i] = (RectTransform)transform.GetChild(i);
    }
}
