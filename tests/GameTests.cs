/*
 * Plays the example end to end through Program's text commands (press, drag, click, hover, leave,
 * wait) and checks scenes, inventory, glints and loot, the furnace, molds, workbench, gem socket,
 * orders, the orders panel and the showcase. xUnit builds a new instance for each test, so the
 * constructor's Program.Start begins every test afresh. Results are read from live objects found
 * by path, from singletons such as GameManager.instance, and from the text the commands log.
 * Console output is redirected into a StringWriter, and Do and Logged return only what was written
 * during their own action. Cast and RingForOrder chain the steps of making a ring, so later tests
 * can start from a cast or fitted ring.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's world and the scripts' singletons are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example afresh at Home and plays it with the user's commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects all console output of the test; Logged slices it by position, so text from earlier
    /// steps stays out of a later result.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Redirected before Program.Start so that anything logged while the example starts lands
        // in this test's writer.
        Console.SetOut(log);
        Program.Start();
    }

    string Logged(Action action)
    {
        // The builder's length marks where this action's output begins; with 40 characters already
        // logged, the result is everything from index 40 on.
        int from = log.GetStringBuilder().Length;
        action();
        return log.ToString().Substring(from);
    }

    // Runs the commands and returns what they logged.
    string Do(params string[] commands) => Logged(() => Array.ForEach(commands, Program.Run));

    /// <summary>
    /// Program.Find resolves a slash-separated path such as "Workbench/Gem", and the component is
    /// read from the object it returns.
    /// </summary>
    static T Get<T>(string path) => Program.Find(path).GetComponent<T>();

    /// <summary>
    /// Read afresh on each access, so it always gives whichever GameManager is the singleton at
    /// that moment.
    /// </summary>
    static GameManager Inventory => GameManager.instance;

    static Transform Parent(string path) => Program.Find(path).transform;

    /// <summary>
    /// Clicks the glint and reads the rolled item back from the log line that names it, so a test
    /// learns the drop without knowing the roll.
    /// </summary>
    ItemType ClickGlint() =>
        Enum.Parse<ItemType>(Regex.Match(Do("click Shine(Clone)"), @"Ziskan drop: (\w+)").Groups[1].Value);

    // Melts one piece of the metal and casts it in the mold.
    RingDraggableUI Cast(ItemType metal, string mold = "Mold1")
    {
        Inventory.AddItem(metal, 1);
        // One piece is enough: the drag takes it from its inventory slot to melt, and the click
        // pours it into a ring that is then found under that mold's path.
        Do("drag Inventory/" + metal + " Furnace", "click " + mold);
        return Get<RingDraggableUI>(mold + "/Ring(Clone)");
    }

    // A shape 1 Gold ring with an Opal, on the workbench, for an order of shape 1 Gold and the gem given.
    RingDraggableUI RingForOrder(ItemType orderedGem)
    {
        Do("press SceneLoader LoadWorkshop");
        // The order is set by hand on the next line, so the cast shape 1 Gold ring matches on
        // shape and metal and only the gem decides the outcome.
        var orders = OrderManager.instance;
        (orders.currentShapeId, orders.currentMetal, orders.currentGem) = (1, ItemType.Gold, orderedGem);
        var ring = Cast(ItemType.Gold);
        Inventory.AddItem(ItemType.Opal, 1);
        // Ends with the orders screen toggled open from the default screen, ready for the caller's
        // drag to OrderSlot.
        Do("drag Ring(Clone) Workbench", "drag Inventory/Opal Workbench/GemSocket", "press OrdersIcon ToggleOrders");
        return ring;
    }

    [Fact]
    public void SceneLoaderSwitchesScenesAndTheInventorySurvives()
    {
        // Held before any scene change, so Assert.Same proves the same GameManager, with its Gold,
        // outlasts Walk, Workshop, Mailbox and Home.
        var kept = Inventory;
        kept.AddItem(ItemType.Gold, 1);
        Do("press SceneLoader LoadWalk");
        Assert.NotNull(Program.Find("ShineSpawner"));
        Do("press SceneLoader LoadWorkshop");
        Assert.NotNull(Program.Find("Furnace"));
        Do("press SceneLoader LoadMailbox");
        // Mailbox has neither the Workshop's furnace nor Home's quit button, so the previous
        // scene's objects were removed.
        Assert.Null(Program.Find("Furnace"));
        Assert.Null(Program.Find("QuitButton"));
        Do("press SceneLoader LoadHome");
        Assert.NotNull(Program.Find("QuitButton"));
        Assert.Same(kept, GameManager.instance);
        Assert.True(kept.RemoveItem(ItemType.Gold, 1));
    }

    [Fact]
    public void QuitButtonEndsTheProgram()
    {
        Do("press QuitButton QuitGame");
        Assert.True(Player.quit);
    }

    [Fact]
    public void SpawnerMakesGlintsInsideTheViewThatGoAfterTheirLifetime()
    {
        // No glint exists 1.9 seconds after the load and one does at 2.1, so the first spawn falls
        // in between.
        Do("press SceneLoader LoadWalk", "wait 1.9");
        Assert.Null(Program.Find("Shine(Clone)"));
        Do("wait 0.2");
        var shine = Program.Find("Shine(Clone)");
        // Orthographic size 5 on an 800 x 600 screen, less a margin of 0.1 on each side.
        Assert.InRange(shine.transform.position.x, -5.34f, 5.34f);
        Assert.InRange(shine.transform.position.y, -4.01f, 4.01f);
        Do("wait 2.9");
        // A destroyed object converts to false, so these two asserts bracket the glint's end:
        // alive 5.0 seconds after the load, gone by 5.2.
        Assert.True(shine);
        Do("wait 0.2");
        Assert.False(shine);
    }

    [Fact]
    public void ClickingAGlintGivesItsDropWithASoundAndRemovesIt()
    {
        Do("press SceneLoader LoadWalk", "wait 2.1");
        var shine = Program.Find("Shine(Clone)");
        var drop = ClickGlint();
        Assert.False(shine);
        // The pickup sound shows up as an object of its own that can be found by name.
        Assert.NotNull(Program.Find("SFX_PickupTemp"));
        // The drop was added to the inventory, so removing one of it must succeed.
        Assert.True(Inventory.RemoveItem(drop, 1));
    }

    [Fact]
    public void LootGuaranteesAnOpalAfterTwentyAndACrystalAfterThirtyDryRolls()
    {
        // The counters are private statics of Shine, reached by reflection and set just before a
        // glint spawns, so the next roll is forced.
        var sinceOpal = typeof(Shine).GetField("sinceOpal", BindingFlags.Static | BindingFlags.NonPublic);
        var sinceCrystal = typeof(Shine).GetField("sinceCrystal", BindingFlags.Static | BindingFlags.NonPublic);
        Do("press SceneLoader LoadWalk");

        sinceOpal.SetValue(null, 20);
        sinceCrystal.SetValue(null, 5);
        Do("wait 2.1");
        Assert.Equal(ItemType.Opal, ClickGlint());
        // The forced Opal zeroes its own counter and leaves the Crystal counter at 5.
        Assert.Equal((0, 5), ((int)sinceOpal.GetValue(null), (int)sinceCrystal.GetValue(null)));

        // The Crystal guarantee comes first and resets both counters.
        sinceOpal.SetValue(null, 20);
        sinceCrystal.SetValue(null, 30);
        Do("wait 2.1");
        Assert.Equal(ItemType.Crystal, ClickGlint());
        Assert.Equal((0, 0), ((int)sinceOpal.GetValue(null), (int)sinceCrystal.GetValue(null)));
    }

    [Fact]
    public void FurnaceMeltsAMetalTakenFromTheInventory()
    {
        Do("press SceneLoader LoadWorkshop");
        Inventory.AddItem(ItemType.Gold, 1);
        Do("drag Inventory/Gold Furnace");
        Assert.True(MeltingManager.instance.liquidMetalReady);
        Assert.Equal(ItemType.Gold, MeltingManager.instance.LockedMetalType);
        // The melt took the only Gold piece, so a second removal fails.
        Assert.False(Inventory.RemoveItem(ItemType.Gold, 1));
    }

    [Fact]
    public void FurnaceRefusesGemsMetalNotHeldAndASecondMelt()
    {
        Do("press SceneLoader LoadWorkshop");
        Inventory.AddItem(ItemType.Amethyst, 1);
        Inventory.AddItem(ItemType.Gold, 1);
        // Amethyst is a gem and no Silver is held, so neither drag melts anything and the Amethyst
        // stays in the inventory.
        Do("drag Inventory/Amethyst Furnace", "drag Inventory/Silver Furnace");
        Assert.False(MeltingManager.instance.liquidMetalReady);
        Assert.True(Inventory.RemoveItem(ItemType.Amethyst, 1));

        Inventory.AddItem(ItemType.Copper, 1);
        // With Copper already molten, the Gold drag is refused: the locked metal stays Copper and
        // the Gold remains held.
        Do("drag Inventory/Copper Furnace", "drag Inventory/Gold Furnace");
        Assert.Equal(ItemType.Copper, MeltingManager.instance.LockedMetalType);
        Assert.True(Inventory.RemoveItem(ItemType.Gold, 1));
    }

    [Fact]
    public void HoveringAMoldShowsThePourCursorOnlyWhileMetalIsMelted()
    {
        // With nothing melted the default cursor stays; the pour cursor appears only after a melt
        // and goes again on leave.
        Do("press SceneLoader LoadWorkshop", "hover Mold1");
        Assert.Equal("DefaultCursor", Cursor.current.name);
        Inventory.AddItem(ItemType.Gold, 1);
        Do("drag Inventory/Gold Furnace", "hover Mold1");
        Assert.Equal("PourCursor", Cursor.current.name);
        Do("leave Mold1");
        Assert.Equal("DefaultCursor", Cursor.current.name);
    }

    [Fact]
    public void ClickingAMoldCastsARingOfTheMeltedMetalAndItsShape()
    {
        Do("press SceneLoader LoadWorkshop");
        // Mold2 decides the shape and the Silver melt the metal; casting also uses up the molten
        // metal.
        var ring = Cast(ItemType.Silver, "Mold2");
        Assert.Equal((2, ItemType.Silver), (ring.shapeId, ring.metalItem));
        Assert.Equal("Ring2_Silver", ring.GetComponent<Image>().sprite.name);
        Assert.False(MeltingManager.instance.liquidMetalReady);
        Assert.NotNull(Program.Find("CreateRingSFX_CreateRing"));
    }

    [Fact]
    public void MoldRefusesWithoutLiquidAndWhileOccupied()
    {
        Do("press SceneLoader LoadWorkshop", "click Mold1");
        // Clicking with nothing melted leaves the output empty.
        Assert.Equal(0, Parent("Mold1/Output").childCount);

        Cast(ItemType.Gold);
        Inventory.AddItem(ItemType.Copper, 1);
        // Mold1 already holds the Gold ring, so filling it again is refused: the output keeps one
        // child and the Copper stays molten.
        Do("drag Inventory/Copper Furnace", "press Mold1 FillWithMetal");
        Assert.Equal(1, Parent("Mold1/Output").childCount);
        Assert.True(MeltingManager.instance.liquidMetalReady);
    }

    [Fact]
    public void ARingDroppedOnNothingGoesBackToItsMold()
    {
        Do("press SceneLoader LoadWorkshop");
        var ring = Cast(ItemType.Gold);
        // A drag with no target drops the ring on nothing.
        Do("drag Ring(Clone)");
        Assert.Same(Parent("Mold1/Output"), ring.transform.parent);
    }

    [Fact]
    public void WorkbenchHoldsARing()
    {
        Do("press SceneLoader LoadWorkshop");
        var ring = Cast(ItemType.Gold);
        Do("drag Ring(Clone) Workbench");
        Assert.Same(Parent("Workbench/Snap"), ring.transform.parent);
    }

    [Fact]
    public void WorkbenchTakesOneRingAndOnlyWhatItsFiltersAllow()
    {
        Do("press SceneLoader LoadWorkshop");
        // The filters are public fields turned on one at a time; the shape filter turns away the
        // shape 2 ring and the metal filter the Silver one, leaving the bench empty each time.
        var bench = Get<RingPlaceTarget>("Workbench");
        bench.requireSpecificShape = true;
        Cast(ItemType.Gold, "Mold2");
        Do("drag Mold2/Ring(Clone) Workbench");
        Assert.False(bench.IsOccupied);

        bench.requireSpecificShape = false;
        bench.requireSpecificMetal = true;
        Cast(ItemType.Silver, "Mold3");
        Do("drag Mold3/Ring(Clone) Workbench");
        Assert.False(bench.IsOccupied);

        bench.requireSpecificMetal = false;
        // With the filters off, the Mold3 ring takes the bench and the Mold2 ring is turned away,
        // staying the single child of its mold's output.
        Do("drag Mold3/Ring(Clone) Workbench", "drag Mold2/Ring(Clone) Workbench");
        Assert.Equal(1, Parent("Mold2/Output").childCount);
    }

    [Fact]
    public void AGemDroppedOnARingOnTheWorkbenchIsSet()
    {
        Do("press SceneLoader LoadWorkshop");
        var ring = Cast(ItemType.Gold);
        Inventory.AddItem(ItemType.Opal, 1);
        Do("drag Ring(Clone) Workbench", "drag Inventory/Opal Workbench/GemSocket");
        // The gem is recorded on the ring, the bench's Gem image shows and enables it, and the
        // Opal leaves the inventory.
        Assert.Equal(ItemType.Opal, ring.CurrentGem);
        Assert.Equal("Gem_Opal", Get<Image>("Workbench/Gem").sprite.name);
        Assert.True(Get<Image>("Workbench/Gem").enabled);
        Assert.False(Inventory.RemoveItem(ItemType.Opal, 1));
    }

    [Fact]
    public void GemSocketRefusesOffTheWorkbenchWithoutTheGemAndASecondGem()
    {
        Do("press SceneLoader LoadWorkshop");
        var ring = Cast(ItemType.Gold);
        Inventory.AddItem(ItemType.Opal, 1);
        // The ring is still in Mold1, off the workbench, so the socket there refuses the Opal.
        Do("drag Inventory/Opal Mold1/GemSocket");
        Assert.Equal(ItemType.None, ring.CurrentGem);

        // No Crystal is held, so the socket refuses it even with the ring on the bench.
        Do("drag Ring(Clone) Workbench", "drag Inventory/Crystal Workbench/GemSocket");
        Assert.Equal(ItemType.None, ring.CurrentGem);

        Inventory.AddItem(ItemType.Amethyst, 1);
        // The Opal is set; the Amethyst then meets a filled socket and stays in the inventory.
        Do("drag Inventory/Opal Workbench/GemSocket", "drag Inventory/Amethyst Workbench/GemSocket");
        Assert.Equal(ItemType.Opal, ring.CurrentGem);
        Assert.True(Inventory.RemoveItem(ItemType.Amethyst, 1));
    }

    [Fact]
    public void OrderUIShowsTheOrderOnEnableAndOnEachChange()
    {
        Do("press SceneLoader LoadWorkshop");
        var orders = OrderManager.instance;
        // An order already exists once the Workshop loads, with a shape from 1 to 3.
        Assert.InRange(orders.currentShapeId, 1, 3);

        // Rolled before the panel opens, so the first check covers what opening shows and the
        // second an update while open.
        orders.GenerateNewOrder();
        Do("press OrdersIcon ToggleOrders");
        AssertShows(orders);
        orders.GenerateNewOrder();
        AssertShows(orders);
    }

    static void AssertShows(OrderManager orders)
    {
        // Shape ids are 1-based: 1 Thick, 2 Wonky, 3 Thin; shape 2 Silver with an Opal expects
        // "Shape: Wonky", sprites Ring2_Silver and Gem_Opal, and a fixed reward of 50.
        var shape = new[] { "Thick", "Wonky", "Thin" }[orders.currentShapeId - 1];
        Assert.Equal($"Shape: {shape}\nMetal: {orders.currentMetal}\nGem: {orders.currentGem}", Get<TMP_Text>("OrderText").text);
        Assert.Equal("Reward: 50", Get<TMP_Text>("RewardText").text);
        Assert.Equal($"Ring{orders.currentShapeId}_{orders.currentMetal}", Get<Image>("OrderRing").sprite.name);
        Assert.Equal("Gem_" + orders.currentGem, Get<Image>("OrderGem").sprite.name);
    }

    [Fact]
    public void NoRepeatRollsANewOrderEachTimeAndFallsBackWithOneChoice()
    {
        Do("press SceneLoader LoadWorkshop");
        var orders = OrderManager.instance;
        // One metal and one gem leave the shape as the only thing that can change, so each roll
        // must switch between 1 and 2.
        orders.possibleShapes = new[] { 1, 2 };
        orders.possibleMetals = new[] { ItemType.Gold };
        orders.possibleGems = new[] { ItemType.Opal };
        orders.GenerateNewOrder();
        for (int i = 0; i < 10; i++)
        {
            int last = orders.currentShapeId;
            orders.GenerateNewOrder();
            Assert.NotEqual(last, orders.currentShapeId);
        }

        // With one choice a list, the second roll can only repeat the first.
        orders.possibleShapes = new[] { 3 };
        // This roll can still differ from the previous shape of 1 or 2; the next one is where the
        // fallback is logged and shape 3 is kept.
        orders.GenerateNewOrder();
        Assert.Contains("noRepeat fallback", Logged(orders.GenerateNewOrder));
        Assert.Equal((3, ItemType.Gold, ItemType.Opal), (orders.currentShapeId, orders.currentMetal, orders.currentGem));
    }

    [Fact]
    public void AMatchingRingCompletesTheOrder()
    {
        var ring = RingForOrder(ItemType.Opal);
        // The success and new-order lines are both looked for in what this single drag logged.
        var output = Do("drag Workbench/Ring(Clone) OrderSlot");
        Assert.Contains("OBJEDNAVKA SPLNENA", output);
        Assert.Contains("NOVA OBJEDNAVKA", output);
        // The delivered ring is destroyed and the slot empties for the next order.
        Assert.False(ring);
        Assert.False(Get<OrderSlotTarget>("OrderSlot").IsOccupied);
        Assert.NotNull(Program.Find("OrderCompleteSFX_OrderComplete"));
    }

    [Fact]
    public void AMismatchFailsAndTheRingCanBeDraggedBackOut()
    {
        var ring = RingForOrder(ItemType.Crystal);
        // The order wants a Crystal but the ring carries an Opal, so delivery fails and the ring
        // stays snapped in the slot.
        Assert.Contains("SPATNY PRSTEN", Do("drag Workbench/Ring(Clone) OrderSlot"));
        Assert.Same(Parent("OrderSlot/Snap"), ring.transform.parent);
        // Dragging it back out frees the slot and puts the ring on the workbench again.
        Do("drag OrderSlot/Ring(Clone) Workbench");
        Assert.Same(Parent("Workbench/Snap"), ring.transform.parent);
        Assert.False(Get<OrderSlotTarget>("OrderSlot").IsOccupied);
    }

    [Fact]
    public void OrdersPanelTogglesOpensAndClosesTheOrdersScreen()
    {
        Do("press SceneLoader LoadWorkshop");
        var panel = Get<OrderPanelController>("OrdersIcon");
        (bool, bool) Screens() => (panel.ordersScreen.activeSelf, panel.defaultScreen.activeSelf);
        // Screens gives (orders screen active, default screen active); the Workshop starts on the
        // default screen, and Toggle, Open and Close each land on the pair checked next.
        Assert.Equal((false, true), Screens());
        Do("press OrdersIcon ToggleOrders");
        Assert.Equal((true, false), Screens());
        Do("press OrdersIcon ToggleOrders");
        Assert.Equal((false, true), Screens());
        Do("press OrdersIcon OpenOrders");
        Assert.Equal((true, false), Screens());
        Do("press OrdersIcon CloseOrders");
        Assert.Equal((false, true), Screens());
    }

    [Fact]
    public void OrdersPanelPausesTimeOnlyWhenAskedTo()
    {
        Do("press SceneLoader LoadWorkshop", "press OrdersIcon OpenOrders");
        // By default opening leaves time running; with pauseGameTime set, opening sets the scale
        // to 0 and closing restores 1.
        Assert.Equal(1f, Time.timeScale);
        Do("press OrdersIcon CloseOrders");
        Get<OrderPanelController>("OrdersIcon").pauseGameTime = true;
        Do("press OrdersIcon OpenOrders");
        Assert.Equal(0f, Time.timeScale);
        Do("press OrdersIcon CloseOrders");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void OrdersIconShowsTheHoverCursorUntilLeftOrDisabled()
    {
        Do("press SceneLoader LoadWorkshop", "hover OrdersIcon");
        Assert.Equal("OrdersCursor", Cursor.current.name);
        Do("leave OrdersIcon");
        Assert.Equal("DefaultCursor", Cursor.current.name);
        Do("hover OrdersIcon");
        // Disabling the icon while it is hovered must put the default cursor back, since no leave
        // command follows.
        Program.Find("OrdersIcon").SetActive(false);
        Assert.Equal("DefaultCursor", Cursor.current.name);
    }

    [Fact]
    public void ShowcaseStoresARingAndDrawsALockedCopyFittedInItsCell()
    {
        Do("press SceneLoader LoadWorkshop");
        var ring = Cast(ItemType.Silver, "Mold3");
        Inventory.AddItem(ItemType.Crystal, 1);
        // The shape 3 Silver ring with a Crystal goes from the workbench into the showcase, then
        // the panel is toggled open to show it.
        Do("drag Ring(Clone) Workbench", "drag Inventory/Crystal Workbench/GemSocket",
           "drag Workbench/Ring(Clone) Showcase", "press Showcase ToggleShowcase");
        // The stored ring is destroyed; cell 0 holds a copy with the same shape, metal, gem and
        // sprite, its RingDraggableUI disabled.
        Assert.False(ring);
        var copy = Get<RingDraggableUI>("ShowcaseCell_0/Ring(Clone)");
        Assert.Equal((3, ItemType.Silver, ItemType.Crystal), (copy.shapeId, copy.metalItem, copy.CurrentGem));
        Assert.Equal("Ring3_Silver", copy.GetComponent<Image>().sprite.name);
        Assert.False(copy.enabled);
        // A 200 x 200 ring in a 100 x 100 cell with a padding of 0.95.
        Assert.Equal(0.475f, copy.transform.localScale.x, 3);

        Do("press Showcase ToggleShowcase");
        // The second toggle leaves no ShowcasePanel that Find can reach.
        Assert.Null(Program.Find("ShowcasePanel"));
    }

    [Fact]
    public void AFullShowcaseIgnoresTheDrop()
    {
        Do("press SceneLoader LoadWorkshop");
        // Twelve rings, each cast in Mold1 and sent to the showcase, fill it.
        for (int i = 0; i < 12; i++)
        {
            Cast(ItemType.Copper);
            Do("drag Mold1/Ring(Clone) Showcase");
        }
        var ring = Cast(ItemType.Copper);
        Do("drag Mold1/Ring(Clone) Showcase");
        // The thirteenth ring is ignored: it still exists and is back under Mold1's output.
        Assert.True(ring);
        Assert.Same(Parent("Mold1/Output"), ring.transform.parent);
    }
}
