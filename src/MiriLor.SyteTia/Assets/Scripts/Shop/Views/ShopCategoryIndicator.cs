using UnityEngine;

/// Header of one shop category, shown above the panel of tiles it names.
public class ShopCategoryIndicator : MonoBehaviour
{
    public Transform CategoryPanel;
}
