/*
 * Builds the play tile on Awake and keeps its arena type in step with the dashboard model's active
 * flag. CreatePlay instantiates the Play prefab under this transform and gives its
 * JackpotArenaDashboardView a fresh model. It then subscribes to the model container's Active
 * field and removes that subscription when the view raises onDestroy. On each change,
 * SetCurrentArenaType writes either the starting arena type name or an empty string into the
 * view's model.
 */
using UnityEngine;

public class TilesContainer : MonoBehaviour
{
	[SerializeField] private GameObject						Profile;
	[SerializeField] private GameObject						Play;
	
	
	#region MonoBehaviour

	private void Awake()
	{
		CreatePlay();
	}
	
	#endregion
	#region private

	private void CreatePlay()
	{
		// Passing false keeps the prefab's local position, rotation and scale relative to this
		// transform.
		GameObject instance				= Instantiate(Play, transform, false);
		JackpotArenaDashboardView panel = instance.GetComponentInChildren<JackpotArenaDashboardView>();
		panel.Model						= new JackpotArenaDashboardModel();
		ObservableField<bool>.ChangedEventHandler jackpotArenaActiveCallback = value =>
		{
					SetCurrentArenaType(value, panel);
		};
		Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.Active.AddListener(jackpotArenaActiveCallback, true);
		// The listener is kept in a local so the same delegate can be removed; the container is
		// null-checked because it may already be gone when the view is destroyed.
		panel.onDestroy					+= () =>
										   {
											   if (Singleton<DashboardModelsContainer>.Instance != null)
											   {
												   Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.Active.RemoveListener(jackpotArenaActiveCallback);
											   }
										   };

	}
	private	void SetCurrentArenaType(bool value, JackpotArenaDashboardView panel)
	{
		var	index						= Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetStartArenaType();
		// E.g. with the model active, three types and a start index of 1, the type at index 1 is
		// set; when inactive, or with an index of 3 or more, an empty string is set.
		panel.Model.CurrentArenaType.ForceValue = value && CheckIfJackpotDataComplete(index) ? Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes[index] : string.Empty;
	}
	private bool CheckIfJackpotDataComplete(int startArena)
	{
		// True when the type list has an entry at startArena, e.g. a count of 3 with index 2.
		return Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.Count > startArena;
	}
	
	#endregion
}
