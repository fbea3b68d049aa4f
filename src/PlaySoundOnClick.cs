/*
 * Plays the configured sound when this object is clicked. If a Button is found on the same object
 * in Start, its onClick triggers the sound; without one, the pointer click handler plays it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlaySoundOnClick : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private SoundName _soundName;
    private Button _button;

    private void Start()
    {
        _button = GetComponent<Button>();
        if (_button != null)
        {
            _button.onClick.AddListener(PlaySound);
        }
    }

    private void OnDestroy()
    {
        if (_button != null)
        {
            _button.onClick.RemoveListener(PlaySound);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // With a Button present, onClick already plays the sound, so this check avoids playing it
        // twice.
        if (_button == null)
        {
            PlaySound();
        }
    }

    public void SetSoundName(SoundName soundName)
    {
        _soundName = soundName;
    }

    private void PlaySound()
    {
        Singleton<SoundManager>.Instance.PlaySound(_soundName);
    }
}
