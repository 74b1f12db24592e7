// Stands in for UnityEngine.Transform and RectTransform. Every GameObject here carries a RectTransform.
// Positions are plain 2D/3D offsets: position = parent's position + localPosition (no rotation or scaling in the sum).
// anchoredPosition is the x/y of localPosition; rect is centred on the pivot and sized by sizeDelta.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Vector3 localScaleValue = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public Vector3 localPosition
        {
            get => localPositionValue;
            set => localPositionValue = value;
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPositionValue : parentTransform.position + localPositionValue;
            set => localPositionValue = parentTransform == null ? value : value - parentTransform.position;
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        /// <summary>
        /// 子を名前 (または "a/b" のパス) で探す。寛容なオブジェクト (made) の下で見つからない名前は、空の子を作って返す。
        /// </summary>
        public Transform Find(string n)
        {
            if (n == null) throw new ArgumentNullException("n");
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.FindChild(part);
                if (next == null)
                {
                    // Unity's Transform.Find gives null for any missing child; in this stub only
                    // objects that are not made do so.
                    if (!t.gameObject.made) return null;
                    next = SceneContent.MakeChild(t, part).transform;
                }
                t = next;
            }
            return t;
        }

        /// <summary>作らずに探す (GameObject.Find やホストのパス解決用)</summary>
        internal Transform FindExisting(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.FindChild(part);
                if (t == null) return null;
            }
            return t;
        }

        internal Transform FindChild(string name)
        {
            foreach (Transform c in children)
            {
                if (!c.destroyed && c.gameObject.name == name) return c;
            }
            return null;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (Object.IsNull(p)) p = null;
            if (p == parentTransform) return;
            for (Transform a = p; a != null; a = a.parentTransform)
            {
                if (a == this) throw new UnityException("Cannot set a transform as the child of itself or of its children");
            }
            bool before = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else EngineLoop.RemoveRoot(gameObject);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            else
            {
                gameObject.asset = false;
                EngineLoop.AddRoot(gameObject);
            }
            if (worldPositionStays) position = world;
            bool after = gameObject.activeInHierarchy;
            if (before != after) EngineLoop.HierarchyActiveChanged(gameObject, after);
        }

        public int GetSiblingIndex() => parentTransform == null ? EngineLoop.RootIndex(gameObject) : parentTransform.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root object is left in place in this stub, while Unity moves it among the scene's
            // root objects.
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>この木のオブジェクトを前順で (includeInactive でなければ有効なものだけ)</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (destroyed) yield break;
            if (!includeInactive && !gameObject.activeInHierarchy) yield break;
            yield return gameObject;
            foreach (Transform c in children.ToArray())
            {
                foreach (GameObject g in c.Walk(includeInactive)) yield return g;
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPositionValue.x, localPositionValue.y);
            set => localPositionValue = new Vector3(value.x, value.y, localPositionValue.z);
        }

        public Vector2 sizeDelta
        {
            get => sizeDeltaValue;
            set => sizeDeltaValue = value;
        }

        /// <summary>
        /// The rect here is sizeDelta around the middle, whatever the anchors and pivot; in Unity
        /// its size adds the anchors' span in the parent, and its corner moves with the pivot.
        /// </summary>
        public Rect rect => new Rect(-sizeDeltaValue.x / 2f, -sizeDeltaValue.y / 2f, sizeDeltaValue.x, sizeDeltaValue.y);
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
