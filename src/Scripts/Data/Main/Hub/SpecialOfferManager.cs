/*
 * Drives the first-time offer and its subscription follow-up on the dashboard. When the shop
 * becomes ready, it asks the server for the offer status. UpdateFirstTimeOfferData stores changed
 * status data in the shared FirstTimeOfferModel and sets the data controller's FirstTimeOffer
 * flag. The controller's OnCompletedFTOData event leads to UpdateFirstTimeOfferShopData, which
 * either looks up the offer's shop item and bundle or raises the sub-offer ready event. The
 * controller's OnCompletedShopData event then creates the offer view through the news item
 * factory. The status checks return false while the model's FirstTimeOfferData is null.
 */
using System;
using UnityEngine;

/// <summary>
/// Менеджер для первого предложения
/// </summary>
public class SpecialOfferManager : Singleton<SpecialOfferManager>
{
    /// <summary>
    /// Событие - готов вид первого предложения.
    /// </summary>
    public Action OnFirstTimeOfferReady;

    /// <summary>
    /// Событие - готов вид будторого предложения.
    /// </summary>
    public Action OnFirstTimeSubOfferReady;

    /// <summary>
    /// Событие - удалить вид первого предложения.
    /// </summary>
    public Action OnFirstTimeOfferRemove;

    /// <summary>
    /// Событие - удалить вид будторого предложения.
    /// </summary>
    public Action OnFirstTimeSubOfferRemove;

    /// <summary>
    /// Событие - закрыть будторое предложие.
    /// </summary>
    public Action OnFirstTimeSubOfferFinished;

    private FirstTimeOfferView _firstTimeOfferView;

    private FirstTimeOfferDataController _dataController = new FirstTimeOfferDataController();

    private bool _firstTimeOfferActive;

    /// <summary>
    /// Активно ли первое предложение.
    /// </summary>
    public bool FirstTimeOfferAcive
    {
        get { return _firstTimeOfferActive; }
    }

    public int PromotionId;

    private void Start()
    {
        // Subscriptions are made here and undone in OnDestroy, where the ShopService instance is
        // null-checked; the data controller is a field created by this object.
        Singleton<ShopService>.Instance.OnShopReady += GetFirstTimeOfferStatus;
        _dataController.OnCompletedFTOData += FirstTimeOfferDataCompleted;
        _dataController.OnCompletedShopData += CreateFirstTimeOfferView;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (Singleton<ShopService>.Instance != null)
        {
            Singleton<ShopService>.Instance.OnShopReady -= GetFirstTimeOfferStatus;
        }
        _dataController.OnCompletedFTOData -= FirstTimeOfferDataCompleted;
        _dataController.OnCompletedShopData -= CreateFirstTimeOfferView;
    }

    /// <summary>
    /// Активация первого предложения из CRM
    /// </summary>
    public void ActivateFirstTimeOfferCRM(int promotionId)
    {
        // This only flags the controller and records the id; no request is sent here.
        _dataController.Crm = true;
        PromotionId = promotionId;
    }

    private void FirstTimeOfferDataCompleted()
    {
        UpdateFirstTimeOfferShopData();
    }

