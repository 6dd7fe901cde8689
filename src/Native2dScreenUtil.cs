/*
 * Turns the screen's centre, edge midpoints and corners into world points through the main camera.
 * Each public method passes pixel coordinates to screenToWorld, with (0, 0) at the bottom-left and
 * (Screen.width, Screen.height) at the top-right.
 */
using UnityEngine;

/// <summary>
/// World-space points on the screen's edges, centre and corners, as seen by the main camera.
/// </summary>
public static class Native2dScreenUtil
{
    /// <summary>
    /// Depth 0 puts the point on the camera's own plane; for an orthographic camera x and y still
    /// follow the screen point, and the Vector2 return drops z.
    /// </summary>
    static Vector2 screenToWorld(float x, float y)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
    }

    public static Vector2 GetScreenCenter()
    {
        return screenToWorld(Screen.width * 0.5f, Screen.height * 0.5f);
    }

    public static Vector2 GetScreenTopCenter()
    {
        return screenToWorld(Screen.width * 0.5f, Screen.height);
    }

    public static Vector2 GetScreenBottomCenter()
    {
        return screenToWorld(Screen.width * 0.5f, 0);
    }

    public static Vector2 GetScreenMiddleLeft()
    {
        return screenToWorld(0, Screen.height * 0.5f);
    }

    public static Vector2 GetScreenMiddleRight()
    {
        return screenToWorld(Screen.width, Screen.height * 0.5f);
    }

    public static Vector2 GetScreenTopLeft()
    {
        return screenToWorld(0, Screen.height);
    }

    public static Vector2 GetScreenTopRight()
    {
        return screenToWorld(Screen.width, Screen.height);
    }

    public static Vector2 GetScreenBottomLeft()
    {
        return screenToWorld(0, 0);
    }

    public static Vector2 GetScreenBottomRight()
    {
        return screenToWorld(Screen.width, 0);
    }
}
