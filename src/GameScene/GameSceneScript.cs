/*
 * Runs one game screen from setup until it leaves for the next scene. Start loads both teams and
 * resets the own players' per-game state. It then decides who bats first, fills the shared
 * controler's orders and fielders and the two-row score list, and opens in a pre-game mode where
 * starters can be swapped. Operations add BattingResults to the controler; DiamondActionCo
 * animates those not yet shown, and displayedResultCount makes sure each one reaches the log once.
 * Substitution handlers edit the lineup and keep benchPlayers aligned with benchPlates. DoEndGame
 * records stats, grows players, advances the turn and schedules, then changes scene after the win
 * or lose display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameScene;

/// <summary>
/// 試合画面（GameScene）の進行役。
/// 今日の試合の準備、采配（PaneOperationScript）の後の表示、選手交代、試合後の記録と画面遷移を受け持つ。
/// </summary>
public class GameSceneScript : MonoBehaviour
{
    /// <summary>
    /// The mode decides what a touch on a bench plate means in OnChangePlayerTouched and which hint
    /// SetMessage shows. Game is the resting state. SetMode turns a request for Game into
    /// ChangePlayerInitial until the game has started.
    /// </summary>
    public enum Mode
    {
        Game,
        ChangePlayer,
        ChangeBatter,
        ChangePlayerBench,
        ChangePlayerInitial,
        ChangeRunnerBench,
        ChangeRunnerRunner
    }

    /// <summary>
    /// Assigned in Awake, so other components can reach this scene through Instance before any
    /// Start runs.
    /// </summary>
    private static GameSceneScript instance;

    public static GameSceneScript Instance
    {
        get { return instance; }
    }

    [SerializeField] private PaneOperationScript paneOperation;
    [SerializeField] private DiamondView diamondView;
    [SerializeField] private LogManager logManager;
    [SerializeField] private GameActionView gameActionView;
    [SerializeField] private OutCountView outCountView;
    [SerializeField] private FloatLogSpawner floatLogSpawner;
    [SerializeField] private Text ballText;
    /// <summary>
    /// Every animation wait in AnimateResult is divided by this value. For example, 2 turns the 0.5
    /// s pitch pause into 0.25 s and the 1 s result pause into 0.5 s.
    /// </summary>
    [SerializeField] private float gameSpeed = 1f;

    // 勝敗の表示から画面を移るまで
    private const float LEAVE_WAIT_TIME = 3f;

    private GameControler controler;
    private GameSchedule nowSchedule;
    private List<Score> scores;
    private Mode mode = Mode.Game;
    /// <summary>
    /// True from Start until the first OnBtnComplete. While it is set, lineup changes go through
    /// ChangePlayerPreGame and no substitution is logged.
    /// </summary>
    private bool isPreGamePhase;
    private bool isGameEnd;
    private int leftTabIndex;
    // ログに出した試合結果の数
    private int displayedResultCount;

    private RawPlayerGame[] myOrderPlates;
    private RawPlayerGame[] otherOrderPlates;
    private PositionMarkGame[] myPositionMarks;
    private PositionMarkGame[] otherPositionMarks;
    private RawPlayerGame[] benchPlates;
    /// <summary>
    /// Holds the same number of entries as benchPlates. When a bench player comes in, the player
    /// going out takes his slot, so the bench never grows or shrinks during a game.
    /// </summary>
    private List<Player> benchPlayers;

    public Player SelectedPlayerFirst { get; set; }

    public Player SelectedPlayerSecond { get; set; }

    public PositionMarkGame SelectedRawPosition { get; set; }

    /// <summary>
    /// プレイボール前（スタメンを入れ替えられる）
    /// </summary>
    public bool IsPreGamePhase
    {
        get { return isPreGamePhase; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        nowSchedule = GetNowSchedule();
        School mySchool = GameData.GetMySchool();

        // 相手校
        School otherSchool = new SchoolDao().LoadSchool(nowSchedule.OtherTeamId);
        List<Player> otherPlayers = new PlayerDao().LoadPlayers(otherSchool);
        // 他校同士の試合（TournamentManager）と同じ調子・体力で臨む
        TournamentManager.SetTmpConditions(otherPlayers, nowSchedule.TournamentRound);

        // 自校
        foreach (Player player in GameData.GetMyPlayers())
        {
            // Clears the own players' per-game flags and temporary records from any earlier game.
            // TmpCondition starts from the stored Condition.
            player.TmpCondition = player.Condition;
            player.IsBatterBoxed = false;
            ((Pitcher)player).IsStarter = false;
            ((Pitcher)player).IsRelieved = false;
            ((Pitcher)player).IsIningEated = false;
            ((Pitcher)player).IsGetFirstOut = true;
            player.PlayerRecord.ClearTmpRecord();
        }

        // 先攻・後攻：大会はトーナメント表の上の学校、練習試合は相手のグラウンドなら先攻
        bool isFirstAttack = nowSchedule.IsVisitorGround;
        // For a tournament game the ground flag is ignored: the school listed as TeamTop of the
        // bracket game bats first.
        if (nowSchedule.IsTournament)
        {
            TournamentGame game = TournamentManager.GetTournamentGame(nowSchedule.TournamentGameId, nowSchedule.TournamentRound);
            isFirstAttack = game.TeamTop.Id == mySchool.Id;
        }

        controler = new GameControler();
        controler.IsFirstAttack = isFirstAttack;
        controler.OtherPlayers = otherPlayers;
        // 自校は編成画面で決めた通り、相手校は自動で決める
        Player[] myFielders = controler.SetFielders(GameData.GetMyPlayers(), false);
        Player[] myOrders = controler.SetOrders(myFielders, true);
        Player[] otherFielders = controler.SetFielders(otherPlayers, true);
        Player[] otherOrders = controler.SetOrders(otherFielders, true);
        // Top always means the side batting first. That side supplies TopOrders, and the other
        // team's fielders defend in the top half; the reverse holds for the bottom half.
        if (isFirstAttack)
        {
            controler.TopOrders = myOrders;
            controler.BottomFielders = myFielders;
            controler.BottomOrders = otherOrders;
            controler.TopFielders = otherFielders;
        }
        else
        {
            controler.TopOrders = otherOrders;
            controler.BottomFielders = otherFielders;
            controler.BottomOrders = myOrders;
            controler.TopFielders = myFielders;
        }
        // Play begins with the top half.
        controler.IsTop = true;

        // scores[0] is the top (first-batting) row and scores[1] the bottom row. UpdateScoreBoard
        // and UpdateDiamond index them the same way.
        scores = new List<Score>();
        scores.Add(new Score());
        scores.Add(new Score());
        scores[0].teamName = isFirstAttack ? mySchool.Name : otherSchool.Name;
        scores[1].teamName = isFirstAttack ? otherSchool.Name : mySchool.Name;
        controler.InitScores(scores);

        // Own players left with PositionInGame 0 after SetFielders are the bench. A player who
        // leaves the game is marked -1, which CanEnterGame and UpdateBenchDisplay check.
        benchPlayers = GameData.GetMyPlayers().FindAll(p => p.PositionInGame == 0);

        // isPreGamePhase is set before SetMode so the pre-game hint appears. UpdateDisplay(true)
        // builds the plates that every later update only refills.
        isPreGamePhase = true;
        SetMode(Mode.ChangePlayerInitial);
        paneOperation.setControler(controler);
        paneOperation.setMode(PaneOperationScript.Mode.Initial);
        UpdateDisplay(true);
        StartCoroutine(RefreshAfterFirstFrame());
    }

    /// <summary>
    /// DiamondView.Start がダイアモンドを空にするので、1フレーム後にもう一度表示する
    /// </summary>
    private IEnumerator RefreshAfterFirstFrame()
    {
        yield return null;
        UpdateDiamond();
    }

    /// <summary>
    /// 今日の試合の予定
    /// </summary>
    public GameSchedule GetNowSchedule()
    {
        // The schedule is fetched from GameData.NowTurn on first request and then reused. The
        // increment of NowTurn in SaveGameResult therefore doesn't change which schedule this
        // scene works with.
        if (nowSchedule == null)
        {
            nowSchedule = GameData.GetNowGameSchedule(GameData.NowTurn);
        }
        return nowSchedule;
    }

    public float GetGameSpeed()
    {
        return gameSpeed;
    }

    public Mode GetMode()
    {
        return mode;
    }

    public void SetMode(Mode mode)
    {
        // Before play ball, returning to Game keeps ChangePlayerInitial, so bench touches still
        // act as starter swaps until OnBtnComplete clears isPreGamePhase.
        if (mode == Mode.Game && isPreGamePhase)
        {
            mode = Mode.ChangePlayerInitial;
        }
        this.mode = mode;

        switch (mode)
        {
            case Mode.ChangePlayer:
                SetMessage("選手や守備位置の札をドラッグして入れ替えてください");
                break;
            case Mode.ChangeBatter:
                SetMessage("ベンチから代打を選んでください");
                break;
            case Mode.ChangePlayerBench:
                SetMessage("ベンチから交代する選手を選んでください");
                break;
            case Mode.ChangeRunnerRunner:
                SetMessage("代走を出すランナーを選んでください");
                break;
            case Mode.ChangeRunnerBench:
                SetMessage("ベンチから代走を選んでください");
                break;
            case Mode.ChangePlayerInitial:
                SetMessage("試合開始前です。選手交代でスタメンを入れ替えられます");
                break;
            default:
                SetMessage("");
                break;
        }
    }

    private void SetMessage(string message)
    {
        diamondView.transform.Find("PaneMessage/TextMessage").GetComponent<Text>().text = message;
    }

    /// <summary>
    /// 左側のタブ（0: ログ、1: ベンチ）を移る
    /// </summary>
    public void ChangeLeftTab(int direction)
    {
        // The direction is added and then clamped. -1 from the bench tab gives the log, and
        // further presses stay at 0 or 1. Exactly one of the two panels is active.
        leftTabIndex = Mathf.Clamp(leftTabIndex + direction, 0, 1);
        logManager.gameObject.SetActive(leftTabIndex == 0);
        transform.Find("PaneBench").gameObject.SetActive(leftTabIndex == 1);
    }

    public void SetBallText(string text)
    {
        ballText.text = text;
    }

    public RawPlayerGame[] GetMyBenchRawPlayers()
    {
        return benchPlates;
    }

    /// <summary>
    /// 自校の選手が今守っている位置を控える（交代の前に）
    /// </summary>
    public void SavePositionInGame()
    {
        controler.SetLastPositions();
    }

    /// <summary>
    /// 選手交代を終える。プレイボール前なら（「次へ」「試合終了まで」の前にも呼ばれる）試合を始める
    /// </summary>
    public void OnBtnComplete()
    {
        // The first completion starts the game with StartGame(1); later calls only clear
        // selections. The flag is cleared before SetMode(Mode.Game), so the mode really becomes
        // Game.
        if (isPreGamePhase)
        {
            isPreGamePhase = false;
            controler.StartGame(1);
        }

        SelectedPlayerFirst = null;
        SelectedPlayerSecond = null;
        SelectedRawPosition = null;
        diamondView.UnFocusRunner();
        foreach (RawPlayerGame plate in benchPlates)
        {
            plate.Unfocus();
        }
        SetMode(Mode.Game);
    }

    // ---------------------------------------------------------------------------------------------
    // 表示
    // ---------------------------------------------------------------------------------------------

    public void UpdateDisplay(bool isInitial)
    {
        // Plates are created only on the initial call. Scores are synced and logs flushed before
        // anything is drawn, so the board, lineups and diamond reflect every result already in the
        // controler.
        if (isInitial)
        {
            CreatePlates();
        }
        controler.SyncScores(scores);
        FlushLogs();
        UpdateScoreBoard();
        UpdateOrders();
        UpdateBenchDisplay();
        UpdateDiamond();
        outCountView.SetOutCount(controler.OutCount);
        // No operation buttons are changed before play ball. Afterwards, IsTop equal to
        // IsFirstAttack means the own team is batting (top half when batting first, bottom half
        // otherwise), and offence buttons depend on runners from that side's orders.
        if (!isPreGamePhase)
        {
            // 走者がいなければ盗塁・バント・敬遠はできない
            if (controler.IsTop == controler.IsFirstAttack)
            {
                paneOperation.EnableOffenceButton(controler.ExistRunner(controler.IsTop ? controler.TopOrders : controler.BottomOrders));
            }
            else
            {
                paneOperation.EnableDefenceButton();
            }
        }
    }

    private void CreatePlates()
    {
        // Prefabs are loaded from Resources by name. Each team gets nine order plates and one
        // position mark per plate. The bench gets as many plates as benchPlayers held at Start,
        // and that count stays fixed for the game.
        GameObject platePrefab = Resources.Load<GameObject>("RawPlayerGame");
        GameObject markPrefab = Resources.Load<GameObject>("PositionMarkGame");
        myOrderPlates = CreatePlates(platePrefab, transform.Find("PaneMyOrder"), 9);
        otherOrderPlates = CreatePlates(platePrefab, transform.Find("PaneOtherOrder"), 9);
        benchPlates = CreatePlates(platePrefab, transform.Find("PaneBench/BenchContent"), benchPlayers.Count);
        myPositionMarks = CreatePositionMarks(markPrefab, transform.Find("PaneMyPosition"), myOrderPlates);
        otherPositionMarks = CreatePositionMarks(markPrefab, transform.Find("PaneOtherPosition"), otherOrderPlates);
    }

    private RawPlayerGame[] CreatePlates(GameObject prefab, Transform parent, int count)
    {
        RawPlayerGame[] plates = new RawPlayerGame[count];
        for (int i = 0; i < count; i++)
        {
            plates[i] = Instantiate(prefab, parent).GetComponent<RawPlayerGame>();
        }
        return plates;
    }

    private PositionMarkGame[] CreatePositionMarks(GameObject prefab, Transform parent, RawPlayerGame[] plates)
    {
        PositionMarkGame[] marks = new PositionMarkGame[plates.Length];
        for (int i = 0; i < plates.Length; i++)
        {
            GameObject obj = Instantiate(prefab, parent);
            obj.GetComponent<DraggableGamePosition>().parentTransform = parent;
            marks[i] = obj.GetComponent<PositionMarkGame>();
            // Plate i is linked to mark i, so both always show the same batter.
            plates[i].SetPositionMark(marks[i]);
        }
        return marks;
    }

    /// <summary>
    /// fieldNo selects the position colour. Bench plates pass TrainingPosition, since bench players
    /// have no game position.
    /// </summary>
    private void SetPlate(RawPlayerGame plate, Player player, int fieldNo)
    {
        plate.SetPlayer(player);
        plate.GetComponent<TouchPlayerScript>().Player = player;
        DraggableRawPlayerGame draggable = plate.GetComponent<DraggableRawPlayerGame>();
        draggable.Player = player;
        draggable.SetVitality(player.NowEnergy, player.ToughnessWithRusty);
        plate.SetDisplayName(player.NameFirst, player.NameLast);
        plate.SetColorDisplayName(player.IsInjury, player.IsSabotage);
        plate.SetPositionColor(fieldNo);
    }

    private void UpdateOrders()
    {
        // The own orders are TopOrders when batting first and BottomOrders otherwise. Index i is
        // the i-th batter, and his PositionInGame colours the plate and fills the mark.
        Player[] myOrders = controler.IsFirstAttack ? controler.TopOrders : controler.BottomOrders;
        Player[] otherOrders = controler.IsFirstAttack ? controler.BottomOrders : controler.TopOrders;
        for (int i = 0; i < 9; i++)
        {
            SetPlate(myOrderPlates[i], myOrders[i], myOrders[i].PositionInGame);
            myPositionMarks[i].SetPositionPlayer(myOrders[i]);
            SetPlate(otherOrderPlates[i], otherOrders[i], otherOrders[i].PositionInGame);
            otherPositionMarks[i].SetPositionPlayer(otherOrders[i]);
        }
    }

    /// <summary>
    /// ベンチの表示。一度交代した選手、ケガ人、休部中の選手は出られない
    /// </summary>
    public void UpdateBenchDisplay()
    {
        // benchPlates and benchPlayers share indices and lengths. A plate is greyed out for the
        // same three cases CanEnterGame refuses: substituted out (-1), injured, or IsSabotage.
        for (int i = 0; i < benchPlates.Length; i++)
        {
            Player player = benchPlayers[i];
            SetPlate(benchPlates[i], player, player.TrainingPosition);
            if (player.PositionInGame == -1 || player.IsInjury || player.IsSabotage)
            {
                benchPlates[i].SetDisable();
            }
        }
    }

    private void UpdateDiamond()
    {
        bool isTop = controler.IsTop;
        Player[] offencePlayers = isTop ? controler.TopOrders : controler.BottomOrders;
        Player[] defencePlayers = isTop ? controler.TopFielders : controler.BottomFielders;
        // Runners are looked up on the batting side by NowRunnerBase 1 to 3. An empty base gets
        // null from Array.Find.
        for (int runnerBase = 1; runnerBase <= 3; runnerBase++)
        {
            diamondView.SetInfo(runnerBase, Array.Find(offencePlayers, p => p.NowRunnerBase == runnerBase));
        }
        // Fielders are indexed by position minus one, so [0] is the pitcher and [1] the catcher.
        // View slots 0, 4 and 5 are catcher, pitcher and batter.
        Player pitcher = defencePlayers[0];
        Player catcher = defencePlayers[1];
        Player batter = controler.GetNowBatter();
        diamondView.SetInfo(0, catcher);
        diamondView.SetInfo(4, pitcher);
        diamondView.SetDefencePlayerImageInfo(4, pitcher);
        diamondView.SetInfo(5, batter, controler.GetTmpBatHand(batter, pitcher));

        // The gap is from the batting side's view. Top half at 2 to 5 gives 2 - 5 = -3; bottom
        // half at the same score gives 3.
        int pointGap = isTop ? controler.PointTop - controler.PointBottom : controler.PointBottom - controler.PointTop;
        diamondView.ShowStatusIcon(pitcher, batter, scores[isTop ? 0 : 1], pointGap, controler.Ining, controler.BattingResultList);
        diamondView.ShowPitcherHeartIcon(pitcher, catcher);
    }

    private void UpdateScoreBoard()
    {
        // Hits and errors are counted again from the whole result list on every refresh, so they
        // never double up.
        int[] points = { controler.PointTop, controler.PointBottom };
        int[] hits = new int[2];
        int[] errors = new int[2];
        foreach (BattingResult result in controler.BattingResultList)
        {
            int side = result.IsTop ? 0 : 1;
            if (result.ResultKind == BattingResult.Result.Hit || result.ResultKind == BattingResult.Result.HomeRun)
            {
                hits[side]++;
            }
            // 盗塁での捕手の送球エラーも失策（暴投・牽制悪送球は数えない）
            if (result.ResultKind == BattingResult.Result.Error || result.ResultKind == BattingResult.Result.ThrowError
                || (result.ResultKind == BattingResult.Result.RunnerSuccess && result.SubResult == BattingResult.Result.ThrowError))
            {
                // An error counts against the fielding team, the opposite of the batting side. An
                // Error in the top half (side 0) adds to errors[1].
                errors[1 - side]++;
            }
        }

        // Each board row (Top, Bottom) has Name, Point1 to Point12, Total, Hit and Error texts.
        // Per-inning strings come from the Score objects, and totals from the controler.
        Transform board = transform.Find("PaneScore");
        string[] rows = { "Top", "Bottom" };
        for (int i = 0; i < 2; i++)
        {
            Score score = scores[i];
            score.countHit = hits[i];
            score.countError = errors[i];
            string[] iningPoints = { score.Point1, score.Point2, score.Point3, score.Point4, score.Point5, score.Point6,
                score.Point7, score.Point8, score.Point9, score.Point10, score.Point11, score.Point12 };
            Transform row = board.Find(rows[i]);
            row.Find("Name").GetComponent<Text>().text = score.teamName;
            for (int j = 0; j < iningPoints.Length; j++)
            {
                row.Find("Point" + (j + 1)).GetComponent<Text>().text = iningPoints[j];
            }
            row.Find("Total").GetComponent<Text>().text = points[i].ToString();
            row.Find("Hit").GetComponent<Text>().text = score.countHit.ToString();
            row.Find("Error").GetComponent<Text>().text = score.countError.ToString();
        }
        // 試合終了後は最後に行われた回
        BattingResult last = isGameEnd ? controler.BattingResultList[controler.BattingResultList.Count - 1] : null;
        // After the game, the label comes from the last BattingResult; Ining 9 with IsTop false
        // reads 9回裏. This needs at least one result in the list.
        board.Find("Ining").GetComponent<Text>().text = isGameEnd ? last.Ining + "回" + (last.IsTop ? "表" : "裏")
            : controler.Ining + "回" + (controler.IsTop ? "表" : "裏");
    }

    /// <summary>
    /// まだログに出していない試合結果をログに出す
    /// </summary>
    private void FlushLogs()
    {
        // ShowLog advances displayedResultCount, which is what ends this loop. Results go to the
        // log in list order.
        while (displayedResultCount < controler.BattingResultList.Count)
        {
            ShowLog(controler.BattingResultList[displayedResultCount]);
        }
    }

    private string ShowLog(BattingResult result)
    {
        // Both FlushLogs and DiamondActionCo loop until this count reaches the list size, so this
        // increment is the only thing that moves them forward.
        displayedResultCount++;
        string text = result.LogExt;
        // Every entry ends with a newline, and one already there is not doubled.
        if (!text.EndsWith("\n"))
        {
            text += "\n";
        }
        logManager.SetLog(result.Ining, result.IsTop, text);
        // The log scrolls only when its tab is showing. While the bench tab is open, entries just
        // collect.
        if (logManager.gameObject.activeInHierarchy)
        {
            logManager.MoveToLast();
        }
        return text;
    }

    /// <summary>
    /// 試合結果に出ない出来事（代打・代走・守備交代）をログに書く
    /// </summary>
    private void AddLog(string text)
    {
        // Uses the controler's current inning and half, so a substitution is filed under the half
        // in which it was made.
        logManager.SetLog(controler.Ining, controler.IsTop, text + "\n");
    }

    // ---------------------------------------------------------------------------------------------
    // 采配の後のダイアモンドの動き
    // ---------------------------------------------------------------------------------------------

    public void DoDiamondAction(GameControler.InterruptStatus status)
    {
        // Plays back the results an operation produced, then refreshes the display. Only after
        // that does the operation pane choose its next mode from status, so buttons don't return
        // mid-animation.
        StartCoroutine(DiamondActionCo(status));
    }

    private IEnumerator DiamondActionCo(GameControler.InterruptStatus status)
    {
        while (displayedResultCount < controler.BattingResultList.Count)
        {
            // Each result's animation finishes before the next begins. AnimateResult calls
            // ShowLog, which advances displayedResultCount.
            yield return AnimateResult(controler.BattingResultList[displayedResultCount]);
        }
        UpdateDisplay(false);
        paneOperation.SetModeAfterOperation(status);
    }

    private IEnumerator AnimateResult(BattingResult result)
    {
        float speed = GetGameSpeed();
        string text = ShowLog(result);
        floatLogSpawner.AddQueue(text, false);

        BattingResult.Result kind = result.ResultKind;
        // Steals, substitutions and other runner events skip the pitch animation. Steals also keep
        // the batter still in AnimateRunners.
        bool isSteal = kind == BattingResult.Result.RunnerSuccess || kind == BattingResult.Result.RunnerOut;
        if (kind != BattingResult.Result.ChangePlayer && kind != BattingResult.Result.RunnerOther && !isSteal)
        {
            // 投球
            if (result.BallSpeed > 0)
            {
                // Shown only for a positive speed; otherwise the previous text stays. 140 with no
                // SpecialBall reads 140km ストレート.
                SetBallText(result.BallSpeed + "km " + (result.SpecialBall == null ? "ストレート" : result.SpecialBall.Name));
            }
            diamondView.AnimatePitching();
            // 0.5 s at speed 1.
            yield return new WaitForSeconds(0.5f / speed);
        }
        if (IsBattedBall(kind))
        {
            // BallLocation is in field coordinates with home at the origin and is converted to the
            // view's local position. The catching fielder starts from his standard spot for his
            // PositionInGame and reaches the ball in the same time as its flight.
            Vector2 ballPosition = diamondView.LocationToLocalPosition(result.BallLocation);
            float time = result.HitBallTime / speed;
            if (kind == BattingResult.Result.Ground)
            {
                diamondView.AnimateGroundBall(ballPosition, time);
            }
            else
            {
                diamondView.AnimateBall(ballPosition, time);
            }
            if (result.BallHolder != null)
            {
                diamondView.AnimateCatchPlayer(diamondView.LocationToLocalPosition(GameCalculateUtil.GetPositionLocation(result.BallHolder.PositionInGame)),
                    ballPosition, time, result.BallHolder);
            }
        }
        AnimateRunners(result, isSteal);
        // A sacrifice grounder is shown with the bunt image.
        gameActionView.ShowResultImage(kind == BattingResult.Result.Ground && result.IsSacrifice ? BattingResult.Result.Bant : kind);
        // After this pause the defence play ends and the ball returns to the pitcher, ready for
        // the next result.
        yield return new WaitForSeconds(1f / speed);

        diamondView.EndDefencePlay();
        diamondView.ResetBallToPitcher();
    }

    private void AnimateRunners(BattingResult result, bool isSteal)
    {
        bool isHomeRun = result.ResultKind == BattingResult.Result.HomeRun;
        // Runners are handled from third down to first. RunnerTargetBases is indexed by starting
        // base, with 0 for the batter. A target of 0 or less means no move, and a home run sends
        // everyone to 4. Only bases the view shows as occupied are animated.
        for (int runnerBase = 3; runnerBase >= 1; runnerBase--)
        {
            int targetBase = isHomeRun ? 4 : result.RunnerTargetBases[runnerBase];
            if (targetBase > 0 && diamondView.GetRunnerActive(runnerBase))
            {
                diamondView.AnimateRunner(runnerBase, diamondView.GetRunner(runnerBase), targetBase, isSteal);
            }
        }
        int batterTarget = isHomeRun ? 4 : result.RunnerTargetBases[0];
        // On a steal the batter never runs, even if RunnerTargetBases[0] is set.
        if (batterTarget > 0 && result.Batter != null && !isSteal)
        {
            diamondView.AnimateRunner(0, result.Batter, batterTarget, false);
        }
    }

    /// <summary>
    /// Kinds where the ball is put in play and gets ball and fielder animation. Strikeouts, walks,
    /// fouls and runner events are not included.
    /// </summary>
    private static bool IsBattedBall(BattingResult.Result kind)
    {
        return kind == BattingResult.Result.HomeRun || kind == BattingResult.Result.Hit || kind == BattingResult.Result.Fly
            || kind == BattingResult.Result.Liner || kind == BattingResult.Result.Ground || kind == BattingResult.Result.Bant
            || kind == BattingResult.Result.Error || kind == BattingResult.Result.ThrowError;
    }

    // ---------------------------------------------------------------------------------------------
    // 選手交代
    // ---------------------------------------------------------------------------------------------

    /// <summary>
    /// ベンチの選手をタッチした（代打・代走・交代の相手を選ぶ）
    /// </summary>
    public void OnChangePlayerTouched(Player player)
    {
        // The mode decides the role of the touched bench player: pinch hitter for the current
        // batter, pinch runner for SelectedPlayerFirst, or substitute for SelectedPlayerFirst.
        switch (mode)
        {
            case Mode.ChangeBatter:
                Player batter = controler.GetNowBatter();
                // A pinch hitter is allowed only when the current batter belongs to the own
                // school, that is, while the own team bats.
                if (batter.SchoolBelong.Id != GameData.GetMySchool().Id)
                {
                    ShowRefuseMessage("守備中は代打を出せません。");
                    return;
                }
                if (!CanEnterGame(player))
                {
                    return;
                }
                controler.ChangeBatter(player, batter);
                ReplaceBenchPlayer(player, batter);
                AddLog(batter.NameFirst + "に代わって代打、" + player.NameFirst + "。");
                break;
            case Mode.ChangeRunnerBench:
                Player runner = SelectedPlayerFirst;
                if (runner.SchoolBelong.Id != GameData.GetMySchool().Id)
                {
                    ShowRefuseMessage("相手チームのランナーは交代できません。");
                    return;
                }
                if (!CanEnterGame(player))
                {
                    return;
                }
                // The base is read before ChangeRunner is called, so the log names the base the
                // replaced runner stood on.
                int runnerBase = runner.NowRunnerBase;
                controler.ChangeRunner(player, runner);
                ReplaceBenchPlayer(player, runner);
                AddLog(runnerBase + "塁ランナー" + runner.NameFirst + "に代わって代走、" + player.NameFirst + "。");
                break;
            case Mode.ChangePlayerBench:
            case Mode.ChangePlayerInitial:
                // Nothing happens until a lineup player (PositionInGame above 0) has been chosen
                // first. The mode stays the same, so the next touch can still complete the change.
                if (SelectedPlayerFirst == null || SelectedPlayerFirst.PositionInGame <= 0)
                {
                    return;
                }
                DoChangePlayer(player, SelectedPlayerFirst);
                break;
            default:
                return;
        }

        // After any successful change the selections are cleared and the mode returns to Game
        // (ChangePlayerInitial before play ball). The left tab then goes back to the log.
        SelectedPlayerFirst = null;
        SelectedPlayerSecond = null;
        SetMode(Mode.Game);
        ChangeLeftTab(-1);
        paneOperation.SelectedButtonCommon(true);
        UpdateDisplay(false);
    }

    /// <summary>
    /// 選手プレートの上に選手プレートを落とした（控えとの交代、プレイボール前なら打順の入れ替えも）
    /// </summary>
    public void ChangePlayer(RawPlayerGame first, RawPlayerGame second)
    {
        Player firstPlayer = first.GetPlayer();
        Player secondPlayer = second.GetPlayer();
        // Two lineup players can swap only before play ball. Otherwise, whichever of the two has
        // PositionInGame 0 or less comes in and the other goes out.
        if (firstPlayer.PositionInGame > 0 && secondPlayer.PositionInGame > 0)
        {
            if (isPreGamePhase)
            {
                controler.ChangePlayerPreGame(firstPlayer, secondPlayer);
            }
            else
            {
                ShowRefuseMessage("試合中は打順を入れ替えられません。");
            }
        }
        else
        {
            Player inPlayer = firstPlayer.PositionInGame > 0 ? secondPlayer : firstPlayer;
            Player outPlayer = inPlayer == firstPlayer ? secondPlayer : firstPlayer;
            DoChangePlayer(inPlayer, outPlayer);
        }
        SelectedPlayerFirst = null;
        SelectedPlayerSecond = null;
        UpdateDisplay(false);
    }

    private void DoChangePlayer(Player inPlayer, Player outPlayer)
    {
        // CanEnterGame runs first, so a refused player leaves the lineup, bench and log unchanged.
        if (!CanEnterGame(inPlayer))
        {
            return;
        }
        if (isPreGamePhase)
        {
            controler.ChangePlayerPreGame(inPlayer, outPlayer);
        }
        else
        {
            // The position is read before ChangePlayer, so the log names the spot being taken
            // over.
            int position = outPlayer.PositionInGame;
            controler.ChangePlayer(inPlayer, outPlayer);
            // 投手の交代は GameControler が試合結果に書く
            if (position != 1)
            {
                AddLog(GameDictionalies.GetPositionStrJp(position) + "、" + outPlayer.NameFirst + "に代わって" + inPlayer.NameFirst + "。");
            }
        }
        // Also applied before play ball: the starter who is swapped out takes the bench slot of
        // the player who came in.
        ReplaceBenchPlayer(inPlayer, outPlayer);
    }

    /// <summary>
    /// 守備位置の札の上に守備位置の札を落とした（二人の守備位置を入れ替える）
    /// </summary>
    public void ChangePosition(PositionMarkGame mark)
    {
        Player first = SelectedRawPosition.Player;
        Player second = mark.Player;
        SelectedRawPosition = null;
        // Only two different own-school players can swap. Any other drop just clears the
        // selection.
        if (first == second || first.SchoolBelong.Id != GameData.GetMySchool().Id || second.SchoolBelong.Id != GameData.GetMySchool().Id)
        {
            return;
        }

        // The own fielders are BottomFielders when batting first, since the own team fields in the
        // bottom half. The array is indexed by position minus one. If a shortstop (6) and second
        // baseman (4) swap, first lands in fielders[3] and second in fielders[5].
        Player[] fielders = controler.IsFirstAttack ? controler.BottomFielders : controler.TopFielders;
        int position = first.PositionInGame;
        first.PositionInGame = second.PositionInGame;
        second.PositionInGame = position;
        fielders[first.PositionInGame - 1] = first;
        fielders[second.PositionInGame - 1] = second;
        // Before play ball the swap is silent; during the game it is logged in the current half.
        if (!isPreGamePhase)
        {
            AddLog(first.NameFirst + "が" + GameDictionalies.GetPositionStrJp(first.PositionInGame) + "、"
                + second.NameFirst + "が" + GameDictionalies.GetPositionStrJp(second.PositionInGame) + "に入る。");
        }
        UpdateDisplay(false);
    }

    /// <summary>
    /// 試合に出られる選手か。出られなければ理由を出す
    /// </summary>
    private bool CanEnterGame(Player player)
    {
        // Checks in this order and shows only the first reason that applies: substituted out (-1),
        // injured, then IsSabotage.
        if (player.PositionInGame == -1)
        {
            ShowRefuseMessage(player.NameFirst + "君は交代したので、この試合にはもう出られません。");
            return false;
        }
        if (player.IsInjury)
        {
            ShowRefuseMessage(player.NameFirst + "君はケガをしているので出場できません。");
            return false;
        }
        if (player.IsSabotage)
        {
            ShowRefuseMessage(player.NameFirst + "君は休部中なので出場できません。");
            return false;
        }
        return true;
    }

    private void ShowRefuseMessage(string message)
    {
        ModalPanel.Instance().MessageBox(null, "選手交代", message, null, null, null, NoFunction);
    }

    private void NoFunction()
    {
    }

    /// <summary>
    /// 試合に入った選手のベンチの枠に、退いた選手を入れる
    /// </summary>
    private void ReplaceBenchPlayer(Player inPlayer, Player outPlayer)
    {
        // If the incoming player came from the bench, the outgoing one takes that slot. When he is
        // not found (index -1), the list is left alone, so its length still matches benchPlates.
        int index = benchPlayers.IndexOf(inPlayer);
        if (index >= 0)
        {
            benchPlayers[index] = outPlayer;
        }
    }

    // ---------------------------------------------------------------------------------------------
    // 試合終了
    // ---------------------------------------------------------------------------------------------

    public void DoEndGame()
    {
        // SaveGameResult sets IsFromGame, so a repeated call returns here and does not record the
        // game twice.
        if (GameData.IsFromGame)
        {
            return;
        }
        // Set before UpdateDisplay so the board shows the last played inning.
        isGameEnd = true;
        UpdateDisplay(false);

        int myPoint = controler.IsFirstAttack ? controler.PointTop : controler.PointBottom;
        int otherPoint = controler.IsFirstAttack ? controler.PointBottom : controler.PointTop;
        // isWin needs strictly more points, so a tie goes the loss path.
        bool isWin = myPoint > otherPoint;
        // Everything is saved before the win or lose display. The scene changes only after that
        // display calls OnWinLoseShown and LEAVE_WAIT_TIME more seconds pass.
        SaveGameResult(isWin, myPoint, otherPoint);

        paneOperation.EnableOperationButtons(false);
        if (isWin)
        {
            gameActionView.ViewWin(OnWinLoseShown);
        }
        else
        {
            gameActionView.ViewLose(OnWinLoseShown);
        }
    }

    private void OnWinLoseShown()
    {
        StartCoroutine(LeaveGameSceneCo());
    }

    private IEnumerator LeaveGameSceneCo()
    {
        // 3 s at the current value, unaffected by gameSpeed.
        yield return new WaitForSeconds(LEAVE_WAIT_TIME);
        // 大会の試合ならトーナメント表を見てから練習画面へ
        SceneManager.LoadScene(nowSchedule.IsTournament ? "TournamentScene" : "TrainingScene");
    }

    /// <summary>
    /// 試合の記録：選手の成績、大会の結果、監督の戦績、人気、試合の予定
    /// </summary>
    private void SaveGameResult(bool isWin, int myPoint, int otherPoint)
    {
        School mySchool = GameData.GetMySchool();
        // 試合後の人気イベント（TrainingSceneScript.CheckAfterGameEvent）のため、変わる前の値を控える
        mySchool.PopularPreGame = mySchool.Popular;
        mySchool.CooporatePreGame = mySchool.Cooporate;
        mySchool.PopularEventText = "";

        // GrowPlayers reads LastPositionInGame to find who played, so positions are saved through
        // SetLastPositions before it runs.
        SavePositionInGame();
        RecordPlayers(otherPoint);
        GrowPlayers(myPoint, otherPoint);
        // 試合の日は終わり（次の試合の日取りは翌日から数える: TournamentManager.GetAddDay）
        GameData.NowTurn++;
        if (nowSchedule.IsTournament)
        {
            RecordTournament(isWin, myPoint, otherPoint);
        }

        // The played game leaves the schedule list, and IsFromGame blocks a second save.
        GameData.GameScheduleList.Remove(nowSchedule);
        GameData.IsFromGame = true;
    }

    /// <summary>
    /// Runner events, substitutions and fouls are not plate appearances. Every other kind counts as
    /// one in RecordPlayers.
    /// </summary>
    private static bool IsPlateAppearance(BattingResult.Result kind)
    {
        return kind != BattingResult.Result.RunnerOther && kind != BattingResult.Result.RunnerSuccess
            && kind != BattingResult.Result.RunnerOut && kind != BattingResult.Result.ChangePlayer
            && kind != BattingResult.Result.Foul;
    }

    private static bool IsWalk(BattingResult.Result kind)
    {
        return kind == BattingResult.Result.Ball4 || kind == BattingResult.Result.Ball4Self || kind == BattingResult.Result.DeadBall;
    }

    private static bool IsStrikeOut(BattingResult.Result kind)
    {
        return kind == BattingResult.Result.K || kind == BattingResult.Result.StrikeK || kind == BattingResult.Result.BantK;
    }

    /// <summary>
    /// 試合での成長（出場した自校の選手）：能力・調子・やる気は接戦ほど伸び、僅差なら負けても勝ちと同じ。
    /// 打撃は対戦した投手のレベルが高いほど伸び、守備は3点差以内の接戦で試合で守った位置が伸びる（練習ほどではない）。上限は練習と同じ
    /// </summary>
    private void GrowPlayers(int myPoint, int otherPoint)
    {
        // closeness comes from the absolute gap. 5 to 3 gives gap 2 and closeness 2, so Condition
        // and Motivation each rise by 4; a gap of 7 or more adds nothing.
        int pointGap = Math.Abs(myPoint - otherPoint);
        // 1点差 3、3点差まで 2、6点差まで 1、大差 0
        int closeness = pointGap <= 1 ? 3 : pointGap <= 3 ? 2 : pointGap <= 6 ? 1 : 0;
        TrainingStrategy training = GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.InnerGame);
        foreach (Player player in GameData.GetMyPlayers())
        {
            // Players whose saved LastPositionInGame is 0 or less get no growth.
            if (player.LastPositionInGame <= 0)
            {
                continue;
            }
            player.Condition += closeness * 2;
            player.Motivation += closeness * 2;
            int pitcherLevel = 0;
            // pitcherLevel ends as the highest SkillPitching among pitchers this player faced; 0
            // if he never batted.
            foreach (BattingResult result in controler.BattingResultList)
            {
                if (result.Batter == player && result.Pitcher != null)
                {
                    pitcherLevel = Mathf.Max(pitcherLevel, result.Pitcher.SkillPitching);
                }
            }
            // 打席に立った打者だけ。相手投手が打者より10上回るごとに1段階
            int batting = pitcherLevel > 0 ? (closeness + (pitcherLevel - player.SkillBat) / 10) / 2 : 0;
            // Integer division throughout. With closeness 2, pitcher 70 and SkillBat 50: (2 + 2) /
            // 2 = 2. With pitcher 30: (2 - 2) / 2 = 0, so nothing is added. Only a positive result
            // raises SkillBat and SkillLongHit.
            if (batting > 0)
            {
                player.SkillBat += batting;
                player.SkillLongHit += batting;
            }
            if (pointGap <= 3)
            {
                player.AddDefenceInGamePosition(1);
            }
            training.AdjustMinMax(player);
        }
    }

    /// <summary>
    /// 自校の選手の成績（打席・投球）。盗塁・失点・自責点・打点・送球エラー・暴投は GameControler が試合中に数えている
    /// </summary>
    private void RecordPlayers(int otherPoint)
    {
        int mySchoolId = GameData.GetMySchool().Id;
        // A result whose IsTop equals IsFirstAttack is an own batting result; all others are own
        // pitching.
        bool isMyTop = controler.IsFirstAttack;
        // 守ったイニング → そのイニングの最後の打者に投げた投手
        Dictionary<int, Player> iningPitchers = new Dictionary<int, Player>();
        List<Player> pitchers = new List<Player>();

        foreach (BattingResult result in controler.BattingResultList)
        {
            BattingResult.Result kind = result.ResultKind;
            if (result.IsTop == isMyTop)
            {
                Player batter = result.Batter;
                if (batter == null || batter.SchoolBelong.Id != mySchoolId || !IsPlateAppearance(kind))
                {
                    continue;
                }
                PlayerRecord record = batter.PlayerRecord;
                // Every plate appearance adds to BatterBoxTmp and lands in exactly one of walk,
                // sacrifice or at-bat. Walks and sacrifices are therefore not counted as at-bats.
                record.BatterBoxTmp++;
                if (IsWalk(kind))
                {
                    record.CountBallTmp++;
                }
                else if (result.IsSacrifice)
                {
                    record.CountSacrifice++;
                }
                else
                {
                    record.CountBatTmp++;
                }
                if (kind == BattingResult.Result.Hit || kind == BattingResult.Result.HomeRun)
                {
                    // Total bases: 4 for a home run, otherwise the batter's target base clamped to
                    // 1 to 4. A double (target 2) adds 2, and a hit reaching 4 also counts as a
                    // home run.
                    int bases = kind == BattingResult.Result.HomeRun ? 4 : Mathf.Clamp(result.RunnerTargetBases[0], 1, 4);
                    record.CountHitTmp++;
                    record.CountRuida += bases;
                    if (bases == 4)
                    {
                        record.CountHomeRunTmp++;
                    }
                }
                if (IsStrikeOut(kind))
                {
                    record.CountStrikeOutTmp++;
                }
            }
            else
            {
                Player pitcher = result.Pitcher;
                if (pitcher == null || pitcher.SchoolBelong.Id != mySchoolId)
                {
                    continue;
                }
                PlayerRecord record = pitcher.PlayerRecord;
                // Pitch counts are added for every own-pitching result, including runner events,
                // before the plate-appearance filter.
                record.CountPitch += result.BallCount;
                if (kind == BattingResult.Result.Error)
                {
                    // An Error is charged to the fielder holding the ball, not to the pitcher.
                    result.BallHolder.PlayerRecord.CountError++;
                }
                if (!IsPlateAppearance(kind))
                {
                    continue;
                }
                iningPitchers[result.Ining] = pitcher;
                if (!pitchers.Contains(pitcher))
                {
                    pitchers.Add(pitcher);
                }
                record.ThrowBatter++;
                if (kind == BattingResult.Result.Hit || kind == BattingResult.Result.HomeRun)
                {
                    record.CountGiveHitTmp++;
                    record.CountGiveRunnerTmp++;
                }
                else if (IsWalk(kind))
                {
                    record.CountGiveWalkTmp++;
                    record.CountGiveRunnerTmp++;
                }
                else if (kind == BattingResult.Result.Error || kind == BattingResult.Result.ThrowError)
                {
                    record.CountGiveRunnerTmp++;
                }
                else if (IsStrikeOut(kind))
                {
                    record.CountGetStrike++;
                }
            }
        }
        // Each inning adds one ThrowIningTmp to the pitcher of its last plate appearance. An
        // inning shared by two pitchers goes to the one who finished it.
        foreach (Player pitcher in iningPitchers.Values)
        {
            pitcher.PlayerRecord.ThrowIningTmp++;
        }
        // 一人で投げ切った投手のノーヒットノーラン・完全試合
        if (pitchers.Count == 1 && otherPoint == 0)
        {
            PlayerRecord record = pitchers[0].PlayerRecord;
            // With one own pitcher and no runs allowed: no hits makes a no-hitter. No runners at
            // all from hits, walks or errors makes a perfect game, which implies no hits as well.
            record.IsNohitNorun = record.CountGiveHitTmp == 0;
            record.IsPerfect = record.CountGiveRunnerTmp == 0;
        }

        // Per-game Tmp counters are added to season totals for all own players. Start clears the
        // Tmp values through ClearTmpRecord before the next game, so each game adds only once.
        foreach (Player player in GameData.GetMyPlayers())
        {
            PlayerRecord record = player.PlayerRecord;
            record.BatterBox += record.BatterBoxTmp;
            record.CountBat += record.CountBatTmp;
            record.CountHit += record.CountHitTmp;
            record.Count4Ball += record.CountBallTmp;
            record.CountHomeRunTotal += record.CountHomeRunTmp;
            record.CountStrikeOut += record.CountStrikeOutTmp;
            record.ThrowIning += record.ThrowIningTmp;
            record.CountHitted += record.CountGiveHitTmp;
            record.CountGiveWalk += record.CountGiveWalkTmp;
        }
    }

    /// <summary>
    /// 大会の試合：スコア、監督の戦績、人気、出場権、次の試合（または残りの試合）
    /// </summary>
    private void RecordTournament(bool isWin, int myPoint, int otherPoint)
    {
        School mySchool = GameData.GetMySchool();
        Manager manager = GameData.GetManager();
        int round = nowSchedule.TournamentRound;
        TournamentGame game = TournamentManager.GetTournamentGame(nowSchedule.TournamentGameId, round);
        // maxRound is taken from the StateId and IsSheed of the first entry in round 1 of the
        // tournament table.
        int maxRound = TournamentManager.GetMaxRound(TournamentManager.TournamentTable[1][0].StateId, TournamentManager.TournamentTable[1][0].IsSheed);
        bool isMyTop = game.TeamTop.Id == mySchool.Id;
        game.PointTop = isMyTop ? myPoint : otherPoint;
        game.PointBottom = isMyTop ? otherPoint : myPoint;
        School opponent = isMyTop ? game.TeamBottom : game.TeamTop;
        // 全国大会のうち10・11月は地区大会（春の甲子園の予選）
        bool isLocalFinal = game.StateId == 0 && (GameData.NowMonth == 10 || GameData.NowMonth == 11);
        // StateId 0 outside October and November is the national tournament itself. It adds to the
        // manager's national win count.
        bool isKoushien = game.StateId == 0 && !isLocalFinal;

        if (isWin)
        {
            manager.CountYearWin++;
            manager.CountTotalWin++;
            manager.CountSummerYearWin++;
            if (isKoushien)
            {
                manager.CountTotalWinKoushien++;
            }
        }
        else
        {
            manager.CountYearLoose++;
        }

        // 人気：格上に負けても変わらないが、格下に負けると下がる（他校同士の試合と同じ）
        School winner = isWin ? mySchool : opponent;
        School loser = isWin ? opponent : mySchool;
        TournamentManager.CheckChangePopular(winner, loser);

        // Only the final round changes entry flags and event text. With a win, the branch depends
        // on StateId and month: a prefecture final by August, a later prefecture final, the
        // October–November regional, or the national final.
        if (round == maxRound)
        {
            TournamentManager.ChangeFinalWinnerPopular(winner, game.StateId);

            if (isWin)
            {
                if (game.StateId > 0 && GameData.NowMonth <= 8)
                {
                    // 夏の県予選優勝
                    mySchool.IsEntryFinal = true;
                    manager.CountEntryKoushien++;
                    // Cooporate rises by 1 but never above 10; the same cap applies in the other
                    // branches.
                    mySchool.Cooporate = Math.Min(mySchool.Cooporate + 1, 10);
                    mySchool.PopularEventText = "夏の甲子園出場決定";
                }
                else if (game.StateId > 0)
                {
                    // 秋の県予選優勝
                    mySchool.IsEntryLocalFinal = true;
                    mySchool.PopularEventText = GameDictionalies.GetAreaName(mySchool.StateId) + "大会出場決定";
                }
                else if (isLocalFinal)
                {
                    // 地区大会優勝
                    mySchool.IsEntryFinal = true;
                    manager.CountEntryKoushien++;
                    mySchool.Cooporate = Math.Min(mySchool.Cooporate + 1, 10);
                    mySchool.PopularEventText = "春の甲子園出場決定";
                }
                else
                {
                    // 甲子園優勝
                    manager.CountChampionship++;
                    if (manager.FirstVictoryYear == 0)
                    {
                        manager.FirstVictoryYear = GameData.NowYear;
                    }
                    mySchool.Cooporate = Math.Min(mySchool.Cooporate + 1, 10);
                    mySchool.PopularEventText = "甲子園優勝";
                }
            }
        }

        if (isWin && round < maxRound)
        {
            // 次の相手を決める試合をして、次の試合を予定に入れる
            TournamentManager.DoOtherGame(round, mySchool);
        }
        else
        {
            // 敗退か優勝：残りの試合を済ませる
            if (!isWin)
            {
                TournamentManager.DoOtherGame(round, opponent, false);
            }
            TournamentManager.DoOtherGames();
        }
    }
}
