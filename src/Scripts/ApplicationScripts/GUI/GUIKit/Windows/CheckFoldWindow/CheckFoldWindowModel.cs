/// <summary>
/// Holds the step, answer category, table and fold-button state the check/fold prompt uses.
/// </summary>
public class CheckFoldWindowModel : Model
{
    public int Step;
    
    public PokerAnswerCategory PokerAnswerCategory;
    
    public string tableGID;
    
    public ObservableField<bool> FoldButtonState;
}
