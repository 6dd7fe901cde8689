using UnityEngine;

/// <summary>
/// One line of a level's closing talk: who speaks, the text and voice, the name tag and avatar,
/// the wait before the line and how long it stays.
/// </summary>
public class StoryAnimationTalk
{
    public enum Side
    {
        Left,
        Right
    }

    public Side side;
    public string text;
    public string soundPath;
    public Sprite avatar;
    public Sprite nameSprite;
    public bool showAvatar;
    public float delay;
    public float duration;

    public StoryAnimationTalk(Side side, string text, string soundPath, Sprite avatar, Sprite nameSprite, bool showAvatar, float delay, float duration)
    {
        this.side = side;
        this.text = text;
        this.soundPath = soundPath;
        this.avatar = avatar;
        this.nameSprite = nameSprite;
        this.showAvatar = showAvatar;
        this.delay = delay;
        this.duration = duration;
    }
}
