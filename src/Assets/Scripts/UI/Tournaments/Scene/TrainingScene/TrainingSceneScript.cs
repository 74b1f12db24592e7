/*
 * Runs the training scene, including its tutorial and its tournament calendar. Start registers the
 * object as the shared Instance, applies the sound settings, prepares training data, handles
 * events left over after a game, hands off to StartCommon and restores the saved time-advance
 * range. Each frame, Update turns arrow keys into date-advance commands while the main screen has
 * focus, then runs a tutorial state machine. That machine is driven by GameData.TutorialPhase and
 * GameData.IsTutorialWaiting, and every step fills the shared PaneEventMessage component and moves
 * the focus mask and hand pointers. Tournament helpers create, schedule, advance and clear
 * tournaments by month and week, and ReStart empties the training places before running
 * StartCommon(true) again.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public partial class TrainingSceneScript : UnityEngine.MonoBehaviour
{
	//タイムコントローラー
	[SerializeField]
	private Training.ViewDate viewDate;
	/// <summary>
	/// Time controller. Update drives its advance, up and down handlers from the arrow keys, Start
	/// restores its range from the screen settings, and tutorial step 4 forces that range to 0.
	/// </summary>
	[SerializeField]
	private Training.AdvanceDates advanceDates;

	//練習場選手配置エリア
	[SerializeField]
	private Training.TrainingPlaceScroller trainingPlaceRect;
	[SerializeField]
	private Training.TrainingPlaceArrow trainingPlaceScrollerLeft;
	[SerializeField]
	private Training.TrainingPlaceArrow trainingPlaceScrollerRight;

	/// <summary>
	/// Start re-enables each layout group and the ContentSizeFitter on the same object, so every
	/// entry needs a ContentSizeFitter or GetComponent returns null and the call throws.
	/// </summary>
	[SerializeField]
	private VerticalLayoutGroup[] verticalLayouts;

	/// <summary>
	/// Mask that highlights one screen area during the tutorial; steps move it with SetFocus or by
	/// shifting its top, right and left rects.
	/// </summary>
	[SerializeField]
	private PaneFocusScript focusScript;
	/// <summary>
	/// Pointer hands shown and hidden by the tutorial steps; indices 0 through 6 are used, so the
	/// array needs at least seven entries.
	/// </summary>
	[SerializeField]
	private GameObject[] handObjects;

	[SerializeField]
	private Training.NowEventText nowEventText;
	[SerializeField]
	private Image btnHeartMatch;
	[SerializeField]
	private Image btnMotivation;
	/// <summary>
	/// Index 0 is the hidden-state sprite and index 1 the shown-state sprite, as chosen in
	/// RefreshRawPlayerIcon.
	/// </summary>
	[SerializeField]
	private Sprite[] btnHeartSprite;
	[SerializeField]
	private Sprite[] btnMotivationSprite;

	[SerializeField]
	private GameObject tooltip;

	/// <summary>
	/// Sound-effect source; RefreshSound returns early when it is null.
	/// </summary>
	[SerializeField]
	private AudioSource audioSe;
    
	/// <summary>
	/// Training-place panels; the tutorial reads entries 0 to 2 to name the active place and
	/// indexes up to entry 3 through activePlace in step 3.
	/// </summary>
	public RectTransform[] PaneTrainPlaceRTfs { get => paneTrainPlaceRTfs; set => paneTrainPlaceRTfs = value; }

    // 折込制御用データ
    Item[] newItems = null; 
    private List<int> selectableWinterTrainings;
    private Player injuryPlayer;
    private List<Player> recoverPlayerList;
    private List<Person> eventPersonList;
    /// <summary>
    /// Invoked once at the very end of Start, after StartCommon and the screen settings, when it is
    /// not null.
    /// </summary>
    private UnityAction eventMessageListener = null;
    private bool isIgnoreCheck = false;

	/// <summary>
	/// Assigned in Start, so it is null until the first Start of this scene has run.
	/// </summary>
	public static TrainingSceneScript Instance { get => instance; }

	void Start()
	{
        // Set first so that anything called later in Start can already reach this scene through
        // Instance.
        instance = this;
        GameData.PreScene = "TrainingScene";
        RefreshSound();
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.MusicOn)
        {
            StartSceneScript.Instance.AudioBgm.mute = true;
        }
        else
        {
            StartSceneScript.Instance.AudioBgm.mute = false;
            // Worked example: MusicVolume 50 gives 50 / 100 * 0.32 = 0.16.
            StartSceneScript.Instance.AudioBgm.volume = ConfigData.Instance.MusicVolume / 100.0f * 0.32f;
        }

        for (int i = 0; i < verticalLayouts.Length; i++)
        {
            verticalLayouts[i].enabled = true;
            verticalLayouts[i].GetComponent<ContentSizeFitter>().enabled = true;
        }

        // Training data is built only when GameData.TrainingPlans has no plan under key 1.
        if (!GameData.TrainingPlans.ContainsKey(1))
        {
			InitTrainingData();
        }
        // Without a plan under key 1 in tmpTrainingPlans, the waiting flag is cleared so
        // CheckTutorial can show its current step.
        if(!tmpTrainingPlans.ContainsKey(1)){
            GameData.IsTutorialWaiting = false;
        }

        // Emptied before StartCommon so this scene's player objects are collected from scratch.
        rawPlayers.Clear();
        transform.Find("PaneInfo").gameObject.SetActive(false);
        transform.Find("PaneManager").gameObject.SetActive(false);
        transform.Find("PaneSchool").gameObject.SetActive(false);

        // The flag is reset first so a later Start does not repeat this block. After-game events
        // get priority, and CheckEvent(true) runs only when CheckAfterGameEvent reports none,
        // before the turn's recovery is applied.
        if (GameData.IsFromGame)
        {
            GameData.IsFromGame = false;
            if (!CheckAfterGameEvent())
            {
                CheckEvent(true);
            }
            GameData.RecoverAfterTurn(false);
        }

        StartCommon();

        // Screen settings are loaded from ScreenDao only when the TimeAddRange key is missing; the
        // key is checked again because the load may still not provide it.
        if (!ConfigData.ScreenStatus.ContainsKey(ConfigData.ScreenUIKey.TimeAddRange)) {
            ScreenDao dao = new ScreenDao();
            dao.LoadScreen();
        }
        if (ConfigData.ScreenStatus.ContainsKey(ConfigData.ScreenUIKey.TimeAddRange))
        {
            advanceDates.SetRange(ConfigData.ScreenStatus[ConfigData.ScreenUIKey.TimeAddRange]);
        }
        
        if(eventMessageListener != null) eventMessageListener();
	}

    public void RefreshSound()
    {
        if (audioSe == null) return;
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.SoundOn)
        {
            audioSe.mute = true;
        }
        else
        {
            audioSe.mute = false;
        }
        // Volume is set even while muted, so unmuting later keeps the level; SoundVolume 50 gives
        // 50 / 100 * 1.28 = 0.64.
        audioSe.volume = ConfigData.Instance.SoundVolume / 100.0f * 1.28f;
    }

    void Update()
	{
        // 地文にフォーカスがある時のみ
        if (advanceDates.isActiveAndEnabled && advanceDates.transform.Find("AdvanceDate").GetComponent<Image>().raycastTarget
           && !transform.Find("PaneEventMessage").gameObject.activeSelf
           && !transform.Find("PaneResult").gameObject.activeSelf
           && !transform.GetComponent<Main>().ModalPanel.IsPanelActive()
           )
        {
            // Advancing the date additionally requires that PaneFile is not active in the
            // hierarchy; up and down still work when it is.
            if (Input.GetKeyDown(KeyCode.RightArrow) && !transform.Find("PaneFile").gameObject.activeInHierarchy)
            {
                advanceDates.OnAdvanceDateButtonClick();
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                advanceDates.OnUpButtonClick();
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                advanceDates.OnDownButtonClick();
            }
        }

        // Runs every frame; the waiting flag inside CheckTutorial is what keeps a step from being
        // shown again each frame.
        CheckTutorial();
    }

    /// <summary>
    /// チュートリアル表示処理
    /// </summary>
    private void CheckTutorial()
    {
        // チュートリアルのオンオフ設定を確認
        if (!ConfigData.Instance.TutorialOn)
        {
            // Phase 99 matches no case below, so switching the tutorial off ends it until the
            // phase is set back.
            GameData.IsTutorialWaiting = false;
            GameData.TutorialPhase = 99;
            return;
        }

        // チュートリアル表示中チェック
        if (GameData.IsTutorialWaiting) return;

        // Phases 1 to 4 and 8 set the waiting flag here. Phase 5 moves on to 6 at once without a
        // message, phase 6 sets the flag inside its own method, phase 7 does nothing, and any
        // other value such as 99 shows nothing.
        switch (GameData.TutorialPhase)
        {
            case 1:
                ShowTutorialMessage1();
                GameData.IsTutorialWaiting = true;
                break;
            case 2:
                ShowTutorialMessage2();
                GameData.IsTutorialWaiting = true;
                break;
            case 3:
                ShowTutorialMessage3();
                GameData.IsTutorialWaiting = true;
                break;
            case 4:
                ShowTutorialMessage4();
                GameData.IsTutorialWaiting = true;
                break;
            case 5:
                GameData.TutorialPhase++;
                break;
            case 6:
                ShowTutorialMessage6Ext();
                break;
            case 7:
                break;
            case 8:
                ShowTutorialMessage8();
                GameData.IsTutorialWaiting = true;
                break;
        }
    }

    /// <summary>
    /// Asks whether the player wants the explanation; the Yes and No buttons both route to
    /// ShowTutorialMessage1Answer with true or false.
    /// </summary>
    private void ShowTutorialMessage1()
    {
        var messages = new List<string>();
        var messengers = new List<Person>();

        messengers.Add(GameData.Support);

        var bodyText = "まず、練習計画を立てましょう。\n";
        bodyText += "監督が既にこのゲームをやっていて、充分ノウハウを知っているなら、説明を省略しますが、どうしますか？";
        messages.Add(bodyText);

        var message = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        // Reset to 0 so the dialog starts at the first message rather than where an earlier dialog
        // stopped.
        message.MessageIndex = 0;
        message.Messengers = messengers.ToArray();
        message.Messages = messages.ToArray();
        message.MessageBackEvent = null;
        message.MessageEndEvent = null;
        message.ShowMessageQuestion(
            "チュートリアル",
            "ゲームの説明を受けますか？",
            "YesNo",
            () => ShowTutorialMessage1Answer(true),
            () => ShowTutorialMessage1Answer(false)
            );
    }

    private void ShowTutorialMessage2()
    {
        var messages = new List<string>();
        var messengers = new List<Person>();

        messengers.Add(GameData.Support);
        var placeName = "校庭";
        // The place name follows the active panel: entry 0 or 1 gives the ground, entry 2 the
        // indoor site, and otherwise the schoolyard.
        if (paneTrainPlaceRTfs[0].gameObject.activeInHierarchy || paneTrainPlaceRTfs[1].gameObject.activeInHierarchy) placeName = "グラウンド";
        else if (paneTrainPlaceRTfs[2].gameObject.activeInHierarchy) placeName = "屋内練習場";
        var bodyText = "画面右の「学校周辺」にいる生徒をドラッグして、" + placeName + "にドロップしてください。\n";
        messages.Add(bodyText);

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ImageTypes = new PaneEventMessageScript.ImageType[] { PaneEventMessageScript.ImageType.Support };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

        PanePlayerDialogs.Instance.ClearDialogView(); // 始めての説明時点ではDialogなし
        // The offsets are added to the current positions, not set, so each call moves the mask a
        // further 150 units.
        focusScript.top.anchoredPosition -= new Vector2(0, 150);
        focusScript.right.anchoredPosition += new Vector2(1262, 150);
        focusScript.left.anchoredPosition -= new Vector2(0, 150);
        handObjects[0].SetActive(false);

        int activeCount = CountActiveTrainingPanel();
        // The hand starts at x = -630 + 360 * (activeCount - 1) and slides back to -630; for three
        // active panels it starts at 90 and each slide lasts 1.0 + 0.25 * 3 = 1.75 seconds,
        // repeated ten times.
        handObjects[1].transform.localPosition = new Vector2(-630 + 360 * (activeCount - 1), -36);
        handObjects[1].SetActive(true);
        handObjects[1].transform.DOLocalMove(new Vector2(-630, -36), 1.0f + 0.25f * activeCount).SetLoops(10);
        GameData.IsTutorialWaiting = true;
    }

    private void ShowTutorialMessage3()
    {
        var messages = new List<string>();
        var messengers = new List<Person>();

        messengers.Add(GameData.Support);
        messengers.Add(GameData.Support);
        var bodyText = "選手たちを配置し終わったら、練習時のリーダーも決めてください。いなくても練習できますが、リーダーがいる方が大抵成果が大きくなります。";
        messages.Add(bodyText);
        bodyText = "リーダーの人間性と技術が高いと効果的です。\nとりあえず、このチュートリアルでは監督自身を選んでください。";
        messages.Add(bodyText);

        // Place chosen by school item: item 1 gives place 1, item 2 gives 2, item 3 gives 3, and
        // none gives 4; the panel read is activePlace - 1.
        int activePlace = 4;
        if (GameData.GetMySchool().hasItem(1)) activePlace = 1;
        else if (GameData.GetMySchool().hasItem(2)) activePlace = 2;
        else if (GameData.GetMySchool().hasItem(3)) activePlace = 3;

        //移譲設定をすでにしている場合はセットされていることへの言及
        Person tmpLeader = paneTrainPlaceRTfs[activePlace - 1].transform.Find("SelectLeader").GetComponent<SelectLeaderScript>().GetSelectedLeader();
        // When a leader is already selected, a third message is appended, and its text depends on
        // whether that leader is the manager.
        if (tmpLeader != null)
        {
            messengers.Add(GameData.Support);
            string tmpStr = "";
            if (tmpLeader.Id == GameData.GetManager().Id) tmpStr = "と思ったら、既にリーダーが選ばれていますね。一度監督以外を選んでから、改めて監督を選んでください。";
            else tmpStr = "と思ったら、既にリーダーが選ばれていますね。改めて監督を選んでください。";
            messages.Add(tmpStr);
        }

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

        PanePlayerDialogs.Instance.ClearDialogView();
        focusScript.right.sizeDelta = new Vector2(1920, 1080); // 7-3のリサイズをオフに
        focusScript.SetFocus(-796f, -418f, 255f, 29f);
        handObjects[1].SetActive(false);
        handObjects[2].SetActive(true);
        GameData.IsTutorialWaiting = true;
    }

    /// <summary>
    /// Step 4 hides PaneManager, sets the advance range to 0, focuses the advance button and swaps
    /// hand 2 for hand 3.
    /// </summary>
    private void ShowTutorialMessage4()
    {
        var messages = new List<string>();
        var messengers = new List<Person>();

        messengers.Add(GameData.Support);
        var bodyText = "練習設定ができたら、時間を進めてみましょう。『翌週へ』を押してください。";
        bodyText += "基本的に時間は一週間ずつ進み、" + GameData.MAX_WEEK.ToString() + "週間で一ヵ月進みます。\n";
        messages.Add(bodyText);

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

        transform.Find("PaneManager").gameObject.SetActive(false);

        advanceDates.SetRange(0);
        PanePlayerDialogs.Instance.ClearDialogView();
        focusScript.SetFocus(681, 827, 404, 336); //＞
        handObjects[2].SetActive(false);
        handObjects[3].SetActive(true);
        GameData.IsTutorialWaiting = true;
    }

    /// <summary>
    /// Unlike the other steps, speakers are passed as name strings through MessangerName, with an
    /// empty name when Support is null.
    /// </summary>
    private void ShowTutorialMessage6Ext()
    {
        var messages = new List<string>();
        var messengers = new List<string>();

        messengers.Add(GameData.Support == null ? "" : GameData.Support.NameFull);
        var bodyText = "このように、生徒の様子を見て練習内容を少しずつ変えては時間を進める事で、ゲームは進行します。\n";
        messages.Add(bodyText);

        messengers.Add(GameData.Support == null ? "" : GameData.Support.NameFull);
        bodyText = "さて、今度はチームのスターティングメンバーを決めましょう。スタメンを決めるには『編成』ボタンを押してください。";
        messages.Add(bodyText);

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        // Runs when the dialog is closed and leaves only hand 6 visible, which points at the
        // formation button.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = () =>
        {
            handObjects[3].SetActive(false);
            handObjects[4].SetActive(false);
            handObjects[5].SetActive(false);
            handObjects[6].SetActive(true);
        };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

        PanePlayerDialogs.Instance.ClearDialogView();

        // The focus mask is hidden for this step instead of being moved.
        transform.Find("PaneFocus").gameObject.SetActive(false);
        GameData.IsTutorialWaiting = true;
    }

    /// <summary>
    /// Clears the player dialogs and moves the focus mask onto the formation button area.
    /// </summary>
    private void FocusArrangeButton()
    {
        PanePlayerDialogs.Instance.ClearDialogView();
        focusScript.SetFocus(-592, -326, 507, 426.96f);
    }

    private void ShowTutorialMessage8()
    {
        var messages = new List<string>();
        var messengers = new List<string>();

        messengers.Add(GameData.Support == null ? "" : GameData.Support.NameFull);
        var bodyText = "以上で一旦説明は終わりです。\n改めて、生徒たちをよろしくお願いします。";
        messages.Add(bodyText);

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

        // Clearing the flag and setting phase 99 ends the tutorial, because CheckTutorial has no
        // case for 99.
        GameData.IsTutorialWaiting = false;
        GameData.TutorialPhase = 99;
    }

    /// <summary>
    /// Yes keeps the current phase, marks it waiting, shows hand 0 and focuses the training-place
    /// area; No has the manager decline and ends the tutorial with phase 99. Both branches then
    /// show the dialog through the shared ShowMessage call at the end.
    /// </summary>
    private void ShowTutorialMessage1Answer(bool isYes)
    {
        var messages = new List<string>();
        var messengers = new List<Person>();
        if (isYes)
        {
            messengers.Add(GameData.Support);
            var placeName = "校庭";
            if (paneTrainPlaceRTfs[0].gameObject.activeInHierarchy || paneTrainPlaceRTfs[1].gameObject.activeInHierarchy) placeName = "グラウンド";
            else if (paneTrainPlaceRTfs[2].gameObject.activeInHierarchy) placeName = "屋内練習場";
            var bodyText = "まず、"+ placeName + "の練習内容を変えてみましょう。（「次」を押してこのメッセージを閉じてから）\n";
            bodyText += "練習場所によってできる練習は異なります。\n";
            messages.Add(bodyText);

            messengers.Add(GameData.Support);
            messages.Add("最初の内は簡単な練習がいいですね。\nその内、上級生は難しい練習、新入生は簡単な練習と分けていくのもいいでしょう。");

            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
            GameData.IsTutorialWaiting = true;

            handObjects[0].transform.localPosition = new Vector2(-454f, 165f);
            handObjects[0].SetActive(true);
            focusScript.SetFocus(-796f, -418f, 255f, -500f);
        }
        else
        {
            messengers.Add(GameData.GetManager());
            var bodyText = "いや大丈夫。もう慣れた事だ。";
            messages.Add(bodyText);

            messengers.Add(GameData.Support);
            messages.Add("解りました。ではお任せします。");

            // Image types are set here for the manager-then-support exchange; the Yes branch sets
            // none, so it keeps whatever types the component already holds.
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ImageTypes = new PaneEventMessageScript.ImageType[] { PaneEventMessageScript.ImageType.Manager, PaneEventMessageScript.ImageType.Support };
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;

            GameData.IsTutorialWaiting = false;
            GameData.TutorialPhase = 99;
        }
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    public void ShowTutorialLeaderMessage()
    {
        // A single Ok message box; closing it calls NoFunction.
        transform.GetComponent<Main>().ModalPanel.MessageBox(
            null,
            "",
            "ここではリーダーに監督を選んでください。",
            null,
            null,
            null,
            NoFunction,
            false,
            "Ok");
    }

    /// <summary>
    /// Asks for a captain and vice-captain before training, and closing the dialog opens a fielder
    /// dialog as an example of where to appoint them.
    /// </summary>
    public void ShowNoCaptainMessage(){
        var messages = new List<string>();
        var messengers = new List<Person>();

        messengers.Add(GameData.Support);
        messengers.Add(GameData.Support);
        var bodyText = "練習前にキャプテンと副キャプテンを指名してください。上級生をタッチして野手情報ダイアログを開けば指名できます。";
        messages.Add(bodyText);
        messages.Add("人間性と技術を兼ね備えているのが理想ですが…あと、監督と性格や得意スキルが被っていない方がいいでしょう。");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = ShowSampleFielderDialog;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    private void ShowSampleFielderDialog(){
        PanePlayerDialogs.Instance.ClearDialogView();
		// The first of the school's players is used, so the list must not be empty.
		Player f = GameData.GetMyPlayers()[0];
        PanePlayerDialogs.Instance.ShowDialog(f, true, PanePlayerDialogMode.FIELDER);
    }

    /// <summary>
    /// Builds the tournament chosen for the current turn. Type 1 is a local event, flagged when
    /// Popular is at least 8; type 3 is a local final; types 2 and 4 call CreateTournamentFinal
    /// with 6 and 5. Any positive type copies the result into GameScheduleList and returns true; 0
    /// or below creates nothing and returns false.
    /// </summary>
    private bool SetTournamentSchedule(){

        // どの形式の大会かを決める
        int tournamentType = GameData.GetLotteryTournamentType(GameData.NowTurn);

        switch (tournamentType)
        {
            case 1:
                TournamentManager.CreateTournamentLocal(GameData.GetMySchool().StateId, GameData.GetMySchool().Popular >= 8);
                break;
            case 2:
                TournamentManager.CreateTournamentFinal(GameData.GetMySchool().StateId, 6);
                break;
            case 3:
                TournamentManager.CreateTournamentLocalFinal(GameData.GetMySchool().StateId);
                break;
            case 4:
                TournamentManager.CreateTournamentFinal(GameData.GetMySchool().StateId, 5);
                break;
        }
        if(tournamentType > 0){
            TournamentManager.TournamentToSchedule(GameData.GameScheduleList);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plays the other schools' games only while a tournament exists and has not ended, and only
    /// when the school has no game found for NowTurn this week or next week, nor by the next-week
    /// check at NowTurn + 7.
    /// </summary>
    private void CheckRemainTournamentSchedule()
    {
        if (!TournamentManager.IsExistTournament()) return;
        if (TournamentManager.IsTournamentEnd) return;

        //学校予定が有ればスルー
        if (GameData.ExistGameScheduleWeek(GameData.NowTurn) ||
            GameData.ExistGameScheduleNextWeek(GameData.NowTurn) ||
            GameData.ExistGameScheduleNextWeek(GameData.NowTurn+7)) return;

        TournamentManager.DoOtherGames();

    }
    private void ClearTournamentSchedule(){

        // Because && binds tighter than ||, each line is its own case. The table is cleared in
        // month 8 week 1 when the school is not in the final, in month 10's last week when it is
        // not in the local final, and always in month 11 week 3 and month 4 week 1.
        if(!GameData.GetMySchool().IsEntryFinal && GameData.NowMonth == 8 && GameData.NowWeek == 1
            ||
           !GameData.GetMySchool().IsEntryLocalFinal && GameData.NowMonth == 10 && GameData.NowWeek == GameData.MAX_WEEK
            ||
            GameData.NowMonth == 11 && GameData.NowWeek == 3
            ||
            GameData.NowMonth == 4 && GameData.NowWeek == 1
            ){
                TournamentManager.TournamentTable.Clear();
                RefreshTournamentButton();
        }

        //決勝進出フラグをリセット
        if (GameData.NowMonth == 8 && GameData.NowWeek == GameData.MAX_WEEK ||
            GameData.NowMonth == 3 && GameData.NowWeek == GameData.MAX_WEEK)
        {
            GameData.GetMySchool().IsEntryFinal = false;
        }

        if (GameData.NowMonth == 11 && GameData.NowWeek == GameData.MAX_WEEK)
        {
            GameData.GetMySchool().IsEntryLocalFinal = false;
        }


    }

    private void RefreshTournamentButton(){
        if(TournamentManager.IsExistTournament()){
            // Shows the tournament button only while a tournament exists.
            transform.Find("Top/Tournament").gameObject.SetActive(true);
        }else{
            transform.Find("Top/Tournament").gameObject.SetActive(false);
        }
    }

    private void RefreshRawPlayerIcon(){
        // Each toggle swaps its button sprite and sets the matching icon on every player object in
        // rawPlayers, so each of those objects needs IconHeart and IconMotivation children.
        if(ConfigData.IsShowHeartMatch){
            btnHeartMatch.sprite = btnHeartSprite[1];
            foreach(GameObject go in rawPlayers){
                go.transform.Find("IconHeart").gameObject.SetActive(true);
            }
        }else{
            btnHeartMatch.sprite = btnHeartSprite[0];
            foreach(GameObject go in rawPlayers){
                go.transform.Find("IconHeart").gameObject.SetActive(false);
            }
        }

        if(ConfigData.IsShowMotivation){
            btnMotivation.sprite = btnMotivationSprite[1];
            foreach(GameObject go in rawPlayers){
                go.transform.Find("IconMotivation").gameObject.SetActive(true);
            }
        }else{
            btnMotivation.sprite = btnMotivationSprite[0];
            foreach(GameObject go in rawPlayers){
                go.transform.Find("IconMotivation").gameObject.SetActive(false);
            }
        }

    }

    public void ReStart(){

        //練習場の選手をパージする
		for (int i = 1; i <= MAX_PLACES; i++)
		{
            int place = i - 1;
            GameObjectUtil.ClearListChild(paneTrainPlaceRTfs[place].Find("ScrollTrain").Find("Viewport").Find("Content"));
            paneTrainPlaceRTfs[place].Find("SelectLeader").GetComponent<SelectLeaderScript>().RemoveLeaders();
        }

        StartCommon(true);
    }

}
