/*
 * Draws one row of the tournaments lobby list: icon, name, ID, a background chosen by row index,
 * and a prize pool summed per prize type. Bind redraws immediately and again each time the model's
 * Update field signals, and Unbind removes those listeners. A click opens the tournament list with
 * the sit-and-go or events filter, focused on this tournament's ID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TournamentsViewListItemView : View<TournamentsViewListItemModel, EmptyController<TournamentsViewListItemModel>>
{
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _id;
    [SerializeField]
    private GameObject _prizePoolPanel;
    [SerializeField]
    private ListPanel _prizePool;
    [SerializeField]
    private Image _background;
    [SerializeField]
    private Sprite[] _backgroundSprites;

    protected override void Start()
    {
        base.Start();
        _button.onClick.AddListener(OnClick);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _button.onClick.RemoveListener(OnClick);
    }

    protected override void Bind()
    {
        base.Bind();

        // The listener covers later changes; the direct call draws the newly bound model right
        // away.
        Model.Update.AddListener(value => { UpdateData(); }, true);

        UpdateData();
    }

    protected override void Unbind()
    {
        base.Unbind();

        // Removes the listeners this view added, so a pooled row no longer redraws for a model it
        // has dropped.
        Model.Update.RemoveAllListeners(this);
    }

    private void UpdateData()
    {
        _icon.sprite = GetTournamentIcon();
        // A clear color hides the image when no icon is found instead of drawing a blank sprite.
        _icon.color = _icon.sprite != null ? Color.white : Color.clear;
        _name.text = Model.Name;
        _id.text = "ID: " + Model.TournamentID;
        UpdatePrizePool();
    }

    public void SetIndex(int index)
    {
        // Backgrounds cycle by row; e.g. with 2 sprites, rows 0, 1, 2 get sprites 0, 1, 0.
        _background.sprite = _backgroundSprites[index % _backgroundSprites.Length];
    }

    private void UpdatePrizePool()
    {
        // Cleared on every redraw so repeated Update signals don't stack prize entries.
        _prizePool.ClearItems();

        if (Model.PrizesList != null)
        {
            _prizePoolPanel.gameObject.SetActive(true);

            // First pass keeps lines with at least one type accepted by IsCorrectPrize; the break
            // stops a line being added twice.
            List<TournamentPayoutLine> correctPrizes = new List<TournamentPayoutLine>();
            for (int i = 0; i < Model.PrizesList.Length; ++i)
            {
                var line = Model.PrizesList[i];
                foreach (var type in line.PrizeType)
                {
                    if (Utilities.IsCorrectPrize(type))
                    {
                        correctPrizes.Add(line);
                        break;
                    }
                }
            }

            // Second pass sums per type using the same formula as GetPrizeSum, skipping rejected
            // types within kept lines; e.g. two lines of one type, places 1 to 1 at 500 and 2 to 3
            // at 100, total 700.
            Dictionary<TournamentPrizeType, long> prizes = new Dictionary<TournamentPrizeType, long>();
            foreach (var line in correctPrizes)
            {
                for (int i = 0; i < line.PrizeType.Length; ++i)
                {
                    var type = line.PrizeType[i];
                    if (Utilities.IsCorrectPrize(type))
                    {
                        long actualPrizeValue = line.PrizeValue[i];
                        long actualPrizeSum = (1 + line.MaxPlace - line.MinPlace) * (type == TournamentPrizeType.ETP_BUYIN ? 1 : actualPrizeValue);
                        if (!prizes.ContainsKey(type))
                        {
                            prizes.Add(type, actualPrizeSum);
                        }
                        else
                        {
                            prizes[type] += actualPrizeSum;
                        }
                    }
                }
            }

            // One PrizeItem per prize type, in the Dictionary's enumeration order.
            foreach (var line in prizes)
            {
                var item = _prizePool.RequestItem();
                item.GetComponent<PrizeItem>().SetPrize(line.Key, line.Value);
            }
        }
        else
        {
            _prizePoolPanel.gameObject.SetActive(false);
        }
    }

    private void OnClick()
    {
        // A sit-and-go row opens the SIT_AND_GO filter; any other row opens EVENTS.
        ViewsManager.Instance.ShowTournamentListView(Model.IsSitAndGo() ? TournamentsFilterType.SIT_AND_GO : TournamentsFilterType.EVENTS, Model.TournamentID);
    }

    private Sprite GetTournamentIcon()
    {
        TournamentIcons tournamentIcons = TournamentUtilities.GetTournamentIcons();
        // SpecialType indexes the promoted or normal icon array only for special tournaments when
        // it is below tournamentIcons.Count(); otherwise the first normal icon is used, or null
        // when there are none.
        if (Model.IsSpecial && Model.SpecialType < tournamentIcons.Count())
        {
            return Model.IsPromoted ? tournamentIcons.PromotedTournamentIcons[Model.SpecialType] : tournamentIcons.NormalIcons[Model.SpecialType];
        }
        else if (tournamentIcons.NormalIcons.Length > 0)
        {
            return tournamentIcons.NormalIcons[0];
        }
        else
        {
            return null;
        }
    }
}
