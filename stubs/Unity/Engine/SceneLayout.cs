// Stand-in for the engine's scene and prefab data (not a Unity API). Unity fills a component's
// serialized fields from scene and prefab files; here, where no such files exist, a field of an engine
// object type is filled with a fresh child object carrying the field's type (arrays and lists empty,
// to a depth limit), and the layout table (Resources "Layout": JSON) names what a scene holds and
// what a field holds where the code reaches it through a base type or a prefab:
//   { "scenes": { "GameMobile": [ SPEC, ... ] }, "fields": { "Class._field": SPEC, ... } }
//   A "fields" key may hold '*' wildcards ("*.*Prefab"); a SPEC without name or components takes
//   the field's name and type.
//   SPEC = { "name": "...", "components": ["TypeName", ...], "children": [ SPEC, ... ],
//            "prefab": true (a template that Instantiate copies; it does not run), "inactive": true }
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
        private const int MaxDepth = 6;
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
            }
            foreach (var child in spec["children"] ?? new JArray()) Build((JObject)child, go.transform, false, depth + 1);
            foreach (var comp in go.Components.OfType<MonoBehaviour>().ToList()) Fill(comp, depth);
            return go;
        }

        private static void Fill(MonoBehaviour comp, int depth)
        {
            for (var type = comp.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(comp) != null) continue;
                    var ft = f.FieldType;
                    if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType())) f.SetValue(comp, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0])) f.SetValue(comp, Activator.CreateInstance(ft));
                    else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract) f.SetValue(comp, FieldObject(comp, type.Name + "." + f.Name, f.Name, ft, depth));
                }
        }

        private static Object FieldObject(MonoBehaviour owner, string key, string fieldName, Type fieldType, int depth)
        {
            var spec = (JObject)(Table["fields"]?[key] ?? FieldPattern(key))?.DeepClone();
            if (spec == null && depth >= MaxDepth) return null;
            if (spec?["components"] == null && !typeof(Component).IsAssignableFrom(fieldType) && fieldType != typeof(GameObject)) return null;
            spec ??= new JObject();
            spec["name"] ??= fieldName.TrimStart('_');
            spec["components"] ??= fieldType == typeof(GameObject) ? new JArray() : new JArray(fieldType.FullName);
            bool prefab = (bool?)spec["prefab"] == true;
            var go = Build(spec, prefab ? null : owner.transform, prefab, depth + 1);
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
