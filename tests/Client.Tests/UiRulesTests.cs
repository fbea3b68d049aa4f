using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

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

    private static void RunFrames()
    {
        var clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < 400)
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
        _manager.ShowWindow(high);
        _manager.ShowWindow(normal);
        RunFrames();
        Assert.True(high.gameObject.activeSelf);
        Assert.False(low.gameObject.activeSelf);
        Assert.False(normal.gameObject.activeSelf);

        high.CloseWindow();
        RunFrames();
        Assert.True(high == null);
        Assert.True(normal.gameObject.activeSelf);
        Assert.False(low.gameObject.activeSelf);
    }

    [Fact]
    public void TableWindowShowsOnlyInItsContextAndBelowGlobalWindows()
    {
        TestWindow table = CreateWindow(WindowPriority.HIGH);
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
        Assert.False(table.gameObject.activeSelf);

        global.CloseWindow();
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
        manager.AddNotification(spam);
        manager.AddNotification(other);
        RunFrames();

        Assert.Equal(new[] { first, other }, manager.GetAllNotifications(false));
        Assert.True(spam == null);

        first.CloseNotification();
        Assert.Equal(new[] { other }, manager.GetAllNotifications(false));
    }

    [Theory]
    [InlineData(3, new long[] { 5000, 10000, 20000 })]
    [InlineData(-1, new long[] { 1000, 5000, 10000, 20000 })]
    public void ShopOffersTheLargestItemsOfATypeInAscendingOrder(int maxCount, long[] expected)
    {
        var iap = new GameObject("IAPManager").AddComponent<IAPManager>();
        var items = new List<IAPItem>
        {
            new IAPItem { ID = "gc4", Type = IAPItem.ItemType.GAME_CHIPS, Value = 20000 },
            new IAPItem { ID = "gold1", Type = IAPItem.ItemType.GOLD, Value = 300 },
            new IAPItem { ID = "gc1", Type = IAPItem.ItemType.GAME_CHIPS, Value = 1000 },
            new IAPItem { ID = "gc3", Type = IAPItem.ItemType.GAME_CHIPS, Value = 10000 },
            new IAPItem { ID = "gc2", Type = IAPItem.ItemType.GAME_CHIPS, Value = 5000 },
        };
        typeof(IAPManager).GetMethod("InitializePurchasing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(iap, new object[] { items });
        EngineLoop.Frame();
        var shop = new GameObject("ShopService").AddComponent<ShopService>();

        Assert.Equal(expected, shop.GetItems(IAPItem.ItemType.GAME_CHIPS, maxCount).Select(x => x.Value));
    }
}
