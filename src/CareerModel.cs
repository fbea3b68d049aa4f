/*
 * Tracks the selected career page. SelectPage raises OnPageSelect only for a different page, and
 * does so before storing it.
 */
using System;

public class CareerModel : Model
{
    public int SelectedPage;

    public Action<int, bool> OnPageSelect;

    public void SelectPage(int selection, bool animate)
    {
        if (selection != SelectedPage && OnPageSelect != null)
        {
            OnPageSelect(selection, animate);
        }

        SelectedPage = selection;
    }
}
