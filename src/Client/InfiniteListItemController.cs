/// <summary>
/// Base controller type for list items; adds nothing to Controller.
/// </summary>
public class InfiniteListItemController<TModel> : Controller<TModel>
                            where TModel : Model
{
}
