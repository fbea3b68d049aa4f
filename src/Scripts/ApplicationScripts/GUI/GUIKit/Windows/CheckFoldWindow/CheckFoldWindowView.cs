/*
 * Shows a check-or-fold prompt for one table. Bind wires three buttons: check and fold each send
 * their query through the controller with an amount of 0 and then close, and the close button only
 * dismisses. Any change to FoldButtonState also closes the window, and Unbind drops every button
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckFoldWindowView : BaseWindowView<CheckFoldWindowModel, CheckFoldWindowController<CheckFoldWindowModel>>
{
    [SerializeField]
    private Button _closeButton;
    
    [SerializeField]
    private Button _checkButton;
    
    [SerializeField]
    private Button _foldButton;
    
    protected override void Bind()
    {
        base.Bind();
        _closeButton.onClick.AddListener(CloseWindow);
        _checkButton.onClick.AddListener(delegate
        {
            Controller.OnActionButtonClick(PokerQueryType.CHECK, Model.Step, Model.PokerAnswerCategory, Model.tableGID, 0L);
            // Closing comes after the query has been sent, so the model's step and table are read
            // before the window goes away.
            CloseWindow();
        });
        _foldButton.onClick.AddListener(delegate
        {
            Controller.OnActionButtonClick(PokerQueryType.FOLD, Model.Step, Model.PokerAnswerCategory, Model.tableGID, 0L);
            CloseWindow();
        });
        Model.FoldButtonState.AddListener(delegate
        {
            CloseWindow();
        }, false);
    }
    
    protected override void Unbind()
    {
        base.Unbind();
        // RemoveAllListeners clears every runtime listener on these buttons, not only the ones
        // that Bind added.
        _closeButton.onClick.RemoveAllListeners();
        _checkButton.onClick.RemoveAllListeners();
        _foldButton.onClick.RemoveAllListeners();
        Model.FoldButtonState.RemoveAllListeners(this);
    }
}
