// Stand-in for Unity's Resources: assets come from the Resources folder beside the program
// (AppContext.BaseDirectory/Resources). A ScriptableObject is filled from <path>.json, a sound is
// <path>.wav; a missing sprite or clip is a blank placeholder named by its path, and a missing
// prefab a blank placeholder prefab carrying the script named like it (see Fill). Each asset is
// loaded once: repeated loads return the same object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        const int ListLength = 8;
        const int FillLevels = 3;
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> scripts = new Dictionary<string, Type>();

        // A sound clip if <path>.wav exists, else a placeholder prefab if a script is named like
        // the path's last part, else null.
        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // Every live GameObject (scene objects and prefab assets), component and loaded asset of type T.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            IEnumerable<Object> objects = EngineLoop.AllObjects.SelectMany(go => go.components.Cast<Object>().Prepend(go));
            return objects.Concat(assets.Values.Where(a => !Object.IsNull(a) && !(a is GameObject))).OfType<T>().ToArray();
        }

        static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string last = path.Substring(path.LastIndexOf('/') + 1);
            bool any = type == typeof(Object);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return File.Exists(file + ".json") ? Cached("json:" + type.FullName + ":" + path, () => LoadJson(type, file + ".json", last)) : null;
            if ((any || type == typeof(AudioClip)) && File.Exists(file + ".wav"))
                return Cached("clip:" + path, () => LoadWav(file + ".wav", last));
            if (type == typeof(AudioClip))
                return Cached("clip:" + path, () => new AudioClip { name = path });
            if (type == typeof(Sprite))
                return Cached("sprite:" + path, () => new Sprite { name = path });
            if (type == typeof(GameObject) || (any && FindScript(last) != null))
                return Cached("prefab:" + path, () => Placeholder(last));
            return null;
        }

        static Object Cached(string key, Func<Object> load)
        {
            if (!assets.TryGetValue(key, out Object asset) || Object.IsNull(asset))
                assets[key] = asset = load();
            return asset;
        }

        // The type is created and its public fields (such as a table's values) filled from the JSON.
        static Object LoadJson(Type type, string file, string name)
        {
            ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
            JsonConvert.PopulateObject(File.ReadAllText(file), asset);
            asset.name = name;
            return asset;
        }

        // The length comes from the header: data bytes / bytes per second.
        static Object LoadWav(string file, string name)
        {
            byte[] bytes = File.ReadAllBytes(file);
            double byteRate = 0;
            double dataSize = 0;
            for (int pos = 12; pos + 8 <= bytes.Length;)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                long size = BitConverter.ToUInt32(bytes, pos + 4);
                if (id == "fmt " && pos + 20 <= bytes.Length)
                    byteRate = BitConverter.ToUInt32(bytes, pos + 16);
                if (id == "data")
                    dataSize = Math.Min(size, bytes.Length - pos - 8);
                pos += id == "data" ? bytes.Length : 8 + (int)size + (int)(size & 1);
            }
            return new AudioClip { name = name, length = byteRate > 0 ? (float)(dataSize / byteRate) : 0 };
        }

        // An asset, outside the scene: no life cycle until it is instantiated.
        static GameObject Placeholder(string name)
        {
            GameObject prefab = new GameObject(name, true);
            Type script = FindScript(name);
            if (script != null)
                Fill(prefab.AddComponent(script), 1);
            return prefab;
        }

        // A component type of that simple name in the loaded assemblies (the game's scripts first).
        static Type FindScript(string name)
        {
            if (scripts.TryGetValue(name, out Type found))
                return found;
            found = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(Types)
                .Where(t => t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                .OrderBy(t => EngineLoop.IsEngineType(t)).FirstOrDefault();
            if (found != null)
                scripts[name] = found;
            return found;
        }

        static Type[] Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types;
            }
        }

        // Each null serialized field of an object type gets a holder child
        // named after the field, and what it refers to sits under the holder; a Transform field's
        // holder is itself the transform; sprites and clips are blank assets; an array or List<>
        // gets eight (name0..name7); scripts are filled the same way, three levels at most.
        internal static void Fill(Component component, int level)
        {
            for (Type t = component.GetType(); !EngineLoop.IsEngineBase(t) && !EngineLoop.IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object value = f.GetValue(component);
                    if (!EngineLoop.IsSerialized(f) || (value != null && !(value is Object o && o == null)))
                        continue;
                    Type type = f.FieldType;
                    Type element = type.IsArray && type.GetArrayRank() == 1 ? type.GetElementType()
                        : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                    if (element != null && CanFill(element))
                    {
                        Transform holder = NeedsObject(element) ? Child(f.Name, component.transform, true) : null;
                        IList items = type.IsArray ? Array.CreateInstance(element, ListLength) : (IList)Activator.CreateInstance(type);
                        for (int i = 0; i < ListLength; i++)
                        {
                            object item = Make(element, f.Name + i, holder, level);
                            if (type.IsArray)
                                items[i] = item;
                            else
                                items.Add(item);
                        }
                        f.SetValue(component, items);
                    }
                    else if (element == null && CanFill(type))
                    {
                        bool holder = NeedsObject(type) && !typeof(Transform).IsAssignableFrom(type);
                        f.SetValue(component, Make(type, f.Name, holder ? Child(f.Name, component.transform, true) : component.transform, level));
                    }
                }
            }
        }

        static bool CanFill(Type t) => t == typeof(GameObject) || !NeedsObject(t)
            || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);

        static bool NeedsObject(Type t) => t != typeof(Sprite) && t != typeof(AudioClip);

        // Engine components and transforms sit on active objects; GameObjects and scripts on inactive ones.
        static object Make(Type type, string name, Transform parent, int level)
        {
            if (type == typeof(Sprite))
                return new Sprite { name = name };
            if (type == typeof(AudioClip))
                return new AudioClip { name = name };
            bool script = typeof(Component).IsAssignableFrom(type) && !EngineLoop.IsEngineType(type);
            Transform obj = Child(name, parent, type != typeof(GameObject) && !script);
            if (type == typeof(GameObject))
                return obj.gameObject;
            if (typeof(Transform).IsAssignableFrom(type))
                return obj;
            Component c = obj.gameObject.AddComponent(type);
            if (script && level < FillLevels)
                Fill(c, level + 1);
            return c;
        }

        static Transform Child(string name, Transform parent, bool active)
        {
            GameObject go = new GameObject(name);
            go.SetActive(active);
            go.transform.SetParent(parent, false);
            return go.transform;
        }
    }
}
