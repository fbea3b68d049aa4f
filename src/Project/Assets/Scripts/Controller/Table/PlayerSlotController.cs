/// <summary>
/// Empty generic controller base for player slot views; adds no members to Controller.
/// </summary>
public class PlayerSlotController<TModel> : Controller<TModel> where TModel : Model
{

}
