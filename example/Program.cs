// The Unity player's part: starts the game at Home, then reads one command a line and runs one
// frame after each. Events reach only active, enabled components, as with Unity's EventSystem.
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while (!Player.quit && (line = System.Console.ReadLine()) != null)
            Run(line);
    }

    /// <summary>
    /// A fresh world with the scenes registered, at Home.
    /// </summary>
    public static void Start()
    {
        Player.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Home");
        Step();
    }

    // A frame that loads a scene is followed by one more, so its Start has run before the next command.
    static void Step()
    {
        while (Player.Frame()) { }
    }

    public static void Run(string line)
    {
        var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        var command = words[0];

        if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            for (int frames = (int)System.Math.Round(seconds / Player.FrameStep); frames > 1; frames--) Step();
        }
        else if (command == "show" && words.Length == 1)
        {
            foreach (var go in Player.Objects().Where(g => g.transform.parent == null)) Show(go.transform, "");
            Reply("Cursor: " + (Cursor.current ? Cursor.current.name : "system"));
        }
        else if (command == "click" || command == "hover" || command == "leave" || command == "drag" || command == "press")
        {
            var target = words.Length > 1 ? Find(words[1]) : null;
            if (target == null)
            {
                Reply("Neznamy objekt: " + (words.Length > 1 ? words[1] : "(chybi)"));
                return;
            }
            if (!Pointer(command, target, words)) return;
        }
        else
        {
            Reply("Neznamy prikaz: " + line + " (click, hover, leave, drag, press, wait, show)");
            return;
        }
        Step();
    }

    static bool Pointer(string command, GameObject go, string[] words)
    {
        if (command == "press")
        {
            // A UI button: calls that public method of a component on the object.
            var method = words.Length > 2 ? words[2] : "";
            var component = go.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().GetMethod(method, System.Type.EmptyTypes) != null);
            if (component == null)
            {
                Reply(go.name + " nema metodu: " + method);
                return false;
            }
            component.GetType().GetMethod(method, System.Type.EmptyTypes).Invoke(component, null);
            return true;
        }

        var data = new PointerEventData { position = ScreenPoint(go) };
        switch (command)
        {
            case "click":
                Mouse.current.position.value = data.position;
                Mouse.current.leftButton.wasPressedThisFrame = true;
                Handler<IPointerClickHandler>(go)?.OnPointerClick(data);
                return true;
            case "hover":
                Handler<IPointerEnterHandler>(go)?.OnPointerEnter(data);
                return true;
            case "leave":
                Handler<IPointerExitHandler>(go)?.OnPointerExit(data);
                return true;
        }

        // drag NAME [TARGET]
        var drop = words.Length > 2 ? Find(words[2]) : null;
        if (words.Length > 2 && drop == null)
        {
            Reply("Neznamy objekt: " + words[2]);
            return false;
        }
        var dragged = (Handler<IDragHandler>(go) as Component)?.gameObject;
        if (dragged == null)
        {
            Reply(go.name + " nejde tahnout");
            return false;
        }
        data.pointerDrag = dragged;
        Handler<IBeginDragHandler>(dragged, false)?.OnBeginDrag(data);
        if (drop != null) data.position = ScreenPoint(drop);
        Handler<IDragHandler>(dragged, false)?.OnDrag(data);
        if (drop != null) Handler<IDropHandler>(drop)?.OnDrop(data);
        Handler<IEndDragHandler>(dragged, false)?.OnEndDrag(data);
        return true;
    }

    /// <summary>
    /// The active object of that name; "A/B" is B anywhere under A.
    /// </summary>
    public static GameObject Find(string path)
    {
        GameObject found = null;
        foreach (var name in path.Split('/'))
        {
            var under = found;
            found = Player.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy &&
                (under == null || g != under && g.transform.IsChildOf(under.transform)));
            if (found == null) return null;
        }
        return found;
    }

    // The first active, enabled handler on the object or, with up, on its nearest parent that has one.
    static T Handler<T>(GameObject go, bool up = true) where T : class
    {
        for (var t = go.transform; t != null; t = up ? t.parent : null)
            if (t.GetComponent<T>() is Behaviour b && b.isActiveAndEnabled) return b as T;
        return null;
    }

    // A UI object's position is a screen point; a world object is seen through the main camera.
    static Vector2 ScreenPoint(GameObject go) =>
        go.transform is RectTransform ? go.transform.position : Camera.main.WorldToScreenPoint(go.transform.position);

    static void Show(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf) return;
        var line = indent + t.name;
        var image = t.GetComponent<Image>();
        if (image != null && image.enabled) line += " [" + (image.sprite ? image.sprite.name : "-") + "]";
        var text = t.GetComponent<TMP_Text>();
        if (text != null) line += " \"" + text.text?.Replace("\n", " | ") + "\"";
        if (t.localScale.x != 1f || t.localScale.y != 1f) line += " scale=" + t.localScale.x.ToString("0.###", CultureInfo.InvariantCulture);
        Reply(line);
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
    }

    static void Reply(string text) => System.Console.WriteLine(text);
}
