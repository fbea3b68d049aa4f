/*
 * Serializable value that pairs a GameObject with a worldPositionStays flag.
 */
using System;
using UnityEngine;

[Serializable]
public struct Prefab
{
    #region Variables

    public GameObject gameObject;
    public Boolean worldPositionStays;

    #endregion
}
