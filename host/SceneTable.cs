// The scene table: what the scene files (which are not in the repository) would hold, as far as the scripts need it.
// Each scene: one made root "Canvas" holding the scene's driver scripts, plus the few objects that code finds
// by FindObjectOfType or through an Instance set in Awake. Everything else appears where the code looks for it
// (SceneContent). Also the lengths of serialized arrays that the code indexes but never sizes, and the scripts that the
// Resources prefabs hold. Script types are named by string, as a scene file names them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's object tree from the tables in this class once Register has copied the array
/// lengths, dropdown options, field paths, inactive fields and prefab scripts into SceneContent and
/// handed Build to SceneManager.SceneBuilder. Build makes the root "Canvas" with the scene's driver
/// scripts, adds the scripts listed for every scene ("*") and then those for this scene, and last
/// runs the scene's Setup action. The Setup actions hide panes, write fields through reflection and
/// connect widget events to parameterless methods on the game's scripts. Every script is named by a
/// string and resolved by FindType, which tries a namespace-qualified name in the game assembly,
/// then the FileSelector assembly, then a scan by short or full name.
/// </summary>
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
        // Build adds the "*" entries before the scene's own entries, so these objects exist in
        // every scene built from the table.
        ["*"] = new[]
        {
            ("Canvas/ModalPanel", new[] { "ModalPanel" }),                 // ModalPanel.Instance() = FindObjectOfType
            ("Canvas/PanePlayerDialogs", new[] { "PanePlayerDialogs" }),   // Instance is set in Awake
        },
        ["StartScene"] = new[]
        {
            // ロード画面 (PaneFile) の親。PaneFileScript は親に TrainingSceneScript があるかで場面を見分ける
            ("Canvas/PaneMain", new[] { "PaneMainScript" }),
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
            // 打順表の守備位置の札 (ドロップ先でもありドラッグもできる)
            .Concat(Many(1, 9, i => "Canvas/PaneOrderContent/OrderField" + i + "/Position", "Arrange.DropOrderPositionScript", "Arrange.DraggablePositionEg"))
            .Concat(Many(1, 9, i => "Canvas/PaneFieldContent/PositionField" + i, "Arrange.DropFieldPositionScript"))
            .Append(("Canvas/BenchContent", new[] { "Arrange.DropFieldBenchArrange" }))
            .Append(("Canvas/OuterBenchContent", new[] { "Arrange.DropFieldBenchArrange" }))
            // ArrangeSceneScript.rawPlayerArrangePrefab (選手プレート: ドラッグでき、上に落とすと入れ替える)
            .Append(("Canvas/RawPlayerArrangePrefab", new[] { "Arrange.DraggableRawPlayer", "Arrange.DropFieldPlayerScript" })).ToArray(),
        // ダイアモンドの選手名の札はタッチもできる (TouchPlayerScript は親が ImgDiamond なら走者として扱う)
        ["GameScene"] = Many(0, 6, i => "Canvas/DiamondView/ImgDiamond/RawPlayer" + i, "TouchPlayerScript").ToArray(),
    };

    /// <summary>シーンで決めてあったこと (隠してある物、スクリプトの値、ウィジェットのイベントのつなぎ): シーン名 → 組み立てたルートにすること</summary>
    public static readonly Dictionary<string, Action<GameObject>> Setups = new Dictionary<string, Action<GameObject>>
    {
        ["TrainingScene"] = root =>
        {
            // 練習結果・ファイル・メッセージの窓は隠してあり、使うときに開く (開いている間は矢印キーが効かない)
            foreach (string pane in new[] { "PaneResult", "PaneFile", "PaneEventMessage" }) root.transform.Find(pane).gameObject.SetActive(false);
            // 各練習場: 情報ボタン (BtnInfo) は PaneTrainScript.OnBtnInfo。練習とリーダーの選択は PlaceId (1..6) を持ち、選ぶと OnValueChanged
            for (int i = 1; i <= 6; i++)
            {
                // FindType resolves the namespaced name. CreateDelegate then binds "OnBtnInfo" by
                // name to this pane instance, so the method must be a parameterless void instance
                // method, or CreateDelegate throws and the build stops here.
                Component pane = root.transform.Find("PaneTrainPlace" + i).GetComponent(FindType("Training.PaneTrainScript"));
                var onBtnInfo = (Action)Delegate.CreateDelegate(typeof(Action), pane, "OnBtnInfo");
                // onClick takes a UnityAction, not an Action, so the bound delegate is wrapped in
                // a lambda. Each of the six buttons calls its own place's pane.
                root.transform.Find("PaneTrainPlace" + i + "/BtnInfo").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => onBtnInfo());
                // Each entry is "child name|script type": for example
                // "SelectLeader|SelectLeaderScript" finds child SelectLeader and its
                // SelectLeaderScript component.
                foreach (string select in new[] { "SelectTraining|Training.SelectTrainingScript", "SelectLeader|SelectLeaderScript" })
                {
                    GameObject go = root.transform.Find("PaneTrainPlace" + i + "/" + select.Split('|')[0]).gameObject;
                    Component c = go.GetComponent(FindType(select.Split('|')[1]));
                    // PlaceId is a public field written through reflection. Here i runs 1..6,
                    // matching the PaneTrainPlace number in the path.
                    c.GetType().GetField("PlaceId").SetValue(c, i);
                    Join(go.GetComponent<Dropdown>().onValueChanged, c, "OnValueChanged");
                }
            }
            // 進める期間の選択 (0:1日 1:1週間): 選ぶと OnDropNextRangeChanged
            Join(Widget<Dropdown>(root.transform, "Panel/DropNextRange").onValueChanged, root.GetComponent(FindType("TrainingSceneScript")), "OnDropNextRangeChanged");
            // Both helpers look their objects up under root, so PaneEventMessage/Panel/PaneToggle
            // and PaneManager must exist under it. Hiding PaneEventMessage above does not stop
            // Find from reaching it.
            GroupOptions(root);
            JoinManagerDropdowns(root.transform.Find("PaneManager"), "PaneManagerScript");
        },
        ["StartScene"] = root =>
        {
            // ロード画面は隠してあり、「つづきから」で開く
            root.transform.Find("PaneMain/PaneFile").gameObject.SetActive(false);
        },
        ["InitialScene"] = root =>
        {
            // 県の選択、ユニフォームの選択とロゴの入力 (InitialSceneScript)、監督の能力と性格の選択 (ManagerDialogConfig)
            Component scene = root.GetComponent(FindType("InitialSceneScript"));
            // This dropdown's options are filled in Register from
            // GameDictionalies.StateDictionary.
            Join(Widget<Dropdown>(root.transform, "SchoolNameDropdown").onValueChanged, scene, "OnSelectState");
            // All eight uniform dropdowns call the same parameterless handler, which therefore
            // cannot tell from its argument which one changed.
            foreach (string drop in new[] { "DropBaseDesign", "DropBaseColor", "DropCapColor", "DropBrimColor", "DropPatternColor", "DropUnderColor", "DropSoxColor", "DropLogoColor" })
                Join(Widget<Dropdown>(root.transform, drop).onValueChanged, scene, "UniformDropdownOnChanged");
            // The logo input has two separate handlers: one for every text change and one for the
            // end of editing.
            InputField logo = Widget<InputField>(root.transform, "InpLogo");
            Join(logo.onValueChanged, scene, "LogoInputOnValueChanged");
            Join(logo.onEndEdit, scene, "LogoInputOnEndEdit");
            Transform manager = root.transform.Find("ManagerDialogConfig");
            // JoinManagerDropdowns returns the ManagerDialogConfig component, so CharacterDrop
            // below is wired to that same instance.
            Component config = JoinManagerDropdowns(manager, "InitialConfig.ManagerDialogConfig");
            Join(Widget<Dropdown>(manager, "CharacterDrop").onValueChanged, config, "CharacterChangeDrop");
        },
        ["TournamentScene"] = root =>
        {
            // 試合開始の窓、優勝のお祝い、監督情報、メッセージの窓は隠してあり、使うときに出す
            foreach (string pane in new[] { "GameStartDialogObj", "CongratulationsObj", "PaneManager", "PaneEventMessage" }) root.transform.Find(pane).gameObject.SetActive(false);
            // This needs PaneEventMessage and PaneManager present under root, even though the loop
            // above has just deactivated them; Find still reaches inactive children.
            GroupOptions(root);
            JoinManagerDropdowns(root.transform.Find("PaneManager"), "PaneManagerScript");
            // トーナメント表 (WinLineOfRound.winLineChangers、長さ 22): [0..3] 1回戦の4校、[4][5] 2回戦から出る2校と [6] 2回戦の勝ち上がり線
            // (Part02)、[7..] CreatePart が見本 PartCommon (2校) と PartLine (線) を複製して 3 回戦から入れる (6 + 3 * i + 1..3)、
            // [19] 決勝の線 WinLines2x (PartWinner)、[20] 優勝校 RawSchoolChamp (優勝が決まるまで隠してある)。
            // 学校の札は勝ち上がり線 (WinLineChanger) で学校名の札 (RawSchoolScript)。上の札ほど y が大きい
            Transform table = root.transform.Find("WinLinesRound");
            // The same resolved type is used both for AddComponent and for the typed array below.
            Type changerType = FindType("Tournament.WinLineChanger");
            // This local helper places a card at x 0 and the given y, adds a WinLineChanger, sets
            // its Round and IsNotInfo properties through reflection, and adds RawSchoolScript when
            // the card is a school. It returns the changer.
            Component Line(string path, int round, bool isNotInfo, bool isSchool, float y)
            {
                GameObject go = table.Find(path).gameObject;
                go.transform.localPosition = new Vector3(0, y, 0);
                Component changer = go.AddComponent(changerType);
                changerType.GetProperty("Round").SetValue(changer, round);
                changerType.GetProperty("IsNotInfo").SetValue(changer, isNotInfo);
                if (isSchool) go.AddComponent(FindType("RawSchoolScript"));
                return changer;
            }
            // The array is created with the real element type so that it can be assigned to the
            // private typed field below. Slots 7..18 and 21 are left null here.
            Array lines = Array.CreateInstance(changerType, 22);
            // For i = 0..3 the y values are 120, 40, -40 and -120, so RawSchool0 is the top card.
            for (int i = 0; i < 4; i++) lines.SetValue(Line("Part01/RawSchool" + i, 1, false, true, 120 - 80 * i), i);
            lines.SetValue(Line("Part02/RawSchoolTop", 2, false, true, 40), 4);
            lines.SetValue(Line("Part02/RawSchoolBottom", 2, false, true, -40), 5);
            lines.SetValue(Line("Part02/WinLines1x", 2, true, false, 0), 6);
            // The templates get their changer and school components here but stay out of the
            // array; copies made from them carry these components.
            Line("PartCommon/RawSchoolTop", 0, false, true, 40);
            Line("PartCommon/RawSchoolBottom", 0, false, true, -40);
            Line("PartLine/WinLines1x", 0, true, false, 0);
            // Round 0 and IsNotInfo true are set on the final's line at slot 19, just as on the
            // template line.
            lines.SetValue(Line("PartWinner/WinLines2x", 0, true, false, 0), 19);
            lines.SetValue(Line("RawSchoolChamp", 0, false, true, 0), 20);
            table.Find("RawSchoolChamp").gameObject.SetActive(false);
            Component winLineOfRound = table.GetComponent(FindType("Tournament.WinLineOfRound"));
            // The field is private, hence NonPublic | Instance. The value must be the
            // WinLineChanger array built above, or SetValue rejects it.
            winLineOfRound.GetType().GetField("winLineChangers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(winLineOfRound, lines);
        },
    };

    /// <summary>
    /// 会話の選択肢 Toggle0..5 (特訓、冬の練習、道具…) は一つの組: 初めは Toggle0 (Unity の ToggleGroup が一つは選ぶ)、選ぶとほかは外れ、
    /// 選んだものの説明が出る (OnToggleChanged)
    /// </summary>
    private static void GroupOptions(GameObject root)
    {
        // GroupOptions is used by both TrainingScene and TournamentScene, so both need this exact
        // path.
        Transform options = root.transform.Find("PaneEventMessage/Panel/PaneToggle");
        var group = options.GetComponent<ToggleGroup>();
        Component message = root.transform.Find("PaneEventMessage").GetComponent(FindType("PaneEventMessageScript"));
        for (int i = 0; i < 6; i++)
        {
            Toggle toggle = Widget<Toggle>(options, "Toggle" + i);
            // The group is assigned before isOn is set, so the group sees the initial states.
            toggle.group = group;
            // Only Toggle0 starts on. The listener is added after this assignment, so this setup
            // does not call OnToggleChanged.
            toggle.isOn = i == 0;
            Join(toggle.onValueChanged, message, "OnToggleChanged");
        }
    }

    /// <summary>
    /// 監督の能力の選択 (監督情報 PaneManager の年度末の配分、InitialScene の ManagerDialogConfig): 選ぶと pane のスクリプト
    /// script の OnDropdownChanged。そのスクリプトを返す
    /// </summary>
    private static Component JoinManagerDropdowns(Transform pane, string script)
    {
        // The four ability dropdowns share a single handler on this component; the new index is
        // not passed to it.
        Component manager = pane.GetComponent(FindType(script));
        foreach (string drop in new[] { "DropBat", "DropBattery", "DropFielder", "DropRun" }) Join(Widget<Dropdown>(pane, drop).onValueChanged, manager, "OnDropdownChanged");
        return manager;
    }

    /// <summary>
    /// The path is relative to parent. If the path is missing, Find returns null and the
    /// GetComponent call throws.
    /// </summary>
    private static T Widget<T>(Transform parent, string path) where T : Component => parent.Find(path).GetComponent<T>();

    /// <summary>シーンでウィジェットのイベントにつないであった関数: script の引数なしの method を呼ぶ</summary>
    private static void Join<T>(UnityEngine.Events.UnityEvent<T> widgetEvent, Component script, string method)
    {
        // The target method must take no arguments. The listener drops the event's value (the
        // underscore), so the handler has to read the widget itself.
        var handler = (Action)Delegate.CreateDelegate(typeof(Action), script, method);
        widgetEvent.AddListener(_ => handler());
    }

    /// <summary>
    /// The range is inclusive, giving to - from + 1 entries. Many(1, 6, ...) yields six paths, i =
    /// 1..6, and every entry shares the same scripts array.
    /// </summary>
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
        // StartScene: PaneFileScript.OnBtnOkClicked はロード画面の親の親に StartSceneScript を探す
        ["StartSceneScript.paneFile"] = "PaneMain/PaneFile",
        // GameScene: 采配パネルが見るダイアモンドは GameSceneScript のものと同じ。選手の名札はダイアモンドの絵の上
        ["PaneOperationScript.diamondView"] = "/DiamondView",
        ["DiamondView.rawPlayers"] = "ImgDiamond/RawPlayer{0}",
        // TournamentScene: 前後を入れ替えるメッセージの窓は PaneEventMessage。対戦する2校の札と開始ボタンは試合開始の窓の中
        ["WindowSorter.messageWindow"] = "/PaneEventMessage",
        ["TournamentSceneScript.rawSchoolVsLeft"] = "GameStartDialogObj/RawSchoolVsLeft",
        ["TournamentSceneScript.rawSchoolVsRight"] = "GameStartDialogObj/RawSchoolVsRight",
        ["TournamentSceneScript.matchSubjectText"] = "GameStartDialogObj/MatchSubjectText",
        ["TournamentSceneScript.btnGameStart"] = "GameStartDialogObj/BtnGameStart",
    };

    /// <summary>シーンで無効にしてあった物: 複製の見本 ("クラス名.フィールド名")。有効だと見本そのものが動いてしまう</summary>
    public static readonly string[] InactiveFields =
    {
        "FloatLogSpawner.flowingTextHeader", "FloatLogSpawner.flowingText",   // FloatLog.Update が見本を流して消す
        "LogManager.logTextHeader", "LogManager.logText",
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
        // TrainingScene: 進める期間 (AdvanceDates の範囲 0:1日 1:1週間)
        ["DropNextRange"] = new[] { "1日", "1週間" },
        // InitialScene: 代表枠 (value + 1 = StateId) は Register で GameDictionalies.StateDictionary から
    };

    /// <summary>
    /// The range is inclusive: Numbers(0, 40) gives 41 strings, "0" through "40".
    /// </summary>
    private static string[] Numbers(int from, int to) => Enumerable.Range(from, to - from + 1).Select(i => i.ToString()).ToArray();

    /// <summary>Resources のプレハブ → 持つスクリプト</summary>
    public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
    {
        ["RawPlayer"] = new[] { "Training.DraggableRawPlayerTr" },
        ["RawSchool"] = new[] { "RawSchoolScript" },
        // GameScene の打順・ベンチの選手札と守備位置の札 (GameSceneScript が作る)
        ["RawPlayerGame"] = new[] { "GameScene.RawPlayerGame", "TouchPlayerScript", "GameScene.DraggableRawPlayerGame", "GameScene.DropFieldGamePlayerScript" },
        ["PositionMarkGame"] = new[] { "GameScene.PositionMarkGame", "GameScene.DraggableGamePosition", "GameScene.DropGamePositionScript" },
    };

    /// <summary>エンジンに登録する (シーンを作る関数、配列の長さ、プレハブ)</summary>
    public static void Register()
    {
        // Values are assigned by key, so a repeated key in SceneContent is overwritten rather than
        // added twice.
        foreach (var pair in ArrayLengths) SceneContent.ArrayLengths[pair.Key] = pair.Value;
        foreach (var pair in DropdownOptions) SceneContent.DropdownOptions[pair.Key] = pair.Value;
        foreach (var pair in FieldPaths) SceneContent.FieldPaths[pair.Key] = pair.Value;
        // Inactive fields are kept as dictionary keys, each marked true.
        foreach (string field in InactiveFields) SceneContent.InactiveFields[field] = true;
        // Options follow ascending StateDictionary key order, so option index 0 holds the value of
        // the smallest key.
        SceneContent.DropdownOptions["SchoolNameDropdown"] = GameDictionalies.StateDictionary.OrderBy(p => p.Key).Select(p => p.Value).ToArray();
        foreach (var pair in Prefabs)
        {
            var types = new List<Type>();
            foreach (string name in pair.Value)
            {
                // Unlike ScriptType, a name that does not resolve here is dropped without a log
                // line, so the prefab simply lacks that script.
                Type t = FindType(name);
                if (t != null) types.Add(t);
            }
            SceneContent.PrefabContents[pair.Key] = types.ToArray();
        }
        SceneManager.SceneBuilder = Build;
    }

    public static void Build(string scene)
    {
        // A scene name missing from Drivers logs an error and builds nothing: no root and no
        // objects.
        if (!Drivers.TryGetValue(scene, out string[] scripts))
        {
            Debug.LogError("Scene '" + scene + "' is not in the scene table");
            return;
        }
        // Script names that fail to resolve are logged by ScriptType and filtered out, so the root
        // is still made with the scripts that did resolve.
        Type[] types = scripts.Select(name => ScriptType(name, scene)).Where(t => t != null).ToArray();
        GameObject root = SceneContent.MakeRoot("Canvas", types);
        ((RectTransform)root.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var objects = new List<(string Path, string[] Scripts)>();
        if (Objects.TryGetValue("*", out var all)) objects.AddRange(all);
        if (Objects.TryGetValue(scene, out var own)) objects.AddRange(own);
        foreach (var (path, names) in objects)
        {
            // The root name is cut off because Find is relative to root:
            // "Canvas/PaneTrainPlace3/ScrollTrain" becomes "PaneTrainPlace3/ScrollTrain". A path
            // without '/' is used whole, since IndexOf returns -1.
            string rest = path.Substring(path.IndexOf('/') + 1);
            GameObject go = root.transform.Find(rest).gameObject;
            foreach (string name in names)
            {
                Type t = ScriptType(name, scene);
                // A script is added only when no existing component is an instance of its type,
                // subclasses included. An object listed twice, or one that already carries the
                // script, gets no duplicate.
                if (t != null && go.GetComponents<Component>().All(c => !t.IsInstanceOfType(c))) go.AddComponent(t);
            }
        }
        // The setup runs last because it looks up the components added above.
        if (Setups.TryGetValue(scene, out var setup)) setup(root);
    }

    /// <summary>シーン表が名指すスクリプトの型。ゲームになければエラーを書いて null</summary>
    private static Type ScriptType(string name, string scene)
    {
        Type t = FindType(name);
        if (t == null) Debug.LogError("Scene table: the game has no script " + name + " (" + scene + ")");
        return t;
    }

    public static Type[] GameTypes()
    {
        try
        {
            // This scans the whole game assembly; FindType calls it again on every lookup that
            // misses the qualified names.
            return System.Reflection.Assembly.Load("Assembly-CSharp").GetTypes();
        }
        catch (System.Reflection.ReflectionTypeLoadException e)
        {
            // In a ReflectionTypeLoadException, Types holds null for each type that failed to
            // load. Those are dropped and the rest are kept.
            return Array.FindAll(e.Types, t => t != null);
        }
    }

    /// <summary>ゲームのアセンブリ (Assembly-CSharp) から型を名前で (名前空間つき、またはクラス名だけ)</summary>
    public static Type FindType(string name)
    {
        // The single-argument Type.GetType returns null when the name is not found, and the lookup
        // falls through to the next try.
        Type exact = Type.GetType(name + ", Assembly-CSharp");
        if (exact != null) return exact;
        // 外部アセットの FileSelector (Unity では Plugins にあるゲームのスクリプト) は stubs の別アセンブリ
        exact = Type.GetType(name + ", FileSelector");
        if (exact != null) return exact;
        foreach (Type t in GameTypes())
        {
            // The first match in GetTypes order wins, so two classes with the same short name in
            // different namespaces resolve to whichever is listed first. A namespaced name avoids
            // this.
            if (t.Name == name || t.FullName == name) return t;
        }
        return null;
    }
}
