/*
 * Draws a tournament bracket from TournamentManager.TournamentTable, then runs one of three flows:
 * a pre-match dialog that starts the game scene, a special-training menu that writes the player's
 * choice to their school before returning to the training scene, or a plain information view.
 * Start first sizes the bracket for the number of rounds. It then fills rows, connector lines and
 * scores in separate passes over the rounds, and each pass relies on what the earlier one set on
 * the row objects. Message flows chain through PaneEventMessageScript callbacks, and the back
 * button is rewired while the rival choice is open.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class TournamentSceneScript : MonoBehaviour
{
    /// <summary>
    /// Set to Game when the pre-match dialog is shown, and to Information in the other two Start
    /// branches.
    /// </summary>
    private Mode mode;

    /// <summary>
    /// Every call on this goes through ?., so without a sorter the message window is simply not
    /// reordered.
    /// </summary>
    [SerializeField] private WindowSort.WindowSorter windowSorter;

    [SerializeField] private PaneSchoolScript paneSchool;
    [SerializeField] private PaneManagerScript paneManager;

    [SerializeField] private Text subjectText;
    [SerializeField] private Text noteText;
    [SerializeField] private Text supportCharaNameText;

    /// <summary>
    /// Extra offset added to score labels placed on a round's connector point, used when
    /// SetPointText gets isNoRaw true.
    /// </summary>
    [SerializeField] private Vector2 correctionPosition = Vector2.zero;
    /// <summary>
    /// Offset used instead when the scores sit beside school rows.
    /// </summary>
    [SerializeField] private Vector2 correctionPositionRaw = Vector2.zero;

    [SerializeField] private GameObject gameStartDialogObj;
    [SerializeField] private Text matchSubjectText;
    [SerializeField] private RawSchoolScript rawSchoolVsLeft;
    [SerializeField] private RawSchoolScript rawSchoolVsRight;
    [SerializeField] private Button btnGameStart;
    /// <summary>
    /// Root of the bracket graphics. Its children are looked up by name (PartCommon, PartLine,
    /// Part02, PartWinner, RawSchoolChamp, LineLong). Every display pass filters its registered
    /// WinLineChangers by round.
    /// </summary>
    [SerializeField] private Tournament.WinLineOfRound winLinesRound;
    // change pane to this button in effect selecting rival
    [SerializeField] private Button backButton;
    /// <summary>
    /// Activated by DspRound when the player's school wins the final. ShowCommentaryMessage checks
    /// it so the seed notice does not open while it is showing.
    /// </summary>
    [SerializeField] private GameObject congratulationsObj;
    // set same model
    [SerializeField] private CharaModel.ModelChanger modelChanger;

    /// <summary>
    /// Template for score labels. SetPointText clones it twice per displayed game and sets each
    /// clone's Text to a score.
    /// </summary>
    [SerializeField] private GameObject pointObj;

    /// <summary>
    /// Sound effect source; Start sets its mute and volume from ConfigData.
    /// </summary>
    [SerializeField] private AudioSource audioSe;

    public enum Mode { Game, Information };

    /// <summary>
    /// Loads every school through SchoolDao and appends the player's school from GameData, so the
    /// returned list includes the player.
    /// </summary>
    private List<School> CreateAllSchoolList()
    {
        var dao = new SchoolDao();
        var shcoolList = dao.LoadAllSchools();
        shcoolList.Add(GameData.GetMySchool());
        return shcoolList;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Clears the model changer's cached textures and current school, and the player dialogs'
        // current school, so nothing is carried over from a previous scene.
        modelChanger.ClearCacheTexture();
        modelChanger.ResetCurrentSchool();
        PanePlayerDialogs.Instance.SetCurrentSchool(null);

        // Muted when either the master switch or the sound switch is off; the source plays only
        // when both are on.
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.SoundOn)
        {
            audioSe.mute = true;
        }     
        else
        {
            audioSe.mute = false;
        }
        // Maps the 0–100 setting with an extra 1.28 factor. A setting of 50 gives 50 / 100 × 1.28
        // = 0.64.
        audioSe.volume = ConfigData.Instance.SoundVolume / 100f * 1.28f;

        // Clearing before adding leaves exactly one listener, routed through OnBtnBackClicked,
        // until ShowRivalPanel replaces it with StartCounterRival.
        backButton.onClick.RemoveAllListeners();
        backButton.onClick.AddListener(() =>
        {
            OnBtnBackClicked();
        });

        // Publishes this scene's school pane as the static instance that other scripts reach
        // through PaneSchoolScript.Instance.
        PaneSchoolScript.Instance = paneSchool;
        subjectText.text = GameData.GetNowTournamentStr();
        noteText.text = "絶対勝つぞ！\nby";
        supportCharaNameText.text = GameData.Support.NameFirst;

        // Both school panes start hidden. The message flows below hide them again whenever they
        // take over the screen.
        transform.Find("PaneSchoolList").gameObject.SetActive(false);
        transform.Find("PaneSchool").gameObject.SetActive(false);
        // Binds the event message pane to the support character before any message flow uses it.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetSupportManager(GameData.Support, true);

        GameObject rawObj = Resources.Load<GameObject>("RawSchool");
        GameObject pointPrefab = Resources.Load<GameObject>("DspPoint");

        // The round count comes from the first game of round 1, so round 1 must hold at least one
        // game. Its seed flag is passed together with the state id.
        int maxRound = TournamentManager.GetMaxRound(
            TournamentManager.TournamentTable[1][0].StateId, TournamentManager.TournamentTable[1][0].IsSheed
            );

        // The layout must be built before the display passes. CreatePart clones and registers the
        // extra row and line parts, and AdjustRound scales and moves the whole bracket to fit.
        CreatePart(maxRound);
        AdjustRound(maxRound);

        // First pass, from the last round down, fills the school rows and the final's champion.
        // Later passes look rows up by the School that each RawSchoolScript was initialised with
        // here.
        for (int i = maxRound; i >= 1; i--)
        {
            if (TournamentManager.TournamentTable.ContainsKey(i))
            {
                DspRound(i, maxRound);
            }
        }
        // Second pass colours the connectors that carry each winner from an earlier round into
        // this one. It needs every round's rows already filled, which is why it has its own loop.
        for (int i = maxRound; i >= 1; i--)
        {
            if (TournamentManager.TournamentTable.ContainsKey(i))
            {
                DspPart(i, maxRound);
            }
        }

        // Brackets of one or two rounds hide the long line when the part has one.
        if (maxRound <= 2 && winLinesRound.transform.Find("LineLong")!=null)
        {
            winLinesRound.transform.Find("LineLong").gameObject.SetActive(false);
        }

        // The last pass places score labels. It runs after layout and row filling because it reads
        // row positions and the schools set on them.
        for (int i = maxRound; i >= 1; i--)
        {
            if (TournamentManager.TournamentTable.ContainsKey(i))
            {

                DspScore(i, maxRound);
            }
        }

        // Schedule entry for the current turn. Only its TournamentGameId and TournamentRound are
        // used, in the pre-match branch.
        GameSchedule game = GameData.GetNowGameSchedule(GameData.NowTurn);

        // Pre-match branch: shows both teams and the start button and hides the back button.
        // Resetting the flag means the dialog opens once per request.
        if (GameData.IsStartingTournamentGame)
        {
            // Looks up the scheduled game so its top and bottom teams can fill the two sides of
            // the dialog.
            TournamentGame tournamentGame = TournamentManager.GetTournamentGame(game.TournamentGameId, game.TournamentRound);

            gameStartDialogObj.SetActive(true);
            matchSubjectText.text = GameData.GetNowTournamentStr() + "   " + GameData.GetTournamentRoundText();

            btnGameStart.gameObject.SetActive(true);

            rawSchoolVsLeft.Init(tournamentGame.TeamTop);
            rawSchoolVsRight.Init(tournamentGame.TeamBottom);

            backButton.gameObject.SetActive(false);

            GameData.IsStartingTournamentGame = false;
            mode = Mode.Game;

            // Returning here skips the other branches and the commentary message.
            return;
        }

        // Special-training branch: opens the training menu instead of the commentary. The back
        // button is made active here, but ShowSpecialTrainingMessage hides it again straight away.
        if (GameData.IsSelectSpecialTrainingMode)
        {
            btnGameStart.gameObject.SetActive(false);
            backButton.gameObject.SetActive(true);

            ShowSpecialTrainingMessage();

            mode = Mode.Information;
            return;

        }

        // Information branch: only the back button is offered. It is relabelled and still wired to
        // OnBtnBackClicked, which loads the training scene when special-training mode is off.
        btnGameStart.gameObject.SetActive(false);

        backButton.gameObject.SetActive(true);
        backButton.GetComponentInChildren<Text>().text = "戻る";
        mode = Mode.Information;

        // Runs after the display passes because it checks whether DspRound has shown the
        // congratulations object.
        ShowCommentaryMessage();
    }

    /// <summary>
    /// Trims the fixed parts for brackets under four rounds. Exactly three rounds returns at once,
    /// leaving the scene's own layout and winner position untouched. Two rounds hides the common
    /// part and its line, and one round also hides Part02. In both of those cases the winner part
    /// is then repositioned.
    /// </summary>
    private void InVisiblePart(int maxRound)
    {
        if (maxRound >= 3)
        {
            return;
        }
        if (maxRound <= 2)
        {
            GameObject winLinePart = winLinesRound.transform.Find("PartCommon").gameObject;
            GameObject winLinePartBottom = winLinesRound.transform.Find("PartLine").gameObject;
            winLinePart.gameObject.SetActive(false);
            winLinePartBottom.gameObject.SetActive(false);

        }
        if (maxRound == 1)
        {
            winLinesRound.transform.Find("Part02").gameObject.SetActive(false);
        }
        DspFinalPart(maxRound);
    }

    /// <summary>
    /// Extends the bracket for four or more rounds by cloning PartCommon and PartLine once per
    /// round beyond three. For example, maxRound 5 gives two clones, for rounds 3 and 4. Smaller
    /// brackets go to InVisiblePart instead.
    /// </summary>
    private void CreatePart(int maxRound)
    {
        if (maxRound < 4)
        {
            InVisiblePart(maxRound);
            return;
        }

        // The three template parts are switched on before cloning; Instantiate copies the active
        // state, so the clones start active.
        GameObject winLinePart = winLinesRound.transform.Find("Part02").gameObject;
        GameObject winLinePartTop = winLinesRound.transform.Find("PartCommon").gameObject;
        GameObject winLinePartBottom = winLinesRound.transform.Find("PartLine").gameObject;
        winLinePart.SetActive(true);
        winLinePartTop.SetActive(true);
        winLinePartBottom.SetActive(true);

        for (int i = 0; i < maxRound - 3; i++)
        {

            // Find matches the exact child name, and Instantiate names copies with a (Clone)
            // suffix, so each iteration copies the original template rather than an earlier clone.
            GameObject winLinePartPrefab = winLinesRound.transform.Find("PartCommon").gameObject;
            GameObject winLinePartBottomPrefab = winLinesRound.transform.Find("PartLine").gameObject;

            GameObject winLinePartObj = Instantiate(winLinePartPrefab, winLinesRound.transform);
            var rawRect = winLinePartObj.transform.GetComponent<RectTransform>();
            // Each clone steps 440 left and 80 down: i = 0 sits at (-440, -160) and i = 1 at
            // (-880, -240). The line part below follows the same step from its own base.
            rawRect.localPosition = new Vector3(-440 - 440 * i, -160 - 80 * i, 0);

            GameObject winLinePartBottomObj = Instantiate(winLinePartBottomPrefab, winLinesRound.transform);
            var rawRectBottom = winLinePartBottomObj.transform.GetComponent<RectTransform>();
            rawRectBottom.localPosition = new Vector3(-439 - 440 * i, -110 - 80 * i, 0);

            // Each clone claims three consecutive colour slots: i = 0 registers 7, 8 and 9, and i
            // = 1 registers 10, 11 and 12.
            int colorIndex = 6 + (3 * i);
            var winLineChangerTop = (winLinePartObj.transform.Find("RawSchoolTop")).GetComponent<Tournament.WinLineChanger>();
            var winLineChangerBottom = (winLinePartObj.transform.Find("RawSchoolBottom")).GetComponent<Tournament.WinLineChanger>();
            var winLines1x = (winLinePartBottomObj.transform.Find("WinLines1x")).GetComponent<Tournament.WinLineChanger>();
            // Clone i serves round i + 3. The two school rows get IsNotInfo false and the
            // connector gets true; the display passes separate rows from connectors with
            // GetIsNotInfo.
            winLineChangerTop.Round = i + 3;
            winLineChangerBottom.Round = i + 3;
            winLines1x.Round = i + 3;
            winLineChangerTop.IsNotInfo = false;
            winLineChangerBottom.IsNotInfo = false;
            winLines1x.IsNotInfo = true;

            // Registering the clones is what makes them visible to GetWinLineChangers, which every
            // display pass filters.
            winLinesRound.SetWinLineChenger(winLineChangerTop, colorIndex + 1);
            winLinesRound.SetWinLineChenger(winLineChangerBottom, colorIndex + 2);
            winLinesRound.SetWinLineChenger(winLines1x, colorIndex + 3);

            var partLine = winLinePartBottomObj.transform.Find("WinLines1x").Find("WinLines1x_Line0");
            // Only the first clone (round 3) gets the taller connector segment, 110 high at y -10.
            // Later rounds use 90 high at y -20.
            if (winLineChangerTop.Round < 4)
            {
                partLine.localPosition = new Vector3(-30, -10, 0);
                partLine.GetComponent<RectTransform>().sizeDelta = new Vector3(10, 110, 0);
            }
            else
            {
                partLine.localPosition = new Vector3(-30, -20, 0);
                partLine.GetComponent<RectTransform>().sizeDelta = new Vector3(10, 90, 0);
            }
        }
        // Places the winner part after all clones exist, using the full round count.
        DspFinalPart(maxRound);
    }

    /// <summary>
    /// Fits the bracket into view. Above four rounds it shrinks by 4.35 / maxRound; for example, 5
    /// rounds gives scale 0.87 at (210, 220). Otherwise the scale is untouched and only the
    /// position moves, for example to (-40, 180) for 4 rounds and (-190, 130) for 3.
    /// </summary>
    private void AdjustRound(int maxRound)
    {
        if (maxRound > 4)
        {
            winLinesRound.transform.localScale = new Vector3(4.35f / maxRound, 4.35f / maxRound, 1);
            winLinesRound.transform.localPosition = new Vector3(maxRound * 90 - 240, maxRound * 40 + 20, 0);
        }
        else
        {
            winLinesRound.transform.localPosition = new Vector3(maxRound * 150 - 640, maxRound * 50 - 20, 0);
        }
    }

    /// <summary>
    /// Sets the final's connector to the last round, then slides the winner part and champion row
    /// 440 left and 80 down per round. With 3 rounds the part lands at (478, 30) and the champion
    /// at (-200, 100).
    /// </summary>
    private void DspFinalPart(int maxRound)
    {
        GameObject winLinePartWin = winLinesRound.transform.Find("PartWinner").gameObject;
        var winLineChanger2x = (winLinePartWin.transform.Find("WinLines2x")).GetComponent<Tournament.WinLineChanger>();
        winLineChanger2x.Round = maxRound;


        GameObject rawObjChamp = winLinesRound.transform.Find("RawSchoolChamp").gameObject;

        var rawRect = winLinePartWin.transform.GetComponent<RectTransform>();
        rawRect.localPosition = new Vector3(1798 - 440 * maxRound, 270 - 80 * maxRound, 0);

        var rawRectChamp = rawObjChamp.transform.GetComponent<RectTransform>();
        rawRectChamp.localPosition = new Vector3(1120 - 440 * maxRound, 340 - 80 * maxRound, 0);

        // One- and two-round brackets sit 30 higher and use a longer, repositioned final connector
        // segment. For example, 2 rounds puts the part at (918, 140) and the champion at (240,
        // 210).
        if (maxRound <= 2)
        {
            winLinePartWin.transform.localPosition = new Vector3(1798 - 440 * maxRound, 300 - 80 * maxRound, 0);
            rawObjChamp.transform.localPosition = new Vector3(1120 - 440 * maxRound, 370 - 80 * maxRound, 0);

            var partLine = winLinePartWin.transform.Find("WinLines2x").Find("WinLines2x_Line0");
            partLine.localPosition = new Vector3(-507, -35, 0);
            partLine.GetComponent<RectTransform>().sizeDelta = new Vector2(10, 140);
        }
    }

    /// <summary>
    /// Opens the six-way special-training menu. The explanations list lines up index for index with
    /// the option labels, so a new option needs an entry in both arrays and a case in
    /// DecideSpecialTraining.
    /// </summary>
    private void ShowSpecialTrainingMessage()
    {
        // The back button stays hidden while this menu is open; ShowRivalPanel brings it back as
        // the confirm button.
        backButton.gameObject.SetActive(false);

        windowSorter?.ToMoreBackMessage();

        List<string> messages = new List<string>();
        List<Person> messangers = new List<Person>();
        List<string> optionExplains = new List<string>();

        optionExplains.Add("特定の学校を偵察して、対策を立てます。"
            + "成功率は監督の創造性（アイディア）によります。");
        optionExplains.Add("チーム全体で特殊技術を獲得します。"
            + "成功率は監督の創造性（アイディア）によります。");
        optionExplains.Add("生徒たちが新しいスキルの獲得に挑戦します。"
            + "成功率は監督と生徒の創造性（アイディア）次第です。");
        optionExplains.Add("メンタルトレーニングでピンチやチャンスに強くなったりします。"
            + "監督の人間性次第です。");
        optionExplains.Add("軽めの練習で体力の回復と調子の向上に努めます。");
        optionExplains.Add("通常の練習をします。");

        messangers.Add(GameData.Support);
        string message = "大会まであとわずかです。\n";
        message += "大会に備えて何か特別な練習をしますか？";

        messages.Add(message);

        var messageCtrl = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        // Index reset so the message starts at its first line, also when this menu is reopened
        // from a later screen.
        messageCtrl.MessageIndex = 0;
        messageCtrl.Messengers = messangers.ToArray();
        messageCtrl.Messages = messages.ToArray();
        messageCtrl.OptionExplains = optionExplains.ToArray();
        messageCtrl.MessageBackEvent = null;
        // Choosing an option ends the message and hands control to DecideSpecialTraining, which
        // reads the selected index.
        messageCtrl.MessageEndEvent = new UnityEngine.Events.UnityAction(DecideSpecialTraining);
        messageCtrl.ShowSelectMessage(new string[]{
            "ライバル校対策", "チームスキル獲得",  "新球やスキル獲得", "心のトレーニング", "調整", "いつも通り"});

        // Hides the school panes so they do not sit over the menu, including when returning here
        // from the rival or team-skill screens.
        transform.Find("PaneSchool").gameObject.SetActive(false);
        transform.Find("PaneSchoolList").gameObject.SetActive(false);
        // Ray block is turned off while the option list is waiting for a choice.
        messageCtrl.SetRayBlock(false);
        backButton.interactable = true;
        messageCtrl.SetEnableNextButton(true);

    }

    /// <summary>
    /// Stores SpecialTrainingId as the option index plus one (1 to 6) and branches. Id 1 goes to
    /// the rival choice, id 2 to the team-skill choice, and ids 3 to 6 straight to the closing
    /// message. An index outside 0 to 5 leaves the id unchanged and shows the tournament hint
    /// instead.
    /// </summary>
    private void DecideSpecialTraining()
    {
        int result = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().GetSelectedOption();
        // Ray block goes back on once the choice is read. The follow-up screens that expect input
        // turn it off again.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetRayBlock(true);

        switch (result)
        {
            case 0:
                GameData.GetMySchool().SpecialTrainingId = result + 1;
                ShowRivalPanel();
                return;
            case 1:
                GameData.GetMySchool().SpecialTrainingId = result + 1;
                ShowTeamSkillMessage();
                return;
            case 2:
            case 3:
            case 4:
            case 5:
                GameData.GetMySchool().SpecialTrainingId = result + 1;
                ShowStartTrainMessage();
                return;
            default:  
                ShowTournamentInfoMessage();
                return;
        }
    }

    /// <summary>
    /// Hint message with a no-op end event, so finishing it leaves the scene where it is. The
    /// speaker is the support character's full name, or empty when there is none.
    /// </summary>
    private void ShowTournamentInfoMessage()
    {
        List<string> messages = new List<string>();
        List<string> messengers = new List<string>();
        messengers.Add((GameData.Support == null) ? "" : GameData.Support.NameFull);
        messages.Add("トーナメントを見て方針が定まったら、『方針決定』を押してください。");


        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = new UnityEngine.Events.UnityAction(NoFunction);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// Empty callback for messages that need an end event but nothing after it.
    /// </summary>
    private void NoFunction()
    {
    }

    /// <summary>
    /// Manager's closing line for ids 3, 4 and 5; id 6 (the last option) and any other id fall to
    /// the default line. Finishing the message returns to the training scene through
    /// BackToTraining.
    /// </summary>
    private void ShowStartTrainMessage()
    {  
        List<string> messages = new List<string>();
        List<Person> messangers = new List<Person>();

        messangers.Add(GameData.GetManager());
        switch (GameData.GetMySchool().SpecialTrainingId)
        {
            case 3:
                messages.Add("今の生徒たちの力では勝てない。この際新しいことに挑戦させよう。");
                break;
            case 4:
                messages.Add("本番で力を発揮できるよう、心を鍛えよう。");
                break;
            case 5:
                messages.Add("ここまで来たら練習より実戦で力を発揮できるよう調整に徹したほうがいいだろう。");
                break;
            default:
                messages.Add("小細工はいらない。今までと同じ練習で地力を上げよう");
                break;
        }

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messangers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = new UnityEngine.Events.UnityAction(BackToTraining);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// Second-level menu of five team skills. Back returns to the special-training menu, and
    /// choosing goes to ShowStartTeamSkillMessage. Explanations are cleared so the previous menu's
    /// texts do not show against these options.
    /// </summary>
    private void ShowTeamSkillMessage()
    {
        List<string> messages = new List<string>();
        List<Person> messangers = new List<Person>();
        List<string> optionExplains = new List<string>();

        messangers.Add(GameData.Support);
        messages.Add("どのスキルを手に入れますか？\n効果は３年生が卒業するまで続きます。");
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messangers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().OptionExplains = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent
            = new UnityEngine.Events.UnityAction(ShowSpecialTrainingMessage);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent
            = new UnityEngine.Events.UnityAction(ShowStartTeamSkillMessage);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowSelectMessage(new string[]{
            "左投手対策", "右横手や下手投げ対策",  "カーブ・スライダー対策", "ムービングボール対策", "縦の変化球対策"
        });
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetRayBlock(false);

        // Brings the message window forward while the skill list needs input; the special-training
        // menu pushes it back.
        windowSorter?.ToMoreFrontMessage();
    }

    /// <summary>
    /// Maps the chosen index to a team skill and stores its hash code as
    /// SpecialTrainingTeamSkillId, unless the school already has that skill. Index 4 and anything
    /// else fall to the last skill. An owned skill shows a notice and loops back to the skill menu;
    /// a new one ends in BackToTraining.
    /// </summary>
    private void ShowStartTeamSkillMessage()
    {
        int result = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().GetSelectedOption();

        List<string> messages = new List<string>();
        List<string> messengers = new List<string>();
        messengers.Add((GameData.Support == null) ? "" : GameData.Support.NameFull);

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetRayBlock(true);

        // Records whether the chosen skill is already owned. It decides both the closing line and
        // the next screen.
        bool exist = false;
        switch (result)
        {
            case 0:
                if (!GameData.GetMySchool().TeamSkills.Contains(TeamSkill.CounterLeftArm))
                {
                    GameData.GetMySchool().SpecialTrainingTeamSkillId = TeamSkill.CounterLeftArm.GetHashCode();
                }
                else
                {
                    messages.Add("うちの選手の左腕対策は既に十分です。");
                    exist = true;
                }
                break;
            case 1:
                if (!GameData.GetMySchool().TeamSkills.Contains(TeamSkill.CounterRightSide))
                {
                    GameData.GetMySchool().SpecialTrainingTeamSkillId = TeamSkill.CounterRightSide.GetHashCode();
                }
                else
                {
                    messages.Add("うちの選手は元々横手投げに強いです。");
                    exist = true;
                }
                break;
            case 2:
                if (!GameData.GetMySchool().TeamSkills.Contains(TeamSkill.CounterSlider))
                {
                    GameData.GetMySchool().SpecialTrainingTeamSkillId = TeamSkill.CounterSlider.GetHashCode();
                }
                else
                {
                    messages.Add("うちの選手は元々横変化のボールが得意です。");
                    exist = true;
                }
                break;
            case 3:
                if (!GameData.GetMySchool().TeamSkills.Contains(TeamSkill.CounterMovingBall))
                {
                    GameData.GetMySchool().SpecialTrainingTeamSkillId = TeamSkill.CounterMovingBall.GetHashCode();
                }
                else
                {
                    messages.Add("うちの選手は元々動くボールを引きつけて打てます。");
                    exist = true;
                }
                break;
            default:
                if (!GameData.GetMySchool().TeamSkills.Contains(TeamSkill.CounterFallBall))
                {
                    GameData.GetMySchool().SpecialTrainingTeamSkillId = TeamSkill.CounterFallBall.GetHashCode();
                }
                else
                {
                    messages.Add("うちの選手は元々縦の変化に強いです。");
                    exist = true;
                }
                break;
        }

        // For a new skill the closing line is added here, so the message has exactly one line in
        // either case.
        if (!exist)
        {
            messages.Add("成果が出るといいですね");
        }
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;

        if (exist)
        {
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = new UnityEngine.Events.UnityAction(ShowTeamSkillMessage);
        }
        else
        {
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = new UnityEngine.Events.UnityAction(BackToTraining);
        }
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// Confirms the rival chosen on the bracket. No selection, the player's own school, or the
    /// school already countered each show a modal whose callback reopens ShowRivalPanel. Otherwise
    /// the rival is recorded and announced before returning to training.
    /// </summary>
    private void StartCounterRival()
    {
        PanePlayerDialogs.Instance.ClearDialogView();
        paneSchool.gameObject.SetActive(false);
        paneManager.gameObject.SetActive(false);

        // FirstOrDefault takes the first selected row in hierarchy order, so if several rows are
        // selected only that one counts.
        var counteredSchool = winLinesRound.GetComponentsInChildren<RawSchoolScript>().FirstOrDefault((r) =>
        {
            return r.GetIsSelected();
        });
        var selectedRival = counteredSchool?.School;
        if (selectedRival == null)
        {
            GetComponent<Main>().ModalPanel.MessageBox(null, "偵察未設定", "学校が選ばれていません。", null, null, null, ShowRivalPanel);
            return;
        }

        if (selectedRival.Id == GameData.GetMySchool().Id)
        {
            GetComponent<Main>().ModalPanel.MessageBox(null, "エラー", "自校は設定できません。", null, null, null, ShowRivalPanel);
            return;
        }
        // CounteredRivalId holds the rival from an earlier counter, and choosing the same school
        // again is refused.
        if (selectedRival.Id == GameData.GetMySchool().CounteredRivalId)
        {
            GetComponent<Main>().ModalPanel.MessageBox(null, "対策済", "その学校については対策済みです。", null, null, null, ShowRivalPanel);
            return;
        }

        windowSorter?.ToMoreBackMessage();

        var school = selectedRival;
        List<string> messages = new List<string>();

        List<string> messangers = new List<string>();

        messangers.Add(GameData.Support == null ? "" : GameData.Support.NameFull);

        messages.Add(school.Name + "を最大の敵と考えてるのですね。\n解りました。情報を集めます。");
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = messangers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = new UnityEngine.Events.UnityAction(BackToTraining);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

        // Id 1 matches what DecideSpecialTraining already stored for option 0. The rival id stored
        // beside it names the chosen school.
        GameData.GetMySchool().SpecialTrainingId = 1;
        GameData.GetMySchool().SpecialTrainingRivalId = school.Id;

        transform.Find("PaneSchool").gameObject.SetActive(false);
        transform.Find("PaneSchoolList").gameObject.SetActive(false);
        var paneMessage = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        // Next stays enabled so the message can be finished and its end event can run.
        paneMessage.SetEnableNextButton(true);
        paneMessage.SetRayBlock(true);
    }

    /// <summary>
    /// Shows the rival-choice prompt and turns the back button into a confirm button wired to
    /// StartCounterRival. Back on the message returns to the special-training menu. With no end
    /// event, confirming happens only through the button.
    /// </summary>
    private void ShowRivalPanel()
    {
        var rivalList = TournamentManager.GetTournamentRivals();
        List<string> messages = new List<string>();
        List<string> messangers = new List<string>();

        messangers.Add(GameData.Support == null ? "" : GameData.Support.NameFull);

        messages.Add("どの高校との戦いに備えますか？\n上に表示されている学校を選択して「決定」を押してください。\n効果は３年生が卒業するまで続きます。");
        var paneMessage = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        paneMessage.MessageIndex = 0;
        paneMessage.MessangerName = messangers.ToArray();
        paneMessage.Messages = messages.ToArray();
        paneMessage.MessageBackEvent = new UnityEngine.Events.UnityAction(ShowSpecialTrainingMessage);
        paneMessage.MessageEndEvent = null;
        paneMessage.ShowMessage(true);
        paneMessage.SetRayBlock(false);

        backButton.gameObject.SetActive(true);
        backButton.GetComponentInChildren<Text>().text = "決定";

        backButton.onClick.RemoveAllListeners();
        backButton.onClick.AddListener(() =>
        {
            StartCounterRival();
        });
        windowSorter?.ToMoreFrontMessage();

        // Next is disabled so the prompt cannot be dismissed without choosing a school.
        paneMessage.SetEnableNextButton(false);

        // All rows are deselected so a selection from an earlier visit is not confirmed by
        // mistake.
        var schools = winLinesRound.GetComponentsInChildren<RawSchoolScript>();
        foreach (var s in schools)
        {
            s.Deselect();
        }
    }

    /// <summary>
    /// Shows the seed notice only when the first game of round 1 is flagged as seeded and the
    /// congratulations object is not showing. Otherwise it returns without touching the message
    /// pane.
    /// </summary>
    private void ShowCommentaryMessage()
    {
        List<string> messages = new List<string>();
        List<Person> messangers = new List<Person>();

        if (!TournamentManager.TournamentTable[1][0].IsSheed)
        {
            return;
        }
        if (congratulationsObj.activeInHierarchy)
        {
            return;
        }
        messangers.Add(GameData.Support);
        messages.Add("今回我が校はシードの扱いです。一試合少なくてすみますね。");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messangers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = new UnityEngine.Events.UnityAction(NoFunction);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

    }

    /// <summary>
    /// Fills the school rows for one round. Round 1 pairs two rows per game by index, the final
    /// round shows the champion, and middle rounds fill the first two rows of the round for teams
    /// not met before. Winners get their line coloured and losers are darkened. A missing TeamUpper
    /// or TeamLower is filled from TeamTop and TeamBottom on the game object itself, so later
    /// passes see it set.
    /// </summary>
    private void DspRound(int round, int maxRound)
    {
        School mySchool = GameData.GetMySchool();
        List<TournamentGame> games = TournamentManager.TournamentTable[round];
        var obj = winLinesRound.gameObject;
        obj.SetActive(true);

        var winLines = winLinesRound.GetWinLineChangers();
        // Only registered changers of this round are kept, in registration order; the round-1
        // branch depends on that order.
        winLines = winLines.Where(current => current != null && current.GetRound() == round).ToArray();

        for (int i = 0; i < games.Count; i++)
        {
            var game = games[i];
            if (round == 1)
            {
                if (game.TeamUpper == null || game.TeamLower == null)
                {
                    game.TeamUpper = game.TeamTop;
                    game.TeamLower = game.TeamBottom;
                }

                // Round 1 expects two changers per game, in order. For example, game 2 uses
                // changers 4 and 5, the first for the upper team and the second for the lower.
                Tournament.WinLineChanger line1 = winLines[i * 2];
                Tournament.WinLineChanger line2 = winLines[i * 2 + 1];
                RawSchoolScript top = line1.GetComponent<RawSchoolScript>();
                top.Init(game.TeamUpper);
                RawSchoolScript bottom = line2.GetComponent<RawSchoolScript>();
                bottom.Init(game.TeamLower);
                // The winner is compared by reference with the two teams. A game with no winner
                // matches neither branch and leaves both rows plain.
                if (game.Winner == game.TeamUpper)
                {
                    line1.ChangeColorWinLine(game.Winner.Name, game.Loser?.Name);
                    bottom.ToDarken();
                }
                else if (game.Winner == game.TeamLower)
                {
                    line2.ChangeColorWinLine(game.Winner.Name, game.Loser?.Name);
                    top.ToDarken();
                }
            }
            else if (round == maxRound)
            {
                // Only a decided final changes anything, and the break stops after the first
                // decided game of the final round.
                if (game.Winner != null)
                {
                    var champ = winLinesRound.GetWinLineChangers().FirstOrDefault(x => x != null && x.name == "RawSchoolChamp");
                    var x2line = winLinesRound.GetWinLineChangers().FirstOrDefault(x => x != null && x.name == "WinLines2x");
                    champ.gameObject.SetActive(true);
                    x2line.ChangeColorLines();
                    champ.GetComponent<RawSchoolScript>().Init(game.Winner);

                    if (game.Winner.Id == mySchool.Id)
                    {
                        congratulationsObj.SetActive(true);

                    }
                    else if (!CompareSchoolSequence(game.Winner, game.Loser))
                    {
                        x2line.ChangeColorLine(0, Color.white);
                    }
                    break;
                }
            }
            else
            {
                // Collects every game of all earlier rounds to check whether either team of this
                // game has played before.
                List<TournamentGame> prevGames = new List<TournamentGame>();
                for (int k = round - 1; k > 0; k--)
                {
                    prevGames.AddRange(TournamentManager.TournamentTable[k]);
                }
                bool currentExist = prevGames.Any(x =>
                             x != null && (x.TeamTop.Id == game.TeamTop.Id || x.TeamTop.Id == game.TeamBottom.Id)
                             || (x.TeamBottom.Id == game.TeamTop.Id || x.TeamBottom.Id == game.TeamBottom.Id));

                // Teams that played before already have rows from an earlier round, and this
                // branch fills no row.
                if (currentExist)
                {
                    Tournament.WinLineChanger realRound = winLines.FirstOrDefault((x) => x.GetIsNotInfo());
                }
                else
                {
                    // Takes this round's rows that are neither connectors nor the champion,
                    // ordered top first by negating world y. The first two hold this game's upper
                    // and lower team.
                    var winLines2 = winLines.Where(x => !x.GetIsNotInfo() && x.name!="RawSchoolChamp").OrderBy(x => x.transform.position.y * (-1)).ToArray();
                    if (winLines2 != null && winLines2.Length > 1)
                    {
                        var line1 = winLines2[0];
                        var line2 = winLines2[1];

                        if (game.TeamUpper == null || game.TeamLower == null)
                        {
                            game.TeamUpper = game.TeamTop;
                            game.TeamLower = game.TeamBottom;
                        }
                        RawSchoolScript top = line1.GetComponent<RawSchoolScript>();
                        top.Init(game.TeamUpper);
                        RawSchoolScript bottom = line2.GetComponent<RawSchoolScript>();
                        bottom.Init(game.TeamLower);

                        if (game.Winner == game.TeamUpper)
                        {
                            line1.ChangeColorWinLine(game.Winner.Name, game.Loser.Name);
                            bottom.ToDarken();
                        }
                        else if (game.Winner == game.TeamLower)
                        {
                            line2.ChangeColorWinLine(game.Winner.Name, game.Loser.Name);
                            top.ToDarken();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports whether a appears before b when scanning rounds 1 to Count in order, games in order,
    /// and the upper team before the lower in each game. It returns true when a is met first, and
    /// false when b is met first or neither is found. b may be null, and then only a can match.
    /// Example: if round 1's first game has upper X and lower Y, comparing (Y, X) meets X first and
    /// returns false.
    /// </summary>
    private bool CompareSchoolSequence(School a, School b)
    {

        // Rounds are read by key from 1 to Count, so the table's keys must run from 1 without
        // gaps.
        for (int i = 1; i <= TournamentManager.TournamentTable.Count; i++)
        {
            foreach (var g in TournamentManager.TournamentTable[i])
            {
                // Fills missing upper and lower teams on the stored games, as DspRound does.
                if (g.TeamUpper == null || g.TeamLower == null)
                {
                    g.TeamUpper = g.TeamTop;
                    g.TeamLower = g.TeamBottom;
                }

                if (g.TeamUpper.Id == a.Id)
                {
                    return true;
                }
                else if (g.TeamUpper.Id == b?.Id)
                {
                    return false;
                }
                if (g.TeamLower.Id == a.Id)
                {
                    return true;
                }
                else if (g.TeamLower.Id == b?.Id)
                {
                    return false;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Colours the connectors of one round. For each game it looks for earlier-round rows showing
    /// the winner and the loser. Only when both exist is the winner's part line extended, the loser
    /// darkened and the round's connector coloured. Round 1 has no earlier rows, so nothing changes
    /// there.
    /// </summary>
    private void DspPart(int round, int maxRound)
    {
        School mySchool = GameData.GetMySchool();
        List<TournamentGame> games = TournamentManager.TournamentTable[round];
        var obj = winLinesRound.gameObject;
        obj.SetActive(true);

        for (int i = 0; i < games.Count; i++)
        {
            var game = games[i];
            // The round's connector is the first registered changer of this round marked as not
            // info, and the same one is used for every game.
            var realRoundLine = winLinesRound.GetWinLineChangers().
                FirstOrDefault(x => x != null && x.GetRound() == round && x.GetIsNotInfo());
            var prevLinesIncludeNonInfo = winLinesRound.GetWinLineChangers().Where(prev => prev != null && prev.GetRound() < round).ToArray();

            // Rows are matched by the School set on them in DspRound, so this lookup depends on
            // that pass having run for the earlier rounds.
            var prev1 = prevLinesIncludeNonInfo.FirstOrDefault(x => x.GetComponent<RawSchoolScript>() != null
                 && game.Winner != null && x.GetComponent<RawSchoolScript>().School != null
                && x.GetComponent<RawSchoolScript>().School.Id == game.Winner.Id
            );
            var prev2 = prevLinesIncludeNonInfo.FirstOrDefault(x => x.GetComponent<RawSchoolScript>() != null
                 && game.Loser != null && x.GetComponent<RawSchoolScript>().School != null
                && x.GetComponent<RawSchoolScript>().School.Id == game.Loser.Id
            );
            
            if (prev1 != null && prev2 != null)
            {
                prev1.ChangePartWinLine();
                prev2.GetComponent<RawSchoolScript>().ToDarken();

                if (realRoundLine != null)
                {
                    if (mySchool.Id == game.Winner.Id)
                    {
                        realRoundLine.ChangeColorLines();
                    }
                    else if (CompareSchoolSequence(game.Winner, game.Loser))
                    {
                        realRoundLine.ChangeColorLines();
                    }
                    else
                    {
                        realRoundLine.ChangeColorLine(1, Tournament.WinLineChanger.WIN_COLOR);
                    }
                }
            }
        }


    }

    /// <summary>
    /// Places score labels for one round. For each game it tries three placements in order: beside
    /// the winner and loser rows of this round, at the round's connector point, and, for round 2
    /// only, at a fallback point on round 1's fourth changer. An undecided game (no winner or
    /// loser) returns at once, so the remaining games of the round get no scores.
    /// </summary>
    private void DspScore(int round, int maxRound)
    {

        School mySchool = GameData.GetMySchool();
        List<TournamentGame> games = TournamentManager.TournamentTable[round];
        // Only active changers of the round count, so parts hidden by InVisiblePart are ignored.
        var currentRoundLines = winLinesRound.GetWinLineChangers().Where(
            x => x != null && x.gameObject.activeInHierarchy && round == x.GetRound()).ToArray();
        var realRoundLine = currentRoundLines.FirstOrDefault(x => x != null && x.GetIsNotInfo());
        var currentRoundSchools = currentRoundLines.Select(x => x.GetComponent<RawSchoolScript>()).Where((x) => x != null).ToArray();
        for (int i = 0; i < games.Count; i++)
        {
            var game = games[i];

            if (game.Winner == null || game.Loser == null)
            {
                return;
            }

            RawSchoolScript myRaw = null;
            RawSchoolScript opRaw = null;
            // Rows are searched only when the round shows at least two schools.
            if (currentRoundSchools.Length >= 2)
            {
                myRaw = currentRoundSchools.FirstOrDefault(x => x != null && x.School != null && x.School.Id == game.Winner.Id);
                opRaw = currentRoundSchools.FirstOrDefault(x => x != null && x.School != null && x.School.Id == game.Loser.Id);
            }

            if (myRaw != null && opRaw != null)
            {
                // The row higher on screen is the upper team, and its score goes in the top label.
                // Example: if the upper team is TeamBottom with PointTop 5 and PointBottom 3, then
                // pointTop is 3 and pointBottom is 5.
                RawSchoolScript uwaTeam = (myRaw.transform as RectTransform).anchoredPosition.y
                    > (opRaw.transform as RectTransform).anchoredPosition.y
                    ? myRaw : opRaw;

                int pointTop = (uwaTeam.School.Id == game.TeamTop.Id) ? game.PointTop : game.PointBottom;
                int pointBottom = (uwaTeam.School.Id != game.TeamTop.Id) ? game.PointTop : game.PointBottom;

                // Labels are reparented to the row's grandparent and drawn last there.
                SetPointText(uwaTeam.transform, pointTop, pointBottom, uwaTeam.transform.parent.parent);
            }
            else if (realRoundLine != null)
            {
                // Without rows, the upper team is TeamUpper when set, otherwise TeamTop, and the
                // two scores are ordered to match it.
                School realTop = game.TeamUpper != null ? game.TeamUpper : game.TeamTop;
                var posImage = realRoundLine.GetPointPosImage();
                int pointTop = (realTop.Id == game.TeamTop.Id) ? game.PointTop : game.PointBottom;
                int pointBottom = (realTop.Id != game.TeamTop.Id) ? game.PointTop : game.PointBottom;

                SetPointText(posImage.transform, pointTop, pointBottom, realRoundLine.transform.parent.parent, true, round == maxRound);
            }
            else if (round == 2)
            {
                // From here on round is 1 for the rest of the call, so the lookup below and the
                // round == maxRound flag both use round 1.
                round = 1;

                // The upper team is chosen as above. The position comes from the fourth (index 3)
                // changer of round 1, so round 1 must register at least four changers.
                School realTop = game.TeamUpper != null ? game.TeamUpper : game.TeamTop;
                // realtime, 1 round battle
                var posImage = winLinesRound.GetWinLineChangers().Where(x => x != null && round == x.GetRound()).ToArray()[3].GetPosImagePart();

                int pointTop = (realTop.Id == game.TeamTop.Id) ? game.PointTop : game.PointBottom;
                int pointBottom = (realTop.Id != game.TeamTop.Id) ? game.PointTop : game.PointBottom;

                SetPointText(posImage.transform, pointTop, pointBottom, posImage.transform.parent.parent.parent, true, round == maxRound);
            }
        }
    }

    /// <summary>
    /// Loads the training scene and clears special-training mode in the callback given to
    /// CheckAwaitLoadScene.
    /// </summary>
    public void BackToTraining()
    {
        RunningAsyncTasks.Instance.CheckAwaitLoadScene("TrainingScene", () => {
            GameData.IsSelectSpecialTrainingMode = false;
        });
    }

    /// <summary>
    /// Back-button handler wired in Start. In special-training mode it reopens the training menu;
    /// otherwise it loads the training scene without changing any flag.
    /// </summary>
    public void OnBtnBackClicked()
    {

        if (GameData.IsSelectSpecialTrainingMode)
        {
            ShowSpecialTrainingMessage();
        }
        else
        {
            RunningAsyncTasks.Instance.CheckAwaitLoadScene("TrainingScene", null);
        }
    }

    /// <summary>
    /// Start-button handler for the pre-match dialog; it loads the game scene.
    /// </summary>
    public void OnBtnGameStartClicked()
    {
        RunningAsyncTasks.Instance.CheckAwaitLoadScene("GameScene", null);
    }

    /// <summary>
    /// Creates two score labels from pointObj at the anchor's world position. Both shift 170 left,
    /// the bottom one also 64 down, plus the correction offset. They are then moved under parent as
    /// its last children so they draw over the bracket. isNoRaw selects correctionPosition;
    /// otherwise correctionPositionRaw is used.
    /// </summary>
    private void SetPointText(Transform positionObj, int pointTop, int pointBottom, Transform parent, bool isNoRaw = false, bool isFinalRound = false)
    {
        Vector2 cPos = isNoRaw ? correctionPosition : correctionPositionRaw;

        GameObject pointTopObj = Instantiate(pointObj, positionObj.position, Quaternion.identity, positionObj.transform);
        pointTopObj.GetComponent<Text>().text = pointTop.ToString();
        RectTransform pointRect = pointTopObj.GetComponent<RectTransform>();

        pointRect.anchoredPosition = pointRect.anchoredPosition + (new Vector2(-170, 0) + cPos);

        // SetParent keeps the world position by default, so the offset applied under the anchor
        // carries over to the new parent.
        pointRect.SetParent(parent);
        pointRect.SetAsLastSibling();
        pointTopObj.SetActive(true);

        GameObject pointBottomObj = Instantiate(pointObj, positionObj.position, Quaternion.identity, positionObj.transform);
        pointBottomObj.GetComponent<Text>().text = pointBottom.ToString();
        RectTransform pointBottomRect = pointBottomObj.GetComponent<RectTransform>();
        pointBottomRect.anchoredPosition = pointBottomRect.anchoredPosition + (new Vector2(-170, -64)+ cPos);

        pointBottomRect.SetParent(parent);
        pointBottomRect.SetAsLastSibling();
        pointBottomObj.SetActive(true);
    }

    /// <summary>
    /// Background tap closes open panes: the manager pane only when it is in Info mode, and the
    /// school pane and player dialogs every time.
    /// </summary>
    public void OnBackGroundClicked()
    {
        if (paneManager.Mode == PaneManagerScript.DialogMode.Info)
        {
            paneManager.gameObject.SetActive(false);
        }
        paneSchool.gameObject.SetActive(false);
        PanePlayerDialogs.Instance.ClearDialogView();
    }

    /// <summary>
    /// Collects every school in the table once by Id. It walks from the last round to round 1, top
    /// before bottom within each game, and keeps the first School object seen for each Id. Each
    /// addition is logged.
    /// </summary>
    private School[] GetTournamentSchools(int maxRound)
    {
        Dictionary<int, School> tournamentSchools = new Dictionary<int, School>();
        for (int i = maxRound; i >= 1; i--)
        {
            if (TournamentManager.TournamentTable.ContainsKey(i))
            {
                foreach (TournamentGame game in TournamentManager.TournamentTable[i])
                {
                    if (!tournamentSchools.ContainsKey(game.TeamTop.Id))
                    {
                        tournamentSchools.Add(game.TeamTop.Id, game.TeamTop);
                        Debug.Log("ADD_U:"+game.TeamTop.Name);
                    }
                    if (!tournamentSchools.ContainsKey(game.TeamBottom.Id))
                    {
                        tournamentSchools.Add(game.TeamBottom.Id, game.TeamBottom);
                        Debug.Log("ADD_B:" + game.TeamBottom.Name);
                    }
                }
            }
        }
        return tournamentSchools.Values.ToArray();
    }

}
