/*
 * Reads a grind-case payload and stores its gamechips_amount as the treasure chest tile's
 * CheastAmount. It then replaces the tile's ItemData value with a new ShopItemData; the other
 * payload fields are not read.
 */
using Newtonsoft.Json;

public static class GameLogicGrindCaseCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        GrindCaseRake rake = JsonConvert.DeserializeObject<GrindCaseRake>(payload);
        Singleton<DashboardModelsContainer>.Instance.TreasureChestShopTileModel.CheastAmount = rake.gamechips_amount;
        Singleton<DashboardModelsContainer>.Instance.TreasureChestShopTileModel.ItemData.Value = new ShopItemData();
    }
}

public class GrindCaseRake
{
    public int playerId;
    public long gamechips_amount;
    public long payment_amount_max;
    public long payment_amount_min;
}
