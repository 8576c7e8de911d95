// The game's scenes, wired as the Unity editor would wire them, registered by name for the
// stand-in's SceneManager. Art is blank named placeholders; each SFX field gets a short clip.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Scenes
{
    public static void Register()
    {
        // Each name is paired with the method that builds that scene. MailboxScene is built by
        // Common alone, so it holds only a GameManager and a SceneLoader.
        Player.RegisterScene("Home", Home);
        Player.RegisterScene("WalkScene", Walk);
        Player.RegisterScene("WorkshopScene", Workshop);
        Player.RegisterScene("MailboxScene", Common);
    }

    /// <summary>
    /// A sprite is an empty object that carries only a name. The show command prints that name in
    /// brackets for an enabled Image.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };
    /// <summary>
    /// 4410 samples at 44100 Hz give every effect a length of 0.1 seconds.
    /// </summary>
    static AudioClip Sfx(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

    static GameObject Ui(string name, Transform parent)
    {
        // The RectTransform marks a UI object, and Program takes its position directly as a screen
        // point instead of projecting it through the camera. Passing false keeps the local
        // position at zero under the parent, and a null parent leaves the object at the root.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Returns the added component, not the GameObject, so its fields can be set in the same
    /// statement.
    /// </summary>
    static T Ui<T>(string name, Transform parent) where T : Component => Ui(name, parent).AddComponent<T>();

    // An inactive holder keeps prefabs from running themselves.
    static Transform Prefabs()
    {
        // Each call makes a new holder. Its children are not active in the hierarchy, so Program's
        // Find and its pointer events pass over the templates.
        var holder = Ui("Prefabs", null);
        holder.SetActive(false);
        return holder.transform;
    }

    // Every scene holds a GameManager (the singleton keeps the first) and a SceneLoader.
    static void Common()
    {
        new GameObject("GameManager", typeof(GameManager));
        new GameObject("SceneLoader", typeof(SceneLoader));
    }

    static void Home()
    {
        Common();
        new GameObject("QuitButton", typeof(QuitButton));
    }

    static void Walk()
    {
        Common();
        // With the stub's defaults (size 5, 800 by 600 pixels), a camera at x 0, y 0 maps world
        // point (0, 0) to screen point (400, 300). Half the width is 5 * 800 / 600 = 6.67 world
        // units, so world x 1 lands at (1 / 6.67 + 1) / 2 * 800 = 460.
        var cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.orthographic = true;
        cam.transform.position = new Vector3(0f, 0f, -10f);

        // The Shine template sits under an inactive holder, and its collider keeps the default
        // radius of 0.5.
        var shine = new GameObject("Shine", typeof(CircleCollider2D));
        shine.transform.SetParent(Prefabs());
        shine.AddComponent<Shine>().pickupSound = Sfx("Pickup");
        // ShineSpawner receives the inactive template, not a live object.
        new GameObject("ShineSpawner").AddComponent<ShineSpawner>().shinePrefab = shine;
    }

    static void Workshop()
    {
        Common();
        var metals = new[] { ItemType.Copper, ItemType.Silver, ItemType.Gold };
        var gems = new[] { ItemType.Amethyst, ItemType.Opal, ItemType.Crystal };
        var ringDB = ScriptableObject.CreateInstance<RingVisualDatabase>();
        // Three metals times three shapes give nine ring entries, with sprites named like
        // Ring2_Silver.
        foreach (var metal in metals)
            for (int shape = 1; shape <= 3; shape++)
                ringDB.entries.Add(new RingVisualDatabase.Entry { shapeId = shape, metalItem = metal, sprite = Art("Ring" + shape + "_" + metal) });
        var gemDB = ScriptableObject.CreateInstance<GemVisualDatabase>();
        foreach (var gem in gems)
            gemDB.entries.Add(new GemVisualDatabase.Entry { gemItem = gem, sprite = Art("Gem_" + gem) });

        var prefabs = Prefabs();
        var ring = Ui("Ring", prefabs);
        ((RectTransform)ring.transform).sizeDelta = new Vector2(200f, 200f);
        ring.AddComponent<CanvasGroup>();
        ring.AddComponent<Image>();
        // The molds get this component as their prefab. Instantiating a component copies its whole
        // GameObject and returns the copy's matching component.
        var ringUI = ring.AddComponent<RingDraggableUI>();
        // The socket is a child of the ring, so each copied ring gets its own socket. The copied
        // socket's gemImage points at the copy's Gem image, while gemDB, which lies outside the
        // hierarchy, stays shared.
        var socketObject = Ui("GemSocket", ring.transform);
        socketObject.AddComponent<Image>().sprite = Art("GemSocket");
        var socket = socketObject.AddComponent<RingGemSocket>();
        socket.gemDB = gemDB;
        socket.insertGemSfx = Sfx("InsertGem");
        socket.gemImage = Ui<Image>("Gem", socketObject.transform);
        var cell = Ui("ShowcaseCell", prefabs);
        ((RectTransform)cell.transform).sizeDelta = new Vector2(100f, 100f);

        var canvas = Ui<Canvas>("Canvas", null);
        var root = canvas.transform;
        Ui<CursorManager>("CursorManager", root).defaultCursor = new Texture2D { name = "DefaultCursor" };

        // The default screen, hidden while the orders are open, holds neither the workbench nor
        // the showcase: a ring on them stays reachable.
        var screen = Ui("DefaultScreen", root).transform;
        Ui<MeltingManager>("Furnace", screen);
        var inventory = Ui("Inventory", screen).transform;
        // Each metal and gem gets one icon named after its ItemType, which is the name the drag
        // command looks up. The CanvasGroup goes on before DraggableItem, whose Awake reads it.
        foreach (var item in metals.Concat(gems))
        {
            var icon = Ui(item.ToString(), inventory);
            icon.AddComponent<CanvasGroup>();
            icon.AddComponent<Image>().sprite = Art("Item_" + item);
            icon.AddComponent<DraggableItem>().itemType = item;
        }
        // All three molds share one cursor texture and one clip.
        var pourCursor = new Texture2D { name = "PourCursor" };
        var createRingSfx = Sfx("CreateRing");
        // The molds are named Mold1 to Mold3, and each ringShapeID matches a shapeId that ringDB
        // holds.
        for (int id = 1; id <= 3; id++)
        {
            var mold = Ui<Mold>("Mold" + id, screen);
            mold.ringShapeID = id;
            mold.outputParent = Ui("Output", mold.transform).transform;
            mold.moldPreviewImage = Ui<Image>("Preview", mold.transform);
            // The preview starts disabled, so show prints it without a sprite in brackets.
            mold.moldPreviewImage.enabled = false;
            mold.pourCursor = pourCursor;
            mold.createRingSfx = createRingSfx;
            mold.ringDB = ringDB;
            mold.ringPrefab = ringUI;
            mold.rootCanvas = canvas;
        }

        var workbench = Ui<RingPlaceTarget>("Workbench", root);
        // The cast holds because Ui always creates a RectTransform.
        workbench.snapPoint = (RectTransform)Ui("Snap", workbench.transform).transform;

        var showcase = Ui<ShowcaseGridTarget>("Showcase", root);
        showcase.showcasePanel = Ui("ShowcasePanel", root);
        showcase.gridParent = Ui("Grid", showcase.showcasePanel.transform).transform;
        showcase.cellPrefab = (RectTransform)cell.transform;
        showcase.capacity = 12;
        showcase.ringPrefab = ring;
        showcase.ringDB = ringDB;
        showcase.rootCanvas = canvas;
        showcase.storeRingSfx = Sfx("StoreRing");

        var ordersScreen = Ui("OrdersScreen", root);
        var slot = Ui<OrderSlotTarget>("OrderSlot", ordersScreen.transform);
        slot.snapPoint = (RectTransform)Ui("Snap", slot.transform).transform;
        // OrderManager has a plain Transform at the root, outside the canvas and both screens.
        var orderManager = new GameObject("OrderManager").AddComponent<OrderManager>();
        orderManager.orderSlot = slot;
        orderManager.orderCompleteSfx = Sfx("OrderComplete");
        var orderUI = ordersScreen.AddComponent<OrderUI>();
        orderUI.orderManager = orderManager;
        orderUI.ringDB = ringDB;
        orderUI.gemDB = gemDB;
        orderUI.ringImage = Ui<Image>("OrderRing", ordersScreen.transform);
        orderUI.gemImage = Ui<Image>("OrderGem", ordersScreen.transform);
        orderUI.orderText = Ui<TMP_Text>("OrderText", ordersScreen.transform);
        orderUI.rewardText = Ui<TMP_Text>("RewardText", ordersScreen.transform);

        var ordersIcon = Ui<OrdersIconCursor>("OrdersIcon", root);
        ordersIcon.hoverCursor = new Texture2D { name = "OrdersCursor" };
        var panel = ordersIcon.gameObject.AddComponent<OrderPanelController>();
        panel.ordersScreen = ordersScreen;
        panel.defaultScreen = screen.gameObject;
    }
}
