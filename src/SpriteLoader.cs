using UnityEngine;

/// <summary>
/// Loads sprites from Resources by path.
/// </summary>
public static class SpriteLoader
{
    public static Sprite LoadSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}
