// The scene table: what the scene files (which are not in the repository) would hold, as far as the scripts need it.
// Each scene: one made root "Canvas" holding the scene's driver scripts (JOBS.md 1.2), plus the few objects that code finds
// by FindObjectOfType or through an Instance set in Awake. Everything else appears where the code looks for it (SceneContent). Also the lengths of serialized arrays that the code indexes but never sizes, and the
// scripts that the Resources prefabs hold. Script types are named by string so that this file does not depend on which
// of them exist yet.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneTable
{
    /// <summary>シーン名 → ルート "Canvas" に付けるスクリプト (順に)</summary>
    public static readonly Dictionary<string, string[]> Drivers = new Dictionary<string, string[]>
    {
        ["StartScene"] = new[] { "StartSceneScript" },
        ["InitialScene"] = new[] { "InitialSceneScript" },
        ["TrainingScene"] = new[] { "TrainingSceneScript", "Main" },
        ["ArrangeScene"] = new[] { "Arrange.ArrangeSceneScript" },
        ["TournamentScene"] = new[] { "TournamentSceneScript", "Main" },
        ["GameScene"] = new[] { "GameSceneScript", "Main" },
        ["RecordScene"] = new[] { "RecordSceneScript" },
        ["EndScene"] = new[] { "EndSceneScript" },
    };

    /// <summary>
    /// シーンが持つほかの物 (コードが FindObjectOfType や Awake で決まる Instance で探すもの): パス (ルートから) → スクリプト。
    /// キー "*" はすべてのシーン。
    /// </summary>
    public static readonly Dictionary<string, (string Path, string[] Scripts)[]> Objects = new Dictionary<string, (string, string[])[]>
    {
        ["*"] = new[]
        {
            ("Canvas/ModalPanel", new[] { "ModalPanel" }),                 // ModalPanel.Instance() = FindObjectOfType
            ("Canvas/PanePlayerDialogs", new[] { "PanePlayerDialogs" }),   // Instance is set in Awake
        },
        ["TrainingScene"] = new[]
        {
            ("Canvas/PaneConfig", new[] { "PaneConfigScript" }),           // PaneSystemScript uses PaneConfigScript.Instance
        }
        // 練習場ごとの選手の置き場 (ドロップ先。コードは基底の DropFieldScript として探す)
        .Concat(Many(1, 6, i => "Canvas/PaneTrainPlace" + i + "/ScrollTrain", "Training.DropFieldTrainingScript")).ToArray(),
        ["ArrangeScene"] =
            // 打順 1..9 と守備位置 1..9 (GetComponentsInChildren で数え、名前の末尾の数字を読む)、ベンチ
            Many(1, 9, i => "Canvas/PaneOrderContent/OrderField" + i, "Arrange.OrderField")
            .Concat(Many(1, 9, i => "Canvas/PaneFieldContent/PositionField" + i, "Arrange.DropFieldPositionScript"))
            .Append(("Canvas/BenchContent", new[] { "Arrange.DropFieldBenchArrange" })).ToArray(),
    };

    private static IEnumerable<(string, string[])> Many(int from, int to, Func<int, string> path, params string[] scripts)
        => Enumerable.Range(from, to - from + 1).Select(i => (path(i), scripts));

    /// <summary>大きさをコードが決めない配列の長さ (コードが添字で使う範囲から)</summary>
    public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>
    {
        ["TrainingSceneScript.paneTrainPlaceRTfs"] = 6,         // MAX_PLACES
        ["TrainingPlaceScroller.trainingPlaceRectTransforms"] = 6,
        ["TrainingSceneScript.handObjects"] = 8,                // handObjects[0..7]
        ["TrainingSceneScript.btnHeartSprite"] = 2,
        ["TrainingSceneScript.btnMotivationSprite"] = 2,
        ["DraggableRawPlayerTr.heartSprites"] = 4,
        ["DraggableRawPlayerTr.motivationsSprites"] = 5,        // Clamp(.., 0, 4)
        ["DiamondView.playerObjs"] = 13,                        // Start: i < 13
        ["DiamondView.rawPlayers"] = 7,                         // 0..6 (RIGHT_BAT 5, LEFT_BAT 6)
        ["DiamondView.IconPitcherStatuses"] = 5,                // iconIndex > 4 → return
        ["DiamondView.IconBatterStatuses"] = 5,
        ["PaneOperationScript.coachingButtons"] = 14,           // coachingButtons[13]
        ["PaneOperationScript.coachingButtonTexts"] = 14,
        ["EndSceneScript.imageFaceOutline"] = 2,                // SetFace(player, 0 / 1)
        ["EndSceneScript.imageFaceEyebrow"] = 2,
        ["EndSceneScript.imageFaceEye"] = 2,
        ["EndSceneScript.imageFaceNose"] = 2,
        ["EndSceneScript.imageFaceMouth"] = 2,
        ["EndSceneScript.imageFaceSkin"] = 2,
        ["PaneEventMessageScript.toggles"] = 6,                 // Toggle0..Toggle5
        ["ProgressView.progressSprites"] = 6,                   // 6 pages of the new-game wizard
        ["WinLineChanger.winLineImages"] = 2,
        ["WinLineChanger.winLinePartImages"] = 2,               // winLinePartImages[1]
        ["WinLineOfRound.winLineChangers"] = 22,                // SetWinLineChenger(.., 6 + 3 * i + 3)
    };

    /// <summary>
    /// フィールドの指す物の置き場 (既定はフィールド名の子): コードが名前やパスでも探す物。配列は {0} = 添字、{1} = 添字 + 1、
    /// "/" で始まればルートから。
    /// </summary>
    public static readonly Dictionary<string, string> FieldPaths = new Dictionary<string, string>
    {
        // DropFieldTrainingScript.GetFieldId は練習場パネルの名前の末尾の数字 (1..6) を読む
        ["TrainingSceneScript.paneTrainPlaceRTfs"] = "PaneTrainPlace{1}",
        ["TrainingPlaceScroller.trainingPlaceRectTransforms"] = "/PaneTrainPlace{1}",
        // 選手を置く先は ScrollTrain/Viewport/Content (TrainingSceneScript もそこへ置く)
        ["DropFieldTrainingScript.contentTransform"] = "Viewport/Content",
        // PaneEventMessageScript.GetSelectedOption は Panel/PaneToggle/Toggle0..5 を Find で読む
        ["PaneEventMessageScript.toggles"] = "Panel/PaneToggle/Toggle{0}",
        // SchoolDialogConfig.GetSchoolName は学校名の表示 (子の DspSchoolName) を読む
        ["SchoolDialogConfig.schoolNameLabel"] = "DspSchoolName",
    };

    /// <summary>
    /// シーンの Dropdown が持っていた選択肢 (オブジェクトの名前 → 選択肢)。コードが選択肢を作らず、添字や文字を読むものだけ。
    /// 文字はシーンにしかないので、コードが読む意味 (値・順番) に合わせた仮の表記。
    /// </summary>
    public static readonly Dictionary<string, string[]> DropdownOptions = new Dictionary<string, string[]>
    {
        // InitialScene: ユニフォーム (InitialSceneScript.InitUniformEditorUI と TextureChanger.GetOptionColor の順)
        ["DropBaseDesign"] = new[] { "None", "Stripe", "Shoulder" },
        ["DropBaseColor"] = new[] { "White", "LightYellow", "Gray", "Other" },
        ["DropCapColor"] = new[] { "Color1", "Color2", "Black" },
        ["DropBrimColor"] = new[] { "Color1", "Color2", "Black" },
        ["DropPatternColor"] = new[] { "Color1", "Color2", "Black" },
        ["DropUnderColor"] = new[] { "Color1", "Color2", "Black" },
        ["DropSoxColor"] = new[] { "Color1", "Color2", "Black" },
        ["DropLogoColor"] = new[] { "Color1", "Color2", "Black" },
        // InitialScene: 監督の能力 (ManagerDialogConfig は選択肢の文字を数値として読む) と性格 (0..3)
        ["DropBat"] = Numbers(0, 40),
        ["DropBattery"] = Numbers(0, 40),
        ["DropFielder"] = Numbers(0, 40),
        ["DropRun"] = Numbers(0, 40),
        ["CharacterDrop"] = Numbers(0, 3),
        // TrainingScene: 各練習場のリーダー選択。先頭の「なし」はシーンにあり、コードは 2 番目以降を足し引きする
        ["SelectLeader"] = new[] { "-" },
        // InitialScene: 代表枠 (value + 1 = StateId) は Register で GameDictionalies.StateDictionary から
    };

    private static string[] Numbers(int from, int to) => Enumerable.Range(from, to - from + 1).Select(i => i.ToString()).ToArray();

    /// <summary>Resources のプレハブ → 持つスクリプト</summary>
    public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
    {
        ["RawPlayer"] = new[] { "Training.DraggableRawPlayerTr" },
        ["RawSchool"] = new[] { "RawSchoolScript" },
    };

    /// <summary>エンジンに登録する (シーンを作る関数、配列の長さ、プレハブ)</summary>
    public static void Register()
    {
        foreach (var pair in ArrayLengths) SceneContent.ArrayLengths[pair.Key] = pair.Value;
        foreach (var pair in DropdownOptions) SceneContent.DropdownOptions[pair.Key] = pair.Value;
        foreach (var pair in FieldPaths) SceneContent.FieldPaths[pair.Key] = pair.Value;
        SceneContent.DropdownOptions["SchoolNameDropdown"] = GameDictionalies.StateDictionary.OrderBy(p => p.Key).Select(p => p.Value).ToArray();
        foreach (var pair in Prefabs)
        {
            var types = new List<Type>();
            foreach (string name in pair.Value)
            {
                Type t = FindType(name);
                if (t != null) types.Add(t);
            }
            SceneContent.PrefabContents[pair.Key] = types.ToArray();
        }
        SceneManager.SceneBuilder = Build;
    }

    public static void Build(string scene)
    {
        if (!Drivers.TryGetValue(scene, out string[] scripts))
        {
            Debug.LogError("Scene '" + scene + "' is not in the scene table");
            return;
        }
        var types = new List<Type>();
        foreach (string name in scripts)
        {
            Type t = FindType(name);
            if (t == null) Debug.LogError("TODO: script " + name + " of " + scene + " does not exist yet");
            else types.Add(t);
        }
        GameObject root = SceneContent.MakeRoot("Canvas", types.ToArray());
        ((RectTransform)root.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var objects = new List<(string Path, string[] Scripts)>();
        if (Objects.TryGetValue("*", out var all)) objects.AddRange(all);
        if (Objects.TryGetValue(scene, out var own)) objects.AddRange(own);
        foreach (var (path, names) in objects)
        {
            string rest = path.Substring(path.IndexOf('/') + 1);
            GameObject go = root.transform.Find(rest).gameObject;
            foreach (string name in names)
            {
                Type t = FindType(name);
                if (t == null) Debug.LogError("TODO: script " + name + " of " + scene + " does not exist yet");
                else if (go.GetComponents<Component>().All(c => !t.IsInstanceOfType(c))) go.AddComponent(t);
            }
        }
    }

    public static Type[] GameTypes()
    {
        try
        {
            return System.Reflection.Assembly.Load("Assembly-CSharp").GetTypes();
        }
        catch (System.Reflection.ReflectionTypeLoadException e)
        {
            return Array.FindAll(e.Types, t => t != null);
        }
    }

    /// <summary>ゲームのアセンブリ (Assembly-CSharp) から型を名前で (名前空間つき、またはクラス名だけ)</summary>
    public static Type FindType(string name)
    {
        Type exact = Type.GetType(name + ", Assembly-CSharp");
        if (exact != null) return exact;
        foreach (Type t in GameTypes())
        {
            if (t.Name == name || t.FullName == name) return t;
        }
        return null;
    }
}
