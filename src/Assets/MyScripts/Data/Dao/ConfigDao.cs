/*
 * Saves the ConfigData singleton as JSON to streamingAssets/Tmp/Config.json through Unity's
 * JsonUtility. Loading replaces ConfigData.Instance with a freshly deserialized object.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Configのセーブ・ロード用Dao
/// </summary>
public class ConfigDao
{
    public void SaveConfig()
    {
        string savePath = Application.streamingAssetsPath + "/Tmp/Config.json";
        string saveVal = JsonUtility.ToJson(ConfigData.Instance);
        File.WriteAllText(savePath, saveVal);
    }

    /// <summary>
    /// Configを読み込む。ファイルが無い場合はfalseを返す
    /// </summary>
    /// <returns></returns>
    public bool LoadConfig()
    {
        if (!File.Exists(Application.streamingAssetsPath + "/Tmp/Config.json"))
        {
            // A missing file leaves Instance as it was, and the false result lets the caller keep
            // or build defaults.
            return false;
        }
        string loadVal = File.ReadAllText(Application.streamingAssetsPath + "/Tmp/Config.json");
        ConfigData.Instance = JsonUtility.FromJson<ConfigData>(loadVal);
        return true;
    }
}
