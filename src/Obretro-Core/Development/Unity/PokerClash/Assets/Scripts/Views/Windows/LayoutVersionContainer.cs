/*
 * Holds one layout version shared by every instance and hides the Image that matches it when each
 * instance starts. Initialize stores the version statically, and GetCurentImage maps 1, 2 and 3 to
 * the three images.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutVersionContainer : MonoBehaviour
{
    [SerializeField]
    private Image _layoutImageOne;
    [SerializeField]
    private Image _layoutImageTwo;
    [SerializeField]
    private Image _layoutImageThree;

    /// <summary>
    /// Static, so the value set by Initialize applies to all instances, including ones created
    /// later.
    /// </summary>
    private static int _layoutVersion;

    public static void Initialize(int layoutVersion)
    {
        _layoutVersion = layoutVersion;
        string layoutImageVersion = "layout_version_";
        switch (_layoutVersion)
        {
            case 1:
                layoutImageVersion += "one";
                break;
            case 2:
                layoutImageVersion += "two";
                break;
            case 3:
                layoutImageVersion += "three";
                break;
        }
    }

    public Image GetCurentImage()
    {
        // Any value other than 2 or 3, including 0 before Initialize runs, returns the first
        // image.
        switch (_layoutVersion)
        {
            case 1:
            default:
                return _layoutImageOne;
            case 2:
                return _layoutImageTwo;
            case 3:
                return _layoutImageThree;
        }
    }

    public void Start()
    {
        GetCurentImage().gameObject.SetActive(false);
    }
}
