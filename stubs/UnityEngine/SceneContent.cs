// Stands in for the scene and prefab files that no one has: the "made" (lenient) objects.
// - SceneContent.MakeRoot: the host's scene table makes the scene roots with their root scripts (made objects).
// - Transform.Find on a made object makes each missing child; GetComponent<T>() on a made object adds a missing T
//   (a project script only while the object holds no project script; engine widgets always).
//   GetComponentInChildren<T>() on a made object makes a child holding T only for engine widgets (a button's Text);
//   GetComponentsInChildren never makes anything.
// - When a component is added, its serialized fields (public or [SerializeField], declared outside this engine) of a
//   UnityEngine.Object type that are null get a blank made child named after the field (first letter upper-cased, reusing
//   a child of that name if there is one; FieldPaths["Type.field"] can name another place) holding the type. If an ancestor already holds a project script of that type,
//   the field points at it (no recursion); made children stop at MaxDepth levels.
//   Arrays: null slots of sized arrays are filled; null arrays get ArrayLengths["Type.field"] slots, else stay empty;
//   element i is the child "Field[i]" unless FieldPaths gives a format ({0} = i, {1} = i + 1).
//   InactiveFields["Type.field"] = true: the child made for that field starts inactive (a template the scene kept hidden).
//   Assets (Sprite, AudioClip, Texture2D) in fields are blank instances. Null strings become "" (Unity's serializer does that).
// - A Dropdown added to a made object gets the options DropdownOptions gives for the object's name.
// - Resources.Load: prefabs are made templates outside the scene (PrefabContents["path"] = the scripts they hold).
// - Instantiate: clones an object tree: new component instances (field initialisers run), then public/[SerializeField]
//   fields are copied; references into the cloned tree point to the clones (also inside arrays and List<>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class SceneContent
    {
        /// <summary>一度も大きさを決めない配列の長さ: キーは "クラス名.フィールド名" (名前空間なし、実際のクラスか宣言したクラス)</summary>
        public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();

        /// <summary>Resources のプレハブが持つスクリプト: キーは Resources.Load のパス</summary>
        public static readonly Dictionary<string, Type[]> PrefabContents = new Dictionary<string, Type[]>();

        /// <summary>シーンが持っていた Dropdown の選択肢: キーはオブジェクトの名前 (寛容なオブジェクトに Dropdown が付くときに入れる)</summary>
        public static readonly Dictionary<string, string[]> DropdownOptions = new Dictionary<string, string[]>();

        /// <summary>
        /// フィールドの指す物の置き場 (既定はフィールド名の子): キーは "クラス名.フィールド名"、値はスクリプトの物からのパス
        /// ("/" で始まればルートから)。配列は書式で {0} = 添字、{1} = 添字 + 1。
        /// </summary>
        public static readonly Dictionary<string, string> FieldPaths = new Dictionary<string, string>();

        /// <summary>シーンで無効にしてあった物 (複製の元にする見本など): キーは "クラス名.フィールド名"、作った子は無効で始まる</summary>
        public static readonly Dictionary<string, bool> InactiveFields = new Dictionary<string, bool>();

        /// <summary>フィールドのために作る子の深さの上限</summary>
        public const int MaxDepth = 8;

        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static int fillDepth;

        internal static void ResetState()
        {
            resources.Clear();
            fillDepth = 0;
        }

        // ---- for the host ----

        /// <summary>有効なオブジェクトを、ルートから前順で</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (GameObject root in EngineLoop.Roots())
            {
                foreach (GameObject go in root.transform.Walk(false)) yield return go;
            }
        }

        // ---- making ----

        /// <summary>シーンのルートを作る (寛容なオブジェクト)。スクリプトは順に付け、組み立てが終わってから Awake を呼ぶ。</summary>
        public static GameObject MakeRoot(string name, params Type[] components)
        {
            EngineLoop.BeginBuild();
            try
            {
                var go = new GameObject(name, true, false);
                foreach (Type t in components) AddComponent(go, t);
                return go;
            }
            finally
            {
                EngineLoop.EndBuild();
            }
        }

        /// <summary>空の寛容な子を作る</summary>
        public static GameObject MakeChild(Transform parent, string name)
        {
            var go = new GameObject(name, true, true);
            go.transform.parentTransform = parent;
            parent.children.Add(go.transform);
            return go;
        }

        internal static bool CanAdd(Type type)
            => typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters;

        /// <summary>
        /// 寛容な GetComponent が T を足してよいか: エンジンの部品ならいつでも、プロジェクトのスクリプトは、
        /// そのオブジェクトがまだプロジェクトのスクリプトを持たないときだけ
        /// (「GetComponent&lt;X&gt;() != null」で種類を調べるコードが、別のスクリプトを持つ物に X を生やさないように)。
        /// </summary>
        internal static bool CanAddLeniently(GameObject go, Type type)
        {
            if (!CanAdd(type)) return false;
            if (type.Assembly == EngineAssembly) return true;
            foreach (Component c in go.components)
            {
                if (!c.destroyed && c.GetType().Assembly != EngineAssembly) return false;
            }
            return true;
        }

        internal static bool IsEngineWidget(Type type) => type.Assembly == EngineAssembly && CanAdd(type);

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.destroyed) throw new MissingReferenceException("The object has been destroyed");
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (!CanAdd(type))
            {
                Debug.LogError($"AddComponent: cannot add {type}");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (rc.m_Type0 != null && go.FindComponent(rc.m_Type0) == null && CanAdd(rc.m_Type0))
                    AddComponent(go, rc.m_Type0);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is UI.Dropdown dropdown && go.made && DropdownOptions.TryGetValue(go.name, out string[] options))
            {
                dropdown.AddOptions(new List<string>(options));
            }
            if (c is MonoBehaviour mb) EngineLoop.Register(mb);
            // Awake は中身 (フィールドの子) がそろってから。呼ぶ順は親のスクリプトが先。
            EngineLoop.BeginBuild();
            try
            {
                EngineLoop.Awaken(c);
                FillFields(c);
            }
            finally
            {
                EngineLoop.EndBuild();
            }
            return c;
        }

        // ---- serialized fields ----

        private static IEnumerable<FieldInfo> SerializedFields(Type type, bool engineToo)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == EngineAssembly;
                if (engine && !engineToo) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (engine ? !f.IsDefined(typeof(SerializeField)) : !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        private static void FillFields(Component c)
        {
            fillDepth++;
            try
            {
                foreach (FieldInfo f in SerializedFields(c.GetType(), false))
                {
                    Type ft = f.FieldType;
                    object value = f.GetValue(c);
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (Object.IsNull(value as Object))
                        {
                            Object made = MakeFor(c, ft, Lookup(FieldPaths, c.GetType(), f) ?? Cap(f.Name));
                            if (!Object.IsNull(made)) f.SetValue(c, made);
                            GameObject madeObject = made as GameObject ?? (made as Component)?.gameObject;
                            if (madeObject != null && madeObject != c.gameObject && Lookup(InactiveFields, c.GetType(), f)) madeObject.activeSelfFlag = false;
                        }
                    }
                    else if (ft.IsArray && ft.GetArrayRank() == 1)
                    {
                        Type et = ft.GetElementType();
                        var arr = value as Array;
                        if (arr == null)
                        {
                            int n = Lookup(ArrayLengths, c.GetType(), f);
                            arr = Array.CreateInstance(et, n);
                            f.SetValue(c, arr);
                        }
                        if (typeof(Object).IsAssignableFrom(et))
                        {
                            string path = Lookup(FieldPaths, c.GetType(), f);
                            for (int i = 0; i < arr.Length; i++)
                            {
                                if (Object.IsNull(arr.GetValue(i) as Object)) arr.SetValue(MakeFor(c, et, ElementPath(path, f.Name, i)), i);
                            }
                        }
                        else if (et == typeof(string))
                        {
                            for (int i = 0; i < arr.Length; i++) if (arr.GetValue(i) == null) arr.SetValue("", i);
                        }
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        if (value == null)
                        {
                            var list = (IList)Activator.CreateInstance(ft);
                            Type et = ft.GetGenericArguments()[0];
                            int n = Lookup(ArrayLengths, c.GetType(), f);
                            if (n > 0)
                            {
                                string path = Lookup(FieldPaths, c.GetType(), f);
                                for (int i = 0; i < n; i++)
                                    list.Add(typeof(Object).IsAssignableFrom(et) ? MakeFor(c, et, ElementPath(path, f.Name, i))
                                        : (et.IsValueType ? Activator.CreateInstance(et) : null));
                            }
                            f.SetValue(c, list);
                        }
                    }
                    else if (ft == typeof(string) && value == null)
                    {
                        f.SetValue(c, "");
                    }
                }
            }
            finally
            {
                fillDepth--;
            }
        }

        /// <summary>登録を "実際のクラス名.フィールド名"、なければ "宣言したクラス名.フィールド名" で引く</summary>
        private static T Lookup<T>(Dictionary<string, T> registry, Type type, FieldInfo f)
        {
            if (registry.TryGetValue(type.Name + "." + f.Name, out T v)) return v;
            registry.TryGetValue(f.DeclaringType.Name + "." + f.Name, out v);
            return v;
        }

        private static string ElementPath(string format, string fieldName, int i)
            => format != null ? string.Format(format, i, i + 1) : Cap(fieldName) + "[" + i + "]";

        private static string Cap(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName)) return fieldName;
            return char.ToUpperInvariant(fieldName[0]) + fieldName.Substring(1);
        }

        /// <summary>フィールドの型 ft の空の代わりを作る</summary>
        private static Object MakeFor(Component owner, Type ft, string name)
        {
            if (!typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject))
            {
                // 絵・音などの資源
                if (ft.IsAbstract || ft == typeof(Object)) return null;
                return Blank(ft, name);
            }
            if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly != EngineAssembly)
            {
                // 祖先がすでにその型のスクリプトを持つなら、それを指す (無限の入れ子を避ける)
                for (Transform a = owner.transform; a != null; a = a.parent)
                {
                    Component k = a.gameObject.FindComponent(ft);
                    if (k != null) return k;
                }
            }
            if (fillDepth > MaxDepth) return null;
            Type concrete = ft;
            if (ft == typeof(UI.Graphic) || ft == typeof(UI.MaskableGraphic)) concrete = typeof(UI.Image);
            else if (ft == typeof(UI.Selectable)) concrete = typeof(UI.Button);
            if (ft != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(ft) && !CanAdd(concrete)) return null;

            // 置き場: 既にあればそれ、なければ空の子を作る (パスなら途中も)
            Transform at = owner.transform;
            if (name.StartsWith("/")) at = at.root;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                at = at.FindChild(part) ?? MakeChild(at, part).transform;
            }
            GameObject go = at.gameObject;
            if (ft == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(ft)) return go.transform;
            return go.FindComponent(ft) ?? AddComponent(go, concrete);
        }

        /// <summary>空の資源 (Sprite, AudioClip, Texture2D ...)</summary>
        public static Object Blank(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        // ---- Resources ----

        internal static Object LoadResource(string path, Type type)
        {
            if (type == null || type == typeof(Object)) type = typeof(GameObject);
            string key = type.FullName + ":" + path;
            if (resources.TryGetValue(key, out Object o) && !Object.IsNull(o)) return o;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var template = new GameObject(name, true, true);
                if (PrefabContents.TryGetValue(path, out Type[] scripts))
                {
                    foreach (Type t in scripts) AddComponent(template, t);
                }
                resources[key] = template;
                o = type == typeof(GameObject) ? template : (Object)template.GetComponent(type);
            }
            else if (type.IsAbstract)
            {
                return null;
            }
            else
            {
                o = Blank(type, name);
            }
            resources[key] = o;
            return o;
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // ゲームが複製するのは GameObject と部品だけ (資源は複製しない)
            GameObject source = original as GameObject ?? (original as Component).gameObject;

            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }

            // 置き場所へ (このときにはじめてシーンに入る)
            clone.asset = false;
            if (parent != null)
            {
                clone.transform.parentTransform = parent;
                parent.children.Add(clone.transform);
            }
            else
            {
                EngineLoop.AddRoot(clone);
            }
            if (position.HasValue) clone.transform.position = position.Value;

            foreach (Object o in map.Values)
            {
                if (o is MonoBehaviour mb) EngineLoop.Register(mb);
            }
            EngineLoop.ActivateTree(clone, true);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.made, true);
            go.activeSelfFlag = src.activeSelfFlag;
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)go.transform;
            dt.localPositionValue = st.localPositionValue;
            dt.localScaleValue = st.localScaleValue;
            dt.sizeDeltaValue = st.sizeDeltaValue;
            map[src] = go;
            map[st] = dt;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                k.go = go;
                go.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in st.children)
            {
                if (child.destroyed) continue;
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentTransform = dt;
                dt.children.Add(cc.transform);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType(), true))
            {
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object n) ? n : o;
                case Array a:
                {
                    var copy = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                    {
                        for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                    return copy;
                }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object e in list) copy.Add(Remap(e, map));
                    return copy;
                }
                default:
                    return value;
            }
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
