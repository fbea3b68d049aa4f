/// <summary>
/// Controller with no bind or unbind logic, for views that need none.
/// </summary>
public class EmptyController<TModel> : Controller<TModel> where TModel : Model
{

}
