using UnityEngine;

/// Prefab of anchor points, one per seat (2, 6 or 10), that table elements are placed on.
/// When the prefab does not list them, its direct children are the anchors.
public class TransformSet : MonoBehaviour
{
    public RectTransform[] Transforms;

    private void Awake()
    {
        if (Transforms != null && Transforms.Length > 0)
            return;
        Transforms = new RectTransform[transform.childCount];
        for (int i = 0; i < Transforms.Length; i++)
            Transforms[i] = (RectTransform)transform.GetChild(i);
    }
}
