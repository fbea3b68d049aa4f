/*
 * Deserializes a JSON array of VIP bundles and passes the whole list to ShopService in one call.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameLogicVipBundleCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        List<VipBundle> data = JsonConvert.DeserializeObject<List<VipBundle>>(payload);
        Singleton<ShopService>.Instance.UpdateVipData(data);
    }
}

/// <summary>
/// No JsonProperty attributes are set, so Newtonsoft's default name matching maps the JSON keys
/// onto these field names.
/// </summary>
public class VipBundle
{
    public string currency;
    public List<VipPrize> prizes;
    public long value;
    public int vip_points;
}

public class VipPrize
{
    public string type;
    public long value;
}
