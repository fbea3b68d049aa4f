/// <summary>
/// Loader window with no members of its own, using the base Model and an empty controller.
/// </summary>
public class LoaderWindowView : BaseWindowView<Model, EmptyController<Model>>
{
}
