/*
 * Runs the save and load dialog, with three modes: save, full load, and a training load that
 * restores only player training data and the weekly plan from an earlier save of the same school.
 * One of the three Init methods must run first, because it sets mode and fills fileNames through
 * DspFileList, and the OK and limit checks read both. The OK path dispatches on mode to save, full
 * load or training load, and failed checks show a message box and keep the pane open. Each save,
 * full load and delete rewrites the save list through SaveDao, placing the entry it touches at
 * index 0. A nested import pane copies save files in from a chosen folder and then rebuilds the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 試合、練習用のセーブ・ロード
/// </summary>
public class PaneFileScript : MonoBehaviour
{
    /// <summary>
    /// Caps how many characters of a file name appear in delete prompts and load errors; for
    /// example, a 45-character name is shown as its first 30.
    /// </summary>
    private const int MAX_VIEW_FILENAME = 30;
    // 0:セーブ 1:ロード 2:練習ロード
    private int mode;
    /// <summary>
    /// Save-list entries as read from SaveDao, with element 0 the file name and element 1 the save
    /// timestamp. Index 0 is the most recent, because saving and loading both insert or move an
    /// entry there.
    /// </summary>
    private List<string[]> fileNames;
    /// <summary>
    /// Rows currently under contentsTransform, rebuilt on each DspFileList so that OnFileSelect can
    /// reach every row.
    /// </summary>
    private List<ClickableScript> dataElements = new List<ClickableScript>();
    [SerializeField]
    private Text headerText;
    [SerializeField]
    private Image scrollViewBackGround;
    [SerializeField]
    private Sprite scrollViewSpriteSave;
    [SerializeField]
    private Sprite scrollViewSpriteLoad;
    [SerializeField]
    private InputField fileNameInputField;
    [SerializeField]
    private Transform contentsTransform;
    [SerializeField]
    private ClickableScript dataElement;
    [SerializeField]
    private GameObject paneImport;
    [SerializeField]
    private GameObject paneFileDialogBack;
    [SerializeField]
    private InputField directoryInputField;
    [SerializeField]
    private Text guideImportFile;
    [SerializeField]
    private Text guideImportAllFile;
    [SerializeField]
    private Button btnImport;
    /// <summary>
    /// Save-list cap: a new name is refused once 200 entries exist, and import-all is refused at
    /// 200 or more.
    /// </summary>
    private const int NUM_FILES = 200;
    [SerializeField]
    private AudioSource audioSe;
    /// <summary>
    /// Tracks whether the folder dialog is showing, so that the same button either opens it or
    /// closes it.
    /// </summary>
    private bool isFileDialogOpened;

    /// <summary>
    /// Keyboard shortcuts: Return acts as OK and Escape as Cancel. Unity calls Update only while
    /// the pane is active, so these keys do nothing when it is hidden.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            OnBtnOkClicked();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBtnCancelClicked();
        }
    }

    /// <summary>コンフィグデータからサウンド設定を変更</summary>
    public void SetSoundConfig()
    {
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.SoundOn)
        {
            audioSe.mute = true;
        }
        else
        {
            audioSe.mute = false;
        }
        // Scales the 0-100 config value; for example, 50 gives 50 / 100 * 1.28 = 0.64.
        audioSe.volume = ConfigData.Instance.SoundVolume / 100f * 1.28f;
    }

    /// <summary>セーブモードで初期化</summary>
    public void InitSaveMode()
    {
        mode = 0;
        headerText.text = "セーブ";
        DspFileList();
        scrollViewBackGround.sprite = scrollViewSpriteSave;
        // Pre-fills the name with the school name, a space and the current year followed by 年目, so
        // saving without typing uses those values.
        fileNameInputField.text = GameData.GetMySchool().Name + " " + GameData.NowYear.ToString() + "年目";
    }

    /// <summary>ロードモードで初期化</summary>
    public void InitLoadMode()
    {
        mode = 1;
        headerText.text = "ロード";
        DspFileList();
        scrollViewBackGround.sprite = scrollViewSpriteLoad;
        fileNameInputField.text = "";
    }

    /// <summary>
    /// Same layout as load mode, but mode 2 makes OK restore only training data from a past save
    /// instead of the whole game.
    /// </summary>
    public void InitTrainLoadMode()
    {
        mode = 2;
        headerText.text = "練習ロード";
        DspFileList();
        scrollViewBackGround.sprite = scrollViewSpriteLoad;
        fileNameInputField.text = "";
    }

    /// <summary>
    /// シーンタイトルジャンプ前にセーブしないで非アクティブにしたい時に使用
    /// </summary>
    public void OnOKBtnClicked()
    {
        // Hides the pane without reading or writing any file.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// ファイルリストを表示
    /// </summary>
    public void DspFileList()
    {
        // Clears the UI selection before the rows it may point at are destroyed.
        EventSystem.current.SetSelectedGameObject(null);

        //ファイルを一度全て除去
        ClearAllItems();
        //ファイルリストを取得
        var dao = new SaveDao();
        fileNames = dao.LoadSaveFileNames();
        //取得したファイルの数だけリスト項目を作成
        for (int i = 0; i < fileNames.Count; i++)
        {
            ClickableScript item = CreateListItem(dataElement, fileNames[i]);
            // A touch on the row passes its file name to OnFileSelect. The second callback opens
            // the delete prompt, which reads the name from the input field, so it acts on
            // whichever name was last selected or typed.
            item.AddTouchCallbacks(OnFileSelect, () => { this.OnBtnDeleteClicked(); });
            dataElements.Add(item);
        }
        // A normalized position of 1 scrolls to the top, where the most recent entry sits.
        GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// The input field is the single source of the chosen name: OK, delete and overwrite all read
    /// it. Every row then receives ChangeButtonColor(false).
    /// </summary>
    private void OnFileSelect(string fileName)
    {
        fileNameInputField.text = fileName;
        for (int i = 0; i < dataElements.Count; i++)
        {
            dataElements[i].ChangeButtonColor(false);
        }
    }

    /// <summary>
    /// ファイルを全て除去
    /// </summary>
    private void ClearAllItems()
    {
        // GetComponentsInChildren also returns contentsTransform itself, so the loop skips it and
        // only the rows below it are destroyed.
        var childs = ((RectTransform[])contentsTransform.GetComponentsInChildren<RectTransform>());
        foreach (Transform child in childs)
        {
            if (child == contentsTransform)
            {
                continue;
            }
            Destroy(child.gameObject);
        }
        dataElements.Clear();
    }

    /// <summary>
    /// リスト項目を作成
    /// </summary>
    /// <param name="dataElement">複製元の項目</param>
    /// <param name="fileDatas">ファイル名と保存日時</param>
    /// <returns>作成した項目</returns>
    private ClickableScript CreateListItem(ClickableScript dataElement, string[] fileDatas)
    {
        // The clone is parented under the list content and activated explicitly, so the row shows
        // even if the template object is inactive.
        GameObject obj = Instantiate(dataElement.gameObject, contentsTransform);
        obj.SetActive(true);
        ClickableScript item = obj.GetComponent<ClickableScript>();
        // A null entry leaves the row uninitialised; DspFileList always passes real list entries.
        if (fileDatas != null)
        {
            item.Init(fileDatas[0], fileDatas[1]);
        }
        return item;
    }

    /// <summary>
    /// ボタン押下後の処理
    /// </summary>
    public void OnBtnOkClicked()
    {
        string fileName = fileNameInputField.text;
        // Training load order: the name must be in the list, the past save must pass
        // CheckLoadableTraining, then data is loaded and the day change starts. Any failed check
        // returns with the pane still open.
        if (mode == 2)
        {
            if (!CheckLoadableFileName(fileName)) return;
            if (!CheckLoadableTraining(fileName)) return;
            LoadTrainingDatas(fileName);
            TrainingSceneScript.Instance.StartDayChange();
        }
        else if (mode == 1)
        {
            if (!CheckLoadableFileName(fileName)) return;
            // A failed load returns early, leaving the pane open and the error box showing.
            if (!LoadGameDatas(fileName)) return;
            // ファイルからデータ取得
            if (transform.parent.GetComponent<TrainingSceneScript>() != null)
            {
                StartSceneScript.Instance.AudioBgm.gameObject.GetComponent<SoundManager>().BgmSceneCategory = SoundManager.SceneCategory.Other;
                TrainingSceneScript.Instance.ReStart();
            }
            else if (transform.parent.parent.GetComponent<StartSceneScript>() != null)
            {
                SceneManager.LoadScene("TrainingScene");
            }
        }
        else
        {
            // Trimming happens before the checks, so leading and trailing spaces never become part
            // of the saved name.
            fileName = fileName.Trim();
            if (!CheckSaveableFileName(fileName)) return;
            // ファイルデータ格納
            if (ContainFileName(fileName))
            {
                Sprite icon = null;
                ModalPanel.Instance().MessageBox(icon, "セーブ", fileName + "は既にあります。上書きしますか？",
                    SaveGameDatasNoOption, NoFunction, null, null, false, "YesNo");
                return;
            }
            // Count > 199 means that 200 or more entries block any new name.
            if (fileNames.Count > NUM_FILES - 1)
            {
                Sprite icon = null;
                ModalPanel.Instance().MessageBox(icon, "セーブエラー", "ファイル数が限界に達しました。\n" +
                "セーブする前にファイル削除をするか、既存ファイルを上書きしてください。",
                null, null, null, NoFunction, false);
                return;
            }
            SaveGameDatas(fileName);
        }
        gameObject.SetActive(false);
    }

    private bool ContainFileName(string fileName)
    {
        foreach (string[] data in fileNames)
        {
            // Exact, case-sensitive match on element 0 only.
            if (data[0] == fileName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes the first entry whose name matches exactly; when no entry matches, the list is left
    /// unchanged.
    /// </summary>
    private void RemoveFileByName(string fileName)
    {
        int i = 0;
        bool remove = false;
        foreach (string[] data in fileNames)
        {
            if (data[0] == fileName)
            {
                remove = true;
                break;
            }
            i++;
        }
        if (remove)
        {
            fileNames.RemoveAt(i);
        }
    }

    // 既存ファイル上書き選択
    private void SaveGameDatasNoOption()
    {
        // Yes callback of the overwrite prompt: saves under the current input-field text, then
        // hides the pane.
        string fileName = fileNameInputField.text;
        SaveGameDatas(fileName);
        gameObject.SetActive(false);
    }

    // YESNOを無言でNOにした場合
    private void NoFunction()
    {
    }

    /// <summary>練習ロード可能な過去データかチェック</summary>
    private bool CheckLoadableTraining(string fileName)
    {
        // 学校チェック
        School mySchool = new SchoolDao().LoadMySchool(fileName);
        // Rejects the past save, in order, when: its school file is missing, its school Id differs
        // from the current one, it owns an item the current school lacks, its turn is below 1, or
        // its turn is later than now. The first failure shows its message and returns false.
        if (mySchool == null)
        {
            ModalPanel.Instance().MessageBox(null, "ロードエラー", fileName + " に学校データファイルが存在しません。\n"
                + fileName + " はリストから削除する事をお勧めします。",
                null, null, null, NoFunction, false);
            return false;
        }
        if (mySchool.Id != GameData.GetMySchool().Id)
        {
            ModalPanel.Instance().MessageBox(null, "ロードエラー", "学校が一致しません。\n同じ学校の過去のセーブデータを選んでください",
                null, null, null, NoFunction, false);
            return false;
        }
        // 設備が過去にさかのぼる
        foreach (Item item in mySchool.ItemList)
        {
            // Each item listed in the past save must still be owned now; a single missing item
            // rejects the save.
            if (!GameData.GetMySchool().hasItem(item.Id))
            {
                ModalPanel.Instance().MessageBox(null, "ロードエラー", "設備の差がありすぎます。\n現在の学校へと繋がる過去セーブデータを選んでください",
                    null, null, null, NoFunction, false);
                return false;
            }
        }
        // 時刻にフィルタ
        int nowTurn = new ManagerDao().LoadNowTurn(fileName);
        // A turn below 1 is treated as a failed read.
        if (nowTurn < 1)
        {
            ModalPanel.Instance().MessageBox(null, "ロードエラー", "データの取得に失敗しました。\n同じ学校の過去のセーブデータを選んでください",
                null, null, null, NoFunction, false);
            return false;
        }
        // For example, a save at turn 30 is rejected while the current turn is 25, and a save at
        // turn 20 passes.
        if (nowTurn > GameData.NowTurn)
        {
            ModalPanel.Instance().MessageBox(null, "ロードエラー", "未来日のデータです。\n同じ学校の過去のセーブデータを選んでください",
                null, null, null, NoFunction, false);
            return false;
        }
        return true;
    }

    private void LoadTrainingDatas(string fileName)
    {
        // The player training dictionary is read from the full path under StreamingAssets/Save,
        // while the schedule DAO receives the bare file name.
        var path = Application.streamingAssetsPath + "/Save/" + fileName;
        // 選手練習データ
        var pDao = new PlayerDao();
        Dictionary<int, Dictionary<int, int>> trainDic = pDao.LoadTrainingDic(path);
        foreach (var player in GameData.GetMyPlayers())
        {
            // Only players found in the saved dictionary get their TrainingDic replaced; all other
            // players keep their current one.
            if (trainDic.ContainsKey(player.Id)) player.TrainingDic = trainDic[player.Id];
        }
        // 練習計画
        var trainDao = new TrainScheduleDao();
        // With mode 2, SetTrainPlanFromTmp skips clearing and calls GameData.InitTrainingData
        // before it applies the saved plan.
        SetTrainPlanFromTmp(trainDao.LoadTrainSchedule(fileName));
    }

    /// <summary>ファイルデータの取得、TrainingSceneScriptまたはStartSceneScriptにセットする</summary>
    /// <param name="fileName">ファイルの取得場所</param>
    /// <returns>取得の正否</returns>
    private bool LoadGameDatas(string fileName)
    {
        var schoolDao = new SchoolDao();
        // 学校
        School mySchool = schoolDao.LoadMySchool(fileName);
        // A missing school file returns before any GameData is changed, so the current game stays
        // intact.
        if (mySchool == null)
        {
            ModalPanel.Instance().MessageBox(null, "ロードエラー", fileName + " に学校データファイルが存在しません。\n"
                + fileName + " はリストから削除する事をお勧めします。",
                null, null, null, NoFunction, false);
            return false;
        }
        // The school is set first because the manager, player and tournament loads below all read
        // GetMySchool.
        GameData.SetSchool(mySchool);
        schoolDao.LoadOtherSchools(fileName);

        // 新規に学校情報ビューを作るタイミングだから用意しておく
        var pandDialogs = PanePlayerDialogs.Instance;
        // The dialogs singleton may not exist in the current scene, so its views are reset only
        // when it is present.
        if (pandDialogs != null)
        {
            pandDialogs.ClearDialogView();
            pandDialogs.SetCurrentSchool(null);
            pandDialogs.InitTextureChange();
        }

        // 指導者
        var manDao = new ManagerDao();
        GameData.SetManager(manDao.LoadManager(fileName, GameData.GetMySchool(), true));
        manDao.LoadOtherManagers(fileName);
        // 選手
        var plDao = new PlayerDao();
        GameData.SetMyPlayers(plDao.LoadPlayers(fileName, GameData.GetMySchool(), GameData.NowYear, false));
        plDao.LoadOtherPlayers(fileName);
        // 練習計画
        var trainDao = new TrainScheduleDao();
        SetTrainPlanFromTmp(trainDao.LoadTrainSchedule(fileName));
        // スケジュール
        var gameScheduleDao = new GameScheduleDao();
        GameData.GameScheduleList = gameScheduleDao.LoadGameSchedule(fileName);
        // トーナメント
        var tournamentDao = new TournamentDao();
        // Tournament entries are resolved against every other school plus the player's own school.
        TournamentManager.TournamentTable = tournamentDao.LoadTournament(fileName, CreateAllSchoolList());
        // アドバイスフラグ
        var adviceDao = new AdviceDao();
        adviceDao.LoadFlags(fileName);
        // 練習試合申し込み
        var trainGameEntryDao = new TrainGameEntryDao();
        GameData.RequestedSchools = trainGameEntryDao.LoadSchools(fileName);
        // ロードしたファイルを履歴の先頭に移動
        var dao = new SaveDao();
        // Moves the loaded entry to the front and saves the list; its stored timestamp is left
        // unchanged.
        int index = dao.ContainFileName(fileNames, fileName);
        var move = fileNames[index];
        fileNames.RemoveAt(index);
        fileNames.Insert(0, move);
        dao.SaveSaveFileNames(fileNames);

        return true;
    }

    /// <summary>
    /// 他の学校リストを作成
    /// </summary>
    /// <returns></returns>
    private List<School> CreateAllSchoolList()
    {
        // Returns all other schools from the DAO, with the player's school appended last.
        var dao = new SchoolDao();
        var schools = dao.LoadAllSchools();
        schools.Add(GameData.GetMySchool());
        return schools;
    }

    /// <summary>
    /// 練習計画を読み込む
    /// </summary>
    /// <param name="tmpTrainSchedule"></param>
    public void SetTrainPlanFromTmp(List<Dictionary<string, int>> tmpTrainSchedule)
    {
        // Outside mode 2, the existing plans and leaders are cleared first. Re-initialisation goes
        // through TrainingSceneScript only when not in mode 2 and the pane is a child of that
        // scene; every other case calls GameData.InitTrainingData.
        if (mode != 2)
        {
            GameData.TrainingPlans.Clear();
            GameData.TrainingLeaders.Clear();
        }
        if (mode != 2 && transform.parent.GetComponent<TrainingSceneScript>() != null)
        {
            TrainingSceneScript.Instance.InitTrainingData();
        }
        else
        {
            GameData.InitTrainingData();
        }
        // Days run from 1 to 7 and places from 1 to MAX_PLACES; both are 1-based indices into
        // TrainingPlans and TrainingLeaders.
        for (int day = 1; day <= 7; day++)
        {
            for (int paneId = 1; paneId <= TrainingSceneScript.MAX_PLACES; paneId++)
            {
                Dictionary<string, int> trainDic = FindTrainDictionary(tmpTrainSchedule, day, paneId);
                // Slots with planId at or below 0 are skipped, so a slot saved with only a leader
                // (planId -1) restores nothing. For example, {day 3, paneId 2, planId 5, leaderId
                // 12} sets the strategy for enum value 5 and person 12 at [3][2].
                if (trainDic != null && trainDic["planId"] > 0)
                {
                    TrainingStrategy.TrainingPlan plan =
                        (TrainingStrategy.TrainingPlan)Enum.ToObject(typeof(TrainingStrategy.TrainingPlan), trainDic["planId"]);
                    GameData.TrainingPlans[day][paneId] = GameDictionalies.GetTrainingStrategy(plan);
                    GameData.TrainingLeaders[day][paneId] = GameData.GetPerson(trainDic["leaderId"]);
                }
            }
        }
    }

    /// <summary>
    /// 練習計画を探す
    /// </summary>
    /// <param name="tmpTrainDic">練習計画一覧</param>
    /// <param name="day">曜日</param>
    /// <param name="paneId">場所ID</param>
    /// <returns>練習計画辞書</returns>
    private Dictionary<string, int> FindTrainDictionary(List<Dictionary<string, int>> tmpTrainDic, int day, int paneId)
    {
        // Linear search that returns the first entry matching both day and paneId, or null when
        // none matches. Each entry needs both keys, because the Dictionary indexer throws when a
        // key is missing.
        foreach (Dictionary<string, int> dic in tmpTrainDic)
        {
            if (day == dic["day"] && paneId == dic["paneId"])
            {
                return dic;
            }
        }
        return null;
    }

    /// <summary>
    /// Copies the ground flag and status from each requested school onto the school with the same
    /// Id in allSchools; Ids that are not found are skipped.
    /// </summary>
    private void UpdateSchoolGroundDatas(List<School> allSchools)
    {
        foreach (School school in GameData.RequestedSchools)
        {
            School gotSchool = allSchools.Find((School s) => { return s.Id == school.Id; });
            if (gotSchool != null)
            {
                gotSchool.IsProduceGround = school.IsProduceGround;
                gotSchool.ProduceGroundStatus = school.ProduceGroundStatus;
            }
        }
    }

    /// <summary>
    /// ゲームデータをファイルに保存
    /// 学校リスト、指導者リスト、選手リスト、練習リスト等
    /// </summary>
    /// <param name="fileName">セーブファイル名</param>
    private void SaveGameDatas(string fileName)
    {
        var schoolDao = new SchoolDao();
        schoolDao.SaveSchool(fileName, GameData.GetMySchool());
        // 必ずスコアなど更新されなかったデータと結合しているのでAllSchoolList.csvは更新されていない
        // セーブして終わるか、他の学校と対戦するまでは同一である
        var allSchools = schoolDao.LoadAllSchools();
        // Ground data is merged into the freshly loaded list before it is written back as the tmp
        // school data.
        UpdateSchoolGroundDatas(allSchools);
        schoolDao.SaveTmpSchools(allSchools);
        // 学校ここまで
        schoolDao.SaveOtherSchools(fileName);

        // 監督
        var manDao = new ManagerDao();
        manDao.SaveManager(fileName, GameData.GetManager());
        manDao.SaveOtherManagers(fileName);

        // 選手
        var playerDao = new PlayerDao();

        // Source of the full player roster that gets merged with the current players below.
        var dirPath = Application.streamingAssetsPath + "/Tmp/"; ;
        List<Player> saveAllPlayers = playerDao.LoadPlayersCommon(
            dirPath, GameData.GetMySchool(), true, GameData.NowYear, true, "AllMyPlayer.csv");
        var appendPlayers = new List<Player>();
        appendPlayers.AddRange(GameData.GetMyPlayers());
        // Saved players with the same Id are replaced by the current objects, and current players
        // not yet saved are appended. For example, saved Ids {1,2,3} and current {2,4} give {1,
        // current 2, 3, 4}.
        for (int i = 0; i < saveAllPlayers.Count; i++)
        {
            foreach (Player p in GameData.GetMyPlayers())
            {
                if (p.Id != saveAllPlayers[i].Id) continue;
                saveAllPlayers[i] = p;
                appendPlayers.Remove(p);
            }
        }
        saveAllPlayers.AddRange(appendPlayers);
        playerDao.SavePlayers(fileName, saveAllPlayers);
        playerDao.SaveOtherPlayers(fileName);

        // 練習
        var trainSceduleDao = new TrainScheduleDao();
        trainSceduleDao.SaveTrainSchedule(fileName, CreateTmpTrainData());

        // 試合
        var gameScheduleDao = new GameScheduleDao();
        gameScheduleDao.SaveGameSchedule(fileName);

        // トーナメント
        var tournamentDao = new TournamentDao();
        tournamentDao.SaveTournament(fileName, TournamentManager.TournamentTable);

        // スクリーンショットデータ
        var screenDao = new ScreenDao();
        // This call takes no file name, unlike the other DAO writes here.
        screenDao.SaveScreen();

        // アドバイスフラグ
        var adviceDao = new AdviceDao();
        adviceDao.SaveFlags(fileName);

        // 練習試合
        var trainGameEntryDao = new TrainGameEntryDao();
        trainGameEntryDao.SaveSchools(fileName);

        //セーブリスト
        RemoveFileByName(fileName);
        string[] data = { fileName, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") };
        fileNames.Insert(0, data);
        SaveDao dao = new SaveDao();
        dao.SaveSaveFileNames(fileNames);
    }

    /// <summary>
    /// 練習計画をTmpファイルに保存できる形へ
    /// </summary>
    /// <returns>トレーニングリスト</returns>
    private List<Dictionary<string, int>> CreateTmpTrainData()
    {
        // Builds one entry per day and place that has a plan or a leader, with keys day, paneId,
        // planId and leaderId. A missing side is written as -1, which SetTrainPlanFromTmp skips
        // for planId.
        var tmpTrainSchedule = new List<Dictionary<string, int>>();
        // 保存する時は、練習試設定をした時点でのキャラ練習計画であり
        // ロードして表示するその時点での練習計画とは異なるため新たに値のみ設定したものを作る
        for (int day = 1; day <= 7; day++)
        {
            for (int paneId = 1; paneId <= TrainingSceneScript.MAX_PLACES; paneId++)
            {
                if (GameData.TrainingPlans[day][paneId] != null || GameData.TrainingLeaders[day][paneId] != null)
                {
                    var dic = new Dictionary<string, int>();
                    dic["day"] = day;
                    dic["paneId"] = paneId;
                    if (GameData.TrainingPlans[day][paneId] != null)
                    {
                        dic["planId"] = GameData.TrainingPlans[day][paneId].Id;
                    }
                    else
                    {
                        dic["planId"] = -1;
                    }
                    if (GameData.TrainingLeaders[day][paneId] != null)
                    {
                        dic["leaderId"] = GameData.TrainingLeaders[day][paneId].Id;
                    }
                    else
                    {
                        dic["leaderId"] = -1;
                    }
                    tmpTrainSchedule.Add(dic);
                }
            }
        }
        return tmpTrainSchedule;
    }

    private bool ContainString(string[] ss, string s)
    {
        // Returns true when any element equals s under C# ordinal string equality.
        foreach (string word in ss)
        {
            if (s == word) return true;
        }
        return false;
    }

    /// <summary>
    /// Toggles the import pane based on whether it is currently active in the hierarchy.
    /// </summary>
    public void OnBtnImport()
    {
        if (!paneImport.activeInHierarchy)
        {
            ActivateImport(true);
        }
        else
        {
            ActivateImport(false);
        }
    }

    public void OnBtnImportSaveDir()
    {
        if (!isFileDialogOpened)
        {
            // Browsing starts from the typed directory, or from StreamingAssets when the field is
            // empty.
            FileSelector.GetFile(directoryInputField.text == "" ? Application.streamingAssetsPath : directoryInputField.text, GotDir, ".*", FileSelector.Mode.Directory, "フォルダを選んでください", "");
            // The dialog size scales a 1280x800 window from a 1920x1080 reference using integer
            // math; for example, a 960x540 screen gives 640x400.
            FileSelector.GetGameObject().GetComponent<FileSelector>().windowDimensions = new Rect(0, 0, 1280 * Screen.width / 1920, 800 * Screen.height / 1080);
            paneFileDialogBack.SetActive(true);
            isFileDialogOpened = true;
        }
        else
        {
            FileSelector.GetGameObject().GetComponent<FileSelector>().Close();
            paneFileDialogBack.SetActive(false);
            isFileDialogOpened = false;
        }
    }

    private void GotDir(FileSelector.Status status, string path)
    {
        // The chosen path is copied only on success, but the backdrop and flag are reset for any
        // status.
        if (status == FileSelector.Status.Success)
        {
            directoryInputField.text = path;
        }
        paneFileDialogBack.SetActive(false);
        isFileDialogOpened = false;
    }

    public void OnBtnImportCancel()
    {
        ActivateImport(false);
    }

    public void ActivateImport(bool activeOn)
    {
        // Opening shows the pane and whitens the button. Closing hides the pane, blackens the
        // button and clears the typed directory. Both branches hide the dialog backdrop.
        if (activeOn)
        {
            paneImport.SetActive(true);
            btnImport.GetComponent<Image>().color = Color.white;
            paneFileDialogBack.SetActive(false);
        }
        else
        {
            paneImport.SetActive(false);
            btnImport.GetComponent<Image>().color = Color.black;
            directoryInputField.text = "";
            paneFileDialogBack.SetActive(false);
        }
    }

    public void OnBtnImportAll()
    {
        // Refuses to import once the list holds 200 or more entries.
        if (fileNames.Count >= NUM_FILES)
        {
            ModalPanel.Instance().MessageBox(null, "インポート", "ファイル数が" + NUM_FILES.ToString() + "に達しています。\n" +
                "インポート前に不要なファイルを削除してください。", null, null, null, NoFunction, false);
            return;
        }
        var dao = new SaveDao();
        int result = dao.ImportSaveFiles(directoryInputField.text);
        // A result of 0 from the folder import falls back to importing a single file from the same
        // path.
        if (result == 0)
        {
            // 複数以外のインポートを試行
            OnBtnImportOne();
            return;
        }
        ShowImportEndMessage(result);
    }

    public void OnBtnImportOne()
    {
        var dao = new SaveDao();
        int result = dao.ImportSaveFile(directoryInputField.text);
        // A result of 0 shows the not-found message and returns without rebuilding the list.
        if (result == 0)
        {
            ModalPanel.Instance().MessageBox(null, "インポート失敗", "セーブファイルが見つかりません。\n正しいパスを入力してください。\n" +
                "[ゲームのディレクトリ]\\兵法甲子園lite_Data\\StreamingAssets\\Save\\[セーブファイル名]", null, null, null, NoFunction, false);
            return;
        }
        ShowImportEndMessage(result);
    }

    private void ShowImportEndMessage(int result)
    {
        // Codes 1, 2 and 3 are success variants (complete, over 200 with some hidden, duplicates
        // skipped), and each closes the import pane. Code -1 and any other value show a failure
        // message and leave the pane open.
        if (result == 1)
        {
            // インポート完了
            ModalPanel.Instance().MessageBox(null, "インポート完了", "インポート完了しました", null, null, null, NoFunction, false);
            ActivateImport(false);
        }
        else if (result == 2)
        {
            ModalPanel.Instance().MessageBox(null, "インポート完了", "ファイル数が200を超えたため、一部見えないファイルがあります。\n" +
                "それらは不要なファイルを削除すると現れます。", null, null, null, NoFunction, false);
            ActivateImport(false);
        }
        else if (result == 3)
        {
            ModalPanel.Instance().MessageBox(null, "インポート完了", "ファイル名の重複があったので重複ファイル以外をインポートしました。",
                null, null, null, NoFunction, false);
            ActivateImport(false);
        }
        else if (result == -1)
        {
            // インポート失敗
            ModalPanel.Instance().MessageBox(null, "インポート失敗", "インポートに失敗しました。", null, null, null, NoFunction, false);
        }
        else
        {
            ModalPanel.Instance().MessageBox(null, "インポート失敗", "セーブファイルが見つかりません。\n正しいファイルを入力してください。", null, null, null, NoFunction, false);
        }
        // The list is rebuilt after every result, so imported entries appear immediately.
        DspFileList();
    }

    /// <summary>
    /// キャンセルボタン押下後の処理
    /// </summary>
    public void OnBtnCancelClicked()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// ウィンドウ表示
    /// </summary>
    public void Show()
    {
        // Sound settings are applied before activation, and the import pane always starts closed.
        SetSoundConfig();
        gameObject.SetActive(true);
        ActivateImport(false);
    }

    /// <summary>
    /// ファイルを消去
    /// </summary>
    public void OnBtnDeleteClicked()
    {
        string fileName = fileNameInputField.text;
        if (string.IsNullOrEmpty(fileName))
        {
            Debug.Log("filename is null");
            return;
        }
        Sprite icon = null;
        // The name is truncated only for the prompt text; RemoveGameData reads the full name from
        // the input field again.
        fileName = fileName.Substring(0, Mathf.Clamp(fileName.Length, 1, MAX_VIEW_FILENAME));
        ModalPanel.Instance().MessageBox(icon, "削除", fileName + "を削除しますか？",
            RemoveGameData, NoFunction, null, null, false, "YesNo");
    }

    /// <summary>
    /// ファイルを削除後リストから削除
    /// </summary>
    private void RemoveGameData()
    {
        var fileName = fileNameInputField.text;
        if (string.IsNullOrEmpty(fileName))
        {
            Debug.Log("filename is null");
            return;
        }
        var dao = new SaveDao();
        // Deletes the files, then removes the entry, saves the shortened list and rebuilds the
        // rows in that order.
        dao.RemovePlayerFiles(fileName);
        RemoveFileByName(fileName);
        dao.SaveSaveFileNames(fileNames);
        DspFileList();
    }
    /// <summary>
    /// ファイル名が空か、リストに存在するかチェック
    /// </summary>
    /// <returns></returns>
    private bool CheckLoadableFileName(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            Sprite icon = null;
            ModalPanel.Instance().MessageBox(icon, "ロードエラー", "ファイル名が指定されていません。\n" +
                "ファイル名を指定してからロードしてください。",
                null, null, null, NoFunction, false);
            return false;
        }
        // The name must exactly match element 0 of some entry.
        if (!fileNames.Any(x => x[0] == fileName))
        {
            Sprite icon = null;
            fileName = fileName.Substring(0, Mathf.Clamp(fileName.Length, 1, MAX_VIEW_FILENAME));
            ModalPanel.Instance().MessageBox(icon, "ロードエラー", fileName + "が存在しません。",
                null, null, null, NoFunction, false);
            return false;
        }
        return true;
    }

    private bool CheckSaveableFileName(string fileName)
    {
        // ファイル名が空かチェック
        if (string.IsNullOrEmpty(fileName))
        {
            Sprite icon = null;
            ModalPanel.Instance().MessageBox(icon, "セーブエラー", "ファイル名が指定されていません。\n" +
                "ファイル名を指定してからセーブしてください。",
                null, null, null, NoFunction, false);
            return false;
        }
        // ファイル名に半角記号が含まれているかチェック
        string checkedCode = "[!-/:-@[-`{-~]";
        // The pattern covers the printable ASCII symbol ranges, so letters, digits, spaces and
        // full-width characters pass.
        if (Regex.IsMatch(fileName, checkedCode))
        {
            Sprite icon = null;
            ModalPanel.Instance().MessageBox(icon, "セーブエラー", "ファイル名に半角記号が含まれています。\n" +
                "半角記号を消去してからセーブしてください。",
                null, null, null, NoFunction, false);
            return false;
        }
        return true;
    }
}
