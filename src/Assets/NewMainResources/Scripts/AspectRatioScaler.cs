/*
 * Shrinks this object uniformly once on Awake by the screen ratio over ExpectedAspectRatio,
 * clamped to 0..1, so it never grows; e.g. 1.5 over 2.0 gives 0.75.
 */
using UnityEngine;

public class AspectRatioScaler : MonoBehaviour
{
    #region Variables

    public float ExpectedAspectRatio;

    #endregion

    private void Awake()
    {
        float currentScreenRatio = (float) Screen.width/(float) Screen.height;
        float scale = Mathf.Clamp(currentScreenRatio / ExpectedAspectRatio, 0, 1);
        transform.localScale = Vector3.one * scale;
    }
}
