/*
 * Tracks shop readiness and per-currency VIP bundle data, and sends shop requests over the virtual
 * lobby connection. When the IAP manager reports READY, it requests bundles for the values of all
 * game-chip and gold items. UpdateVipData stores the incoming bundle lists and raises OnShopReady
 * once both currencies have arrived while the IAP manager is ready. BuyItem builds a purchase
 * payload and hands it either to an external page call or to a Utilities interface call, depending
 * on _inGameShop.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class ShopService : Singleton<ShopService>
{
    public const string GAMECHIPS_CURRENCY = "gc";
    public const string GOLD_CURRENCY = "gift_points";

    public Action OnShopReady;

    public bool _inGameShop;

    public ShopModel.ShopCategory ShopTypeToOpen;

    private List<VipBundle> _vipBundles = new List<VipBundle>();
    private bool _gamechipsBundleReady;
    private bool _goldBundleReady;

    public ShopService()
    {
        
    }

    public bool IsShopReadyToShow()
    {
        return Singleton<IAPManager>.Instance.Status == IAPStatus.READY && _gamechipsBundleReady && _goldBundleReady;
    }
    
    public void UpdateVipData(List<VipBundle> vipBundles)
    {
        // The first bundle's currency decides the whole list: the game-chips code marks it as
        // chips and any other code as gold. Once a currency is marked ready, later lists for it
        // are dropped, so OnShopReady can fire at most once from here.
        var isGamechips = vipBundles[0].currency == GAMECHIPS_CURRENCY;
        var isGold = !isGamechips;

        if ((isGamechips && _gamechipsBundleReady) || ( isGold && _goldBundleReady))
        {
            return;
        }
        foreach(var bundle in vipBundles)
        {
            _vipBundles.Add(bundle);
        }

        if (isGamechips)
        {
            _gamechipsBundleReady = true;
        }
        else
        {
            _goldBundleReady = true;
        }

        if (IsShopReadyToShow() && OnShopReady != null)
        {
            OnShopReady();
        }
    }

    public VipBundle GetBundle(long value, string currency)
    {
        // List.Find returns null when no bundle matches both this value and this currency.
        return _vipBundles.Find(x => x.value == value && x.currency == currency);
    }

    public void Awake()
    {
        Singleton<IAPManager>.Instance.OnStatusChange += OnIAPStatusChange;
        
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if(Singleton<IAPManager>.Instance != null)
        {
            Singleton<IAPManager>.Instance.OnStatusChange -= OnIAPStatusChange;
        }
    }

    public void Initialize()
    {

    }

    public bool InGameShop()
    {
        return _inGameShop;
    }

    public List<IAPItemDetails> GetItems(IAPItem.ItemType type, int maxCount = -1)
    {
        var itemsByType = Singleton<IAPManager>.Instance.GetItems(type)
            .OrderBy(x => x.Value)
            .ToList();

        if(maxCount >= 0)
        {
            // Items are sorted by ascending Value, so skipping Count minus maxCount keeps the
            // maxCount highest. For example, 5 items with maxCount 2 skip 3 and keep the top 2. A
            // maxCount of 0 gives an empty list, and the default -1 keeps all items.
            itemsByType = itemsByType.Skip(itemsByType.Count - maxCount).ToList();
        }

        return itemsByType;
    }

    public void GetShopBundle(long[] values, string currency)
    {
        var json = JsonConvert.SerializeObject(new
        {
            command = "bundles",
            currency = currency,
            values = values
        });
        ConnectionManager.Instance.VirtualLobbyConnection.SendGameLogicMessage("vip_program_request", json);
    }

    public void GetGrindCase()
    {
        ConnectionManager.Instance.VirtualLobbyConnection.SendGameLogicMessage("get_grind_case", "{}");
    }    

    public void BuyItem(string itemUrl, params string[] additionalParams)
    {
        // For itemUrl p and params a and b, the steps give {"itemUrl":"p","params":{"a":1,"b":1}}.
        // The trailing comma is trimmed before the inner brace closes, and with no params the
        // result is {"itemUrl":"p"}.
        var json = "{\"itemUrl\":\"" + itemUrl + "\"";
        if (additionalParams.Length > 0)
        {
            json += ",\"params\":{\"";
            foreach (var param in additionalParams)
            {
                json = json + param + "\":1,";
            }
            json = json.TrimEnd(',');
            json += "}";
        }
        json += "}";

        if (Singleton<ShopService>.Instance.InGameShop())
        {
            Application.ExternalCall("gd.unityGame.execute", "payments", "getExternalShop", json);
        }
        else
        {
            Utilities.ExecuteGarvoTiaInterface("payments", "getExternalShop", json);
        }
    }

    private void OnIAPStatusChange(IAPStatus status)
    {
        if (status == IAPStatus.READY)
        {
            var chips = GetItems(IAPItem.ItemType.GAME_CHIPS, -1);
            GetShopBundle(chips.ConvertAll(x => x.Value).ToArray(), GAMECHIPS_CURRENCY);
            
            var gold = GetItems(IAPItem.ItemType.GOLD, -1);
            GetShopBundle(gold.ConvertAll(x => x.Value).ToArray(), GOLD_CURRENCY);
        }
    }

}
