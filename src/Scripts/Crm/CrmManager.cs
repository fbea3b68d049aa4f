/*
 * Turns CRM promotions from CrmService into UI, and handles clicks on their buttons. Initialize
 * subscribes and requests promotion status. Each promotion ID received is handled only once for
 * the manager's lifetime. First-time offers go to SpecialOfferManager, window promotions open a
 * CRM window, and all other types become news items. Both model kinds copy the same promotion
 * fields and parse the layout and button colours.
 */
using System;
using System.Collections.Generic;

public class CrmManager : Singleton<CrmManager>
{
    private const string FIRST_TIME_OFFER = "first_time_offer";
    private const string WINDOW = "window";

    private readonly HashSet<int> _shownPromotions = new HashSet<int>();

    public void Initialize()
    {
        CrmService crmService = Singleton<CrmService>.Instance;
        // Removing the handler before adding it means repeated Initialize calls leave exactly one
        // subscription.
        crmService.OnPromotionsReceived -= ShowPromotions;
        crmService.OnPromotionsReceived += ShowPromotions;
        crmService.RequestPromotionStatus();
    }

    public void CrmButtonClick(ButtonData buttonData, int promotionId, string source)
    {
        // Every click is reported to analytics, including clicks whose action matches no case
        // below.
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFView>.Instance.CreateCrmEvent(buttonData.Action, "crm_" + promotionId, source));
        switch (buttonData.Action)
        {
            case "claim":
                // The body is built as JSON text, with the integer ID inserted unquoted, for
                // example {"promotion_id":12}.
                Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendGameLogicMessage("crm_promotion_claim", "{\"promotion_id\":" + promotionId + "}");
                break;
            case "shop":
                Singleton<ViewsManager>.Instance.ShowShopView("crm");
                break;
            case "url":
                Utilities.OpenLinkInNewWindow(buttonData.Url);
                break;
        }
    }

    private void ShowPromotions(List<CrmService.Promotion> promotions)
    {
        foreach (CrmService.Promotion promotion in promotions)
        {
            // HashSet.Add returns false for an ID already seen, so a promotion arriving again in a
            // later batch is skipped.
            if (!_shownPromotions.Add(promotion.Id))
            {
                continue;
            }
            if (promotion.Type == FIRST_TIME_OFFER)
            {
                Singleton<SpecialOfferManager>.Instance.ActivateFirstTimeOfferCRM(promotion.Id);
            }
            else if (promotion.Type == WINDOW)
            {
                Singleton<WindowsManager>.Instance.ShowWindow(Singleton<WindowViewFactory>.Instance.CreateCrmWindowView(CreateWindowModel(promotion)));
            }
            else
            {
                Singleton<NewsItemFactory>.Instance.AddView(Singleton<NewsItemFactory>.Instance.CreateCrmView(CreateNewsModel(promotion)));
            }
        }
    }

    private static CrmModel CreateNewsModel(CrmService.Promotion promotion)
    {
        return new CrmModel
        {
            PromotionId = promotion.Id,
            Layout = ParseLayout(promotion.Layout),
            Header = promotion.Header,
            ShortDescription = promotion.ShortDescription,
            LongDescription = promotion.LongDescription,
            BackgroundUrl = promotion.BackgroundUrl,
            StartTimestamp = promotion.StartTimestamp,
            EndTimestamp = promotion.EndTimestamp,
            TimerVisible = promotion.TimerVisible,
            Buttons = CreateButtons(promotion)
        };
    }

    private static CrmWindowModel CreateWindowModel(CrmService.Promotion promotion)
    {
        return new CrmWindowModel
        {
            PromotionId = promotion.Id,
            Layout = ParseLayout(promotion.Layout),
            Header = promotion.Header,
            ShortDescription = promotion.ShortDescription,
            LongDescription = promotion.LongDescription,
            BackgroundUrl = promotion.BackgroundUrl,
            StartTimestamp = promotion.StartTimestamp,
            EndTimestamp = promotion.EndTimestamp,
            TimerVisible = promotion.TimerVisible,
            Buttons = CreateButtons(promotion)
        };
    }

    private static List<ButtonData> CreateButtons(CrmService.Promotion promotion)
    {
        return promotion.Buttons.ConvertAll(x =>
        {
            GradientButton.GradientButtonColor color;
            // An unknown colour name leaves the enum's default value, because TryParse sets its
            // out value to default on failure.
            Enum.TryParse(x.Color, true, out color);
            return new ButtonData { Label = x.Label, GradientButtonColor = color, Action = x.Action, Url = x.Url };
        });
    }

    private static PromotionLayout ParseLayout(string layout)
    {
        PromotionLayout result;
        // The match ignores case. An empty or unknown layout falls back to CENTERED.
        return Enum.TryParse(layout, true, out result) ? result : PromotionLayout.CENTERED;
    }
}
