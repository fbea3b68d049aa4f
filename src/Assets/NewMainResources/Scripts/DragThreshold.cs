/*
 * Sets the EventSystem's pixel drag threshold on Start, scaled from a base value at a base PPI to
 * the screen DPI; in integer math 5 at 96 PPI becomes 10 at 192 DPI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventSystem))]
public class DragThreshold : MonoBehaviour
{
    #region Variables

    [SerializeField] private int _baseThreshold = 5;
    [SerializeField] private int _basePPI = 96;

    #endregion

    private void Start()
    {
        var eventSystem = GetComponent<EventSystem>();
        eventSystem.pixelDragThreshold = _baseThreshold * (int)Screen.dpi / _basePPI;
    }
}
