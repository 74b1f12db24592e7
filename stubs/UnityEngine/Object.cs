// Stands in for UnityEngine.Object: name, "fake null" after Destroy, Destroy (deferred to the end of the frame, like Unity),
// Instantiate (clones the object tree, see SceneContent.Clone), FindObjectOfType(s) over active scene objects, DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().Name})";

        /// <summary>Unity と同じく、フレームの終わりに破棄する (それまでは null にならない)。</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
            => SceneContent.Instantiate(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => SceneContent.Instantiate(original, parent, null);

        /// <summary>
        /// The rotation argument is ignored; Unity applies it to the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => SceneContent.Instantiate(original, parent, position);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T t in FindAll<T>()) return t;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (T t in FindAll<T>()) list.Add(t);
            return list.ToArray();
        }

        private static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (GameObject go in SceneContent.ActiveObjects())
            {
                if (go is T g) { yield return g; continue; }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is T t && !IsNull(c)) yield return t;
                }
            }
        }
    }
}
