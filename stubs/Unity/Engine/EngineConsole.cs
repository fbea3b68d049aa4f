// Stand-in for the screen and the player's input (not a Unity API): nothing is drawn, so the screen
// is printed as text and the player's touches are commands, one a line:
//   show               the active objects with their texts, input fields, toggles, interactable buttons,
//                      and the names of the pictures loaded from the resources (a card: [Ah])
//   click PATH         a click on the object (Button, Toggle or any pointer-click handler)
//   type PATH TEXT     types TEXT into the input field and ends editing
//   wait SECONDS       lets the frames run
//   offline / online   the device's network: reachability NotReachable, and the app's open sockets close
//   pause / resume     the app goes to the background and comes back (OnApplicationPause(true/false))
//   quit
// PATH is object names from the root down, joined by '/'; a unique tail of it is enough, and PATH#N
// takes the Nth object of several that match, in the order `show` prints them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineConsole
    {
        /// <summary>Runs one command; returns seconds to let the frames run (wait), or -1 for quit.</summary>
        public static float Execute(string line, TextWriter output)
        {
            var parts = (line ?? "").Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return 0f;
            switch (parts[0])
            {
                case "show":
                    Show(output);
                    return 0f;
                case "wait":
                    return parts.Length > 1 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1f;
                case "quit":
                    return -1f;
                case "offline":
                case "online":
                    Application.Offline = parts[0] == "offline";
                    if (Application.Offline) EngineLoop.CloseSockets();
                    return 0f;
                case "pause":
                case "resume":
                    EngineLoop.SendApplicationPause(parts[0] == "pause");
                    return 0f;
                case "click" when parts.Length > 1:
                    Click(Find(string.Join(" ", parts.Skip(1)), output), output);
                    return 0f;
                case "type" when parts.Length > 2:
                    var field = Find(parts[1], output)?.GetComponent<InputField>();
                    if (field == null) output.WriteLine("no input field at " + parts[1]);
                    else field.Type(parts[2]);
                    return 0f;
                default:
                    output.WriteLine("commands: show | click PATH | type PATH TEXT | wait SECONDS | offline | online | pause | resume | quit");
                    return 0f;
            }
        }

        public static void Show(TextWriter output)
        {
            foreach (var root in GameObject.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).ToList())
                Print(root, 0, output);
            output.WriteLine("--");
            output.Flush();
        }

        private static bool Print(GameObject go, int indent, TextWriter output)
        {
            string label = Describe(go);
            var below = new StringWriter();
            foreach (Transform child in go.transform)
                if (child.gameObject.activeInHierarchy) Print(child.gameObject, indent + 1, below);
            string sub = below.ToString();
            if (label == null && sub.Length == 0) return false;
            output.WriteLine(new string(' ', indent * 2) + go.name + (label != null ? "  " + label : ""));
            output.Write(sub);
            return true;
        }

        private static string Describe(GameObject go)
        {
            var shown = new List<string>();
            var input = go.GetComponent<InputField>();
            if (input != null && input.enabled) shown.Add("[input: \"" + input.text + "\"" + (input.interactable ? "" : " disabled") + "]");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.enabled) shown.Add(toggle.isOn ? "[x]" : "[ ]");
            var button = go.GetComponent<Button>();
            if (button != null && button.enabled && button.IsInteractable()) shown.Add("[button]");
            else if (button == null && toggle == null && go.GetComponents<IPointerClickHandler>().Any(h => !(h is EventTrigger) && !(h is Button) && ((Behaviour)h).enabled)) shown.Add("[button]");
            foreach (var image in go.GetComponents<Image>())
                if (image.enabled && image.sprite != null && image.sprite.texture != null) shown.Add("[" + image.sprite.name + "]");
            foreach (var text in go.GetComponents<Text>())
                if (text.enabled && !string.IsNullOrEmpty(text.text)) shown.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
            return shown.Count == 0 ? null : string.Join(" ", shown);
        }

        private static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        /// <summary>The active object whose path ends with the given names; "PATH#N" takes the Nth of several, in screen order.</summary>
        public static GameObject Find(string path, TextWriter output = null)
        {
            int nth = 0;
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
            var tail = "/" + path.Trim('/');
            var found = new List<GameObject>();
            foreach (var root in GameObject.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).ToList()) InOrder(root, tail, found);
            if (found.Count == 0) output?.WriteLine("nothing at " + path);
            else if (found.Count > 1 && nth == 0) output?.WriteLine(found.Count + " objects at " + path + " (add #1 … #" + found.Count + ")");
            if (nth > 0) return nth <= found.Count ? found[nth - 1] : null;
            return found.Count == 1 ? found[0] : null;
        }

        private static void InOrder(GameObject go, string tail, List<GameObject> found)
        {
            if (("/" + PathOf(go)).EndsWith(tail)) found.Add(go);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeInHierarchy) InOrder(child.gameObject, tail, found);
        }

        /// <summary>A touch on the object: enter, down, up, click and exit, each to the nearest handler at or
        /// above it (as Unity's event system bubbles), or, where none, to the first one below it.</summary>
        public static void Click(GameObject go, TextWriter output)
        {
            if (go == null) return;
            var target = Handler(go);
            if (target == null)
            {
                output?.WriteLine(go.name + " takes no click");
                return;
            }
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            foreach (var h in target.GetComponents<IPointerEnterHandler>()) EngineLoop.Safe(() => h.OnPointerEnter(data));
            foreach (var h in target.GetComponents<IPointerDownHandler>()) EngineLoop.Safe(() => h.OnPointerDown(data));
            foreach (var h in target.GetComponents<IPointerUpHandler>()) EngineLoop.Safe(() => h.OnPointerUp(data));
            foreach (var h in target.GetComponents<IPointerClickHandler>()) EngineLoop.Safe(() => h.OnPointerClick(data));
            foreach (var h in target.GetComponents<IPointerExitHandler>()) EngineLoop.Safe(() => h.OnPointerExit(data));
        }

        private static GameObject Handler(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.GetComponents<IPointerClickHandler>().Length > 0) return t.gameObject;
            return go.GetComponentsInChildren<IPointerClickHandler>().OfType<Component>().FirstOrDefault()?.gameObject;
        }
    }
}