    /// <summary>
    /// Использовать приз
    /// </summary>
    public void ClaimFirstTimeSubOfferPrize()
    {
        ConnectionManager.Instance.VirtualLobbyConnection.SendGameLogicMessage("claim_subscribe_offer_installment", "{}");
        // The focus item is fto_ plus the current installment, for example fto_2. It reads the
        // model right after sending, so FirstTimeOfferData must already be set.
        string focusItem = "fto_" + Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.current_installment.ToString();
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFView>.Instance.CreateCrmEvent("use", focusItem, "mobile"));
    }
    
    /// <summary>
    /// Запросить состояние первого предложения
    /// </summary>
    public void GetFirstTimeOfferStatus()
    {
        ConnectionManager.Instance.VirtualLobbyConnection.SendGameLogicMessage("get_subscribe_offer", "{}");
    }

    /// <summary>
    /// Обновить данные о первом предложении
    /// </summary>
    public void UpdateFirstTimeOfferData(FirstTimeOfferData firstTimeOffer)
    {
        // Data that repeats the stored state is not copied into the model, but the controller flag
        // is set in either case. The finished event fires only when the new data differs from the
        // stored data and its status is finished.
        if (IsFirstTimeDataNextStep(firstTimeOffer))
        {
            Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData = firstTimeOffer;

            if (firstTimeOffer.status == "finished")
            {
                if (OnFirstTimeSubOfferFinished != null)
                {
                    OnFirstTimeSubOfferFinished();
                }
            }
        }
        _dataController.FirstTimeOffer = true;
    }

    /// <summary>
    /// Подписка активна, текущая выплата ещё не получена
    /// </summary>
    public bool IsFirstTimeSubOfferActiveReadyToCollect()
    {
        if (Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData == null)
        {
            return false;
        }

        // True when the status is active, an installment is current, and that installment's
        // claimed flag is false. For current_installment 1 with installment_claimed [true, false]
        // this returns true. Together with IsFirstTimeSubOfferActiveCollected it covers every
        // active state.
        return Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.status == "active" &&
            Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.current_installment != -1 && 
            !Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.installment_claimed[Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.current_installment];
    }

    /// <summary>
    /// Подписка активна, текущая выплата уже получена
    /// </summary>
    public bool IsFirstTimeSubOfferActiveCollected()
    {
        if (Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData == null)
        {
            return false;
        }

        return Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.status == "active" &&
            (Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.current_installment == -1 ||
            Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.installment_claimed[Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.current_installment]);
    }

    /// <summary>
    /// Удалить первое предложение на лаунчуре
    /// </summary>
    public void RemoveFirstTimeOfferViews()
    {
        // The remove event fires and the active flag clears even when no view was created.
        if (_firstTimeOfferView != null)
        {
            Singleton<NewsItemFactory>.Instance.RemoveView(_firstTimeOfferView);
            _firstTimeOfferView = null;
        }

        _firstTimeOfferActive = false;

        if (OnFirstTimeOfferRemove != null)
        {
            OnFirstTimeOfferRemove();
        }
    }

    /// <summary>
    /// Проверяем, это следующий шаг в любом случае. Или первый запуск, или все время разное
    /// </summary>
    private bool IsFirstTimeDataNextStep(FirstTimeOfferData nextOffer)
    {
        FirstTimeOfferData lastOffer = Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData;
        // Any one difference makes the data a new step: no stored data, a changed claimed flag, a
        // changed current installment, a changed claim flag for the stored current installment, or
        // a changed next installment time. The claim flags are compared only when the stored index
        // is 0 or more.
        return (lastOffer == null || lastOffer.claimed != nextOffer.claimed || lastOffer.current_installment != nextOffer.current_installment
            || (lastOffer.current_installment >= 0 && lastOffer.installment_claimed[lastOffer.current_installment] != nextOffer.installment_claimed[nextOffer.current_installment])
            || lastOffer.next_installment_timestamp != nextOffer.next_installment_timestamp);
    }

    /// <summary>
    /// Обработать состояние первого предложения
    /// </summary>
    private void UpdateFirstTimeOfferShopData()
    {
        // A ready offer is looked up only while no shop item is stored, so once
        // GetFirstTimeOfferData has stored one this branch is skipped. For an active subscription
        // one of the two sub-offer checks is always true, so the sub-offer event fires.
        if (IsFirstTimeOfferActive())
        {
            GetFirstTimeOfferData();
        }
        else if (IsFirstTimeSubOfferActiveReadyToCollect()
            || IsFirstTimeSubOfferActiveCollected())
        {
            CreateFirstTimeSubOfferView();
        }
    }

    /// <summary>
    /// Получить данные о первом предложении
    /// </summary>
    private void GetFirstTimeOfferData()
    {
        // Only the first FIRST_TIME_OFFER item is used. Its details are stored even when no
        // game-chips bundle matches its value, but the controller flag is set only when one does.
        var items = Singleton<ShopService>.Instance.GetItems(IAPItem.ItemType.FIRST_TIME_OFFER);
        if (items.Count > 0)
        {
            IAPItemDetails item = items[0];
            Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.ShopItemDetails = item;
            VipBundle bundle = GetBundle(item);
            if (bundle != null)
            {
                Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.VipBundle = bundle;
                _dataController.ShopItemDetails = true;
            }
        }
    }

    /// <summary>
    /// Найти VipBundle по item.
    /// </summary>
    private VipBundle GetBundle(IAPItemDetails item)
    {
        return Singleton<ShopService>.Instance.GetBundle(item.Value, ShopService.GAMECHIPS_CURRENCY);
    }

    /// <summary>
    /// Доступно первое предложение
    /// </summary>
    private bool IsFirstTimeOfferActive()
    {
        if (Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData == null)
        {
            return false;
        }

        return Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.status == "ready"
            && Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.ShopItemDetails == null;
    }

    /// <summary>
    /// Создать и запустить вид первого предложения
    /// </summary>
    private void CreateFirstTimeOfferView()
    {
        _firstTimeOfferView = Singleton<NewsItemFactory>.Instance.CreateFirstTimeOfferView(Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel);
        Singleton<NewsItemFactory>.Instance.AddView(_firstTimeOfferView);
        // Marks the offer active for FirstTimeOfferAcive until RemoveFirstTimeOfferViews clears
        // it.
        _firstTimeOfferActive = true;

        if (OnFirstTimeOfferReady != null)
        {
            OnFirstTimeOfferReady();
        }
    }

    /// <summary>
    /// Создать и запустить вид будторого предложения
    /// </summary>
    private void CreateFirstTimeSubOfferView()
    {
        // No view is built here; only the ready event is raised.
        if (OnFirstTimeSubOfferReady != null)
        {
            OnFirstTimeSubOfferReady();
        }
    }
}
