/*
 * Tests save, load, delete, import, training load and stored settings. Each test begins through
 * Play.Boot, directly or via a new game, so the Save folder and its files.csv index start empty.
 * Most checks read that index, whose first comma-separated field is the save name, or the folders
 * under StreamingAssets/Save. The rule tests build a broken copy of a save, or a source folder,
 * and expect either a refusal message in the dump or a result code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// セーブ、ロード、削除、インポート、練習ロード、設定 (ホストのコマンドで、新しいゲームから)
public class SaveLoadTests
{
    private static string Sa => Application.streamingAssetsPath;

    /// <summary>
    /// Returns the first field of each index line, in file order.
    /// </summary>
    private static string[] SaveNames() => File.ReadAllLines(Sa + "/Save/files.csv").Select(l => l.Split(',')[0]).ToArray();

    /// <summary>1週間進める (リーダーのいない練習場の確認に「はい」、結果を閉じ、助言を送る)</summary>
    private static void AdvanceWeek() =>
        Play.Run("call AdvanceDates.OnUpButtonClick", "call AdvanceDates.OnAdvanceDateButtonClick", "call ModalPanel.OnBtnYesClicked",
            "call PaneTrainResultScript.OnBtnClose", "call PaneEventMessageScript.OnBtnNext");

    /// <summary>
    /// Sorted so that the comparison ignores roster order.
    /// </summary>
    private static string[] PlayerNames() => GameData.GetMyPlayers().Select(p => p.NameFull).OrderBy(n => n).ToArray();

    [Fact]
    public void SaveWritesTheGameAndAsksBeforeOverwriting()
    {
        Play.NewGameWithoutTutorial();
        Play.Save("テスト1");
        Assert.True(File.Exists(Sa + "/Save/テスト1/Player.csv"));
        Assert.Equal(new[] { "テスト1" }, SaveNames());

        // Deleting one file and overwriting shows whether the overwrite rewrote the folder.
        File.Delete(Sa + "/Save/テスト1/Advice.csv");
        Assert.Contains("テスト1は既にあります。上書きしますか？", Play.Save("テスト1") + Play.Run("show"));
        Play.Run("call ModalPanel.OnBtnYesClicked");
        Assert.True(File.Exists(Sa + "/Save/テスト1/Advice.csv"));
        // Overwriting doesn't add a second index line.
        Assert.Equal(new[] { "テスト1" }, SaveNames());
    }

    [Fact]
    public void LoadFromTheTitleRestoresTheSavedGame()
    {
        Play.NewGameWithoutTutorial();
        string[] names = PlayerNames();
        Play.Save("テスト1");
        AdvanceWeek();
        // Advancing one week moves NowTurn from 0 to 7.
        Assert.Equal(7, GameData.NowTurn);

        Assert.Contains("scene: StartScene", Play.Run("key Escape", "call PaneSystemScript.OnBtnStartClicked", "show"));
        string shown = Play.Run("call StartSceneScript.OnBtnLoadStart",
            "click Canvas/PaneMain/PaneFile/ContentsTransform/DataElement(Clone)/DataViewButton", "call PaneFileScript.OnBtnOkClicked", "show");
        Assert.Contains("scene: TrainingScene", shown);
        // The seeded boot gives the same default school on each run.
        Assert.Contains("Canvas/Panel/DspSchoolName: 栄光学院", shown);
        // The turn and the sorted roster match the saved game, not the advanced one.
        Assert.Equal(0, GameData.NowTurn);
        Assert.Equal(names, PlayerNames());
    }

    [Fact]
    public void LoadInGameRestartsTheTrainingScreen()
    {
        Play.NewGameWithoutTutorial();
        Play.Save("テスト1");
        AdvanceWeek();
        string shown = Play.Run("key LeftControl L", "click Canvas/PaneFile/ContentsTransform/DataElement(Clone)/DataViewButton",
            "call PaneFileScript.OnBtnOkClicked", "show");
        Assert.Equal(0, GameData.NowTurn);
        // 練習場の選手の札は一度消して作り直す (二重にならない)
        Assert.Equal(GameData.GetMyPlayers().Count, shown.Split('\n').Count(l => l.Contains("/RawPlayer(Clone)") && l.Contains("/DisplayName:")));
    }

    [Fact]
    public void DeleteRemovesTheFolderAndItsLine()
    {
        Play.NewGameWithoutTutorial();
        Play.Save("テスト1");
        Play.Save("テスト2");
        // Element #0 is テスト2: the newer save is listed first.
        Assert.Contains("テスト2を削除しますか？",
            Play.Run("key LeftControl L", "click Canvas/PaneFile/ContentsTransform/DataElement(Clone)#0/DataRemoveButton", "show"));
        string shown = Play.Run("call ModalPanel.OnBtnYesClicked", "show");
        Assert.False(Directory.Exists(Sa + "/Save/テスト2"));
        Assert.Equal(new[] { "テスト1" }, SaveNames());
        // The file list is refreshed after the deletion.
        Assert.DoesNotContain("DspFileNameText: テスト2", shown);
    }

    [Fact]
    public void ImportCopiesTheFolderChosenInThePicker()
    {
        Play.NewGameWithoutTutorial();
        Play.Save("テスト1");
        // A unique temp folder outside StreamingAssets, so the import has to copy it.
        string elsewhere = Path.Combine(Path.GetTempPath(), "i4-import-" + Guid.NewGuid().ToString("N"));
        SaveDao.CopyDirectory(Sa + "/Save/テスト1", elsewhere + "/テスト3");
        try
        {
            string shown = Play.Run("key LeftControl L", "call PaneFileScript.OnBtnImport", "call PaneFileScript.OnBtnImportSaveDir",
                "call FileSelector.Confirm " + elsewhere + "/テスト3", "call PaneFileScript.OnBtnImportAll", "show");
            Assert.Contains("インポート完了しました", shown);
            Assert.Contains("DspFileNameText: テスト3", shown);
            Assert.True(File.Exists(Sa + "/Save/テスト3/Manager.csv"));
            // The imported save is listed above the existing one.
            Assert.Equal(new[] { "テスト3", "テスト1" }, SaveNames());
        }
        finally
        {
            // The temp source folder is removed even if an assertion fails.
            Directory.Delete(elsewhere, true);
        }
    }

    [Fact]
    public void TrainingLoadPutsBackTheSavedPlan()
    {
        Play.NewGameWithoutTutorial();
        AdvanceWeek();
        Play.Save("テスト1");
        // Changes the plan after saving, so the load has to put ランニング back.
        Assert.Contains("PaneTrainPlace6/SelectTraining: ダッシュ", Play.Run("set Canvas/PaneTrainPlace6/SelectTraining ダッシュ", "show"));
        string shown = Play.Run("call TrainingSceneScript.OnBtnLoadTraining",
            "click Canvas/PaneFile/ContentsTransform/DataElement(Clone)/DataViewButton", "call PaneFileScript.OnBtnOkClicked", "show");
        Assert.Contains("PaneTrainPlace6/SelectTraining: ランニング", shown);
        Assert.DoesNotContain("ロードエラー", shown);
        // The training-load pane has closed after a successful load.
        Assert.DoesNotContain("HeaderText: 練習ロード", shown);
    }

    [Fact]
    public void SettingsAreKeptAcrossARestart()
    {
        string configPath = Sa + "/Tmp/Config.json";
        // The config file is saved here and written back in finally, so later tests keep their
        // settings.
        string original = File.ReadAllText(configPath);
        try
        {
            Play.NewGameWithoutTutorial();
            Play.Run("key LeftControl C", "set Canvas/PaneConfig/MusicVolumeInput 70", "set Canvas/PaneConfig/AdviceOnToggle false",
                "call PaneConfigScript.OnBtnCloseClicked");
            // 起動し直す: 設定はメモリになく、Tmp/Config.json から読む
            ConfigData.Instance = new ConfigData();
            Host.Start();
            Assert.Equal(70, ConfigData.Instance.MusicVolume);
            Assert.False(ConfigData.Instance.AdviceOn);
            // The BGM volume is 70 / 100 × 0.32 = 0.224.
            Assert.Equal(70 / 100f * 0.32f, StartSceneScript.Instance.AudioBgm.volume, 4);
        }
        finally
        {
            File.WriteAllText(configPath, original);
            // Reloads the restored file into memory.
            new ConfigDao().LoadConfig();
        }
    }

    [Fact]
    public void DisplaySwitchesChangeThePlatesAndTheRangeIsKept()
    {
        // A static flag, so it is put back in finally for later tests.
        bool heart = ConfigData.IsShowHeartMatch;
        try
        {
            Play.NewGameWithoutTutorial();
            Play.Run("call TrainingSceneScript.OnBtnHeartMatch");
            Assert.NotEqual(heart, ConfigData.IsShowHeartMatch);
            // Each plate's heart icon follows the flag.
            Assert.All(UnityEngine.Object.FindObjectsOfType<Training.DraggableRawPlayerTr>(),
                p => Assert.Equal(ConfigData.IsShowHeartMatch, p.transform.Find("IconHeart").gameObject.activeSelf));

            Play.Run("set Canvas/Panel/DropNextRange 1週間");
            Play.Save("テスト1");
            // The range choice is written as the first field of Screen.csv; a leading BOM is
            // stripped first.
            Assert.StartsWith("1,", File.ReadAllText(Sa + "/Tmp/Screen.csv").TrimStart('\uFEFF'));
            // 起動し直してロードすると、進める期間は Tmp/Screen.csv から
            ConfigData.ScreenStatus.Clear();
            Host.Start();
            Assert.Contains("AdvanceDates/RangeText: 1週間", Play.Run("call StartSceneScript.OnBtnLoadStart",
                "click Canvas/PaneMain/PaneFile/ContentsTransform/DataElement(Clone)/DataViewButton", "call PaneFileScript.OnBtnOkClicked", "show"));
        }
        finally
        {
            ConfigData.IsShowHeartMatch = heart;
            ConfigData.ScreenStatus.Clear();
        }
    }

    // ---- 規則 ----

    [Theory]
    [InlineData("", "ファイル名が指定されていません。")]
    [InlineData("テスト#1", "ファイル名に半角記号が含まれています。")]
    [InlineData("テスト（１）", null)]
    public void SaveNameRule(string name, string refusal)
    {
        Play.NewGameWithoutTutorial();
        string shown = Play.Run("key LeftControl S", "set Canvas/PaneFile/FileNameInputField \"" + name + "\"", "call PaneFileScript.OnBtnOkClicked", "show");
        // A null refusal means the name is accepted and saved.
        if (refusal == null)
        {
            Assert.Equal(new[] { name }, SaveNames());
            return;
        }
        Assert.Contains("セーブエラー", shown);
        Assert.Contains(refusal, shown);
        Assert.Empty(SaveNames());
    }

    [Theory]
    [InlineData("NoSchoolFile", "に学校データファイルが存在しません。")]
    [InlineData("OtherSchool", "学校が一致しません。")]
    [InlineData("MoreFacilities", "設備の差がありすぎます。")]
    [InlineData("TurnZero", "データの取得に失敗しました。")]
    [InlineData("LaterTurn", "未来日のデータです。")]
    public void TrainingLoadRule(string edit, string refusal)
    {
        Play.NewGameWithoutTutorial();
        AdvanceWeek();
        Play.Save("テスト1");
        string dir = Sa + "/Save/改変";
        SaveDao.CopyDirectory(Sa + "/Save/テスト1", dir);
        // The copy gets its own index line so the load dialog can find it by name.
        File.AppendAllText(Sa + "/Save/files.csv", "改変,2000/01/01 00:00:00\n");
        // Only the first line of each CSV is edited, split into its fields.
        string[] school = File.ReadAllLines(dir + "/School.csv")[0].Split(',');
        string[] manager = File.ReadAllLines(dir + "/Manager.csv")[0].Split(',');
        switch (edit)
        {
            case "NoSchoolFile": File.Delete(dir + "/School.csv"); break;
            case "OtherSchool": school[0] = (GameData.GetMySchool().Id + 1).ToString(); break;
            // Replaces the first "0" at or after field 16 with the id of an item from 1 to 8 that
            // the school lacks, so the save has one more facility.
            case "MoreFacilities": school[Array.IndexOf(school, "0", 16)] = Enumerable.Range(1, 8).First(i => !GameData.GetMySchool().hasItem(i)).ToString(); break;
            // Field 11 of Manager.csv is set to 0 here, and in the next case to a turn one week
            // past the current one.
            case "TurnZero": manager[11] = "0"; break;
            case "LaterTurn": manager[11] = (GameData.NowTurn + 7).ToString(); break;
        }
        // School.csv is rewritten unless the case deleted it.
        if (File.Exists(dir + "/School.csv")) File.WriteAllText(dir + "/School.csv", string.Join(",", school));
        File.WriteAllText(dir + "/Manager.csv", string.Join(",", manager));

        // The save is picked by typing its name instead of clicking a list element.
        string shown = Play.Run("call TrainingSceneScript.OnBtnLoadTraining", "set Canvas/PaneFile/FileNameInputField 改変",
            "call PaneFileScript.OnBtnOkClicked", "show");
        Assert.Contains("ロードエラー", shown);
        Assert.Contains(refusal, shown);
    }

    [Theory]
    // 既存のセーブ名 | 取り込む名前 → 結果、取り込み後の files.csv の名前
    [InlineData("", "A|B", 1, "A|B")]
    [InlineData("A", "A|B", 3, "B|A")]
    [InlineData("", "A|..", 1, "A")]
    [InlineData("200", "A", 2, "A")]
    public void ImportSaveFileCommonRule(string existing, string names, int expected, string listed)
    {
        Play.Boot();
        // The token "200" stands for 200 existing names, S1 to S200.
        var existingNames = existing == "200" ? Enumerable.Range(1, 200).Select(i => "S" + i).ToList() : existing.Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
        File.WriteAllLines(Sa + "/Save/files.csv", existingNames.Select(n => n + ",2000/01/01 00:00:00"));
        string src = Path.Combine(Path.GetTempPath(), "i4-import-" + Guid.NewGuid().ToString("N"));
        try
        {
            var srcNames = new List<string[]>();
            foreach (string name in names.Split('|'))
            {
                // ".." gets no folder but is still passed in the source list.
                if (name != "..") File.WriteAllText(Directory.CreateDirectory(src + "/" + name).FullName + "/Manager.csv", "取り込み元");
                srcNames.Add(new[] { name, "2001/01/01 00:00:00" });
            }

            Assert.Equal(expected, new SaveDao().ImportSaveFileCommon(src, Sa + "/Save", srcNames, true));
            // Names the import adds are at the top of the index, in the order given.
            Assert.Equal(listed.Split('|'), SaveNames().Take(listed.Split('|').Length));
            // The index holds each name once, so re-imported names don't add lines.
            Assert.Equal(existingNames.Union(listed.Split('|')).Count(), SaveNames().Length);
            foreach (string name in listed.Split('|').Except(existingNames))
            {
                // Each newly listed folder has the source's Manager.csv content.
                Assert.Equal("取り込み元", File.ReadAllText(Sa + "/Save/" + name + "/Manager.csv"));
            }
        }
        finally
        {
            Directory.Delete(src, true);
        }
    }
}
