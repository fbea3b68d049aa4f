/*
 * Rebuilds a list of icon-and-text rows from a sequence of Element values. Each row's sprite is
 * looked up by the element's Type string in an inspector-set table, and the sprite and Value are
 * handed to the IconTextElement on each spawned prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IconTextList : MonoBehaviour
{
    [Serializable]
    public class Icon
    {
        public string Type;
        public Sprite Sprite;
    }

    [SerializeField]
    private GameObject _elementPrefab;

    [SerializeField]
    private Icon[] _icons;

    public void SetElements(IEnumerable<Element> elements)
    {
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so the old rows are detached here to
        // keep them out of the child order and layout of the rows added below.
        transform.DetachChildren();

        foreach (var element in elements)
        {
            var go = Instantiate(_elementPrefab, transform);
            var tutorialElement = go.GetComponent<IconTextElement>();
            if (tutorialElement != null)
            {
                tutorialElement.Initalize(GetSprite(element.Type), element.Value);
            }
        }
    }

    /// <summary>
    /// Returns the sprite of the first entry whose Type equals the string, or null when the table
    /// is unset or nothing matches; a null makes the row hide its icon.
    /// </summary>
    private Sprite GetSprite(string type)
    {
        if (_icons != null)
        {
            foreach(var icon in _icons)
            {
                if (icon.Type == type)
                {
                    return icon.Sprite;
                }
            }
        }
        return null;
    }

    public class Element
    {
        public string Type;
        public string Value;
        public Color IconColor;
        public Color FontColor;
    }
}
