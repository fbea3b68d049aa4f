/*
 * Confirmation window for closing one table. Close and No dismiss it; Yes dismisses it and then
 * asks the controller to disconnect from the model's table.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseTableWindowView : BaseWindowView<CloseTableWindowModel, CloseTableWindowController<CloseTableWindowModel>>
{
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private GradientButtonInstantiator _yesButton;
    [SerializeField]
    private GradientButtonInstantiator _noButton;

    protected override void Awake()
    {
        base.Awake();
        
        _closeButton.onClick.AddListener(CloseWindow);

        _noButton.OnClick.AddListener(CloseWindow);
        _yesButton.OnClick.AddListener(CloseAllTable);
    }

    /// <summary>
    /// Removes every listener on the three buttons, not only the ones added in Awake.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        _closeButton.onClick.RemoveAllListeners();

        _noButton.OnClick.RemoveAllListeners();
        _yesButton.OnClick.RemoveAllListeners();
    }
    
    /// <summary>
    /// Closes only the table named in the model. The window is dismissed before the disconnect is
    /// requested.
    /// </summary>
    private void CloseAllTable()
    {
        CloseWindow();
        Controller.CloseTable();
    }
}
