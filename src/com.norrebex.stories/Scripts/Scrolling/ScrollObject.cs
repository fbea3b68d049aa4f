/*
 * Tags a UI object with the scroll axes it claims for itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollObject : MonoBehaviour
{
    [SerializeField]
    private ScrollDirection _scrollDirection;

    public ScrollDirection ScrollDirection
    {
        get { return _scrollDirection; }
    }
}
