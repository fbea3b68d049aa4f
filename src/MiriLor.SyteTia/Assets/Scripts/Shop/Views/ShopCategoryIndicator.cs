/*
 * Links an indicator to the shop category panel it marks, which is set in the inspector.
 */
using UnityEngine;

public class ShopCategoryIndicator : MonoBehaviour
{
    [SerializeField]
    private Transform _categoryPanel;

    public Transform CategoryPanel => _categoryPanel;
}
