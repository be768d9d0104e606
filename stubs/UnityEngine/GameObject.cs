// Stand-in for Unity's GameObject: a name, a tag, an active state and components, the first of
// which is always its transform (a RectTransform). Find looks up active scene objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        // A root that is not in the scene: a placeholder prefab, or a clone being built.
        internal bool isAssetRoot;
        // Being destroyed: counts as inactive.
        internal bool dying;
        // activeInHierarchy as last seen, to know when OnEnable/OnDisable are due.
        internal bool wasActive;
        private readonly Transform rect = new RectTransform();

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAssetRoot = asset;
            AddRaw(rect);
            EngineLoop.Register(this);
            wasActive = activeInHierarchy;
        }

        public Transform transform => rect;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;

        // Active itself and all its parents, and in the scene (an asset is never active).
        public bool activeInHierarchy
            => active && !dying && (rect.parent == null ? !isAssetRoot : rect.parent.gameObject.activeInHierarchy);

        internal bool IsAsset => rect.parent == null ? isAssetRoot : rect.parent.gameObject.IsAsset;

        // Scene objects belong to the one scene; assets to none (name null).
        public Scene scene => new Scene(IsAsset ? null : "Game");

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            EngineLoop.RefreshActive(this);
        }

        // Base types and interfaces match.
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                    return found;
            }
            return default(T);
        }

        // This object or a child, depth first, on active objects only.
        public T GetComponentInChildren<T>()
        {
            T found = activeInHierarchy ? GetComponent<T>() : default(T);
            for (int i = 0; found == null && i < rect.children.Count; i++)
                found = rect.children[i].gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Adds the [RequireComponent] types first; Awake/OnEnable at once if the object is active.
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.type != null && !components.Exists(c => require.type.IsInstanceOfType(c)))
                    AddComponent(require.type);
            }
            Component added = (Component)Activator.CreateInstance(type, true);
            AddRaw(added);
            EngineLoop.Activate(added);
            return added;
        }

        internal void AddRaw(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        // "A" finds an active scene object named A; "Canvas/Panel" walks the path from a root.
        public static GameObject Find(string name)
        {
            if (!name.Contains("/"))
                return EngineLoop.SceneObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
            string[] parts = name.Trim('/').Split('/');
            foreach (Transform root in EngineLoop.roots)
            {
                GameObject found = Walk(root.gameObject, parts, 0);
                if (found != null)
                    return found;
            }
            return null;
        }

        static GameObject Walk(GameObject go, string[] parts, int index)
        {
            if (go.name != parts[index])
                return null;
            if (index == parts.Length - 1)
                return go.activeInHierarchy ? go : null;
            foreach (Transform child in go.rect.children)
            {
                GameObject found = Walk(child.gameObject, parts, index + 1);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
