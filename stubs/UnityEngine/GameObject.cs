// Stand-in for UnityEngine.GameObject: a named node holding a Transform and components, with active flag, tag, layer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true;
        internal bool isAsset;              // part of a view template: no lifecycle, not in the scene
        internal bool dontDestroyOnLoad;
        internal bool beingDestroyed;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            tr.gameObject = this;
            components.Add(tr);
            if (!asset) Scene.roots.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag, and null becomes Untagged; Unity throws a
        /// UnityException when the tag is not defined in the tag manager.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
        public int layer { get; set; }
        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        internal bool IsLive => !destroyed && !tr.Root.gameObject.isAsset;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Lifecycle.Refresh(this);
        }

        public Collider collider => GetComponent<Collider>();

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in tr.SubtreeObjects())
                if (go.activeInHierarchy)
                {
                    Component c = go.GetComponent(typeof(T));
                    if (c != null) return (T)(object)c;
                }
            return default;
        }

        /// <summary>
        /// This also returns components on inactive objects, while Unity's GetComponentInParent
        /// without includeInactive returns only those on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            foreach (GameObject go in tr.SubtreeObjects())
                if (includeInactive || go.activeInHierarchy)
                    result.AddRange(go.GetComponents<T>());
            return result.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (IsLive) Lifecycle.Refresh(this);
            return c;
        }

        // Calls the method on every component of this object that has it (private too).
        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (Component c in components.ToArray())
                if (!c.destroyed && Messages.Send(c, methodName, value, true)) found = true;
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = path.Substring(0, slash), rest = path.Substring(slash + 1);
                foreach (GameObject go in Scene.AllLive(true))
                    if (go.name == first)
                    {
                        Transform t = go.transform.FindChild(rest);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Scene.AllLive(true).FirstOrDefault(go => go.name == name);
        }

        /// <summary>
        /// A tag that is not defined just finds nothing and gives null here, while Unity throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Scene.AllLive(true).FirstOrDefault(go => go.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }
}
