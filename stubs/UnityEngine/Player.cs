// Stand-in for the engine's part of a running game (UnityEngine): the player. It reads commands,
// one a line (show, click, drag, scroll, wait, quit), raises the pointer events that a finger on
// the screen would, and runs one simulated frame after each command.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SuperScrollView;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        static readonly Dictionary<EventTriggerType, Type> sHandlers = new Dictionary<EventTriggerType, Type>
        {
            [EventTriggerType.PointerDown] = typeof(IPointerDownHandler),
            [EventTriggerType.PointerUp] = typeof(IPointerUpHandler),
            [EventTriggerType.PointerClick] = typeof(IPointerClickHandler),
            [EventTriggerType.PointerEnter] = typeof(IPointerEnterHandler),
            [EventTriggerType.PointerExit] = typeof(IPointerExitHandler),
            [EventTriggerType.Drag] = typeof(IDragHandler),
        };

        /// <summary>Reads commands until quit or the end of input.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit") break;
                if (line.Length == 0) continue;
                try { Execute(line, output); }
                catch (ArgumentException e) { output.WriteLine("? " + e.Message); }
            }
        }

        public static void Execute(string line, TextWriter output)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "show": output.Write(Show()); break;
                case "click": Click(words[1]); break;
                case "drag": Drag(words.Skip(1).ToArray()); break;
                case "scroll": Scroll(words[1], int.Parse(words[2])); break;
                case "wait": Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                default: throw new ArgumentException("unknown command " + words[0]);
            }
            Engine.RunFrame();
        }

        // ---- the screen ----

        static IEnumerable<(string path, GameObject go)> ActiveObjects()
        {
            foreach (var (path, go) in Named(Engine.Roots.Where(r => r.activeInHierarchy).ToList(), ""))
                yield return (path, go);
        }

        static IEnumerable<(string, GameObject)> Named(List<GameObject> siblings, string prefix)
        {
            foreach (var go in siblings)
            {
                var same = siblings.Where(s => s.name == go.name).ToList();
                var path = prefix + go.name + (same.Count > 1 ? "#" + (same.IndexOf(go) + 1) : "");
                yield return (path, go);
                var children = go.transform.mChildren.Select(c => c.gameObject).Where(c => c.activeSelf).ToList();
                foreach (var child in Named(children, path + "/")) yield return child;
            }
        }

        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (var (path, go) in ActiveObjects())
            {
                var text = go.GetComponent<TextMeshProUGUI>();
                bool tap = Handlers(go, EventTriggerType.PointerClick).Any() || Handlers(go, EventTriggerType.PointerDown).Any();
                if (text == null && !tap) continue;
                sb.Append(path);
                if (text != null) sb.Append(" \"").Append(text.text).Append('"');
                if (tap) sb.Append(" *");
                sb.Append('\n');
            }
            return sb.ToString();
        }

        /// <summary>The object at a full path, or at the only path that ends with it.</summary>
        public static GameObject Find(string path)
        {
            var all = ActiveObjects().ToList();
            var hits = all.Where(p => p.path == path).ToList();
            if (hits.Count == 0) hits = all.Where(p => p.path.EndsWith("/" + path)).ToList();
            if (hits.Count > 1)
            {
                var shown = hits.Where(p => p.go.GetComponent<TextMeshProUGUI>() != null || Handlers(p.go, EventTriggerType.PointerClick).Any() || Handlers(p.go, EventTriggerType.PointerDown).Any()).ToList();
                if (shown.Count > 0) hits = shown;
            }
            if (hits.Count == 0) throw new ArgumentException("nothing at " + path);
            if (hits.Count > 1) throw new ArgumentException(path + " is ambiguous: " + string.Join(", ", hits.Select(h => h.path)));
            return hits[0].go;
        }

        // ---- pointer events ----

        static IEnumerable<Component> Handlers(GameObject go, EventTriggerType kind)
        {
            if (!go.activeInHierarchy) yield break;
            foreach (var c in go.mComponents.ToList())
            {
                if (c is Behaviour b && !b.enabled) continue;
                // Unity's Selectable also takes pointer enter and exit; here a button never
                // handles them.
                bool handles = c switch
                {
                    // A button takes the press and the release as well as the click, as Unity's Selectable does.
                    Button button => (kind == EventTriggerType.PointerClick || kind == EventTriggerType.PointerDown || kind == EventTriggerType.PointerUp) && button.interactable,
                    EventTrigger trigger => trigger.Handles(kind),
                    ClickEventListener listener => sHandlers.TryGetValue(kind, out var i) && i.IsInstanceOfType(listener) && listener.Handles(i),
                    _ => sHandlers.TryGetValue(kind, out var t) && t.IsInstanceOfType(c),
                };
                if (handles) yield return c;
            }
        }

        /// <summary>The object hit or its nearest ancestor that handles the kind.</summary>
        static GameObject Target(GameObject go, EventTriggerType kind)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (Handlers(t.gameObject, kind).Any()) return t.gameObject;
            return null;
        }

        static void Send(GameObject target, EventTriggerType kind, PointerEventData data)
        {
            if (target == null) return;
            foreach (var c in Handlers(target, kind).ToList())
            {
                try
                {
                    switch (c)
                    {
                        case Button button: if (kind == EventTriggerType.PointerClick) button.onClick.Invoke(); break;
                        case EventTrigger trigger: trigger.Raise(kind, data); break;
                        case IPointerDownHandler h when kind == EventTriggerType.PointerDown: h.OnPointerDown(data); break;
                        case IPointerUpHandler h when kind == EventTriggerType.PointerUp: h.OnPointerUp(data); break;
                        case IPointerClickHandler h when kind == EventTriggerType.PointerClick: h.OnPointerClick(data); break;
                        case IPointerEnterHandler h when kind == EventTriggerType.PointerEnter: h.OnPointerEnter(data); break;
                        case IPointerExitHandler h when kind == EventTriggerType.PointerExit: h.OnPointerExit(data); break;
                        case IDragHandler h when kind == EventTriggerType.Drag: h.OnDrag(data); break;
                    }
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static PointerEventData MoveTo(GameObject go)
        {
            var world = go.transform.position;
            Input.mousePosition = Camera.main ? Camera.main.WorldToScreenPoint(world) : world;
            // Nothing here fills in the event's position, press position or delta, which Unity's
            // event system sets for every pointer event.
            return new PointerEventData();
        }

        public static void Click(string path)
        {
            // The object comes from its path, with no raycast, so covering graphics and
            // ICanvasRaycastFilter play no part, unlike Unity's EventSystem, which hits the
            // topmost raycast target.
            var go = Find(path);
            var data = MoveTo(go);
            // Enter goes only to the nearest handler here; Unity's EventSystem sends enter, and
            // later exit, to each object up the hierarchy that handles it.
            Send(Target(go, EventTriggerType.PointerEnter), EventTriggerType.PointerEnter, data);
            var down = Target(go, EventTriggerType.PointerDown);
            Send(down, EventTriggerType.PointerDown, data);
            Send(down != null && Handlers(down, EventTriggerType.PointerUp).Any() ? down : Target(go, EventTriggerType.PointerUp), EventTriggerType.PointerUp, data);
            Send(Target(go, EventTriggerType.PointerClick), EventTriggerType.PointerClick, data);
            Send(Target(go, EventTriggerType.PointerExit), EventTriggerType.PointerExit, data);
        }

        /// <summary>Press on the first, move over the others (a frame each), release on the last.</summary>
        public static void Drag(params string[] paths)
        {
            var objects = paths.Select(Find).ToList();
            var first = objects[0];
            var data = MoveTo(first);
            Send(Target(first, EventTriggerType.PointerEnter), EventTriggerType.PointerEnter, data);
            var down = Target(first, EventTriggerType.PointerDown);
            Send(down, EventTriggerType.PointerDown, data);
            var prev = first;
            foreach (var go in objects.Skip(1))
            {
                Engine.RunFrame();
                data = MoveTo(go);
                    var exit = Target(prev, EventTriggerType.PointerExit);
                var enter = Target(go, EventTriggerType.PointerEnter);
                if (exit != enter)
                {
                    Send(exit, EventTriggerType.PointerExit, data);
                    Send(enter, EventTriggerType.PointerEnter, data);
                }
                // Only drag reaches handlers here; no begin-drag, end-drag or drop event is sent,
                // whereas Unity's EventSystem raises OnBeginDrag before the first drag and
                // OnEndDrag and OnDrop on release.
                var dragTarget = down != null && Handlers(down, EventTriggerType.Drag).Any() ? down : Target(first, EventTriggerType.Drag);
                Send(dragTarget, EventTriggerType.Drag, data);
                prev = go;
            }
            Send(down != null && Handlers(down, EventTriggerType.PointerUp).Any() ? down : Target(prev, EventTriggerType.PointerUp), EventTriggerType.PointerUp, data);
            Send(Target(prev, EventTriggerType.PointerExit), EventTriggerType.PointerExit, data);
        }

        public static void Scroll(string path, int items)
        {
            var go = Find(path);
            for (var t = go.transform; t != null; t = t.parent)
            {
                var list = (MonoBehaviour)t.GetComponent<LoopListView2>() ?? t.GetComponent<LoopGridView>();
                if (list == null) continue;
                if (list is LoopListView2 l) l.ScrollBy(items); else ((LoopGridView)list).ScrollBy(items);
                return;
            }
            throw new ArgumentException("no scroll list at " + path);
        }

        public static void Wait(float seconds) => Engine.RunFor(seconds);
    }
}
