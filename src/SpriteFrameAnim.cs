/*
 * Plays a launcher flipbook on a SpriteRenderer. Start hides the renderer and loads images 1 to 49
 * from streaming assets one after another, appending each as a sprite to Frames, then turns
 * playback on. Update then steps through Frames once, keeps the last frame on screen and raises
 * OnCompelete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class SpriteFrameAnim : MonoBehaviour
{
    public event Action OnCompelete;
    public SpriteRenderer MainSprite;
    [Header("帧图片")]
    public List<Sprite> Frames;
    [Header("每帧持续的时间")]
    public float FrameTime = 0.03f;
    public bool CanPlay;
    int CurrentFrameIndex;
    float PastTime;
    int index;
    void Start()
    {
        if (!MainSprite)
        {
            MainSprite = GetComponent<SpriteRenderer>();
        }
        MainSprite.color = new Color(1, 1, 1, 0);
        StartCoroutine(loadTextures());
    }

    void Update()
    {
        if (CanPlay)
        {
            PastTime += Time.deltaTime;
            // PastTime is reset to 0 rather than reduced, so each sprite frame lasts a whole
            // number of game frames. With FrameTime 0.03 at 60 fps (about 0.0167 s per frame), a
            // sprite frame is held for two game frames, about 0.033 s.
            if (PastTime > FrameTime)
            {
                if (CurrentFrameIndex >= Frames.Count - 1)
                {
                    CanPlay = false;
                    if(OnCompelete != null)
                    {
                        OnCompelete();
                    }
                }
                else
                {
                    CurrentFrameIndex++;
                }
                PastTime = 0;
            }
            MainSprite.sprite = Frames[CurrentFrameIndex];
            MainSprite.color = Color.white;
        }
        else
        {
            PastTime = 0;
            // Once stopped, the index is rewound, but the sprite is only assigned while playing,
            // so the last frame stays visible until CanPlay is set again.
            CurrentFrameIndex = 0;
        }
    }

    IEnumerator loadTextures()
    {
        for (int i = 1; i < 50; i++)
        {
            yield return StartCoroutine(loadTexture(Frames, "Launcher/" + i + ".png", i + ""));
        }
        CanPlay = true;
    }

    IEnumerator loadTexture(List<Sprite> list, string url, string textureName, Action callBack = null)
    {
        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            Texture2D t = www.textureNonReadable;
            t.name = textureName;
            if (list != null) list.Add(Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f));

        }

        if (callBack != null)
            callBack();

        www.Dispose();
    }
}
