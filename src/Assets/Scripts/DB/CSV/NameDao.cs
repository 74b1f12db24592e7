using System.IO;

/// <summary>
/// ネーム取得クラス
/// </summary>
public class NameDao
{
    /// <summary>
    /// すべての監督姓を読み込む
    /// </summary>
    /// <returns>The all manager names.</returns>
    public string[] LoadAllFirstNames()
    {
        // Each line is one name; lines are returned as read, blank ones included.
        return File.ReadAllLines(UnityEngine.Application.streamingAssetsPath + "/Init/myouji.csv");
    }

    /// <summary>
    /// すべての監督名を読み込む
    /// </summary>
    /// <returns>The all manager names.</returns>
    public string[] LoadAllLastNames()
    {
        return File.ReadAllLines(UnityEngine.Application.streamingAssetsPath + "/Init/namae.csv");
    }
}
