/*
 * Controller whose single action, opening a new table, shows the play view.
 */
using UnityEngine;

public class MultitablingPreviewController<TModel> : Controller<TModel> where TModel : Model {
    public MultitablingPreviewController()
    {
    }

    public void OpenNewTable()
    {
        Singleton<ViewsManager>.Instance.ShowPlayView();
    }
}
