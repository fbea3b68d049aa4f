/*
 * Turns an indicator's active image on or off by enabling its Image.
 */
using UnityEngine;
using UnityEngine.UI;
public class Indicator : MonoBehaviour
{
    [SerializeField] private Image _activeIndicator;

    public void SetIndicatorAcvive(bool value)
    {
        _activeIndicator.enabled = value;
    }
}
