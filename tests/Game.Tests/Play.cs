/*
 * Shared helpers that clear the on-disk save state, start the host and replay command sequences
 * the tests repeat: booting to the title, finishing the wizard with defaults, declining the
 * tutorial and saving through the Ctrl+S dialog. They build on each other: NewGameWithoutTutorial
 * calls NewGame, which calls Boot. So every game they create starts from an emptied Save folder
 * and a fixed random seed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

// テストの道具: ホストに打つコマンドで遊ぶ (README の起動コマンドと同じ道筋)
public static class Play
{
    /// <summary>初めから起動する: 前のテストが書いたセーブと一時ファイルを消し、タイトル画面まで</summary>
    public static string Boot()
    {
        // 前のテストが残した非同期の読み込み (RunningAsyncTasks) を、エンジンを作り直す前に終わらせる
        var tasks = (List<Task>)typeof(RunningAsyncTasks).GetField("runningTasks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RunningAsyncTasks.Instance);
        // Reads the private task list by reflection and waits one frame at a time, at most 100
        // frames, for loads started by earlier tests.
        for (int i = 0; i < 100 && tasks.Count > 0; i++) Host.Run("wait 1");
        string sa = Application.streamingAssetsPath;
        // Removes every save folder, empties the files.csv index and deletes the Tmp files except
        // those ending in Config.json, so no save or temporary data carries over between tests.
        foreach (string dir in Directory.GetDirectories(sa + "/Save")) Directory.Delete(dir, true);
        File.WriteAllText(sa + "/Save/files.csv", "");
        foreach (string file in Directory.GetFiles(sa + "/Tmp").Where(f => !f.EndsWith("Config.json"))) File.Delete(file);
        TournamentManager.TournamentTable.Clear();
        // Clears the tournament table and seeds Unity's random generator with 1, so each boot
        // starts from the same state and the same random sequence.
        Random.InitState(1);
        return Host.Start();
    }

    /// <summary>コマンドを順に打ち、出力をつなげて返す</summary>
    public static string Run(params string[] commands) => string.Concat(commands.Select(Host.Run));

    /// <summary>新しいゲーム: 山田 太郎、最初の県の school 番目の学校、監督の能力は初期値、サポートは柏崎メイ。TrainingScene まで</summary>
    public static string NewGame(int school = 0)
    {
        // School index 0 is the first plate of the first prefecture's list.
        Boot();
        return Run(
            "call StartSceneScript.OnBtnInitialStart",
            "set Canvas/NameFirstText 山田",
            "set Canvas/NameLastText 太郎",
            "call InitialSceneScript.OnBtnNext",
            "click Canvas/SchoolListContents/SchoolListCellObj(Clone)#" + school,
            "call InitialSceneScript.OnBtnNext",
            "call InitialSceneScript.OnBtnNext",
            "call PaneEventMessageScript.OnBtnNext",
            "call PaneEventMessageScript.OnBtnNext",
            "call InitialSceneScript.OnBtnNext",
            "call PaneEventMessageScript.OnBtnNext",
            "call PaneEventMessageScript.OnBtnNext",
            "call InitialSceneScript.ManagerOnClick 1",
            "call InitialSceneScript.OnBtnNext",
            "call PaneEventMessageScript.OnBtnNext",
            "call PaneEventMessageScript.OnBtnNext",
            "call InitialSceneScript.OnBtnNext",
            "call PaneEventMessageScript.OnBtnNext",
            "call PaneEventMessageScript.OnBtnNext");
    }

    /// <summary>新しいゲームの練習画面: チュートリアルを断り、サポートの台詞を閉じる</summary>
    public static void NewGameWithoutTutorial()
    {
        NewGame();
        // No declines the tutorial; the two Next calls close the support character's lines.
        Run("call ModalPanel.OnBtnNoClicked", "call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext");
    }

    /// <summary>Ctrl+S でセーブ画面を開き、名前を打って OK</summary>
    public static string Save(string name) =>
        Run("key LeftControl S", "set Canvas/PaneFile/FileNameInputField " + name, "call PaneFileScript.OnBtnOkClicked");
}
