/*
 * Names a tutorial and holds its step objects. If none were assigned, Awake collects every direct
 * child in hierarchy order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class Tutorial : MonoBehaviour
{
    public string Name;

    public List<GameObject> Steps = new List<GameObject>();

    private void Awake()
    {
        if (Steps.Count > 0)
            return;
        for (int i = 0; i < transform.childCount; i++)
            Steps.Add(transform.GetChild(i).gameObject);
    }
}
