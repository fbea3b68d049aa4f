/*
 * Holds the selected arena type as an observable string, initially empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class JackpotArenaDashboardModel : Model
{
	public ObservableField<string> CurrentArenaType = new ObservableField<string>(string.Empty);
}
