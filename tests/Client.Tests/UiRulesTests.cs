/*
 * Builds engine objects by hand and checks the UI managers' rules: window priority and table
 * contexts, duplicate notifications, shop item selection, quick-start stakes and the contextual
 * shop offer. Private serialized fields are set through SetField or the engine's scene filler in
 * Build, with objects kept inactive until filled and then activated. RunFrames advances the engine
 * loop against the wall clock so queued and delayed work runs before assertions. Dispose unloads
 * the scene and runs one more frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, so only one test at a time touches the
/// shared engine loop and singletons.
/// </summary>
[Collection("Engine")]
public class UiRulesTests : IDisposable
{
    private class TestWindow : BaseWindowView<Model, EmptyController<Model>>
    {
    }

    private readonly WindowsManager _manager;

    public UiRulesTests()
    {
        AppLifeCycle.IsAppClosed = false;
        var overlayObject = new GameObject("Overlay");
        // The overlay and manager are filled while inactive and activated last, so code that runs
        // on activation finds their fields set.
        overlayObject.SetActive(false);
        var overlay = overlayObject.AddComponent<OverlayController>();
        SetField(overlay, "_canvasGroup", overlayObject.AddComponent<CanvasGroup>());
        overlayObject.AddComponent<EventTrigger>();

        var managerObject = new GameObject("WindowsManager");
        managerObject.SetActive(false);
        _manager = managerObject.AddComponent<WindowsManager>();
        SetField(_manager, "_viewContainer", new GameObject("Windows").transform);
        SetField(_manager, "_overlay", overlay);
        managerObject.SetActive(true);
    }

    public void Dispose()
    {
        EngineLoop.UnloadScene();
        EngineLoop.Frame();
    }

    private static void SetField(object target, string name, object value)
    {
        Type type = target.GetType();
        FieldInfo field = null;
        // GetField with NonPublic misses private fields declared on a base class, so the loop
        // climbs the hierarchy until a type declares the name.
        while (field == null && type != null)
        {
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            type = type.BaseType;
        }
        field.SetValue(target, value);
    }

    private static TestWindow CreateWindow(WindowPriority priority)
    {
        var go = new GameObject("Window " + priority);
        go.SetActive(false);
        var window = go.AddComponent<TestWindow>();
        SetField(window, "_priority", priority);
        return window;
    }

    /// <summary>
    /// Loops frames for wall-clock milliseconds, sleeping 10 ms each, so timed work gets real time:
    /// the default 400 ms allows at most about 40 frames.
    /// </summary>
    private static void RunFrames(int milliseconds = 400)
    {
        var clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < milliseconds)
        {
            EngineLoop.Frame();
            Thread.Sleep(10);
        }
    }

    [Fact]
    public void HighestPriorityWindowIsShownAndTheNextComesBackWhenItCloses()
    {
        TestWindow low = CreateWindow(WindowPriority.LOW);
        _manager.ShowWindow(low);
        RunFrames();
        Assert.True(low.gameObject.activeSelf);

        TestWindow high = CreateWindow(WindowPriority.HIGH);
        TestWindow normal = CreateWindow(WindowPriority.NORMAL);
        // HIGH and NORMAL are queued together; only the highest priority is shown, and LOW, shown
        // before, is hidden.
        _manager.ShowWindow(high);
        _manager.ShowWindow(normal);
        RunFrames();
        Assert.True(high.gameObject.activeSelf);
        Assert.False(low.gameObject.activeSelf);
        Assert.False(normal.gameObject.activeSelf);

        high.CloseWindow();
        RunFrames();
        // Closing destroys the window, which the engine's overloaded == reports as null; the
        // NORMAL window comes back, not LOW.
        Assert.True(high == null);
        Assert.True(normal.gameObject.activeSelf);
        Assert.False(low.gameObject.activeSelf);
    }

    [Fact]
    public void TableWindowShowsOnlyInItsContextAndBelowGlobalWindows()
    {
        TestWindow table = CreateWindow(WindowPriority.HIGH);
        // A window tied to context "GID1" stays hidden, and the manager inactive, until that
        // context is switched to.
        _manager.ShowWindow(table, "GID1");
        RunFrames();
        Assert.False(_manager.IsWindowActive);
        Assert.False(table.gameObject.activeSelf);

        _manager.SwitchContext("GID1");
        RunFrames();
        Assert.True(table.gameObject.activeSelf);

        TestWindow global = CreateWindow(WindowPriority.LOW);
        _manager.ShowWindow(global);
        RunFrames();
        Assert.True(global.gameObject.activeSelf);
        // A global window, even a LOW one, hides the HIGH table window.
        Assert.False(table.gameObject.activeSelf);

        global.CloseWindow();
        // Removing the context destroys its window, leaving the manager with nothing active.
        _manager.RemoveContext("GID1");
        RunFrames();
        Assert.True(table == null);
        Assert.False(_manager.IsWindowActive);
    }

    private static BaseNotification CreateNotification(string name)
    {
        var notification = new GameObject(name).AddComponent<BaseNotification>();
        notification.NotificationName = name;
        return notification;
    }

    [Fact]
    public void SameNotificationWithinFiveSecondsIsDroppedAndClosingRemovesIt()
    {
        var manager = new GameObject("NotificationsManager").AddComponent<NotificationsManager>();
        BaseNotification first = CreateNotification("invited_to_table");
        BaseNotification spam = CreateNotification("invited_to_table");
        BaseNotification other = CreateNotification("higher_stakes");

        manager.AddNotification(first);
        // A second notification with the same name within five seconds is dropped and destroyed,
        // while a different name is kept in order.
        manager.AddNotification(spam);
        manager.AddNotification(other);
        RunFrames();

        Assert.Equal(new[] { first, other }, manager.GetAllNotifications(false));
        Assert.True(spam == null);

        // Closing removes it from the list at once, without running a frame.
        first.CloseNotification();
        Assert.Equal(new[] { other }, manager.GetAllNotifications(false));
    }

    private static ShopService Shop()
    {
        var iap = new GameObject("IAPManager").AddComponent<IAPManager>();
        var items = new List<IAPItem>
        {
            new IAPItem { ID = "gc4", Type = IAPItem.ItemType.GAME_CHIPS, Value = 20000 },
            new IAPItem { ID = "gold1", Type = IAPItem.ItemType.GOLD, Value = 300 },
            new IAPItem { ID = "gc1", Type = IAPItem.ItemType.GAME_CHIPS, Value = 1000 },
            new IAPItem { ID = "gc3", Type = IAPItem.ItemType.GAME_CHIPS, Value = 10000 },
            new IAPItem { ID = "gold2", Type = IAPItem.ItemType.GOLD, Value = 1000 },
            new IAPItem { ID = "gc2", Type = IAPItem.ItemType.GAME_CHIPS, Value = 5000 },
        };
        // Items are given out of value order; the private initializer is invoked by reflection,
        // and one frame runs before ShopService is created.
        typeof(IAPManager).GetMethod("InitializePurchasing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(iap, new object[] { items });
        EngineLoop.Frame();
        return new GameObject("ShopService").AddComponent<ShopService>();
    }

    [Theory]
    [InlineData(3, new long[] { 5000, 10000, 20000 })]
    [InlineData(-1, new long[] { 1000, 5000, 10000, 20000 })]
    public void ShopOffersTheLargestItemsOfATypeInAscendingOrder(int maxCount, long[] expected)
    {
        ShopService shop = Shop();

        // maxCount 3 keeps the three largest game-chip items, 5000 to 20000 ascending; -1 keeps
        // all four; gold items never appear.
        Assert.Equal(expected, shop.GetItems(IAPItem.ItemType.GAME_CHIPS, maxCount).Select(x => x.Value));
    }

    // A component as a scene or prefab gives it: the engine stand-in fills its serialized fields.
    private static T Build<T>(Action<T> before = null) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        // Fills the serialized fields before activation and before the caller's hook runs.
        typeof(SceneLayout).GetMethod("Fill", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { component, 0, null });
        before?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    private sealed class SentFrames : DataStream
    {
        public readonly List<byte[]> Frames = new List<byte[]>();
        public override System.Collections.IEnumerator Connect(float timeout) { yield break; }
        public override void Close() { }
        public override void Send(byte[] buffer) => Frames.Add(buffer);
        public override byte[] Receive() => null;
    }

    // Stakes 1 (5/10, buy-in 400-1000) and 2 (50/100, buy-in 4000-10000), as the tables summary fills them.
    [Theory]
    [InlineData(2, 1, 6000L, 1, 6000L)]
    [InlineData(2, 3, 36000L, 3, 10000L)]
    [InlineData(2, 2, 7999L, 0, 0L)]
    public void PlayAtTheChosenStakeWhenTheBankrollCoversMinBuyInsElseOpensTheShop(int stake, int tables, long bankroll, int starts, long buyIn)
    {
        var frames = new SentFrames();
        var lobby = new VirtualLobbyConnection(new ConnectionConfig(), "localhost", new List<ushort>());
        // Sends from the lobby go into frames, and the connection is set as the manager's lobby
        // connection by reflection.
        SetField(lobby, "_dataStream", frames);
        Type connections = typeof(TableManager).Assembly.GetType("ConnectionManager");
        connections.GetField("VirtualLobbyConnection").SetValue(connections.BaseType.GetProperty("Instance").GetValue(null), lobby);
        Build<ViewsManager>();
        VIPManager.Instance.UpdateVIPStatus(new VIPProgramInfo());
        TablesSummaryModel summary = DashboardModelsContainer.Instance.TablesSummaryModel;
        summary.StakesConfigs[1] = new TableStakeConfig { StakesID = 1, SmallBlind = 5, BigBlind = 10, StakeGroup = StakeGroup.MICRO };
        summary.StakesConfigs[2] = new TableStakeConfig { StakesID = 2, SmallBlind = 50, BigBlind = 100, StakeGroup = StakeGroup.LOW };
        PlayerManager.Instance.OurPlayerInfoMoney.Gamechips.Value = bankroll;
        var shopCategories = new List<ShopModel.ShopCategory>();
        // Records each shop category the model switches to, so a shop opening shows up as an
        // entry.
        DashboardModelsContainer.Instance.ShopModel.ActiveShopType.AddListener(shopCategories.Add, false);

        var controller = new ChooseStakesController();
        controller.Model = new ChooseStakesModel { GameType = GameType.POKER_TEXAS, StakesConfigs = summary.GetStakesConfig(3000, GameType.POKER_TEXAS), OpenTablesCount = tables };
        ChooseStakesChartMobileController chart = Build<ChooseStakesChartMobileController>();
        chart.TableStakeConfigList = controller.Model.StakesConfigs.Values.ToList();
        // The slider is set to the chosen stake before Play reads it.
        chart.Fill = chart.GetStakesSliderValue(stake);
        controller.Play(chart);
        // 1200 ms lets the start messages go out through the engine loop before frames are
        // compared.
        RunFrames(1200);

        byte[] expected = ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_QUICK_START, stake, (int)GameType.POKER_TEXAS, buyIn);
        // Row one: bankroll 6000 is within stake 2's 4000-10000 range and goes in whole. Row two:
        // 36000 covers three minimums of 4000, and each start asks for the 10000 maximum. Row
        // three: 7999 is one short of two minimums (8000), so nothing is sent and the special
        // offer opens.
        Assert.Equal(Enumerable.Repeat(expected, starts), frames.Frames);
        Assert.Equal(starts == 0 ? new[] { ShopModel.ShopCategory.SPECIAL_OFFER } : new ShopModel.ShopCategory[0], shopCategories);
    }

    // Game chips 1000, 5000, 10000, 20000 (its bundle also gives gold), gold 300 and 1000: the item closest to
    // max(2 x bankroll, 5 x buy-in) of the offer's currency, or the locked panel.
    [Theory]
    [InlineData(ShopModel.ShopCategory.GAMECHIPS, 2000L, -1L, true, "ShopTile gc2")]
    [InlineData(ShopModel.ShopCategory.GAMECHIPS, 1000L, 4000L, true, "BundleShopTile gc4")]
    [InlineData(ShopModel.ShopCategory.GOLD, 400L, -1L, true, "ShopTile gold2")]
    [InlineData(ShopModel.ShopCategory.SPECIAL_OFFER, 2000L, -1L, true, "")]
    [InlineData(ShopModel.ShopCategory.GAMECHIPS, 2000L, -1L, false, "")]
    public void ContextualOfferShowsTheItemClosestToTwiceTheBankrollOrFiveBuyIns(ShopModel.ShopCategory category, long bankroll, long buyIn, bool shopReady, string shown)
    {
        Shop();
        if (shopReady)
        {
            // The game-chip bundles carry 1000 to 20000, the last with a prize, and the
            // gift_points list carries the gold items' 300 and 1000.
            GameLogicVipBundleCommand.Execute(null, "vip_bundles", "[{\"currency\":\"gc\",\"value\":1000},{\"currency\":\"gc\",\"value\":5000},{\"currency\":\"gc\",\"value\":10000},"
                + "{\"currency\":\"gc\",\"value\":20000,\"prizes\":[{\"type\":\"gift_points\",\"value\":50}]}]");
            GameLogicVipBundleCommand.Execute(null, "vip_bundles", "[{\"currency\":\"gift_points\",\"value\":300},{\"currency\":\"gift_points\",\"value\":1000}]");
        }
        PlayerManager.Instance.OurPlayerInfoMoney.Gamechips.Value = bankroll;
        // Gold gets the same number, so the gold row also uses 400.
        PlayerManager.Instance.OurPlayerInfoMoney.Gold.Value = (int)bankroll;

        // The category is set in Build's hook, after the scene fill and before activation.
        ContextualOffer offer = Build<ContextualOffer>(o => SetField(o, "_offerCategory", category));
        if (buyIn >= 0)
        {
            offer.UpdateBuyIn(buyIn);
        }
        EngineLoop.Frame();

        // Only active tiles count. Bankroll 2000 targets 4000, nearest gc2 at 5000. Bankroll 1000
        // with buy-in 4000 targets max(2000, 20000) = 20000, which is gc4 as a bundle tile. Gold
        // 400 targets 800, nearest gold2 at 1000.
        var tiles = offer.GetComponentsInChildren<ShopTile>(true).Where(t => t.gameObject.activeSelf);
        Assert.Equal(shown, string.Join(",", tiles.Select(t => t.GetType().Name + " " + typeof(ShopTile).GetField("_id", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(t))));
        // The locked panel shows exactly when no tile is shown: for a special offer, or for a shop
        // without bundles.
        Assert.Equal(shown == "", ((GameObject)typeof(ContextualOffer).GetField("_lockedStatePanel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(offer)).activeSelf);
    }
}
