/*
 * Adds nothing to View. It only constrains the controller type to the model type.
 */
using UnityEngine;

public class TableView<TModel, TTableController> : View<TModel, TTableController>
where TModel : Model
where TTableController : Controller<TModel>
{
}
