using UnityEngine;

/// <summary>
/// The game's file paths (not UnityEditor.FileUtil).
/// </summary>
public static class FileUtil
{
    /// <summary>
    /// The StreamingAssets folder with a closing "/", so a relative path can be appended for WWW.
    /// </summary>
    public static string streamingAssetPath
    {
        get { return Application.streamingAssetsPath + "/"; }
    }
}
