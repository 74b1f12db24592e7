/*
 * Runs the new-game setup screen as a step-by-step wizard. The page field holds the current step,
 * and OnBtnNext and OnBtnBack move through name entry, school choice, manager editing, uniform
 * design, support choice and a final confirmation by switching child panels found by name under
 * this transform. Each step checks the UI and copies its values into tmpManager and tmpSchool,
 * which stay outside GameData until the last message ends. Many steps go through the shared
 * event-message pane: each Prepare/Show method fills its messages and sets back and end callbacks
 * that lead to the next step. At the end GoTrainingCo registers the player's school, manager and
 * players, builds and saves the other schools of the same state, and loads the training scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


public class InitialSceneScript : MonoBehaviour {
    /// <summary>
    /// Wizard steps in the order OnBtnNext walks them; the integer value is also passed to
    /// progressView.SetProgress, so the order here matches the progress display.
    /// </summary>
    public enum Page {
        NameInput = 0,
        SchoolSelect,
        ManagerEdit,
        UniformEdit,
        SupportSelect,
        LastConfirm
    }
    /// <summary>
    /// Manager being built during setup; created in Start and linked to tmpSchool, and only handed
    /// to GameData in RegistrationMySchoolAndMyManager.
    /// </summary>
    Manager tmpManager = null;
    /// <summary>
    /// 初期サポートマネージャ。
    /// </summary>
    SupportManager defaultSupport = null;
    /// <summary>
    /// School currently chosen and edited; the school-select step rejects it while its Id is 0,
    /// which is the state a freshly created School is in when Start builds it.
    /// </summary>
    School tmpSchool = null;
    /// <summary>
    /// School whose uniform was last loaded into the editor; comparing it with tmpSchool decides
    /// whether re-entering the uniform step reloads the editor or keeps the player's edits.
    /// </summary>
    School selectedSchool = null;
    /// <summary>
    /// Index of the highlighted support candidate; 0 matches defaultSupport, which Start creates
    /// with index 0.
    /// </summary>
    int supportIndex = 0;
    /// <summary>
    /// Built once in Start and passed to player generation both for the player's own school and for
    /// the other schools of the state.
    /// </summary>
    Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary = null;

    /// <summary>
    /// Replaced with a new instance each time the school list is loaded in DspSchoolSelect.
    /// </summary>
    SchoolDao schoolDao = new SchoolDao();
    /// <summary>
    /// Seed schools loaded by DspSchoolSelect; both the per-state list and the rival schools saved
    /// at the end are filtered from it.
    /// </summary>
    List<School> allSchools = new List<School>();
    /// <summary>
    /// 画面で編集するメインエリアのindex
    /// </summary>
    Page page;
    /// <summary>
    /// Message-box helper, assigned in Start and used by the check methods to report invalid input.
    /// </summary>
    ModalPanel modalPanel;
    public ModalPanel ModalPanel {
        get { return modalPanel; }
        set { modalPanel = value; }
    }
    public School TmpSchool {
        get { return tmpSchool; }
        set { tmpSchool = value; }
    }
    /// <summary>
    /// Set in Start, so it is null for any caller that reads it before this object's Start has run.
    /// </summary>
    public static InitialSceneScript Instance {
        get {
            return instance;
        }
    }

    static InitialSceneScript instance;

    /// <summary>
    /// Support candidate images, highlighted by SetSupportColor and made clickable or not by the
    /// support message methods.
    /// </summary>
    [SerializeField]
    Image[] supportCharaImages = new Image[4];
    [SerializeField]
    UnityEngine.UI.InputField inpSchoolName;
    /// <summary>
    /// 校名入力欄。
    /// </summary>
    public InputField InpSchoolName {
        get { return inpSchoolName; }
        set { inpSchoolName = value; }
    }
    [SerializeField]
    ColorPicker colorPicker1;
    [SerializeField]
    ColorPicker colorPicker2;
    /// <summary>
    /// ユニフォームとキャップのドロップダウンメニュー。
    /// </summary>
    [SerializeField]
    Dropdown dropBaseDesign, dropCapColor, dropBrimColor, dropBaseColor, dropPatternColor, dropUnderColor, dropSoxColor, dropLogoColor;
    [SerializeField]
    InputField inpLogo;
    [SerializeField]
    SkinnedMeshRenderer playerBody;
    [SerializeField]
    MeshRenderer playerCap;
    [SerializeField]
    Text nameFirstText, nameLastText;
    [SerializeField]
    Dropdown schoolNameDropdown;
    [SerializeField]
    ScrollRect schoolListScroll;
    [SerializeField]
    Transform schoolListContents;
    [SerializeField]
    GameObject schoolListCellObj;
    [SerializeField]
    InitialConfig.SchoolDialogConfig schoolDialogConfig;
    [SerializeField]
    InitialConfig.ManagerDialogConfig managerDialogConfig;
    [SerializeField]
    InitialConfig.ProgressView progressView;
    [SerializeField]
    GameObject createDataObj;
    [SerializeField]
    AudioSource audioSe;
    /// <summary>
    /// Click sound played by ManagerOnClick; loaded in Start.
    /// </summary>
    AudioClip selectAudioClip = null;
    // UI数値
    int totalManagerCost;
    // Start is called before the first frame update
    void Start() {
        // Registers the singleton first so other scripts can reach this object during the rest of
        // setup.
        instance = this;
        StartSceneScript.Instance.AudioBgm.clip = Resources.Load("Sounds/bgm_春の手触り", typeof(AudioClip)) as AudioClip;
        StartSceneScript.Instance.AudioBgm.Play();
        StartSceneScript.Instance.AudioBgm.gameObject.GetComponent<SoundManager>().BgmSceneCategory = SoundManager.SceneCategory.InitialScene;
        selectAudioClip = Resources.Load("Sounds/se_button_m", typeof(AudioClip)) as AudioClip;
        // Sound effects play only when both the master switch and the sound switch are on.
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.SoundOn) {
            audioSe.mute = true;
        } else {
            audioSe.mute = false;
        }
        // Maps the 0–100 setting with a 1.28 gain: a setting of 50 gives 50 / 100 * 1.28 = 0.64.
        audioSe.volume = ConfigData.Instance.SoundVolume / 100f * 1.28f;
        ModalPanel = global::ModalPanel.Instance();
        // The manager and school start linked, so later steps edit the same school object that the
        // manager refers to.
        tmpManager = new Manager();
        tmpSchool = new School();
        tmpManager.SchoolBelong = tmpSchool;
        defaultSupport = GameData.CreateSupportManager(0);
        // Clears the game-wide static state so a new game does not inherit turns, schedules, plans
        // or tournament data from a previous one.
        GameData.NowTurn = 0;
        GameData.TutorialPhase = 1;
        GameData.IsTutorialWaiting = false;
        GameData.HelpEventFlags = null;
        GameData.GameScheduleList = new List<GameSchedule>();
        GameData.RequestedSchools = new List<School>();
        GameData.TrainingPlans.Clear();
        // ヘルプ情報を初期化する
        ConfigData.AdviceFlags = null;
        TournamentManager.TournamentTable.Clear();
        TournamentManager.IsTournamentEnd = false;
        // 変化球種別ガチャ
        specialBallGachaDictionary = DataCreater.CreateSpecialBallGacha();
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// 学校の選択色を全て戻す。
    /// </summary>
    public void ResetSchoolColor() {

        // Walks the rows under the school list content and turns each row's Text child black; each
        // row must have a child named Text or the lookup fails.
        for (int i = 0; i < this.transform.Find("Panel").Find("PaneSchoolSelect").Find("ScrollView").Find("Viewport").Find("Content").childCount; i++) {
            this.transform.Find("Panel").Find("PaneSchoolSelect").Find("ScrollView").Find("Viewport").Find("Content").GetChild(i).Find("Text").GetComponent<Text>().color = Color.black;
        }
    }

    bool CheckNameInput() {
        // Family name must be 1–5 characters and given name 1–7; the first failing check shows its
        // own message and stops.
        if (nameFirstText.text.Length == 0 || nameFirstText.text.Length > 5) {
            ModalPanel.MessageBox(null, "監督設定", "名字を5文字以内で入力してください。", null, null, null, NoFunction);
            return false;
        }
        if (nameLastText.text.Length == 0 || nameLastText.text.Length > 7) {
            ModalPanel.MessageBox(null, "監督設定", "名前を7文字以内で入力してください。", null, null, null, NoFunction);
            return false;
        }
        return true;
    }

    bool CheckSchoolSelect() {
        // A school with Id 0 counts as not chosen; after that, the school-name dialog must also
        // accept its name before the step can advance.
        if (tmpSchool == null || tmpSchool.Id == 0) {
            ModalPanel.MessageBox(null, "学校設定", "学校を選んでください。", null, null, null, NoFunction);
            return false;
        }
        if (!schoolDialogConfig.EditSchoolNameForceDecision()) {
            return false;
        }
        return true;
    }

    public void OnItemClicked(int itemId) {
        // 設備クリック時のメッセージ表示
        if (tmpSchool == null) { return; }
        Item itemData = null;
        foreach (var item in tmpSchool.ItemList) {
            if (item.Id == itemId) {
                itemData = item;
                break;
            }
        }
        if (itemData == null) { return; }
        global::ModalPanel.Instance().MessageBox(
            null
            , "設備"
            , itemData.Name + "\n" + itemData.Description
            , null, null, null
            , NoFunction
        );
    }

    bool CheckManagerEdit() {
        // The cost limit itself lives in the manager dialog; this only turns a failed check into a
        // message.
        if (!managerDialogConfig.CheckCost()) {
            ModalPanel.MessageBox(null, "監督設定", "コストオーバーです。", null, null, null, NoFunction);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 監督の名前を更新する。更新に失敗したらfalse、成功かつ継続ならtrueを返す。
    /// </summary>
    /// <returns></returns>
    bool SetManagerName() {
        // Names are copied into tmpManager only after both length checks pass, so a failed check
        // leaves the previous names in place.
        if (CheckNameInput()) {
            tmpManager.NameFirst = nameFirstText.text;
            tmpManager.NameLast = nameLastText.text;
            return true;
        }
        return false;
    }

    void DspSchoolSelect() {
        // Reloads the seed schools each time the school step is entered, then builds the list for
        // the state selected in the dropdown.
        schoolDao = new SchoolDao();
        allSchools = schoolDao.LoadSeedSchools();
        UpdateSchoolReigon();
    }

    /// <summary>
    /// 指定した地方の学校リストを返す。(兼設備表示)
    /// </summary>
    /// <param name="stateId"></param>
    /// <returns></returns>
    List<School> GetStateSchools(int stateId) {
        // Also recomputes each matching school's items, so item lists are current whenever a
        // state's list is built.
        List<School> stateSchools = new List<School>();

        foreach (var school in allSchools) {
            if (school.StateId == stateId) {
                SetSchoolItems(school); // 設備設定
                stateSchools.Add(school);
            }
        }
        return stateSchools;
    }

    /// <summary>
    /// 学校の設備を設定する
    /// </summary>
    /// <param name="school"></param>
    void SetSchoolItems(School school) {
        // Items are rebuilt from scratch on each call so repeated displays do not add duplicates.
        school.ItemList.Clear();    // 表示のたびに設定し直す
        // 箇条書きにした入手可能金額の境界線で入手可能か判断する
        if (school.SchoolTypeEnum == School.SchoolType.PRIVATE) {    // 私立
            // The thresholds use Money + Cooporate; for a private school a total of 15 gives items
            // 4, 3 and 2, and a total of 12 gives items 7 and 4.
            if (((school.Money + school.Cooporate) >= 10) && ((school.Money + school.Cooporate) < 15)) {   // ・10
                school.ItemList.Add(Item.CreateItem(7));
            }
            if ((school.Money + school.Cooporate) >= 12) {  // ・12
                school.ItemList.Add(Item.CreateItem(4));
            }
            if ((school.Money + school.Cooporate) >= 15) {  // ・15
                school.ItemList.Add(Item.CreateItem(3));
            }
            // These three branches exclude each other: 13–15 adds item 2, 16–17 adds item 1, and
            // 18 or more adds both 1 and 2.
            if ((school.Money + school.Cooporate) >= 13 && (school.Money + school.Cooporate) <= 15) {    // ・13～15
                school.ItemList.Add(Item.CreateItem(2));
            } else if ((school.Money + school.Cooporate) >= 16 && (school.Money + school.Cooporate) <= 17) {  // ・16～17
                school.ItemList.Add(Item.CreateItem(1));
            } else if ((school.Money + school.Cooporate) >= 18) {   // ・18～
                school.ItemList.Add(Item.CreateItem(1));
                school.ItemList.Add(Item.CreateItem(2));
            }
        } else {    // それ以外
            // For other schools the thresholds add up: a total of 14 gives items 8, 7 and 4, and
            // 17 or more adds item 2 as well.
            if ((school.Money + school.Cooporate) >= 10) {  // ・10
                school.ItemList.Add(Item.CreateItem(8));
            }
            if ((school.Money + school.Cooporate) >= 12) {  // ・12
                school.ItemList.Add(Item.CreateItem(7));
            }
            if ((school.Money + school.Cooporate) >= 14) {  // ・14
                school.ItemList.Add(Item.CreateItem(4));
            }
            if ((school.Money + school.Cooporate) >= 17) {  // ・17
                school.ItemList.Add(Item.CreateItem(2));
            }
        }
    }

    public void ManagerOnClick(int index) {
        // Highlights and stores the choice, then plays the click sound.
        SelectManager(index);
        audioSe.PlayOneShot(selectAudioClip);
    }

    void SelectManager(int index) {
        // Only records the choice; GameData.Support is not created until SetSupport runs on the
        // next step.
        SetSupportColor(index);
        supportIndex = index;
    }

    void SetSupportColor(int index) {
        // サポート画像を光らせる
        for (int i = 0; i < supportCharaImages.Length; i++) {
            // Candidates other than the selected one are tinted grey (172/255, about 0.67 per
            // channel) and the selected one is left untinted; an index outside the array leaves
            // every image grey.
            if (i != index) {
                supportCharaImages[i].color = new Color((float)(172.0 / 255.0), (float)(172.0 / 255.0), (float)(172.0 / 255.0));
            } else {
                supportCharaImages[i].color = Color.white;
            }
        }

    }

    public void OnSelectState() {
        // A value past the state list is pulled back to the last state and the list is not rebuilt
        // in this call.
        if (schoolNameDropdown.value >= GameDictionalies.StateDictionary.Count) {
            schoolNameDropdown.value = GameDictionalies.StateDictionary.Count - 1;
            return;
        }
        // Old rows are destroyed and the rebuild waits one frame, because Destroy only takes
        // effect at the end of the frame and DspStateSchools stops early while any row still
        // exists.
        ClearSchoolRaws();
        StartCoroutine(UpdateSchoolReigonCo());
    }

    IEnumerator UpdateSchoolReigonCo() {
        // Waits one frame so the rows destroyed in ClearSchoolRaws are gone before the list is
        // rebuilt.
        yield return 0;
        UpdateSchoolReigon();
    }

    void UpdateSchoolReigon() {
        // Dropdown entries are zero-based while state Ids start at 1: entry 0 shows state 1.
        var stateId = schoolNameDropdown.value + 1;
        DspStateSchools(stateId);
    }

    void DspStateSchools(int stateId) {
        var stateSchools = GetStateSchools(stateId);
        var layout = schoolListContents.GetComponent<VerticalLayoutGroup>();
        // The layout group is switched on if it was off, before the rows are counted or created.
        if (!layout.enabled) {
            layout.enabled = true;
        }
        var prevRaw = schoolListContents.GetComponentsInChildren<RawSchoolScript>();
        // If rows are already present, for example when coming back from the manager step, the
        // existing list is kept and nothing is created.
        if (prevRaw.Length != 0) {
            return;
        }
        int index = 0;
        foreach (School school in stateSchools) {
            var obj = Instantiate(schoolListCellObj, schoolListContents);
            RawSchoolScript rawScript = obj.GetComponent<RawSchoolScript>();
            rawScript.Init(schoolDialogConfig, school, RawSchoolScript.TouchMode.SelectInitSchool, tmpManager.NameFirst, tmpManager.NameLast);
            obj.SetActive(true);
            // Only the first row is selected automatically, and the scroll view is moved to the
            // top at the same time; the flag keeps this to one row.
            if (index == 0) {
                rawScript.Select();
                schoolListScroll.verticalNormalizedPosition = 1f;
                index = 1;
            }

        }
        // Forces the layout to update now so the new rows are placed without waiting for the next
        // layout pass.
        layout.SetLayoutVertical();
        layout.SetLayoutHorizontal();
    }

    void ClearSchoolRaws() {
        // Only active rows are destroyed, so an inactive row under the content is left in place.
        var prevRaws = schoolListContents.GetComponentsInChildren<RawSchoolScript>();
        for (int i = 0; i < prevRaws.Length; i++) {
            if (prevRaws[i].gameObject.activeSelf) {
                Destroy(prevRaws[i].gameObject);
            }
        }

    }

    void DspManager() {
        // Integer arithmetic: Popular 5 and Cooporate 4 give (9 * 3) / 2 + 10 = 13 + 10 = 23, with
        // the division rounding down.
        totalManagerCost = (tmpSchool.Popular + tmpSchool.Cooporate) * 3 / 2 + 10; // 人気+協力/2*3+10
        managerDialogConfig.ShowManager(tmpManager, totalManagerCost);
    }

    /// <summary>
    /// ゲーム開始指示
    /// </summary>
    public void OnBtnNext() {
        // Each case checks its page's input first and returns without changing page when the check
        // fails.
        switch (page) {
            case Page.NameInput:
                if (!SetManagerName()) {
                    return;
                }
                page = Page.SchoolSelect;
                transform.Find("Panel").Find("PaneNameInput").gameObject.SetActive(false);
                transform.Find("Panel").Find("PaneSchoolSelect").gameObject.SetActive(true);
                DspSchoolSelect();
                progressView.SetProgress((int)page);
                break;
            case Page.SchoolSelect:
                if (!CheckSchoolSelect()) {
                    return;
                }
                // The logo defaults to the school name cut to 12 width units, the same limit
                // CheckLogoInput applies.
                tmpSchool.Name = schoolDialogConfig.GetSchoolName();
                inpLogo.text = StringUtil.GetFullAndHalfStr(tmpSchool.Name, 12);
                page = Page.ManagerEdit;
                transform.Find("Panel").Find("PaneSchoolSelect").gameObject.SetActive(false);
                transform.Find("PaneSchool").gameObject.SetActive(false);
                transform.Find("Panel").Find("PaneManagerEdit").gameObject.SetActive(true);
                DspManager();
                progressView.SetProgress((int)page);
                break;
            case Page.ManagerEdit:
                if (!CheckManagerEdit()) {
                    return;
                }
                // Manager edits are copied into tmpManager before the uniform step starts.
                SetTmpManagerProperty();
                // The step change happens inside the callback, after the texture setup finishes,
                // so page stays ManagerEdit until then.
                InitUniformEdit(() => {
                    // The editor controls are reloaded from the school's uniform only when the
                    // school differs from the one last loaded, so returning with the same school
                    // keeps the player's uniform edits.
                    if (selectedSchool != tmpSchool) {
                        InitUniformEditorUI(tmpSchool);
                    }
                    selectedSchool = tmpSchool;
                    page = Page.UniformEdit;
                    transform.Find("Panel").Find("PaneManagerEdit").gameObject.SetActive(false);
                    // page is already UniformEdit here, so the back callback set in the intro
                    // message returns to the manager step.
                    PrepareIntroduceMessage();
                    transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage();
                    progressView.SetProgress((int)page);
                    // The color-pickers' apply callbacks are registered here, so from this point
                    // on applying a color redraws the uniform.
                    colorPicker1.SetColorApplyCallback(() => {
                        UniformDropdownOnChanged();
                    });
                    colorPicker2.SetColorApplyCallback(() => {
                        UniformDropdownOnChanged();
                    });
                });
                break;
            case Page.UniformEdit:
                // Ignored while the texture changer is still running.
                if (TextureChanger.Instance.GetIsRunning()) {
                    // フワルドで選び直すときにクラッシュするケースがあった対策。ローディング中は押せない
                    return;
                }
                // マネージャー以外の初期設定
                SetUniform();
                transform.Find("Panel").Find("PaneUniformEdit").gameObject.SetActive(false);
                page = Page.SupportSelect;
                // Restores the highlight for the previously chosen candidate when the support step
                // is shown.
                SelectManager(supportIndex);
                ShowUniformFixMessage();
                progressView.SetProgress((int)page);
                break;
            case Page.SupportSelect:
                // GameData.Support must be created before the messages, because the second support
                // message speaks as GameData.Support.
                SetSupport();
                ShowSupportFixMessage();
                break;
            case Page.LastConfirm:
                ShowLastMessage();
                break;
        }
    }

    /// <summary>
    /// ユニフォーム編集イメージを変更します。
    /// </summary>
    /// <param name="school"></param>
    private void InitUniformEditorUI(School school) {
        // Colors are set and applied before the dropdowns so the pickers match the school's
        // uniform.
        this.colorPicker1.SetColor(school.Uniform.Color1);
        this.colorPicker2.SetColor(school.Uniform.Color2);
        this.colorPicker1.ApplyColor();
        this.colorPicker2.ApplyColor();
        // ユニフォーム1のドロップダウンを変更
        switch (school.Uniform.BaseDesign) {
            case Uniform.Design.Stripe:
                dropBaseDesign.GetComponent<Dropdown>().value = 1;
                break;
            case Uniform.Design.Shoulder:
                dropBaseDesign.GetComponent<Dropdown>().value = 2;
                break;
            default:
                dropBaseDesign.GetComponent<Dropdown>().value = 0;
                break;
        }
        // Each color-option dropdown uses the same mapping: Color1 is 0, Color2 is 1, and any
        // other option is 2, the reverse of IndexToColorColorOption.
        switch (school.Uniform.ColorBrim) {
            case Uniform.ColorOption.Color1:
                dropBrimColor.GetComponent<Dropdown>().value = 0;
                break;
            case Uniform.ColorOption.Color2:
                dropBrimColor.GetComponent<Dropdown>().value = 1;
                break;
            default:
                dropBrimColor.GetComponent<Dropdown>().value = 2;
                break;
        }
        // A base color that is not white, light yellow or gray shows index 3, which SetUniform
        // saves back as blue.
        if (school.Uniform.ColorBase == Color.white) {
            dropBaseColor.GetComponent<Dropdown>().value = 0;
        } else if (school.Uniform.ColorBase == DataCreater.COLOR_LIGHT_YELLOW) {
            dropBaseColor.GetComponent<Dropdown>().value = 1;
        } else if (school.Uniform.ColorBase == DataCreater.COLOR_GLAY) {
            dropBaseColor.GetComponent<Dropdown>().value = 2;
        } else {
            dropBaseColor.GetComponent<Dropdown>().value = 3;
        }
        switch (school.Uniform.ColorCap) {
            case Uniform.ColorOption.Color1:
                dropCapColor.GetComponent<Dropdown>().value = 0;
                break;
            case Uniform.ColorOption.Color2:
                dropCapColor.GetComponent<Dropdown>().value = 1;
                break;
            default:
                dropCapColor.GetComponent<Dropdown>().value = 2;
                break;
        }
        switch (school.Uniform.ColorLogo) {
            case Uniform.ColorOption.Color1:
                dropLogoColor.GetComponent<Dropdown>().value = 0;
                break;
            case Uniform.ColorOption.Color2:
                dropLogoColor.GetComponent<Dropdown>().value = 1;
                break;
            default:
                dropLogoColor.GetComponent<Dropdown>().value = 2;
                break;
        }
        switch (school.Uniform.ColorPattern) {
            case Uniform.ColorOption.Color1:
                dropPatternColor.GetComponent<Dropdown>().value = 0;
                break;
            case Uniform.ColorOption.Color2:
                dropPatternColor.GetComponent<Dropdown>().value = 1;
                break;
            default:
                dropPatternColor.GetComponent<Dropdown>().value = 2;
                break;
        }
        switch (school.Uniform.ColorSox) {
            case Uniform.ColorOption.Color1:
                dropSoxColor.GetComponent<Dropdown>().value = 0;
                break;
            case Uniform.ColorOption.Color2:
                dropSoxColor.GetComponent<Dropdown>().value = 1;
                break;
            default:
                dropSoxColor.GetComponent<Dropdown>().value = 2;
                break;
        }
        switch (school.Uniform.ColorUnder) {
            case Uniform.ColorOption.Color1:
                dropUnderColor.GetComponent<Dropdown>().value = 0;
                break;
            case Uniform.ColorOption.Color2:
                dropUnderColor.GetComponent<Dropdown>().value = 1;
                break;
            default:
                dropUnderColor.GetComponent<Dropdown>().value = 2;
                break;
        }
    }

    /// <summary>
    /// 前の画面へ戻る指示
    /// </summary>
    public void OnBtnBack() {
        // Moves back one step by switching panels; the event-message back callbacks also call
        // this, so the current page decides where they go.
        switch (page) {
            case Page.NameInput:
                // From the first step the carried-over BGM object is destroyed and the start scene
                // is loaded.
                Destroy(StartSceneScript.Instance.AudioBgm.gameObject);
                SceneManager.LoadScene("StartScene");
                break;
            case Page.SchoolSelect:
                page = Page.NameInput;
                transform.Find("Panel").Find("PaneSchoolSelect").gameObject.SetActive(false);
                transform.Find("Panel").Find("PaneNameInput").gameObject.SetActive(true);
                progressView.SetProgress((int)page);
                break;
            case Page.ManagerEdit:
                // Manager edits are saved before leaving, so they are kept when the player comes
                // back to the manager step.
                SetTmpManagerProperty();
                page = Page.SchoolSelect;
                DspSchoolSelect();
                transform.Find("Panel").Find("PaneManagerEdit").gameObject.SetActive(false);
                transform.Find("Panel").Find("PaneSchoolSelect").gameObject.SetActive(true);
                progressView.SetProgress((int)page);
                break;
            case Page.UniformEdit:
                page = Page.ManagerEdit;
                transform.Find("Panel").Find("PaneUniformEdit").gameObject.SetActive(false);
                transform.Find("Panel").Find("PaneManagerEdit").gameObject.SetActive(true);
                progressView.SetProgress((int)page);
                break;
            case Page.SupportSelect:
                page = Page.UniformEdit;
                transform.Find("Panel").Find("PaneSupportSelect").gameObject.SetActive(false);
                transform.Find("Panel").Find("PaneUniformEdit").gameObject.SetActive(true);
                progressView.SetProgress((int)page);
                break;
            case Page.LastConfirm:
                // Re-highlights the stored choice and hides the confirmation panels before going
                // back to the support step.
                SelectManager(supportIndex);
                transform.Find("PaneSchool").gameObject.SetActive(false);
                transform.Find("PaneManager").gameObject.SetActive(false);
                progressView.SetProgress((int)page);
                GoSupportSelect();
                break;
            default:
                break;
        }
    }

    void SetUniform() {
        // Replaces the uniform with a new one built entirely from the current editor controls.
        tmpSchool.Uniform = new Uniform();
        int baseDesignIndexValue = dropBaseDesign.GetComponent<Dropdown>().value;
        // The dropdown index is cast directly to the design enum.
        tmpSchool.Uniform.BaseDesign = (Uniform.Design)Enum.ToObject(typeof(Uniform.Design), baseDesignIndexValue);
        switch (dropBaseColor.GetComponent<Dropdown>().value) {
            case 0:
                tmpSchool.Uniform.ColorBase = Color.white;
                break;
            case 1:
                tmpSchool.Uniform.ColorBase = DataCreater.COLOR_LIGHT_YELLOW;
                break;
            case 2:
                tmpSchool.Uniform.ColorBase = DataCreater.COLOR_GLAY;
                break;
            case 3:
                tmpSchool.Uniform.ColorBase = DataCreater.COLOR_BLUE;
                break;
            default:
                // Base-color indexes outside 0–3 throw instead of falling back to a default.
                throw new Exception("下地の色が定義されていません。");
        }
        tmpSchool.Uniform.Color1 = colorPicker1.GetColor();
        tmpSchool.Uniform.Color2 = colorPicker2.GetColor();
        tmpSchool.Uniform.ColorCap = IndexToColorColorOption(dropCapColor.value);
        tmpSchool.Uniform.ColorBrim = IndexToColorColorOption(dropBrimColor.value);
        tmpSchool.Uniform.ColorPattern = IndexToColorColorOption(dropPatternColor.value);
        tmpSchool.Uniform.ColorSox = IndexToColorColorOption(dropSoxColor.value);
        tmpSchool.Uniform.ColorUnder = IndexToColorColorOption(dropUnderColor.value);
        tmpSchool.Uniform.Logo = inpLogo.text;
        tmpSchool.Uniform.ColorLogo = IndexToColorColorOption(dropLogoColor.value);
    }

    Uniform.ColorOption IndexToColorColorOption(int dropIndex) {
        // Any index other than 0 or 1, including negatives, becomes Black.
        switch (dropIndex) {
            case 0:
                return Uniform.ColorOption.Color1;
            case 1:
                return Uniform.ColorOption.Color2;
            case 2:
                return Uniform.ColorOption.Black;
        }
        return Uniform.ColorOption.Black;
    }

    /// <summary>
    /// ユニフォームの編集を起動した時にいったん起動する関数
    /// </summary>
    async void InitUniformEdit(Action action = null) {
        // The callback runs after texture setup finishes; action is the step change passed in from
        // OnBtnNext.
        await TextureChanger.Instance.InitTexture(() => {
            // ユニフォーム編集
            if (selectedSchool != tmpSchool && tmpSchool.Uniform == null) {
                SetUniform();
            }
            // Once the mesh has been configured, a later call skips the setup and runs action at
            // once.
            if (TextureChanger.Instance.GetIsMeshConfiged()) {
                action?.Invoke();
                return;
            }
            // First-time setup loads the school's colors, binds the body and cap meshes, and draws
            // the texture; action is passed to UpdateTexture rather than called here.
            colorPicker1.SetColor(tmpSchool.Uniform.Color1);
            colorPicker2.SetColor(tmpSchool.Uniform.Color2);
            colorPicker1.ApplyColor();
            colorPicker2.ApplyColor();
            TextureChanger.Instance.ConfigMesh(playerBody, playerCap);
            TextureChanger.Instance.UpdateTexture(
                dropBaseDesign
                , colorPicker1.GetColor()
                , colorPicker2.GetColor()
                , dropBaseColor
                , dropPatternColor
                , dropUnderColor
                , dropSoxColor
                , dropCapColor
                , dropBrimColor
                , dropLogoColor
                , inpLogo.text
                , action
            );
        });
    }

    /// <summary>
    /// ユニフォームのドロップダウンメニュー値変更時。
    /// </summary>
    public void UniformDropdownOnChanged() {
        // Redraws the uniform from all current controls; called by the color pickers, by the
        // dropdowns and when logo editing ends.
        TextureChanger.Instance.UpdateTexture(
            dropBaseDesign
            , colorPicker1.GetColor()
            , colorPicker2.GetColor()
            , dropBaseColor
            , dropPatternColor
            , dropUnderColor
            , dropSoxColor
            , dropCapColor
            , dropBrimColor
            , dropLogoColor
            , inpLogo.text
        );
    }

    void SetSupport() {
        // Replaces GameData.Support with a newly created support manager for the stored index.
        GameData.Support = GameData.CreateSupportManager(supportIndex);
    }

    void ShowSupportFixMessage() {
        // Candidate images stop taking clicks so the choice cannot change while the confirmation
        // messages play; PrepareSupportSelectMessage turns them back on.
        foreach (var image in supportCharaImages) {
            image.raycastTarget = false;
        }
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().CachedSupportManager = defaultSupport;
        string[] messages = new string[] { "" };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = new Person[] { defaultSupport };
        // Index 0 keeps the default support, so the first line reacts to whether the player picked
        // the default support or another candidate.
        if (supportIndex == 0) {
            messages[0] = "私でいいのですか？";
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Grad);
        } else {
            messages[0] = "監督はその子がいいんですね……わかりました。";
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Bad);
        }
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        // Ending this message leads to the new support's greeting, and going back from that
        // greeting returns here.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = ShowSupportFixMessage2;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage();
    }

    void ShowSupportFixMessage2() {
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().CachedSupportManager = GameData.Support;
        string[] messages = new string[] { "" };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = new Person[] { GameData.Support };
        // The greeting is spoken by the chosen support, and other candidates introduce themselves
        // by first name.
        if (supportIndex == 0) {
            messages[0] = "では、よろしくお願いします。";
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Standard);
        } else {
            messages[0] = "はじめまして、" + GameData.Support.NameFirst + "です！ よろしくお願いします。";
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Grad);
        }
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = ShowSupportFixMessage;
        // Ending the greeting moves on to the final confirmation.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = GoLastConfirm;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage();
    }

    void GoLastConfirm() {
        page = Page.LastConfirm;
        progressView.SetProgress((int)page);
        transform.Find("Panel").Find("PaneSupportSelect").gameObject.SetActive(false);
        // Both panels are set fixed and shown with the temporary school and manager so the player
        // can review them before confirming.
        var paneSchool = transform.Find("PaneSchool").GetComponent<PaneSchoolScript>();
        paneSchool.SetFixed(true);
        paneSchool.SetActiveAcePlayer(false);
        paneSchool.SetActiveCenterPlayer(false);
        paneSchool.ShowSettingSchoolData(tmpSchool, tmpManager);
        var paneManager = transform.Find("PaneManager").GetComponent<PaneManagerScript>();
        paneManager.SetFixed(true);
        // The manager panel's close button is hidden, so the only ways forward or back are the
        // message's callbacks and the wizard buttons.
        paneManager.ShowManagerInfo(tmpManager, 0);
        paneManager.SetActiveCloseButton(false);
        ShowLastConfirmMessage();
    }

    void ShowUniformFixMessage() {
        // page is already SupportSelect when this runs, so the back callback returns to the
        // uniform step.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().CachedSupportManager = defaultSupport;
        string[] message = new string[] { "素敵なユニフォームですね！" };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = new string[] { "如月瑠衣" };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = message;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = OnBtnBack;
        // Ending the message opens the support step.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = GoSupportSelect;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage();
    }

    void GoSupportSelect() {
        page = Page.SupportSelect;
        // Swaps the uniform panel for the support panel; the message shown here must be prepared
        // first by PrepareSupportSelectMessage.
        transform.Find("Panel").Find("PaneUniformEdit").gameObject.SetActive(false);
        transform.Find("Panel").Find("PaneSupportSelect").gameObject.SetActive(true);
        PrepareSupportSelectMessage();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage();
    }

    void SetTmpManagerProperty() {
        // Copies the manager dialog's current values into tmpManager.
        managerDialogConfig.SetManager(tmpManager);
    }

    void PrepareIntroduceMessage() {
        // Fills the two intro lines without showing them; the caller shows the pane after page has
        // been set to UniformEdit.
        var messages = new string[] { "", "" };
        messages[0] = tmpManager.NameFirst + "監督、はじめまして。" + tmpSchool.Name + "の部長、如月です。";
        messages[1] = "ユニフォームのデザインをしましょう。";
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = new Person[] { defaultSupport, defaultSupport };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = OnBtnBack;
        // The uniform editor panel is shown only when the intro message ends.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = CloseMessageShowEditor;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().CachedSupportManager = defaultSupport;
    }

    void CloseMessageShowEditor() {
        // The message pane is hidden before the editor panel is shown.
        CloseEventMessage();
        transform.Find("Panel").Find("PaneUniformEdit").gameObject.SetActive(true);
    }

    void PrepareSupportSelectMessage() {
        // Candidate images take clicks again after ShowSupportFixMessage turned them off.
        foreach (var image in supportCharaImages) {
            image.raycastTarget = true;
        }
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().CachedSupportManager = defaultSupport;
        var messages = new string[] { "今後監督のサポートをする人を選んでください。" };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = new string[] { "如月瑠衣" };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = OnBtnBack;
        // Ending this message only closes the pane, leaving the player to pick a candidate and
        // press Next.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = CloseEventMessage;
    }

    void ShowLastConfirmMessage() {
        // Closing this message leaves the player on the confirmation step; pressing Next there
        // shows the last message.
        var messages = new string[] { "以上でよろしいですか？\n※学校の実力（投手～走塁）はこれから入る生徒によって変動します。" };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = new Person[] { GameData.Support };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = OnBtnBack;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = CloseEventMessage;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage();
    }

    void ShowLastMessage() {
        // Going back only closes the pane, while ending the message starts data creation and the
        // scene change.
        var messages = new string[] { "では、" + tmpSchool.Name + "野球部をよろしくお願いします。" };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = new Person[] { GameData.Support };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = CloseEventMessage;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = GoTraining;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage();
    }

    void CreateUniformFile() {
    }

    /// <summary>
    /// 自分の学校のデータ登録
    /// </summary>
    void RegistrationMySchoolAndMyManager() {
        // Links the manager to the school again, then stores the school, the manager and the
        // generated players in GameData; SetCaptains needs those players.
        tmpManager.SchoolBelong = tmpSchool;
        GameData.SetSchool(tmpSchool);
        GameData.SetManager(tmpManager);
        GameData.SetMyPlayers(DataCreater.InitPlayerList(tmpSchool, false, tmpManager, specialBallGachaDictionary, tmpSchool.Id * 100, -1));
        SetCaptains();
    }

    void GoTraining() {
        // Runs as a coroutine so the creating-data object can appear before the work starts.
        StartCoroutine(GoTrainingCo());
    }

    IEnumerator GoTrainingCo() {
        // Yields one frame after showing the creating-data object so it is drawn before the
        // following calls run without yielding.
        createDataObj.SetActive(true);
        yield return null;

        CreateUniformFile();
        // Must run before InitSchoolAndManagers, which saves the player list that this call stores
        // in GameData.
        RegistrationMySchoolAndMyManager();
        DataCreater.CreateTrainingDatas();

        InitSchoolAndManagers(tmpSchool);

        // Loaded only after the data has been created and saved.
        SceneManager.LoadScene("TrainingScene");
    }

    void SetCaptains() {
        // 主将と副将割り当て
        var captainPlayer = GameData.GetMyPlayers()[0];
        // Picks the two players with the highest Humanity + GetGrade(1); with scores 5, 8, 6 in
        // order, the player with 8 becomes captain (1) and the player with 6 vice-captain (2).
        var subCaptainPlayer = (Player)null;
        foreach (var player in GameData.GetMyPlayers()) {
            // The first player starts as captain and, on its own turn, is neither above itself nor
            // taken as vice-captain; ties keep the earlier player because the comparison is
            // strict.
            if (captainPlayer == null || (captainPlayer.Humanity + captainPlayer.GetGrade(1) < player.Humanity + player.GetGrade(1))) {
                if (captainPlayer != null) {
                    // A displaced captain becomes vice-captain, since it scored at least as high
                    // as any earlier vice-captain.
                    subCaptainPlayer = captainPlayer;
                }
                captainPlayer = player;
            } else if (player != captainPlayer && (subCaptainPlayer == null || subCaptainPlayer.Humanity + subCaptainPlayer.GetGrade(1) < player.Humanity + player.GetGrade(1))) {
                subCaptainPlayer = player;
            }
        }
        captainPlayer.CaptainInt = 1;
        // With only one player there is no vice-captain, and only the captain is marked; the list
        // must hold at least one player.
        if (subCaptainPlayer != null) {
            subCaptainPlayer.CaptainInt = 2;
        }
    }

    /// <summary>
    /// リアル学校(LoadSeedSchool)で
    /// CreateSchools(ランダムで他の学校を作成)してから
    /// ライバル学校を設定してSaveSchools(LoadSeedSchoolとしてセーブ)で再設定する。
    /// </summary>
    void InitSchoolAndManagers(School mySchool) {
        var sd = new SchoolDao();
        var md = new ManagerDao();
        var pd = new PlayerDao();
        // Rival data covers only the schools of the player's state; every manager, uniform and
        // player created here is saved to the temporary stores.
        var realSchools = GetSameStateSchools(allSchools, mySchool);
        var sameRegionManagers = DataCreater.CreateManagerDatas(realSchools);
        DataCreater.AddOtherSkills(sameRegionManagers);
        DataCreater.SetOtherUniforms(realSchools);
        sd.SaveTmpSchools(realSchools);
        md.SaveTmpManagers(sameRegionManagers);
        pd.SaveTmpPlayers(DataCreater.InitAllPlayerList(sameRegionManagers, specialBallGachaDictionary), true);
        // The player's own players are saved from GameData, so RegistrationMySchoolAndMyManager
        // must have run first.
        pd.SaveTmpMyAllPlayers(GameData.GetMyPlayers(), false);
    }

    /// <summary>
    /// 同じ地域の学校だけ抜き出して返す
    /// </summary>
    /// <param name="allSchools"></param>
    /// <param name="mySchool">作成中の自分の学校</param>
    /// <returns></returns>
    List<School> GetSameStateSchools(List<School> allSchools, School mySchool) {
        List<School> sameStateSchools = new List<School>();
        foreach (var school in allSchools) {
            // The player's own school is left out by Id: with StateId 3 and Id 45, every state-3
            // school except Id 45 is returned.
            if (school.StateId == mySchool.StateId) {
                if (school.Id == mySchool.Id) {
                    continue;
                }
                sameStateSchools.Add(school);
            }
        }
        return sameStateSchools;
    }


    void CloseEventMessage() {
        // Hides the shared message pane; used as the end or back callback of several messages.
        transform.Find("PaneEventMessage").gameObject.SetActive(false);
    }

    /// <summary>
    /// Empty callback passed to message boxes that need no follow-up action.
    /// </summary>
    void NoFunction() {

    }
    /// <summary>
    /// ロゴ変更時にチェック
    /// </summary>
    public void LogoInputOnValueChanged() {
        // Runs on every change to the logo text, keeping it within the width limit as the player
        // types.
        CheckLogoInput();
    }
    /// <summary>
    /// ロゴチェックと割り振り
    /// </summary>
    void CheckLogoInput() {
        // Counts width units, with full-width characters counting 2 and others 1: seven half-width
        // and three full-width characters give 7 + 6 = 13, which is over 12 and gets cut.
        var Temp = inpLogo.text;

        // 入力した文字数の合計を計算
        int count = 0;
        // 入力した文字列の実数で繰り返し
        for (int i = 0; i < Temp.Length; i++) {
            // 1文字ずつ全角or半角を調べてカウントする
            if (StringUtil.IsFullWidthChar(Temp[i])) {
                // 全角の場合は２回足す
                count += 2;
            } else {
                // Half-width characters add one unit.
                count++;
            }
        }

        // 合計文字数が設定文字以上になった場合
        if (count > 12) {
            // 最大文字数より１文字少ない文字数をセットする
            inpLogo.text = StringUtil.GetFullAndHalfStr(Temp, 12);
        }
    }

    /// <summary>
    /// ロゴ入力が終わった場合
    /// </summary>
    public void LogoInputOnEndEdit() {
        // The uniform texture is redrawn only when logo editing ends, not on every keystroke.
        UniformDropdownOnChanged();
    }
}
