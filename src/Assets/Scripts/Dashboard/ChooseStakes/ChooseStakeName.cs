/*
 * Switches one stake-group label between highlighted and dimmed. Highlighted shows its fill and
 * background images with the active text color; dimmed hides both images and uses the inactive
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseStakeName : MonoBehaviour
{
    [SerializeField]
    private Image _fillAddImage;

    [SerializeField]
    private Image _bg;

    [SerializeField]    
    private Text _chooseStakeName;

    [SerializeField]
    private Color _activeText = new Color(255f, 255f, 255f, 255f);

    [SerializeField]
    private Color _deactiveText = new Color(255f, 255f, 255f, 102f);
    
    public void Activate()
    {
        _fillAddImage.gameObject.SetActive(true);
        _bg.gameObject.SetActive(true);
        _chooseStakeName.color = _activeText;
    }
    
    public void Deactivate()
    {
        _fillAddImage.gameObject.SetActive(false);
        _bg.gameObject.SetActive(false);
        _chooseStakeName.color = _deactiveText;
    }
}
