// Stand-in for Unity's prefabs and Instantiate (UnityEngine). A prefab is a JSON node tree:
// {"name", "active", "position", "size", "components": [{"type", field: value...}], "children"}.
// A string field value that is a path in the prefab ("" = its root) binds a GameObject, Transform
// or Component field; "onClick" on a Button and "PointerDown"... on an EventTrigger wire a
// component's public method as a persistent listener. Instantiate copies the serialized fields
// (public or [SerializeField]) and points references into the copied hierarchy at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Prefab
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static Dictionary<string, Type> sTypes;

        internal static Type FindType(string name)
        {
            if (sTypes == null)
            {
                sTypes = new Dictionary<string, Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types.Where(t => typeof(Component).IsAssignableFrom(t)))
                    {
                        sTypes[t.FullName] = t;
                        if (!sTypes.ContainsKey(t.Name)) sTypes[t.Name] = t;
                    }
                }
            }
            return sTypes.TryGetValue(name, out var type) ? type : throw new ArgumentException("no component type " + name);
        }

        internal static GameObject Load(string json, string name)
        {
            using var doc = JsonDocument.Parse(json);
            var binds = new List<Action<GameObject>>();
            var root = Build(doc.RootElement, null, binds);
            root.name = name;
            foreach (var bind in binds) bind(root);
            return root;
        }

        static GameObject Build(JsonElement node, Transform parent, List<Action<GameObject>> binds)
        {
            var go = new GameObject(node.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", true);
            if (parent != null) go.transform.SetParent(parent, false);
            if (node.TryGetProperty("active", out var active)) go.mActiveSelf = active.GetBoolean();
            if (node.TryGetProperty("position", out var pos)) go.transform.localPosition = (Vector3)ToVector(pos);
            if (node.TryGetProperty("size", out var size)) ((RectTransform)go.transform).sizeDelta = ToVector(size);
            if (node.TryGetProperty("components", out var comps))
                foreach (var comp in comps.EnumerateArray())
                {
                    var type = FindType(comp.GetProperty("type").GetString());
                    var c = (Component)Activator.CreateInstance(type);
                    c.mGameObject = go;
                    go.mComponents.Add(c);
                    foreach (var prop in comp.EnumerateObject().Where(p => p.Name != "type"))
                    {
                        var key = prop.Name;
                        var value = prop.Value.Clone();
                        binds.Add(root => Bind(root, go, c, key, value));
                    }
                }
            if (node.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Build(child, go.transform, binds);
            return go;
        }

        static Vector2 ToVector(JsonElement e) => new Vector2(e[0].GetSingle(), e[1].GetSingle());

        static GameObject PathIn(GameObject root, string path)
        {
            var t = path == "" ? root.transform : root.transform.Find(path);
            return t != null ? t.gameObject : throw new ArgumentException($"no '{path}' in prefab {root.name}");
        }

        static void Bind(GameObject root, GameObject go, Component c, string key, JsonElement value)
        {
            if (c is UI.Button button && key == "onClick")
            {
                button.onClick.AddPersistent(Listener(go, value.GetString()));
                return;
            }
            if (c is EventSystems.EventTrigger trigger && Enum.TryParse<EventSystems.EventTriggerType>(key, out var kind))
            {
                var entry = new EventSystems.EventTrigger.Entry { eventID = kind };
                entry.callback.AddPersistent(Listener(go, value.GetString()));
                trigger.triggers.Add(entry);
                return;
            }
            var field = FindField(c.GetType(), key) ?? throw new ArgumentException($"no field {key} on {c.GetType().Name}");
            field.SetValue(c, Convert(root, field.FieldType, value));
        }

        static PersistentCall Listener(GameObject go, string handler)
        {
            var parts = handler.Split('.');
            var target = go.GetComponent(FindType(parts[0])) ?? throw new ArgumentException($"no {parts[0]} on {go.name}");
            return new PersistentCall { Target = target, Method = parts[1] };
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            return null;
        }

        static object Convert(GameObject root, Type type, JsonElement value)
        {
            if (type == typeof(GameObject)) return PathIn(root, value.GetString());
            if (typeof(Component).IsAssignableFrom(type)) return PathIn(root, value.GetString()).GetComponent(type);
            if (type == typeof(Vector2)) return ToVector(value);
            if (type == typeof(Vector3)) return new Vector3(value[0].GetSingle(), value[1].GetSingle(), value.GetArrayLength() > 2 ? value[2].GetSingle() : 0);
            if (type == typeof(Color)) return new Color(value[0].GetSingle(), value[1].GetSingle(), value[2].GetSingle(), value.GetArrayLength() > 3 ? value[3].GetSingle() : 1);
            if (type.IsEnum) return Enum.Parse(type, value.GetString());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in value.EnumerateArray()) list.Add(Convert(root, type.GetGenericArguments()[0], item));
                return list;
            }
            return JsonSerializer.Deserialize(value.GetRawText(), type);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent)
        {
            var sourceGo = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(sourceGo, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = sourceGo.name + "(Clone)";
            foreach (var o in Engine.Subtree(copy)) o.mIsTemplate = true;
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var o in Engine.Subtree(copy)) o.mIsTemplate = false;
            if (parent == null) Engine.AddRoot(copy);
            Engine.OnActiveChanged(copy, false);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { mActiveSelf = src.mActiveSelf };
            map[src] = go;
            var t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localScale = src.transform.localScale;
            t.localRotation = src.transform.localRotation;
            ((RectTransform)t).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            map[src.transform] = t;
            foreach (var c in src.mComponents.Where(c => !(c is Transform) && !c.mDestroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.mGameObject = go;
                go.mComponents.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.mChildren)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.mParent = t;
                t.mChildren.Add(childCopy.transform);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f)) continue;
                    if (CopyValue(f.GetValue(src), f.FieldType, map, out var value)) f.SetValue(dst, value);
                }
            if (src is Behaviour b) ((Behaviour)dst).mEnabled = b.mEnabled;
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);

        static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            // A null list or serializable-class field stays null in the copy, where Unity's
            // serializer gives an empty list or a new object.
            if (value == null) return true;
            if (value is Object o) { copy = map.TryGetValue(o, out var mapped) ? mapped : o; return true; }
            // Any struct is copied whole here; Unity copies a custom struct only when it is marked
            // Serializable and leaves others at their default.
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return true;
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var newList = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    if (CopyValue(item, type.GetGenericArguments()[0], map, out var c)) newList.Add(c);
                copy = newList;
                return true;
            }
            if (type.IsArray)
            {
                var arr = (Array)value;
                var newArr = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    if (CopyValue(arr.GetValue(i), type.GetElementType(), map, out var c)) newArr.SetValue(c, i);
                copy = newArr;
                return true;
            }
            if (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                copy = Activator.CreateInstance(type);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields).Where(IsSerialized))
                        if (CopyValue(f.GetValue(value), f.FieldType, map, out var c)) f.SetValue(copy, c);
                return true;
            }
            return false;
        }
    }

    /// <summary>A listener saved with a prefab: a component and the name of its public method.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object Target;
        public string Method;

        internal void Invoke(object arg)
        {
            var methods = Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == Method);
            // A parameterless overload wins, and otherwise the first public method of that name
            // gets the event's argument; Unity saves the argument mode with each persistent call
            // and calls the method that matches it.
            var m = methods.FirstOrDefault(x => x.GetParameters().Length == 0) ?? methods.First();
            m.Invoke(Target, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }
}
