/*
 * Loads a texture asset bundle from an encoded file and can convert the resulting textures into
 * GDI+ bitmaps. The public LoadTextures starts the private loader, which reads and decodes the
 * file on the thread pool and then posts the bundle loading back to the captured synchronization
 * context. That posted callback fills baseTexes and raises isTextureLoaded, so the public method
 * polls that flag before returning the array. GetBitmaps is separate from loading and relies on
 * each texture holding square 32-bit pixel data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

public class UniformDao
{

    /// <summary>
    /// Raised only by the posted callback once baseTexes is filled; the public loader polls it
    /// because the loader task finishes before that callback runs.
    /// </summary>
    private bool isTextureLoaded = false;

    public Texture2D[] baseTexes;

    public async Task<Texture2D[]> LoadTextures()
    {
        Debug.Log("UniformDao LoadTextures Loaded");

        Debug.Log("UniformDao LoadTextures");

        Task<bool> task = LoadTextures("unitextures");
        isTextureLoaded = false;
        await task;

        await Task.Run(()=>{
            // The loop runs on the thread pool, so blocking here leaves the main thread free to
            // run the posted callback that ends the wait.
            while(!isTextureLoaded){
                Task.Delay(50).Wait();
            }
        });
        Debug.Log("Done");

        return this.baseTexes;
    }

    public Bitmap[] GetBitmaps(Texture2D[] texes){
        List<Bitmap> bitmaps = new List<Bitmap>();
        for(var i=0;i<texes.Length;i++){
            byte[] bytes = texes[i].GetRawTextureData();
            // Assumes a square image with 4 bytes per pixel, so the length is 4*w*w and its root
            // is 2w; for example 262144 bytes gives sqrt 512 and a width of 256.
            int width = (int)(Mathf.Sqrt(bytes.Length)/2);
            Bitmap bitmap = new Bitmap(width, width, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            bitmap = WriteBitmap(bitmap,bytes);
            bitmaps.Add(bitmap);
        }
        
        return bitmaps.ToArray();
    }

    private Bitmap WriteBitmap(Bitmap bitmap, byte[] bytes){
        System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        int length = bytes.Length;
        // Writes at the same byte offset it reads from, which assumes the bitmap rows carry no
        // padding; at 32 bits per pixel each row is width*4 bytes.
        for(var i=0;i<length;i+=4){
            byte r = bytes[i];
            byte g = bytes[i+1];
            byte b = bytes[i+2];
            byte a = bytes[i+3];
            // Reorders RGBA bytes into one ARGB integer, e.g. r=16, g=32, b=48, a=255 gives
            // 0xFF102030; the little-endian write then stores B,G,R,A, the memory layout of
            // Format32bppArgb.
            int color = (int)(a<<24 | r<<16 | g<<8 | b);
            Marshal.WriteInt32(data.Scan0, i, color);
        }
        bitmap.UnlockBits(data);
        // Runs after UnlockBits, since GDI+ cannot transform a bitmap whose bits are still locked.
        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipX);
        return bitmap;
    }


    private async Task<bool> LoadTextures(string bundleName)
    {

        Debug.Log("UnifotmDao LoadTextures LoadTextures");

        // Captured on the calling thread so the bundle can later be loaded there, because Unity's
        // AssetBundle calls are meant for the main thread and not the pool thread used below.
        SynchronizationContext context = SynchronizationContext.Current;

        await Task.Run<bool>(async ()=>{
            await Task.Run(()=>{
                byte[] bytes;
                using(System.IO.FileStream fs = new System.IO.FileStream(Application.streamingAssetsPath+ "/StandaloneWindows/"+bundleName,System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.ReadWrite)){
                    using(System.IO.BinaryReader br = new System.IO.BinaryReader(fs)){
                        bytes = br.ReadBytes((int)br.BaseStream.Length);
                    }
                }
                // Decodes in place: each byte is reduced by a key value, and the subtraction wraps
                // modulo 256. The key position cycles through 16 slots, each reading four
                // characters of the string.
                for(long pos=0,slectedPos=0;pos < bytes.Length;pos++){
                    byte p1 = (byte)"2d8g31as8A4grGEDT1gr8EG16DF48E5zYR8RY4tuj86ukG68yrdh84RHy84yisx8"[(int)(slectedPos*4)];
                    byte p2 = (byte)"2d8g31as8A4grGEDT1gr8EG16DF48E5zYR8RY4tuj86ukG68yrdh84RHy84yisx8"[(int)(slectedPos*4+1)];
                    byte p3 = (byte)"2d8g31as8A4grGEDT1gr8EG16DF48E5zYR8RY4tuj86ukG68yrdh84RHy84yisx8"[(int)(slectedPos*4+2)];
                    byte p4 = (byte)"2d8g31as8A4grGEDT1gr8EG16DF48E5zYR8RY4tuj86ukG68yrdh84RHy84yisx8"[(int)(slectedPos*4+3)];
                    int pSum = p2 + p3 + p4;
                    pSum = pSum % 4;
                    // The first character plus 64 times the remainder of the other three,
                    // truncated to a byte.
                    byte pp = (byte)(p1+(64*pSum));
                    bytes[pos] = (byte)(bytes[pos] - pp);
                    slectedPos = (slectedPos+1) % 16; 
                }

                Debug.Log("UnifotmDao LoadTextures LoadTextures Post");

                // Queued on the captured context and not awaited, so the enclosing tasks complete
                // before the bundle is loaded.
                context.Post(async delegate(object obj){
                    
                    Debug.Log("UnifotmDao LoadTextures LoadTextures Post Start");

                    AssetBundleCreateRequest req = AssetBundle.LoadFromMemoryAsync(bytes);
                    await req;

                    var unity_assets = req.assetBundle;

                    var loadTexes = unity_assets.LoadAllAssets<Texture2D>();
                    this.baseTexes = loadTexes;
                    // Passing false frees the bundle but keeps the already loaded textures alive
                    // for baseTexes.
                    unity_assets.Unload(false);

                    Debug.Log("UnifotmDao LoadTextures LoadTextures Post End");
                    isTextureLoaded = true;

                }, null);

            });
            return true;
        });
        return true;

    }

}
