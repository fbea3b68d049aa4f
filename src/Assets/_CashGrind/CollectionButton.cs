/*
 * Drives a collection button that stores its type and zero-based id and shows the id one-based. It
 * switches between locked and unlocked panels and can show a progress bar with a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionButton : MonoBehaviour
{
    public enum CollectionButtonType
    {
        JACKPOT_ARENA_GRIND,
        CASH_GRIND
    }

    [SerializeField]
    private GameObject _lockedPanel;

    [SerializeField]
    private GameObject _unlockedPanel;

    [SerializeField]
    private Image _progressFill;

    [SerializeField]
    private Text _progressText;

    [SerializeField]
    private Text _numberText;

    public int ButtonId { get; private set; }

    public CollectionButtonType ButtonType { get; private set; }

    public void UpdateData(CollectionButtonType type, int id)
    {
        ButtonType = type;
        ButtonId = id;
        _numberText.text = (id + 1).ToString();
    }

    public void Locked()
    {
        // Locking also hides the progress display; unlocking does not bring it back, and only
        // UpdateProgress does.
        _lockedPanel.SetActive(true);
        _unlockedPanel.SetActive(false);
        _progressFill.gameObject.SetActive(false);
        _progressText.gameObject.SetActive(false);
    }

    public void Unlocked()
    {
        _lockedPanel.SetActive(false);
        _unlockedPanel.SetActive(true);
    }

    public void UpdateProgress(float progress, string text)
    {
        _progressFill.gameObject.SetActive(true);
        _progressText.gameObject.SetActive(true);
        // Image.fillAmount is clamped to 0–1, so progress is a fraction, e.g. 0.5 for half.
        _progressFill.fillAmount = progress;
        _progressText.text = text;
    }
}
