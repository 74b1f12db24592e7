// Stands in for Unity's assets and media: Sprite, Texture2D, AudioClip, AudioSource (keeps its settings, plays no sound),
// MeshRenderer, SkinnedMeshRenderer (material.mainTexture), Material, CanvasGroup, AsyncOperation, AssetBundle (blank textures).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Blank asset and media types: textures hold only a byte buffer, audio sources and renderers
    /// only keep their settings, and async operations register with the engine loop and run their
    /// queued continuations once completed.
    /// </summary>
    public class Texture : Object { }

    public enum TextureFormat { RGBA32 = 4 }

    public sealed class Texture2D : Texture
    {
        /// <summary>空のテクスチャの一辺 (GetRawTextureData の長さは (2*Size)^2 = 16384 バイト)</summary>
        internal const int Size = 64;

        private byte[] data = new byte[Size * Size * 4];

        public Texture2D() { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            data = new byte[Math.Max(1, width) * Math.Max(1, height) * 4];
        }

        public byte[] GetRawTextureData() => (byte[])data.Clone();

        public void LoadRawTextureData(byte[] data) => this.data = (byte[])data.Clone();

        public void Apply() { }
    }

    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] internal AudioClip clipValue;
        [SerializeField] internal bool muteValue;
        [SerializeField] internal float volumeValue = 1f;

        public AudioClip clip { get => clipValue; set => clipValue = value; }
        public bool mute { get => muteValue; set => muteValue = value; }
        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }

        /// <summary>
        /// Play and PlayOneShot do nothing here, while Unity plays the clip through this source.
        /// </summary>
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public sealed class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField] internal Material materialValue;

        /// <summary>この Renderer だけの Material (初めて読んだときに作る)</summary>
        public Material material => materialValue ?? (materialValue = new Material { name = "Material" });
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SkinnedMeshRenderer : Renderer { }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] internal float alphaValue = 1f;
        [SerializeField] internal bool blocksRaycastsValue = true;

        public float alpha { get => alphaValue; set => alphaValue = Mathf.Clamp01(value); }
        public bool blocksRaycasts { get => blocksRaycastsValue; set => blocksRaycastsValue = value; }
    }

    /// <summary>次のフレームで (ループの上で) 終わる非同期処理</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int startFrame;
        private Action continuation;

        public bool isDone { get; private set; }

        internal AsyncOperation()
        {
            startFrame = Time.frameCount;
            EngineLoop.AddOperation(this);
        }

        internal void Complete()
        {
            isDone = true;
            Action c = continuation;
            continuation = null;
            c?.Invoke();
        }

        internal void OnCompleted(Action action)
        {
            if (isDone) action();
            else continuation += action;
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }

        public AssetBundle assetBundle { get; }
    }

    /// <summary>中身は読まない: LoadAllAssets&lt;Texture2D&gt;() は空のテクスチャを 8 枚返す</summary>
    public sealed class AssetBundle : Object
    {
        internal const int TextureCount = 8;

        /// <summary>
        /// The bytes are ignored here, while Unity loads the bundle they contain.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest(new AssetBundle());

        public T[] LoadAllAssets<T>() where T : Object
        {
            // Every bundle yields eight blank textures here, while Unity returns the assets
            // actually stored in the bundle.
            if (typeof(T) != typeof(Texture2D)) return new T[0];
            var list = new T[TextureCount];
            for (int i = 0; i < TextureCount; i++) list[i] = (T)(Object)new Texture2D { name = "tex" + i };
            return list;
        }

        /// <summary>
        /// Only the bundle is marked destroyed and the argument is ignored, while Unity with true
        /// also destroys the assets loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public static class AsyncOperationAwaitableExtensions
    {
        public static AsyncOperationAwaiter GetAwaiter(this AsyncOperation operation) => new AsyncOperationAwaiter(operation);
    }

    public readonly struct AsyncOperationAwaiter : INotifyCompletion
    {
        private readonly AsyncOperation operation;

        public AsyncOperationAwaiter(AsyncOperation operation) { this.operation = operation; }

        public bool IsCompleted => operation.isDone;

        public void OnCompleted(Action continuation) => operation.OnCompleted(continuation);

        public void GetResult() { }
    }
}
