/*
 * Scene references for one CRM window layout, which the window view reads and fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrmWindowGroup : MonoBehaviour
{
    public Text shortDescription;

    public GameObject separator;

    public Text longDescription;

    public CountdownTimer timer;

    public RectTransform buttonsPanel;
}
