/*
 * Builds uniform and cap textures in memory. A lazily created singleton loads the base mask images
 * once through UniformDao and keeps their raw bytes. Each build fills a square RGBA32 buffer with
 * the base colour, blends each part's colour in by the matching mask's alpha on a worker thread,
 * and turns the buffer into a Texture2D back on the calling thread. UpdateTexture maps the edit
 * screen's dropdowns to colours, numbers each request so only the newest result reaches the
 * preview model, and counts running builds for GetIsRunning.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニフォームと帽子のテクスチャを作る.
/// 下地の画像（StreamingAssets/StandaloneWindows/unitextures）を UniformDao で読み、指定の色で塗り分ける。
/// 塗りは RGBA32 の生データ（Texture2D.GetRawTextureData の並び）の上で行い、System.Drawing は使わない。
/// 下地の画像は各部の塗り分けの型（アルファ値が重み）で、並びは TEX_* の通り。
/// ロゴの文字は描かない（フォントの描画がないので、ロゴの文字がある時にロゴの型をロゴの色で塗るだけ）。
/// </summary>
public class TextureChanger
{
    // 下地の画像の並び
    private const int TEX_STRIPE = 0;      // 縦縞
    private const int TEX_SHOULDER = 1;    // 肩
    private const int TEX_UNDER = 2;       // アンダーシャツ
    private const int TEX_SOX = 3;         // ソックス
    private const int TEX_LOGO = 4;        // 胸のロゴ
    private const int TEX_BRIM = 5;        // 帽子のつば

    /// <summary>下地が読めていない時のテクスチャの一辺</summary>
    private const int DEFAULT_SIZE = 64;

    private static TextureChanger instance;

    // 読み込んだ下地の生データ（読めていなければ無地）
    private byte[][] baseMasks = new byte[0][];
    private Task loadTask;
    /// <summary>
    /// True only after the masks have been stored.
    /// </summary>
    private bool isTextureLoaded = false;
    private bool isMeshConfiged = false;
    /// <summary>
    /// Number of the newest UpdateTexture request.
    /// </summary>
    private int updateCount = 0;
    /// <summary>
    /// Number of UpdateTexture builds not yet finished.
    /// </summary>
    private int runningUpdateCount = 0;

    private SkinnedMeshRenderer bodyRenderer;
    private MeshRenderer capRenderer;

    public static TextureChanger Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TextureChanger();
            }
            return instance;
        }
    }

    /// <summary>
    /// 下地の画像を読み込み（読み込み済みなら何もしない）、終わったら onLoaded を実行する
    /// </summary>
    public async Task InitTexture(Action onLoaded = null)
    {
        if (!isTextureLoaded)
        {
            if (loadTask == null)
            {
                // Started once; callers that arrive before it ends await the same task instead of
                // loading again.
                loadTask = LoadBaseTextures();
            }
            await loadTask;
        }
        // Runs at once when the masks were already loaded.
        onLoaded?.Invoke();
    }

    private async Task LoadBaseTextures()
    {
        UniformDao uniformDao = new UniformDao();
        // GetMasks runs after the await, which in Unity resumes on the main thread when started
        // there, so texture data can be read.
        baseMasks = GetMasks(await uniformDao.LoadTextures());
        isTextureLoaded = true;
    }

    public bool GetIsTextureLoaded()
    {
        return isTextureLoaded;
    }

    /// <summary>
    /// 読み込み中か、テクスチャを作っている途中か
    /// </summary>
    public bool GetIsRunning()
    {
        // True while the first load is pending or while any UpdateTexture build is unfinished.
        return (loadTask != null && !isTextureLoaded) || runningUpdateCount > 0;
    }

    public bool GetIsMeshConfiged()
    {
        return isMeshConfiged;
    }

    /// <summary>
    /// シーンが替わって、プレビューのモデルを設定し直す必要がある時
    /// </summary>
    public void ResetIsMeshConfiged()
    {
        isMeshConfiged = false;
    }

    /// <summary>
    /// ユニフォーム編集のプレビューに使うモデル
    /// </summary>
    public void ConfigMesh(SkinnedMeshRenderer body, MeshRenderer cap)
    {
        bodyRenderer = body;
        capRenderer = cap;
        isMeshConfiged = true;
    }

    /// <summary>
    /// ユニフォーム編集画面の選択からテクスチャを作り、プレビューのモデルに貼る.
    /// ドロップダウンの並びは InitialSceneScript.SetUniform と同じ
    /// （下地 0 白 1 薄黄 2 灰 3 青、各部 0 色1 1 色2 2 黒）。
    /// </summary>
    public async void UpdateTexture(Dropdown baseDesign, Color color1, Color color2, Dropdown baseColor,
        Dropdown patternColor, Dropdown underColor, Dropdown soxColor, Dropdown capColor, Dropdown brimColor,
        Dropdown logoColor, string logo, Action onUpdated = null)
    {
        // E.g. when requests 1 and 2 overlap and 1 finishes last, updateCount is already 2, so
        // request 1's textures are not applied.
        int updateNo = ++updateCount;
        runningUpdateCount++;
        try
        {
            // The dropdown index is used directly as the Design enum value.
            Uniform.Design design = (Uniform.Design)Enum.ToObject(typeof(Uniform.Design), baseDesign.value);
            // Passing null base textures makes the build use the loaded masks.
            Texture2D uniformTexture = await GetUniformTexture(
                null,
                design,
                color1,
                color2,
                Uniform.UnityColorToColorSystem(GetBaseColor(baseColor.value)),
                Uniform.UnityColorToColorSystem(GetOptionColor(patternColor.value, color1, color2)),
                Uniform.UnityColorToColorSystem(GetOptionColor(underColor.value, color1, color2)),
                Uniform.UnityColorToColorSystem(GetOptionColor(soxColor.value, color1, color2)),
                Uniform.UnityColorToColorSystem(GetOptionColor(logoColor.value, color1, color2)),
                logo);
            Texture2D capTexture = await GetCapTexture(
                null,
                Uniform.UnityColorToColorSystem(GetOptionColor(capColor.value, color1, color2)),
                Uniform.UnityColorToColorSystem(GetOptionColor(brimColor.value, color1, color2)));

            // 後から頼まれた更新が先に終わっていたら、古い方は貼らない
            if (updateNo == updateCount)
            {
                // Either renderer may be unset when ConfigMesh has not been called.
                if (bodyRenderer != null)
                {
                    bodyRenderer.material.mainTexture = uniformTexture;
                }
                if (capRenderer != null)
                {
                    capRenderer.material.mainTexture = capTexture;
                }
            }
        }
        finally
        {
            // Decremented even when building throws, so GetIsRunning cannot stay true.
            runningUpdateCount--;
        }
        // Runs only when the build finished without throwing, even if its result was discarded as
        // stale.
        onUpdated?.Invoke();
    }

    /// <summary>
    /// ユニフォームのテクスチャ. baseTexes が null なら読み込んだ下地を使う.
    /// color1, color2 は各部の色の元になった学校の色（各部の色は System.Drawing.Color で渡される）。
    /// </summary>
    public async Task<Texture2D> GetUniformTexture(Texture2D[] baseTexes, Uniform.Design baseDesign, Color color1, Color color2,
        System.Drawing.Color baseColor, System.Drawing.Color patternColor, System.Drawing.Color underColor,
        System.Drawing.Color soxColor, System.Drawing.Color logoColor, string logo)
    {
        // Masks are taken before Task.Run because reading texture data is main-thread work; only
        // byte arithmetic runs on the worker.
        byte[][] masks = GetMasks(baseTexes);
        int size = GetSize(masks);
        byte[] data = await Task.Run(() =>
        {
            byte[] pixels = CreateFilled(size, baseColor);
            // Other designs get no pattern layer.
            if (baseDesign == Uniform.Design.Stripe)
            {
                Paint(pixels, GetMask(masks, TEX_STRIPE), patternColor);
            }
            else if (baseDesign == Uniform.Design.Shoulder)
            {
                Paint(pixels, GetMask(masks, TEX_SHOULDER), patternColor);
            }
            // Order matters: later layers are blended over earlier ones where masks overlap.
            Paint(pixels, GetMask(masks, TEX_UNDER), underColor);
            Paint(pixels, GetMask(masks, TEX_SOX), soxColor);
            // A null or empty logo leaves the logo area in the colours beneath it.
            if (!string.IsNullOrEmpty(logo))
            {
                Paint(pixels, GetMask(masks, TEX_LOGO), logoColor);
            }
            return pixels;
        });
        // Runs after the await, back on the calling thread, where Texture2D may be created.
        return ToTexture(data, size);
    }

    /// <summary>
    /// 帽子のテクスチャ. baseTexes が null なら読み込んだ下地を使う.
    /// </summary>
    public async Task<Texture2D> GetCapTexture(Texture2D[] baseTexes, System.Drawing.Color capColor, System.Drawing.Color brimColor)
    {
        byte[][] masks = GetMasks(baseTexes);
        int size = GetSize(masks);
        byte[] data = await Task.Run(() =>
        {
            byte[] pixels = CreateFilled(size, capColor);
            // The brim is blended over the cap colour.
            Paint(pixels, GetMask(masks, TEX_BRIM), brimColor);
            return pixels;
        });
        return ToTexture(data, size);
    }

    private Color GetBaseColor(int dropIndex)
    {
        // Index 0 and any unlisted index give white.
        switch (dropIndex)
        {
            case 1:
                return DataCreater.COLOR_LIGHT_YELLOW;
            case 2:
                return DataCreater.COLOR_GLAY;
            case 3:
                return DataCreater.COLOR_BLUE;
            default:
                return Color.white;
        }
    }

    private Color GetOptionColor(int dropIndex, Color color1, Color color2)
    {
        // Index 2 and any other value give black.
        switch (dropIndex)
        {
            case 0:
                return color1;
            case 1:
                return color2;
            default:
                return Color.black;
        }
    }

    /// <summary>
    /// 下地の画像の生データ（メインスレッドで取り出しておく）. null なら読み込んだ下地のもの.
    /// </summary>
    private byte[][] GetMasks(Texture2D[] baseTexes)
    {
        if (baseTexes == null)
        {
            return baseMasks;
        }
        byte[][] masks = new byte[baseTexes.Length][];
        for (int i = 0; i < baseTexes.Length; i++)
        {
            // Each mask is copied out as raw bytes in the texture's own format; the blending
            // assumes 4 bytes per pixel.
            masks[i] = baseTexes[i].GetRawTextureData();
        }
        return masks;
    }

    /// <summary>
    /// テクスチャの一辺（下地と同じ. UniformDao.GetBitmaps と同じく正方形とみなす）
    /// </summary>
    private int GetSize(byte[][] masks)
    {
        // With no masks loaded the result is a plain 64-pixel texture in the base colour, since
        // every Paint then gets a null mask.
        if (masks.Length == 0)
        {
            return DEFAULT_SIZE;
        }
        // Bytes divided by 4 give the pixel count: a 256×256 RGBA32 mask is 262144 bytes, 65536
        // pixels, side 256.
        return (int)Math.Sqrt(masks[0].Length / 4);
    }

    private byte[] GetMask(byte[][] masks, int index)
    {
        // A missing index gives null, which Paint skips.
        return index < masks.Length ? masks[index] : null;
    }

    private byte[] CreateFilled(int size, System.Drawing.Color color)
    {
        byte[] pixels = new byte[size * size * 4];
        for (int i = 0; i < pixels.Length; i += 4)
        {
            pixels[i] = color.R;
            pixels[i + 1] = color.G;
            pixels[i + 2] = color.B;
            // Always opaque; Paint never changes alpha.
            pixels[i + 3] = 255;
        }
        return pixels;
    }

    /// <summary>
    /// 型のアルファ値の割合で色を重ねる
    /// </summary>
    private void Paint(byte[] pixels, byte[] mask, System.Drawing.Color color)
    {
        if (mask == null)
        {
            return;
        }
        // Stops at the shorter buffer, so a smaller mask paints only the leading pixels.
        int length = Math.Min(pixels.Length, mask.Length);
        for (int i = 0; i < length; i += 4)
        {
            // The mask's fourth byte (alpha) is the weight; 0 leaves the pixel unchanged.
            int weight = mask[i + 3];
            if (weight == 0)
            {
                continue;
            }
            // Linear blend: white 255 blended towards 0 with weight 128 gives (255 × 127) / 255 =
            // 127, and weight 255 gives the colour exactly.
            pixels[i] = (byte)((pixels[i] * (255 - weight) + color.R * weight) / 255);
            pixels[i + 1] = (byte)((pixels[i + 1] * (255 - weight) + color.G * weight) / 255);
            pixels[i + 2] = (byte)((pixels[i + 2] * (255 - weight) + color.B * weight) / 255);
        }
    }

    private Texture2D ToTexture(byte[] data, int size)
    {
        // No mipmaps; the buffer length must equal size × size × 4 for LoadRawTextureData.
        Texture2D texture = new Texture2D(size, size, TextureFormat.RGBA32, false);
        texture.LoadRawTextureData(data);
        // Apply uploads the pixel data to the GPU.
        texture.Apply();
        return texture;
    }
}
