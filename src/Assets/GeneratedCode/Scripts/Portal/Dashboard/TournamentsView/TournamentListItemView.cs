/*
 * Draws one row of the tournament list from a TournamentsViewListItemModel and reports clicks
 * through OnTournamentClick. Binding a model subscribes to its Update and Selected events, and
 * each one runs UpdateData, which sets the mini icon, name, short buy-in, colours and status text.
 * Colours depend on selection and, when the row is not selected, on the row index set by the
 * owning list, which gives alternating row backgrounds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TournamentListItemView : View<TournamentsViewListItemModel, EmptyController<TournamentsViewListItemModel>>
{
    /// <summary>
    /// The list view subscribes to this to select the clicked tournament.
    /// </summary>
    public Action<TournamentsViewListItemModel> OnTournamentClick;

    [SerializeField]
    private Image _background;
    [SerializeField]
    private Button _button;
    [SerializeField]
    private GameObject _iconPanel;
    [SerializeField]
    private Image _iconPanelBackground;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _status;
    [SerializeField]
    private Text _buyIn;
    [SerializeField]
    private Color _selectedBackgroundColor;
    [SerializeField]
    private Color _oddBackgroundColor;
    [SerializeField]
    private Color _evenBackgroundColor;
    [SerializeField]
    private Color _selectedIconBackgroundColor;
    [SerializeField]
    private Color _deselectedIconBackgroundColor;
    [SerializeField]
    private Color _selectedTextColor;
    [SerializeField]
    private Color _deselectedTextColor;

    /// <summary>
    /// Holds the Selected value from the last OnSelected call and picks which colour set is used.
    /// </summary>
    private bool _selected = false;
    /// <summary>
    /// Row position within the list; only its parity is used, for the striped backgrounds.
    /// </summary>
    private int _index;

    public void SetIndex(int index)
    {
        this._index = index;
    }

    protected override void Start()
    {
        base.Start();

        this._button.onClick.AddListener(OnClick);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        this._button.onClick.RemoveListener(OnClick);
    }

    protected override void Bind()
    {
        base.Bind();

        this.Model.Update.AddListener(OnUpdate, true);
        this.Model.Selected.AddListener(OnSelected, true);

        UpdateData();
    }

    protected override void Unbind()
    {
        base.Unbind();

        // Listeners are removed so a pooled row that gets another model stops reacting to the old
        // one.
        this.Model.Update.RemoveListener(OnUpdate);
        this.Model.Selected.RemoveListener(OnSelected);
    }

    private void OnUpdate(bool update)
    {
        UpdateData();
    }

    private void OnSelected(bool selected)
    {
        this._selected = selected;
        UpdateData();
    }

    private void UpdateData()
    {
        this._icon.sprite = GetTournamentIcon();
        this._icon.color = (this._icon.sprite != null ? Color.white : Color.clear);
        // The icon panel hides when there is no icon, which is the case for every non-special
        // tournament.
        this._iconPanel.SetActive(this._icon.sprite != null);
        this._name.text = this.Model.Name;
        this._buyIn.text = Utilities.FormatMoneyShort((long)this.Model.BuyIn, string.Empty, string.Empty);

        if (this._selected)
        {
            this._background.color = this._selectedBackgroundColor;
            this._iconPanelBackground.color = this._selectedIconBackgroundColor;
            this._name.color = this._selectedTextColor;
            this._buyIn.color = this._selectedTextColor;
        }
        else
        {
            // Unselected rows alternate colours, e.g. index 0 uses the even colour and index 3 the
            // odd one.
            this._background.color = (this._index % 2 == 0) ? this._evenBackgroundColor : this._oddBackgroundColor;
            this._iconPanelBackground.color = this._deselectedIconBackgroundColor;
            this._name.color = this._deselectedTextColor;
            this._buyIn.color = this._deselectedTextColor;
        }

        UpdateStatus();
    }

    private void UpdateStatus()
    {
        // Sit-and-go rows show signed and maximum players; other kinds show the local start date
        // and time.
        if (this.Model.IsSitAndGo())
        {
            this._status.text = this.Model.PlayersSigned + "/" + this.Model.PlayersMax;
        }
        else
        {
            var date = TimeUtils.GetDayMonthDate(TimeUtils.ConvertTimestampToLocalDateTime(this.Model.TournamentStart));
            var time = TimeUtils.ConvertTimestampToHoursAndMinutes(TimeUtils.ConvertUtcTimestampToLocal(this.Model.TournamentStart % 86400));
            this._status.text = date + " " + time;
        }
    }

    private void OnClick()
    {
        // Hidden pooled rows have a null model, so a click on them does nothing.
        if (this.OnTournamentClick != null
            && this.Model != null)
        {
            this.OnTournamentClick(this.Model);
        }
    }

    private Sprite GetTournamentIcon()
    {
        var tournamentIcons = TournamentUtilities.GetTournamentIcons();

        // Only special tournaments get a mini icon; all others get null.
        if (this.Model.IsSpecial && this.Model.SpecialType < tournamentIcons.Count())
        {
            return this.Model.IsPromoted ? tournamentIcons.PromotedTournamentIconsMini[this.Model.SpecialType] : tournamentIcons.NormalIconsMini[this.Model.SpecialType];
        }

        return null;
    }
}
