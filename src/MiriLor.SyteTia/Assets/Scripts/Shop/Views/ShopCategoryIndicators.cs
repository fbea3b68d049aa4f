/*
 * Finds, among all child indicators including inactive ones, the first one whose CategoryPanel is
 * the given transform. It returns null when no indicator matches.
 */
using UnityEngine;

public class ShopCategoryIndicators : MonoBehaviour
{
    public ShopCategoryIndicator GetIndicatorForTransform(Transform panel)
    {
        foreach (ShopCategoryIndicator indicator in GetComponentsInChildren<ShopCategoryIndicator>(true))
        {
            if (indicator.CategoryPanel == panel)
                return indicator;
        }
        return null;
    }
}
