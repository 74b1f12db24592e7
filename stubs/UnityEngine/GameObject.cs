// Stands in for UnityEngine.GameObject: active state, components, Find.
// "made" objects (host-made scene roots, everything below them that the engine makes, clones of made templates) are lenient:
// GetComponent<T>() adds a missing engine widget T, or a missing project script T while the object holds no project script
// yet (see SceneContent.CanAddLeniently). Objects made with `new GameObject()` are exact.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rectTransform;
        internal bool activeSelfFlag = true;
        /// <summary>寛容なオブジェクト (シーンにあったはずのもの)</summary>
        internal bool made;
        /// <summary>シーンの外にあるテンプレート (Resources.Load のプレハブ)。ルートでだけ意味がある。</summary>
        internal bool asset;
        internal bool dontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false) { }

        internal GameObject(string name, bool made, bool asset)
        {
            this.name = name;
            this.made = made;
            this.asset = asset;
            // Every object here gets a RectTransform as its transform. Unity gives a plain
            // Transform to objects made with new GameObject(), so a cast of transform to
            // RectTransform succeeds here where it would fail in Unity.
            rectTransform = new RectTransform();
            rectTransform.go = this;
            components.Add(rectTransform);
            if (!asset) EngineLoop.AddRoot(this);
        }

        public Transform transform => rectTransform;
        public GameObject gameObject => this;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfFlag) return false;
                Transform p = rectTransform.parent;
                if (p == null) return !asset;
                return p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            bool after = activeInHierarchy;
            if (before != after) EngineLoop.HierarchyActiveChanged(this, after);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component found = FindComponent(type);
            if (found != null) return found;
            if (made && SceneContent.CanAddLeniently(this, type)) return AddComponent(type);
            return null;
        }

        /// <summary>type の部品 (破棄されていないもの) を探す。寛容なオブジェクトでも足さない。</summary>
        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => SceneContent.AddComponent(this, type);

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in rectTransform.Walk(includeInactive))
            {
                foreach (Component c in go.components) if (!c.destroyed && c is T t) return t;
            }
            if (made && SceneContent.IsEngineWidget(typeof(T)))
            {
                // シーンにあったはずの部品 (ボタンの文字など): 子を作って置く
                GameObject child = SceneContent.MakeChild(rectTransform, typeof(T).Name);
                return (T)(object)child.GetComponent(typeof(T));
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (GameObject go in rectTransform.Walk(includeInactive))
            {
                foreach (Component c in go.components) if (!c.destroyed && c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        /// <summary>名前 (または "a/b" のパス) で、シーン内の有効なオブジェクトを探す。</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in EngineLoop.Roots())
                {
                    if (root.name != first || !root.activeInHierarchy) continue;
                    if (slash < 0) return root;
                    Transform t = root.transform.FindExisting(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in SceneContent.ActiveObjects())
            {
                if (go.name == name) return go;
            }
            return null;
        }
    }
}
