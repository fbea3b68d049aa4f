/// <summary>
/// On click, asks the enclosing hero slot view to toggle selection of this card's RectTransform;
/// does nothing without one.
/// </summary>
public class HeroSlot5CardsDrawSelectableCard : UnityEngine.MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		var heroSlotView = GetComponentInParent<GameTableHeroSlotView>();
		if(heroSlotView != null)
		{
			heroSlotView.ToggleCardSelection(GetComponent<UnityEngine.RectTransform>());
		}
	}
}
