using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a picture from StreamingAssets (FileUtil.streamingAssetPath + url) through WWW into a
/// sprite: centred pivot, 100 pixels per unit. The callback gets the texture, or null on error.
/// </summary>
public class BaseLoad : MonoBehaviour
{
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (sr)
            {
                // A sprite made at runtime (not packed, with a texture) is freed before it is
                // replaced; otherwise the reference is just cleared.
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
                {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }
                else
                {
                    sr.sprite = null;
                }
            }

            if (string.IsNullOrEmpty(www.error))
            {
                var tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                {
                    sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100f, 0u, SpriteMeshType.FullRect);
                }
                tex.name = url;
                if (callBack != null)
                {
                    callBack(tex);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }

        www.Dispose();
    }

    protected IEnumerator LoadSpriteAndReplace(string url, Image img, Action<Texture2D> callBack = null)
    {
        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                var tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                if (img)
                {
                    img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
                    img.SetNativeSize();
                }
                tex.name = url;
                if (callBack != null)
                {
                    callBack(tex);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }

        www.Dispose();
    }
}
