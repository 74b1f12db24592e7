/*
 * Stores manager rows as comma-separated lines in three files: the player's Manager.csv in a save
 * slot, a working Tmp/Manager.csv holding all managers, and OtherManager.csv, a slot copy of that
 * working file. CreateSaveData writes one row of up to 28 fields. Besides the manager's own
 * values, that row embeds game-wide state: the current turn, the support manager id, the tutorial
 * phase and the help flags. LoadManagerCommon finds the row whose school id matches and fills a
 * new Manager from it. It writes the embedded game-wide values back into GameData only when
 * isGameLoad is true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// 監督情報取得用クラス
/// </summary>
public class ManagerDao
{
    /// <summary>
    /// 監督を保存する
    /// </summary>
    /// <param name="savePath">Save path.</param>
    /// <param name="manager">Manager.</param>
    public void SaveManager(string savePath, Manager manager)
    {
        // This is the only method here that creates the slot folder, so it must run before any
        // other slot write, including SaveOtherManagers and GameScheduleDao.SaveGameSchedule.
        var savePathwk = Application.streamingAssetsPath + "/Save/" + savePath;
        if (!Directory.Exists(savePathwk))
        {
            Directory.CreateDirectory(savePathwk);
        };
        File.WriteAllText(Application.streamingAssetsPath + "/Save/" + savePath + "/Manager.csv", CreateSaveData(manager));
    }

    /// <summary>
    /// 他の監督を保存する
    /// </summary>
    /// <param name="savePath">Save path.</param>
    public void SaveOtherManagers(string savePath)
    {
        // The working file is copied over the slot copy, which is replaced if it exists.
        // LoadOtherManagers performs the same copy in the opposite direction.
        var savePathwk = Application.streamingAssetsPath + "/Tmp/Manager.csv";
        var savePathOrg = Application.streamingAssetsPath + "/Save/" + savePath + "/OtherManager.csv";
        File.Copy(savePathwk, savePathOrg, true);
    }

    /// <summary>
    /// 他の監督をロードする
    /// </summary>
    /// <param name="savePath"></param>
    public void LoadOtherManagers(string savePath)
    {
        string loadPath = Application.streamingAssetsPath + "/Save/" + savePath + "/OtherManager.csv";
        var savePathOrg = Application.streamingAssetsPath + "/Tmp/Manager.csv";
        File.Copy(loadPath, savePathOrg, true);
    }

    /// <summary>
    /// 一時保管用監督を作成
    /// </summary>
    /// <param name="managers"></param>
    public void SaveTmpManagers(List<Manager> managers)
    {
        var savePathwk = Application.streamingAssetsPath + "/Tmp";
        if (!Directory.Exists(savePathwk))
        {
            Directory.CreateDirectory(savePathwk);
        };
        var savePathOrg = Application.streamingAssetsPath + "/Tmp/Manager.csv";
        // The file is truncated first so the append-mode writer below starts from empty. Each row
        // then ends with a trailing comma followed by a newline.
        File.WriteAllText(savePathOrg, "");
        var enc = System.Text.Encoding.GetEncoding("UTF-8");
        var sw = new StreamWriter(savePathOrg, true, enc);
        foreach (Manager manager in managers)
        {
            sw.WriteLine(CreateSaveData(manager));
        }
        sw.Close();
    }


    /// <summary>
    /// 保存用のデータを作成
    /// </summary>
    /// <returns>保存用の文字列</returns>
    /// <param name="manager">保存対象の監督</param>
    public string CreateSaveData(Manager manager)
    {
        string item = "";

        // Column order matters: index 3 is the school id used for matching on load, and index 11
        // is the turn read by LoadNowTurn.
        item += manager.Id + ",";
        item += manager.NameFirst + ",";
        item += manager.NameLast + ",";
        item += manager.SchoolBelong.Id.ToString() + ",";
        item += manager.Character.ToString() + ",";
        item += manager.Humanity.ToString() + ",";
        item += manager.Idea.ToString() + ",";
        item += manager.SkillBat.ToString() + ",";
        item += manager.SkillBattery.ToString() + ",";
        item += manager.SkillFielder.ToString() + ",";
        item += manager.SkillRun.ToString() + ",";
        // The turn comes from GameData rather than from the manager, so every row written in the
        // same call carries the same value.
        item += GameData.NowTurn.ToString() + ",";
        item += manager.CountYearWin.ToString() + ",";
        if (GameData.Support != null)
        {
            item += GameData.Support.Id.ToString() + ",";
        }
        else
        {
            // When no support manager is set, id 1 is written, so a later game load creates a
            // support manager from id 1.
            item += "1,";
        }
        item += GameData.TutorialPhase.ToString() + ",";
        // This field holds only one flag character, so on load it rebuilds a dictionary with a
        // single key.
        item += FlagsToString(GameData.HelpEventFlags) + ",";
        item += manager.CountTotalWin.ToString() + ",";
        item += manager.CountTotalWinKoushien.ToString() + ",";
        item += manager.CountEntryKoushien.ToString() + ",";
        item += manager.CountChampionship.ToString() + ",";
        item += manager.CountProfessional.ToString() + ",";
        item += manager.CountYearLoose.ToString() + ",";
        item += manager.AssessProfessional.ToString() + ",";
        item += manager.FirstVictoryYear.ToString() + ",";
        item += manager.CountSummerYearWin.ToString() + ",";
        // Three zero placeholders and a trailing comma follow, so Split yields 29 elements, the
        // last of them empty.
        item += "0,0,0,";

        return item;
    }

    /// <summary>
    /// Only the first line is examined. An empty file, or a first line with 11 or fewer fields,
    /// gives -1. A present but unparsable field 11 gives 0, because TryParse sets its output to 0
    /// on failure.
    /// </summary>
    public int LoadNowTurn(string savePath)
    {
        var csvText = File.ReadAllLines(Application.streamingAssetsPath + "/Save/" + savePath + "/Manager.csv");
        for (int i = 0; i < csvText.Length; i++)
        {
            var arr = csvText[i].Split(',');
            int nowTurn = -1;
            if (arr.Length > 11)
            {
                int.TryParse(arr[11], out nowTurn);
            }
            return nowTurn;
        }
        return -1;
    }

    /// <summary>
    /// 監督情報取得
    /// </summary>
    /// <returns>監督（一時保存版）</returns>
    public Manager LoadManager(School school)
    {
        // The working file is loaded with isGameLoad false, so only fields 0 to 11 are applied and
        // GameData is left unchanged.
        var savePathwk = Application.streamingAssetsPath + "/Tmp/Manager.csv";
        return LoadManagerCommon(savePathwk, school, false);
    }

    /// <summary>
    /// 情報取得
    /// </summary>
    /// <returns>監督情報</returns>
    /// <param name="savePath">セーブファイルパス</param>
    /// <param name="school">学校情報</param>
    public Manager LoadManager(string savePath, School school, bool isGameLoad = true)
    {
        var savePathwk = Application.streamingAssetsPath + "/Save/" + savePath + "/Manager.csv";
        return LoadManagerCommon(savePathwk, school, isGameLoad);
    }

    /// <summary>
    /// If no row matches the school, a fresh Manager with its default values is returned. If
    /// several rows match, later rows overwrite earlier ones, so the last match wins. Any row whose
    /// field 3 is not an integer makes int.Parse throw.
    /// </summary>
    Manager LoadManagerCommon(string fullPath, School school, bool isGameLoad = true)
    {
        Manager manager = new Manager();
        var items = File.ReadAllLines(fullPath);
        foreach (var item in items)
        {
            var arr = item.Split(',');

            if (school.Id == int.Parse(arr[3]))
            {
                //該当校の監督の場合
                manager.Id = int.Parse(arr[0]);
                manager.NameFirst = arr[1];
                manager.NameLast = arr[2];
                manager.SchoolBelong = school;
                manager.Character = int.Parse(arr[4]);
                manager.Humanity = int.Parse(arr[5]);
                manager.Idea = int.Parse(arr[6]);
                manager.SkillBat = int.Parse(arr[7]);
                manager.SkillBattery = int.Parse(arr[8]);
                manager.SkillFielder = int.Parse(arr[9]);
                manager.SkillRun = int.Parse(arr[10]);
                // A missing or bad turn value parses as 0. That 0 is only applied to
                // GameData.NowTurn during a game load.
                int nowTurn = 0;
                int.TryParse(arr[11], out nowTurn);
                if (isGameLoad)
                {
                    GameData.NowTurn = nowTurn;
                    // Each later field is guarded by a length check, so shorter rows still load
                    // and leave the remaining values at their defaults.
                    if (arr.Length > 12 && !string.IsNullOrEmpty(arr[12]))
                    {
                        manager.CountYearWin = int.Parse(arr[12]);
                    }
                    if (arr.Length > 13 && !string.IsNullOrEmpty(arr[13]))
                    {
                        GameData.Support = GameData.CreateSupportManager(int.Parse(arr[13]));
                    }
                    if (arr.Length > 14 && !string.IsNullOrEmpty(arr[14]))
                    {
                        GameData.TutorialPhase = int.Parse(arr[14]);
                    }
                    if (arr.Length > 15 && !string.IsNullOrEmpty(arr[15]))
                    {
                        GameData.HelpEventFlags = CreateHelpEventFlags(arr[15]);
                    }
                    // This block reads fields 16 through 22. An empty field among them keeps that
                    // counter's default value.
                    if (arr.Length > 20)
                    {
                        if (!string.IsNullOrEmpty(arr[16]))
                        {
                            manager.CountTotalWin = int.Parse(arr[16]);
                        }
                        if (!string.IsNullOrEmpty(arr[17]))
                        {
                            manager.CountTotalWinKoushien = int.Parse(arr[17]);
                        }
                        if (!string.IsNullOrEmpty(arr[18]))
                        {
                            manager.CountEntryKoushien = int.Parse(arr[18]);
                        }
                        if (!string.IsNullOrEmpty(arr[19]))
                        {
                            manager.CountChampionship = int.Parse(arr[19]);
                        }
                        if (!string.IsNullOrEmpty(arr[20]))
                        {
                            manager.CountProfessional = int.Parse(arr[20]);
                        }
                        if (!string.IsNullOrEmpty(arr[21]))
                        {
                            manager.CountYearLoose = int.Parse(arr[21]);
                        }
                        if (!string.IsNullOrEmpty(arr[22]))
                        {
                            manager.AssessProfessional = int.Parse(arr[22]);
                        }
                    }
                    if (arr.Length > 24)
                    {
                        if (!string.IsNullOrEmpty(arr[23]))
                        {
                            manager.FirstVictoryYear = int.Parse(arr[23]);
                        }
                        if (!string.IsNullOrEmpty(arr[24]))
                        {
                            manager.CountSummerYearWin = int.Parse(arr[24]);
                        }
                    }
                }
            }
        }
        return manager;
    }

    /// <summary>
    /// Each character position i becomes the HelpKey with numeric value i, set true only for the
    /// character 1. For example, the string 10 gives key 0 true and key 1 false, and an empty
    /// string gives an empty dictionary.
    /// </summary>
    Dictionary<GameData.HelpKey, bool> CreateHelpEventFlags(string item)
    {
        Dictionary<GameData.HelpKey, bool> helpEventFlags = new Dictionary<GameData.HelpKey, bool>();

        for (int i = 0; i < item.Length; i++)
        {
            var key = (GameData.HelpKey)Enum.ToObject(typeof(GameData.HelpKey), i);
            if (item.Substring(i, 1) == "1")
            {
                helpEventFlags.Add(key, true);
            }
            else
            {
                helpEventFlags.Add(key, false);
            }
        }

        return helpEventFlags;
    }

    string FlagsToString(Dictionary<GameData.HelpKey, bool> flags)
    {
        string item = "";
        // A missing Trouble key is written as 0, the same as false.
        if (flags.ContainsKey(GameData.HelpKey.Trouble) && flags[GameData.HelpKey.Trouble])
        {
            item += "1";
        }
        else
        {
            item += "0";
        }

        return item;
    }
}
