// Stand-in for the engine's scene and prefab data (not a Unity API). Unity fills a component's
// serialized fields from scene and prefab files; here, where no such files exist, a field of an engine
// object type is filled with a fresh child object carrying the field's type (to a depth limit), and, as
// Unity's serializer leaves them, strings are "" and arrays and lists empty, and the layout table (Resources "Layout": JSON) names what a scene holds and
// what a field holds where the code reaches it through a base type or a prefab:
//   { "scenes": { "GameMobile": [ SPEC, ... ] }, "fields": { "Class._field": SPEC, ... },
//     "companions": { "TypeName": ["TypeName", ...] },  (components a prefab always puts beside that one, or one of its base classes)
//     "resources": { "Path": SPEC } }  (prefabs and assets Resources.Load finds, that are not files)
//   A field SPEC's "count" gives an array or list that many blank elements ("inactive": each element
//   inactive); its "value" is a serialized string, enum (by name) or number ("value": "IDS_KEY").
//   A "fields" key may hold '*' wildcards ("*.*Prefab"); a SPEC without name or components takes
//   the field's name and type.
//   SPEC = { "name": "...", "components": ["TypeName", ...], "children": [ SPEC, ... ],
//            "prefab": true (a template that Instantiate copies; it does not run), "inactive": true,
//            "parent": "_otherField" (built under the object of another field of the same class),
//            "fields": { "_field": SPEC } (for the fields of this object's components, before the table's),
//            "ref": "_field" (a field SPEC: the object another field holds, on the nearest object above;
//                   or "TypeName": the nearest component of that type at or above) }
//   A field SPEC's "element": SPEC gives each object of a GameObject array that SPEC's components and children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class SceneLayout
    {
        private const int MaxDepth = 5;
        private static JObject _table;
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private static JObject Table => _table ??= JObject.Parse(Resources.Load<TextAsset>("Layout")?.text ?? "{}");

        /// <summary>Ends the current scene's objects and builds the named scene from the layout table.</summary>
        public static void LoadScene(string sceneName)
        {
            var specs = Table["scenes"]?[sceneName] as JArray ?? throw new ArgumentException("No scene " + sceneName + " in the layout table");
            var roots = specs.Select(s => Build((JObject)s, null, true, 0)).ToList();
            foreach (var root in roots)
            {
                root._isTemplate = false;
                EngineLoop.TreeCreated(root);
            }
        }

        private static GameObject Build(JObject spec, Transform parent, bool asRoot, int depth)
        {
            var go = new GameObject((string)spec["name"] ?? "GameObject", true);
            if (parent != null) go.transform.SetParentSilently(parent);
            if (!asRoot) go._isTemplate = false;
            if ((bool?)spec["inactive"] == true) go.SetActive(false);
            foreach (var typeName in spec["components"] ?? new JArray())
            {
                var type = FindType((string)typeName);
                if (go.GetComponent(type) == null) go.AddComponent(type);
                for (var t = type; t != null; t = t.BaseType)
                    foreach (var companion in Table["companions"]?[t.Name.Split('`')[0]] ?? new JArray())
                        if (go.GetComponent(FindType((string)companion)) == null) go.AddComponent(FindType((string)companion));
            }
            foreach (var child in spec["children"] ?? new JArray()) Build((JObject)child, go.transform, false, depth);
            foreach (var comp in go.Components.OfType<MonoBehaviour>().ToList()) Fill(comp, depth, spec["fields"] as JObject);
            return go;
        }

        private static void Fill(Object owner, int depth, JObject overrides = null)
        {
            var fields = new List<(Type type, FieldInfo field)>();
            for (var type = owner.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))) fields.Add((type, f));
            // a field placed under another field's object ("parent") is filled after the others
            JObject SpecOf(Type type, FieldInfo f) => overrides?[f.Name] as JObject ?? Spec(Key(type, f.Name));
            foreach (var (type, f) in fields.OrderBy(x => SpecOf(x.type, x.field)?["parent"] != null))
            {
                var ft = f.FieldType;
                var spec = SpecOf(type, f);
                if (spec?["value"] != null)
                {
                    f.SetValue(owner, spec["value"].ToObject(ft));
                    continue;
                }
                // a value the class sets itself stays, but for an empty array or list the table gives a count
                var current = f.GetValue(owner);
                if (current != null && !(spec?["count"] != null && current is ICollection { Count: 0 })) continue;
                if (spec?["ref"] != null && owner is Component c) f.SetValue(owner, Referenced(c.transform, (string)spec["ref"]));
                else if (ft == typeof(string)) f.SetValue(owner, "");
                else if (ft.IsArray) f.SetValue(owner, Elements(ft.GetElementType(), f.Name, (int?)spec?["count"] ?? 0, owner as Component, depth, (bool?)spec?["inactive"] == true));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(ft);
                    var item = ft.GetGenericArguments()[0];
                    // Elements of a class type other than string are left null here, while Unity's
                    // serializer gives each [Serializable] class element a new instance.
                    for (int i = 0; i < ((int?)spec?["count"] ?? 0); i++) list.Add(item == typeof(string) ? "" : item.IsValueType ? Activator.CreateInstance(item) : null);
                    f.SetValue(owner, list);
                }
                else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && owner is MonoBehaviour mb) f.SetValue(owner, FieldObject(mb, type, f.Name, ft, depth, spec));
                else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute)) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(owner, Activator.CreateInstance(ft));

                if (spec?["element"] is JObject element && f.GetValue(owner) is GameObject[] items)
                    foreach (var item in items)
                    {
                        foreach (var typeName in element["components"] ?? new JArray()) item.AddComponent(FindType((string)typeName));
                        foreach (var child in element["children"] ?? new JArray()) Build((JObject)child, item.transform, false, depth);
                    }
            }
        }

        /// <summary>An array the layout gives "count" blank elements (sprites, or children carrying a component).</summary>
        private static Array Elements(Type elementType, string fieldName, int count, Component owner, int depth, bool inactive)
        {
            var array = Array.CreateInstance(elementType, count);
            for (int i = 0; i < count; i++)
            {
                Object element;
                if ((typeof(Component).IsAssignableFrom(elementType) || elementType == typeof(GameObject)) && owner != null)
                {
                    var go = Build(new JObject { ["name"] = fieldName.TrimStart('_') + i, ["inactive"] = inactive, ["components"] = elementType == typeof(GameObject) ? new JArray() : new JArray(elementType.FullName) }, owner.transform, false, depth + 1);
                    element = elementType == typeof(GameObject) ? go : go.GetComponent(elementType);
                }
                else element = typeof(Object).IsAssignableFrom(elementType) && !elementType.IsAbstract ? (Object)Activator.CreateInstance(elementType, true) : null;
                if (element != null) element.name = fieldName.TrimStart('_') + i;
                array.SetValue(element, i);
            }
            return array;
        }

        private static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();

        /// <summary>Resources.Load of what is not a file: a prefab or asset named in the table's "resources".</summary>
        public static Object LoadResource(string path, Type type)
        {
            if (!_resources.TryGetValue(path, out var asset))
            {
                var spec = Table["resources"]?[path] as JObject;
                if (spec == null) return null;
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    asset = (Object)Activator.CreateInstance(type, true);
                    Fill(asset, 0, spec["fields"] as JObject);
                }
                else asset = Build((JObject)spec.DeepClone(), null, true, 0);
                asset.name = path;
                _resources[path] = asset;
            }
            return asset is GameObject go && type != typeof(GameObject) && type != typeof(Object) ? go.GetComponent(type) : asset;
        }

        /// <summary>What the named field holds (or the component of the named type) on the nearest object at or above this one that has it.</summary>
        private static object Referenced(Transform from, string field)
        {
            for (var t = from; t != null; t = t.parent)
                foreach (var comp in t.gameObject.Components)
                {
                    if (comp.GetType().Name == field || comp.GetType().FullName == field) return comp;
                    var value = comp.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(comp);
                    if (value != null) return value;
                }
            return null;
        }

        /// <summary>"Class._field", the class named without its generic arity.</summary>
        private static string Key(Type type, string field) => type.Name.Split('`')[0] + "." + field;

        private static JObject Spec(string key) => (JObject)(Table["fields"]?[key] ?? FieldPattern(key));

        private static Object FieldObject(MonoBehaviour owner, Type declaringType, string fieldName, Type fieldType, int depth, JObject found)
        {
            var spec = (JObject)found?.DeepClone();
            if (spec == null && depth >= MaxDepth) return null;
            if (spec == null) depth++; // only fields the table does not name count against the depth limit
            if (spec?["components"] == null && !typeof(Component).IsAssignableFrom(fieldType) && fieldType != typeof(GameObject)) return null;
            spec ??= new JObject();
            spec["name"] ??= fieldName.TrimStart('_');
            spec["components"] ??= fieldType == typeof(GameObject) ? new JArray() : new JArray(fieldType.FullName);
            bool prefab = (bool?)spec["prefab"] == true;
            var parent = owner.transform;
            if (spec["parent"] != null)
            {
                var holder = declaringType.GetField((string)spec["parent"], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(owner);
                parent = holder is GameObject g ? g.transform : (holder as Component)?.transform ?? parent;
            }
            var go = Build(spec, prefab ? null : parent, prefab, depth);
            if (fieldType == typeof(GameObject)) return go;
            return go.GetComponent(fieldType) ?? go.AddComponent(fieldType);
        }

        /// <summary>A "fields" key with '*' wildcards ("*.*Prefab", "WindowViewFactory.*") that matches "Class.field".</summary>
        private static JToken FieldPattern(string key) =>
            (Table["fields"] as JObject)?.Properties().FirstOrDefault(p => p.Name.Contains('*') &&
                System.Text.RegularExpressions.Regex.IsMatch(key, "^" + System.Text.RegularExpressions.Regex.Escape(p.Name).Replace("\\*", ".*") + "$"))?.Value;

        private static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out var found)) return found;
            found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
                .FirstOrDefault(t => t.FullName == name || t.Name == name) ?? throw new ArgumentException("No type " + name + " for the layout table");
            return _types[name] = found;
        }

        private static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}
