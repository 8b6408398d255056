// Engine stand-in (see README): Resources.Load reads Resources/<path>.json, a plain JSON form of a
// prefab, into a template that is not in the scene; Instantiate builds a live copy of it and binds
// the public fields of its scripts as the engine's serializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Load caches one parsed template per path in Prefabs.templates. Instantiate rebuilds each
    /// copy from the JSON kept on its source, and Bind then fills the unset public reference
    /// fields.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            if (typeof(T) == typeof(AudioClip))
            {
                return new AudioClip { name = path } as T;
            }
            if (!Prefabs.templates.TryGetValue(path, out GameObject template))
            {
                JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
                template = Prefabs.Build(root, root.TryGetProperty("ui", out JsonElement ui) && ui.GetBoolean());
                Prefabs.templates[path] = template;
            }
            return template as T ?? template.GetComponent(typeof(T)) as T;
        }
    }

    static class Prefabs
    {
        internal static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // A copy is built anew from the prefab that the original was built from.
        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source?.prefab == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null or not a prefab.");
            }
            // Unity clones the object as it is now and adds "(Clone)" to the copy's name. Here
            // only local position and rotation carry over onto a fresh build that keeps the
            // prefab's own name, and objects not built from a prefab are refused.
            GameObject copy = Build(source.prefab.Value, source.transform is RectTransform);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            PlayerLoop.Enter(copy);
            return original is GameObject ? copy as T : copy.components[source.components.IndexOf(original as Component)] as T;
        }

        internal static GameObject Build(JsonElement spec, bool rect)
        {
            GameObject g = Part(spec, rect);
            Bind(g);
            return g;
        }

        static GameObject Part(JsonElement spec, bool rect)
        {
            var g = new GameObject(spec.GetProperty("name").GetString(), rect) { prefab = spec };
            foreach (JsonProperty p in spec.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "tag": g.tag = p.Value.GetString(); break;
                    case "layer": g.layer = LayerMask.NameToLayer(p.Value.GetString()); break;
                    case "active": g.active = p.Value.GetBoolean(); break;
                    case "position": g.transform.localPosition = (Vector3)Value(p.Value, typeof(Vector3)); break;
                    case "rotation": g.transform.localRotation = Quaternion.Euler((Vector3)Value(p.Value, typeof(Vector3))); break;
                    case "components":
                        foreach (JsonElement c in p.Value.EnumerateArray())
                        {
                            bool plain = c.ValueKind == JsonValueKind.String;
                            Component component = g.AddComponent(TypeNamed(plain ? c.GetString() : c.GetProperty("type").GetString()));
                            foreach (JsonProperty member in plain ? Enumerable.Empty<JsonProperty>() : c.EnumerateObject().Where(m => m.Name != "type"))
                            {
                                Set(component, member.Name, member.Value);
                            }
                        }
                        break;
                    case "children":
                        foreach (JsonElement child in p.Value.EnumerateArray())
                        {
                            Part(child, rect).transform.SetParent(g.transform, false);
                        }
                        break;
                }
            }
            return g;
        }

        // Each public field still unset is bound to the prefab's object of the same name (a
        // component field to that object's component, or to the component on its own object when no
        // object has that name; a list or array to the children of that object, else empty).
        static void Bind(GameObject root)
        {
            List<GameObject> all = root.Tree().ToList();
            foreach (Component c in all.SelectMany(g => g.components))
            {
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    Type t = f.FieldType;
                    if (t.IsValueType || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    GameObject named = all.FirstOrDefault(g => g.name == f.Name);
                    Type item = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                    if (t == typeof(GameObject))
                    {
                        f.SetValue(c, named);
                    }
                    else if (typeof(Component).IsAssignableFrom(t))
                    {
                        f.SetValue(c, (named ?? c.gameObject).GetComponent(t));
                    }
                    else if (item == typeof(GameObject) || typeof(Component).IsAssignableFrom(item))
                    {
                        var found = (named?.transform.children ?? new List<Transform>())
                            .Select(ch => item == typeof(GameObject) ? ch.gameObject : (object)ch.gameObject.GetComponent(item)).ToList();
                        var list = t.IsArray ? Array.CreateInstance(item, found.Count) : (IList)Activator.CreateInstance(t);
                        for (int i = 0; i < found.Count; i++)
                        {
                            if (t.IsArray)
                            {
                                list[i] = found[i];
                            }
                            else
                            {
                                list.Add(found[i]);
                            }
                        }
                        f.SetValue(c, list);
                    }
                }
            }
        }

        static void Set(Component c, string name, JsonElement value)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, flags);
                PropertyInfo p = t.GetProperty(name, flags);
                if (f != null)
                {
                    f.SetValue(c, Value(value, f.FieldType));
                    return;
                }
                if (p != null && p.CanWrite)
                {
                    p.SetValue(c, Value(value, p.PropertyType));
                    return;
                }
            }
            throw new ArgumentException(c.GetType().Name + " has no member " + name);
        }

        static object Value(JsonElement v, Type t)
        {
            if (t == typeof(Vector3))
            {
                return new Vector3(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, v.GetString());
            }
            return v.ValueKind == JsonValueKind.Number ? Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture)
                : v.ValueKind == JsonValueKind.String ? v.GetString() : (object)v.GetBoolean();
        }

        static Type TypeNamed(string name)
        {
            if (!types.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes())
                    .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
                    ?? throw new ArgumentException("no component type named " + name);
                types[name] = type;
            }
            return type;
        }
    }
}
