// Stands in for Unity's Application, Debug, Input/KeyCode, Screen, ScreenCapture, JsonUtility, Resources and the
// [SerializeField]/[RequireComponent] attributes.
// Debug.* writes to stderr so that stdout holds only what the host shows. Input answers the keys the host presses
// (Input.Press: down and held for exactly one frame). ScreenCapture writes a blank 1x1 PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath => AppContext.BaseDirectory;
        /// <summary>
        /// This is a fixed value; Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version => "1.0";

        public static void Quit() => EngineLoop.QuitRequested = true;

        /// <summary>
        /// exitCode is ignored here; Unity hands it to the process on quitting.
        /// </summary>
        public static void Quit(int exitCode) => EngineLoop.QuitRequested = true;

        /// <summary>ブラウザはホストなので、開くアドレスを標準出力に書く</summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<string> buttons = new HashSet<string>();

        /// <summary>ホストが押すキーとボタン: 次のフレームの間だけ押されて (GetKeyDown も真)、そのあと離される</summary>
        public static void Press(IEnumerable<KeyCode> keyCodes, IEnumerable<string> buttonNames = null)
        {
            foreach (KeyCode k in keyCodes) keys.Add(k);
            if (buttonNames != null) foreach (string b in buttonNames) buttons.Add(b);
        }

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);

        internal static void EndFrame()
        {
            keys.Clear();
            buttons.Clear();
        }

        internal static void Reset() => EndFrame();
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920x1080; Unity reports the current window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class ScreenCapture
    {
        // 1x1 の透明な PNG
        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public static void CaptureScreenshot(string filename)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, BlankPng);
        }
    }

    /// <summary>public なフィールドと [SerializeField] のフィールドを JSON に (Unity と同じくプロパティは対象外)</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFieldsOnly } },
        };

        /// <summary>
        /// No [Serializable] check is made, so fields whose types Unity's JsonUtility would skip,
        /// such as nested plain classes without that attribute or dictionaries, are written and
        /// read here.
        /// </summary>
        private static void UnityFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                if (!(info.Properties[i].AttributeProvider is FieldInfo f) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
                    info.Properties.RemoveAt(i);
            }
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(SerializeField))) continue;
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    FieldInfo field = f;
                    p.Get = o => field.GetValue(o);
                    p.Set = (o, v) => field.SetValue(o, v);
                    info.Properties.Add(p);
                }
            }
            if (info.CreateObject == null && !info.Type.IsAbstract)
            {
                Type type = info.Type;
                info.CreateObject = () => Activator.CreateInstance(type, true);
            }
        }

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), Options);

        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, Options);
    }

    /// <summary>
    /// Resources フォルダの中身はないので、空の代わりを返す: プレハブは寛容なテンプレート (シーン外の GameObject)、
    /// 画像・音・テクスチャは空のインスタンス。型の指定がないときは GameObject。
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(GameObject));

        public static Object Load(string path, Type systemTypeInstance) => SceneContent.LoadResource(path, systemTypeInstance);

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
