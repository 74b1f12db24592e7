/*
 * Stores the advice flags from ConfigData in a one-line CSV under
 * streamingAssets/Save/<savePath>/Advice.csv and reads them back. Each AdviceKey value gets one
 * column, in enum order. SaveFlags writes 1 or 0 for each key. LoadFlags maps column n of the
 * first line to the nth enum value. The enum order is therefore the file layout, and reordering
 * the enum would move saved flags onto other keys.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// アドバイス用のデータを作成するDao
/// 1行に、0=False,1=Trueでアドバイスを受け取ったかのデータを記録する。
/// </summary>
public class AdviceDao
{
    private const string SAVE_DIR = "Save";
    private const string ADVICE_FILE = "Advice.csv";
    private const char CSV_DELIMITER = ',';

    /// <summary>
    /// フラグを保存する
    /// </summary>
    /// <param name="savePath"></param>
    public void SaveFlags(string savePath)
    {
        string savePath1 = Application.streamingAssetsPath + "/" + SAVE_DIR + "/" + savePath + "/" + ADVICE_FILE;
        // The file is emptied first because the writer below opens in append mode and would
        // otherwise add a second line after the old one.
        File.WriteAllText(savePath1, "");
        System.Text.Encoding enc = System.Text.Encoding.GetEncoding("UTF-8");
        StreamWriter sw = new StreamWriter(savePath1, true, enc);
        string line = "";
        foreach(ConfigData.AdviceKey adviceKey in Enum.GetValues(typeof(ConfigData.AdviceKey)))
        {
            // Every key adds a digit and a comma, so flags true, false, true become "1,0,1,". The
            // trailing comma gives an extra empty column on load that is never read.
            line += ConfigData.GetAdviceFlag(adviceKey)? 1: 0;
            line += CSV_DELIMITER;
        }
        sw.WriteLine(line);
        sw.Close();
    }

    /// <summary>
    /// フラグを読み込む
    /// </summary>
    /// <param name="savePath"></param>
    public void LoadFlags(string savePath)
    {
        if (!File.Exists(Application.streamingAssetsPath + "/" + SAVE_DIR + "/" + savePath + "/" + ADVICE_FILE))
        {
            //書庫が無いのでデフォルトからロードさせる
            ConfigData.AdviceFlags = null;
            return;
        }

        string[] line = File.ReadAllLines(Application.streamingAssetsPath + "/" + SAVE_DIR + "/" + savePath + "/" + ADVICE_FILE)[0].Split(CSV_DELIMITER);
        int index = 0;
        foreach (ConfigData.AdviceKey adviceKey in Enum.GetValues(typeof(ConfigData.AdviceKey)))
        {
            // A file holding fewer columns than the enum has keys stops here. The keys left over
            // keep whatever ConfigData already holds.
            if (index >= line.Length)
            {
                //そもそも項目が無い=データが無いものはデフォルトからロードさせる
                return;
            }
            if (ConfigData.AdviceFlags.ContainsKey(adviceKey))
            {
                // Any text other than exactly "1" reads as false.
                ConfigData.AdviceFlags[adviceKey] = line[index] == "1";
            }
            else
            {
                ConfigData.AdviceFlags.Add(adviceKey, line[index] == "1");
            }
            index++;
        }
    }
}
