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
        return load(url, (Texture2D tex) =>
        {
            if (!sr)
                return;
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
            if (tex != null)
                sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100f, 0u, SpriteMeshType.FullRect);
        }, callBack);
    }

    protected IEnumerator LoadSpriteAndReplace(string url, Image img)
    {
        return load(url, (Texture2D tex) =>
        {
            if (img && tex != null)
            {
                img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
                img.SetNativeSize();
            }
        }, null);
    }

    IEnumerator load(string url, Action<Texture2D> replace, Action<Texture2D> callBack)
    {
        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            Texture2D tex = null;
            if (string.IsNullOrEmpty(www.error))
            {
                tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.name = url;
            }
            replace(tex);
            if (callBack != null)
                callBack(tex);
        }

        www.Dispose();
    }
}
