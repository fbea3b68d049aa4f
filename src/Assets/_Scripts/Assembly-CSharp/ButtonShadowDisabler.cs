/*
 * Hides the assigned shadow image while the pointer is held down on this object and shows it again
 * on release. Enabling or disabling the component shows or hides it the same way.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonShadowDisabler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField]
	private Image _shadowImage;

	public Image ShadowImage => _shadowImage;

	public void OnPointerDown(PointerEventData eventData)
	{
		OnDisable();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		OnEnable();
	}

	private void OnEnable()
	{
		// The bool cast is Unity's object test, so an unassigned or destroyed image is skipped
		// without error.
		if ((bool)_shadowImage)
		{
			_shadowImage.gameObject.SetActive(value: true);
		}
	}

	private void OnDisable()
	{
		if ((bool)_shadowImage)
		{
			_shadowImage.gameObject.SetActive(value: false);
		}
	}
}
