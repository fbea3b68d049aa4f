/// <summary>
/// Turns the model's filtered online friend IDs into ID-only Buddy objects and passes them to the
/// views manager's profile view with the table buddies panel type.
/// </summary>
public class InviteSlotController<TModel> : Controller<TModel>
where TModel : InviteSlotModel
{

	public void OpenBuddiesPanel()
	{
		ObservableList<Buddy> buddies = new ObservableList<Buddy>();

		foreach (int id in Model.FilteredOnlineFriends)
		{
			Buddy newBuddy = new Buddy();
			newBuddy.ID = id;
			buddies.Add(newBuddy);
		}

		Singleton<ViewsManager>.Instance.ShowProfileView(buddies, PlayersPanelType.TABLE_BUDDIES_PANEL, 0);
	}
}
