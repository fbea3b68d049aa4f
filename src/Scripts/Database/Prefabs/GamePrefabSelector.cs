/*
 * Chooses the prefab whose GameNumber matches ConnectionManager's game number and, when
 * _createOnStart is set, instantiates it as a child in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamePrefabSelector : MonoBehaviour
{
    [Serializable]
    public struct GamePrefab
    {
        public int GameNumber;
        public GameObject Prefab;
    }

    [SerializeField]
    private bool _createOnStart;
    [SerializeField]
    private List<GamePrefab> _list;

    protected void Start()
    {
        if (_createOnStart)
        {
            var prefab = Instantiate(SelectPrefab());
            prefab.transform.SetParent(transform, false);
        }
    }

    public GameObject SelectPrefab()
    {
        // The first match wins; with no match, Find returns a default entry whose Prefab is null.
        return _list.Find(x => x.GameNumber == Singleton<ConnectionManager>.Instance.GameNumber).Prefab;
    }
}
