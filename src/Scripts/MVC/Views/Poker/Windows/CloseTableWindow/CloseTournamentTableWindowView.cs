/*
 * Tournament variant of the single-table close prompt, using the same model and controller. Close
 * and Cancel dismiss it; OK dismisses it and then disconnects from the model's table.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseTournamentTableWindowView : BaseWindowView<CloseTableWindowModel, CloseTableWindowController<CloseTableWindowModel>>
{
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private GradientButtonInstantiator _okButton;
    [SerializeField]
    private GradientButtonInstantiator _cancelButton;
    
    protected override void Awake()
    {
        base.Awake();

        _closeButton.onClick.AddListener(CloseWindow);

        _cancelButton.OnClick.AddListener(CloseWindow);
        _okButton.OnClick.AddListener(CloseTable);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _closeButton.onClick.RemoveAllListeners();

        _cancelButton.OnClick.RemoveAllListeners();
        _okButton.OnClick.RemoveAllListeners();
    }

    /// <summary>
    /// Dismisses the window before requesting the disconnect, in the same order as the
    /// non-tournament window.
    /// </summary>
    private void CloseTable()
    {
        CloseWindow();
        Controller.CloseTable();
    }
}
