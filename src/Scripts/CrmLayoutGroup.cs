/*
 * Holds the text, separator, timer and button-panel references for one promotion layout.
 */
using UnityEngine;
using UnityEngine.UI;
class CrmLayoutGroup : MonoBehaviour
{
    public Text shortDescription;
    public GameObject separator;
    public Text longDescription;
    public CountdownTimer timer;
    public RectTransform buttonsPanel;
}
