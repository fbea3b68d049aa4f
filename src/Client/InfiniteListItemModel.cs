/// <summary>
/// Base model type for list items; adds nothing to Model.
/// </summary>
public class InfiniteListItemModel : Model
{
}
