// 試合（GameScene）: 練習試合を申し込んで当日に試合をし、采配・選手交代・試合後の記録まで (ホストのコマンドで)。
// 大会の試合の後始末。GameControler の試合終了の規則、BattingControler のバントとエンドラン、投手の球種選び
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests
{
    // ---- GameControler の規則 ----------------------------------------------------------------

    private static List<Player> CreateTeam(School school, int startId)
    {
        // Builds nine Pitcher objects with ids startId + 1 to startId + 9, position and order
        // equal to the index, full toughness and energy, and empty record and ball list, so any
        // slot can be cast to Pitcher.
        var players = new List<Player>();
        for (int i = 1; i <= 9; i++)
        {
            var p = new Pitcher { Id = startId + i, NameFirst = school.Name, NameLast = i.ToString(), SchoolBelong = school };
            p.Toughness = 100;
            p.NowEnergy = 100;
            p.NowPosition = i;
            p.NowOrder = i;
            p.PlayerRecord = new PlayerRecord();
            p.SpecialBallList = new Dictionary<SpecialBall, int>();
            players.Add(p);
        }
        return players;
    }

    /// <summary>先攻が自校の試合。bottomRunners の塁に後攻の走者を置き、後攻の4番が打席</summary>
    private static GameControler CreateGame(int ining, bool isTop, int pointTop, int pointBottom, params int[] runners)
    {
        // The top school is set as my school and its players as mine, so the side batting first is
        // the player's team.
        var top = new School { Id = 1, Name = "先攻", Uniform = new Uniform() };
        var bottom = new School { Id = 2, Name = "後攻", Uniform = new Uniform() };
        GameData.SetSchool(top);
        List<Player> topPlayers = CreateTeam(top, 100);
        List<Player> bottomPlayers = CreateTeam(bottom, 200);
        GameData.SetMyPlayers(topPlayers);

        var game = new GameControler { IsFirstAttack = true, OtherPlayers = bottomPlayers };
        // Each half's fielders are the other team: my players field in the bottom half, and the
        // top batting order is built from that fielder array.
        game.BottomFielders = game.SetFielders(topPlayers, false);
        game.TopOrders = game.SetOrders(game.BottomFielders, false);
        game.TopFielders = game.SetFielders(bottomPlayers, false);
        game.BottomOrders = game.SetOrders(game.TopFielders, false);
        game.InitScores(new List<Score> { new Score(), new Score() });
        game.Ining = ining;
        game.IsTop = isTop;
        game.PointTop = pointTop;
        game.PointBottom = pointBottom;
        Player[] offence = isTop ? game.TopOrders : game.BottomOrders;
        // runners[i] goes to the i-th batter of the side now batting, so 1, 2, 3 loads the bases
        // with the first three batters.
        for (int i = 0; i < runners.Length; i++)
        {
            offence[i].NowRunnerBase = runners[i];
        }
        // Index 3 is the fourth batter, who is not among the runners.
        if (isTop) game.NowBatterTop = 3; else game.NowBatterBottom = 3;
        return game;
    }

    [Fact]
    public void BasesLoadedWalkInBottomNinthEndsTheGameWithX()
    {
        // Bottom ninth, tied 3-3, bases loaded: the walk forces in the winning run.
        GameControler game = CreateGame(9, false, 3, 3, 1, 2, 3);

        Assert.Equal(GameControler.InterruptStatus.EndGame, game.RestartGame(GameControler.Operation.Walk));
        Assert.Equal(4, game.PointBottom);

        var scores = new List<Score> { new Score(), new Score() };
        game.SyncScores(scores);
        // The bottom team's ninth-inning cell shows the run count followed by X when the game
        // ended in that half.
        Assert.Equal("1X", scores[1].Point9);
    }

    [Fact]
    public void TenRunLeadEndsTheGameFromTheFifthInningOnly()
    {
        // Bottom fourth, down 0-9: the walk makes it 10-0 but play goes on; the same score in the
        // fifth ends the game.
        GameControler fourth = CreateGame(4, false, 0, 9, 1, 2, 3);
        Assert.NotEqual(GameControler.InterruptStatus.EndGame, fourth.RestartGame(GameControler.Operation.Walk));
        Assert.Equal(10, fourth.PointBottom);

        GameControler fifth = CreateGame(5, false, 0, 9, 1, 2, 3);
        Assert.Equal(GameControler.InterruptStatus.EndGame, fifth.RestartGame(GameControler.Operation.Walk));
    }

    [Fact]
    public void TiedOrTopLeadingLateGamesGoOn()
    {
        // 9回裏に追いついても、10回表に勝ち越しても試合は続く
        GameControler ninth = CreateGame(9, false, 3, 2, 1, 2, 3);
        Assert.NotEqual(GameControler.InterruptStatus.EndGame, ninth.RestartGame(GameControler.Operation.Walk));
        // The walk only ties the game at 3, so the bottom ninth goes on.
        Assert.Equal(3, ninth.PointBottom);

        GameControler tenth = CreateGame(10, true, 3, 3, 1, 2, 3);
        Assert.NotEqual(GameControler.InterruptStatus.EndGame, tenth.RestartGame(GameControler.Operation.Walk));
        // Top leads 4-3 in the tenth, but the bottom still has to bat, so play continues.
        Assert.Equal(4, tenth.PointTop);
    }

    [Fact]
    public void GameTiedAfterTwelveInningsIsDecidedByTieBreak()
    {
        // A fixed seed makes the simulated extra innings end the same way on every run.
        Random.InitState(15);
        // Thirteenth inning, tied 2-2, no runners; CompleteGame plays on to the end, which must
        // come through the tie-break.
        GameControler game = CreateGame(13, true, 2, 2);

        Assert.Equal(GameControler.InterruptStatus.EndGame, game.RestartGame(GameControler.Operation.CompleteGame));
        Assert.True(game.DoneSuddenDeath);
        Assert.NotEqual(game.PointTop, game.PointBottom);
    }

    // ---- BattingControler: バントとエンドラン ----------------------------------------------

    private static List<BattingResult> Repeat(System.Func<Pitcher, Catcher, Player, Player[], BattingResult> bat)
    {
        // Reseeding and building a fresh game on each call makes two series in one test differ
        // only in the batting options passed.
        Random.InitState(7);
        GameControler game = CreateGame(1, true, 0, 0);
        Player[] defence = game.TopFielders;
        // 球は速いが制球の悪い投手
        defence[0].Height = 180;
        defence[0].ThrowPow = 100;
        // 300 trials against the same defence: slot 0 pitches, slot 1 catches, and the first
        // batter of the top order bats.
        return Enumerable.Range(0, 300).Select(_ => bat((Pitcher)defence[0], (Catcher)defence[1], game.TopOrders[0], defence)).ToList();
    }

    [Fact]
    public void HitAndRunNeverWalksAndCanMissOrFoul()
    {
        var controler = new BattingControler();
        // Hit-and-run with a runner on; the normal series uses the defaults.
        List<BattingResult> hitAndRun = Repeat((p, c, b, d) => controler.DoBatting(p, c, b, d, isOperatedHitAndRun: true, isExistRunner: true, isSituationNone: 1, isSettingTime: true));
        List<BattingResult> normal = Repeat((p, c, b, d) => controler.DoBatting(p, c, b, d));

        // The hit-and-run never yields a walk; a miss comes back as RunnerOther and a foul with
        // its own log, while normal swings can walk but produce neither kind.
        Assert.DoesNotContain(hitAndRun, r => r.ResultKind == BattingResult.Result.Ball4);
        Assert.Contains(hitAndRun, r => r.ResultKind == BattingResult.Result.RunnerOther && r.Log == "エンドラン空振り！");
        Assert.Contains(hitAndRun, r => r.ResultKind == BattingResult.Result.Foul && r.Log == "エンドラン仕掛けるもファウル！");
        Assert.Contains(normal, r => r.ResultKind == BattingResult.Result.Ball4);
        Assert.DoesNotContain(normal, r => r.ResultKind == BattingResult.Result.RunnerOther || r.ResultKind == BattingResult.Result.Foul);
    }

    [Fact]
    public void SqueezeNeverWalksAndOnlySqueezeMissesLeaveTheRunnerHanging()
    {
        var controler = new BattingControler();
        // Squeeze and sacrifice differ only in isSqueeze and isNormal.
        List<BattingResult> squeeze = Repeat((p, c, b, d) => controler.DoBant(p, c, b, d, isSqueeze: true, isSafty: false, true, 3, isNormal: false));
        List<BattingResult> sacrifice = Repeat((p, c, b, d) => controler.DoBant(p, c, b, d, isSqueeze: false, isSafty: false, true, 3, isNormal: true));

        // Only the squeeze removes walks and yields RunnerOther; the sacrifice can walk, and its
        // failures are Foul results with the failed-bunt log.
        Assert.DoesNotContain(squeeze, r => r.ResultKind == BattingResult.Result.Ball4);
        Assert.Contains(squeeze, r => r.ResultKind == BattingResult.Result.RunnerOther);
        Assert.Contains(sacrifice, r => r.ResultKind == BattingResult.Result.Ball4);
        Assert.DoesNotContain(sacrifice, r => r.ResultKind == BattingResult.Result.RunnerOther);
        Assert.Contains(sacrifice, r => r.ResultKind == BattingResult.Result.Foul && r.Log == "バント失敗！");
    }

    [Fact]
    public void PitchIsChosenFromTheCountsPatternStraightIncluded()
    {
        Random.InitState(7);
        var pitcher = (Pitcher)CreateTeam(new School(), 0)[0];
        pitcher.SpecialBallList[new SpecialBall(SpecialBall.BallEnum.Slider, "スライダー", SpecialBall.Category.Slider, 3, 1)] = 3;
        pitcher.SpecialBallList[new SpecialBall(SpecialBall.BallEnum.Curve, "カーブ", SpecialBall.Category.Breaking, 2, 1)] = 1;
        // The pattern is built from SpecialBallList, so it is built only after both balls are
        // added.
        pitcher.CreateBallPattern();

        // Sixty count-pitch picks under seed 7.
        List<SpecialBall> balls = Enumerable.Range(0, 60).Select(_ => pitcher.GetSelectBall(Pitcher.BallType.CountBall)).ToList();

        // カウント球はストレートとスライダー (精度 1 のカーブは使わない)、null もストレート
        Assert.All(balls.Where(b => b != null), b => Assert.Contains(b, pitcher.BallPattern[Pitcher.BallType.CountBall]));
        Assert.Contains(balls, b => b != null && b.SpecialBallEnum == SpecialBall.BallEnum.Strate);
    }

    // ---- 練習試合 (TrainingScene で申し込み、その週末に GameScene) -------------------------------

    /// <summary>人気の学校 (部員 12 人、控え 3 人) で新しいゲームを始め、練習試合を申し込んで当日の GameScene を開く</summary>
    internal static string StartPracticeGame()
    {
        // The No answer closes the modal shown after the new game starts.
        Play.NewGame(2);
        Play.Run("call ModalPanel.OnBtnNoClicked");
        // 申し込める学校が見つかるまで (断られたら次の学校)
        for (int school = 0; !Play.Run("show").Contains("練習試合を申し込みますか？"); school++)
        {
            Play.Run("call TrainingSceneScript.OnBtnRequestGame", "click Canvas/PaneSchoolList/ScrollView/Viewport/Content/RawSchool(Clone)#" + school);
            // Up to five Next presses page through an event message a school shows before its
            // prompt.
            for (int i = 0; i < 5 && Object.FindObjectOfType<PaneEventMessageScript>() != null && !Play.Run("show").Contains("申し込みますか"); i++)
            {
                Play.Run("call PaneEventMessageScript.OnBtnNext");
            }
        }
        // Accepts the request and closes its message; the last two calls move the training screen
        // on towards the game.
        Play.Run("call ModalPanel.OnBtnYesClicked", "call PaneEventMessageScript.OnBtnNext", "call AdvanceDates.OnUpButtonClick", "call TrainingSceneScript.BtnNextClick 1");
        // 練習の注意 (はい)、練習の結果 (閉じる)、「練習試合を開始します。」(Ok)
        for (int i = 0; i < 5 && SceneManager.GetActiveScene().name == "TrainingScene"; i++)
        {
            string shown = Play.Run("show");
            Play.Run(shown.Contains("PaneResult/TitleText") ? "call PaneTrainResultScript.OnBtnClose"
                : shown.Contains("練習試合を開始します。") ? "call ModalPanel.OnBtnOkClicked" : "call ModalPanel.OnBtnYesClicked");
        }
        return Play.Run("show");
    }

    /// <summary>
    /// GameSceneScript keeps its controler private, so reflection reads it; each use reads it
    /// afresh from the current instance.
    /// </summary>
    private static GameControler Controler => (GameControler)typeof(GameSceneScript)
        .GetField("controler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameSceneScript.Instance);

    /// <summary>
    /// My team bats in the top half when it attacks first.
    /// </summary>
    private static Player[] MyOrders => Controler.IsFirstAttack ? Controler.TopOrders : Controler.BottomOrders;

    /// <summary>「次へ」で自校の攻撃の采配の場面まで進める</summary>
    private static void NextToMyOffence()
    {
        // Presses Next at least once and stops when the current half is my team's; the scene check
        // makes a game that ends first fail instead of looping.
        do
        {
            Play.Run("call PaneOperationScript.OnBtnNext");
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        }
        while (Controler.IsTop != Controler.IsFirstAttack);
    }

    /// <summary>
    /// Returns the text after the path on its single line: for the line Canvas/PaneScore/Ining: 9回表
    /// it gives 9回表. Single throws if the line is missing or repeated.
    /// </summary>
    private static string Line(string shown, string path) => shown.Split('\n').Single(l => l.StartsWith(path + ": ")).Substring(path.Length + 2);

    [Fact]
    public void PracticeGameShowsBothOrdersAndTheScoreBoardAndTakesLineupChangesBeforePlayBall()
    {
        string shown = StartPracticeGame();
        // The opponent is loaded by the schedule's OtherTeamId so the names can be compared.
        School other = new SchoolDao().LoadSchool(GameSceneScript.Instance.GetNowSchedule().OtherTeamId);

        Assert.StartsWith("scene: GameScene", shown);
        Assert.Equal(9, shown.Split('\n').Count(l => l.StartsWith("Canvas/PaneMyOrder/RawPlayerGame(Clone)#")));
        Assert.Equal(9, shown.Split('\n').Count(l => l.StartsWith("Canvas/PaneOtherOrder/RawPlayerGame(Clone)#")));
        // Compared sorted, because which school is Top depends on who attacks first.
        Assert.Equal(new[] { GameData.GetMySchool().Name, other.Name }.OrderBy(n => n),
            new[] { Line(shown, "Canvas/PaneScore/Top/Name"), Line(shown, "Canvas/PaneScore/Bottom/Name") }.OrderBy(n => n));
        Assert.Contains("TextMessage: 試合開始前です。", shown);

        // プレイボール前: 控えを 9 番に入れる
        string bench = Line(Play.Run("call PaneOperationScript.OnBtnChangePlayer", "show"), "Canvas/PaneBench/BenchContent/RawPlayerGame(Clone)#0/DisplayName");
        // Row #8 is the ninth batter, as rows count from 0.
        string swapped = Play.Run("drag Canvas/PaneBench/BenchContent/RawPlayerGame(Clone)#0 Canvas/PaneMyOrder/RawPlayerGame(Clone)#8", "show");
        Assert.Equal(bench, Line(swapped, "Canvas/PaneMyOrder/RawPlayerGame(Clone)#8/DisplayName"));

        // 交代の途中でも「次へ」で試合が始まる (先発投手が決まり、ログが出る)
        string started = Play.Run("call PaneOperationScript.OnBtnNext", "show");
        Assert.False(GameSceneScript.Instance.IsPreGamePhase);
        Assert.True(((Pitcher)Controler.TopFielders[0]).IsStarter);
        Assert.DoesNotContain("試合開始前", started);
        Assert.Contains("Canvas/LogManager/LogContents/LogText(Clone)", started);
        // The controller's ninth batter is the substitute; display names are first and last names
        // joined by a space.
        Assert.Equal(bench, MyOrders[8].NameFirst + " " + MyOrders[8].NameLast);
    }

    [Fact]
    public void BuntOrderPlaysTheBatterAndComesBackToTheNextDecision()
    {
        StartPracticeGame();
        NextToMyOffence();
        Player batter = Controler.GetNowBatter();
        // The bunt's result is appended after the existing ones, so its index is the count before.
        int before = Controler.BattingResultList.Count;

        string shown = Play.Run("call PaneOperationScript.OnBtnBant", "show");

        BattingResult bunt = Controler.BattingResultList[before];
        Assert.Same(batter, bunt.Batter);
        // バントの結果 (成功・失敗・ファウルで追い込まれる) か、バントの前の四死球
        Assert.True(bunt.Log.Contains("バント") || bunt.ResultKind == BattingResult.Result.Ball4 || bunt.ResultKind == BattingResult.Result.DeadBall, bunt.Log);
        // The dump shows line breaks as a backslash and n, so the log is escaped the same way.
        Assert.Contains(bunt.LogExt.Replace("\n", "\\n"), shown);
        // No exception may have been caught while the bunt played.
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void PinchHitterTakesTheBatterPlaceAndTheBatterCannotComeBack()
    {
        StartPracticeGame();
        NextToMyOffence();
        Player batter = Controler.GetNowBatter();

        string bench = Play.Run("call PaneOperationScript.OnBtnChangeBatter", "show");
        Assert.Contains("TextMessage: ベンチから代打を選んでください", bench);
        string pinch = Line(bench, "Canvas/PaneBench/BenchContent/RawPlayerGame(Clone)#0/DisplayName");
        string shown = Play.Run("click Canvas/PaneBench/BenchContent/RawPlayerGame(Clone)#0", "show");

        Player hitter = Controler.GetNowBatter();
        Assert.Equal(pinch, hitter.NameFirst + " " + hitter.NameLast);
        Assert.Contains(batter.NameFirst + "に代わって代打、" + hitter.NameFirst + "。", shown);
        // The replaced batter's PositionInGame becomes -1.
        Assert.Equal(-1, batter.PositionInGame);

        // 退いた打者はベンチの同じ枠にいるが、タッチしても出られない
        string again = Play.Run("call PaneOperationScript.OnBtnChangeBatter", "click Canvas/PaneBench/BenchContent/RawPlayerGame(Clone)#0", "show");
        // The replaced batter stays in bench row #0, yet clicking it leaves the pinch hitter at
        // bat.
        Assert.Equal(batter.NameFirst + " " + batter.NameLast, Line(again, "Canvas/PaneBench/BenchContent/RawPlayerGame(Clone)#0/DisplayName"));
        Assert.Same(hitter, Controler.GetNowBatter());
        Assert.Equal(-1, batter.PositionInGame);
    }

    [Fact]
    public void FinishedPracticeGameShowsTheResultThenRecordsTheAtBatsAndDropsTheSchedule()
    {
        StartPracticeGame();
        GameControler controler = Controler;
        GameSchedule schedule = GameSceneScript.Instance.GetNowSchedule();

        // 「試合終了まで」: 1 秒後に勝敗の絵が出て、最後のスコアのまま 3 秒、それから練習画面に戻る
        Random.InitState(4);
        // Seed 4 fixes the simulated game so the inning and error checks come out the same on
        // every run.
        string shown = Play.Run("call PaneOperationScript.OnBtnFinish", "wait 60", "show");
        Assert.StartsWith("scene: GameScene", shown);
        // A win means my side, Top or Bottom by IsFirstAttack, has more points.
        bool isWin = controler.IsFirstAttack ? controler.PointTop > controler.PointBottom : controler.PointBottom > controler.PointTop;
        Image action = Object.FindObjectOfType<GameScene.GameActionView>().GetComponentsInChildren<Image>().Single(im => im.name == "ActionImage");
        Assert.Equal(isWin ? "WinSprite" : "LoseSprite", action.sprite.name);
        Assert.Contains("Canvas/PaneScore/Top/Total: " + controler.PointTop + "\n", shown);
        Assert.Contains("Canvas/PaneScore/Bottom/Total: " + controler.PointBottom + "\n", shown);
        // 後攻がリードして 9 回裏はない。自校の E は自校の野手に付いた失策
        Assert.Equal("9回表", Line(shown, "Canvas/PaneScore/Ining"));
        // My error column, Top or Bottom by IsFirstAttack, equals the errors recorded on my
        // players.
        Assert.Equal(GameData.GetMyPlayers().Sum(p => p.PlayerRecord.CountError).ToString(),
            Line(shown, "Canvas/PaneScore/" + (controler.IsFirstAttack ? "Top" : "Bottom") + "/Error"));

        // After the further wait the scene is back in training and the records have been written.
        Assert.StartsWith("scene: TrainingScene", Play.Run("wait 180", "show"));
        // Plate appearances are my half's results other than runner events, substitutions and
        // fouls; each must have added one to some player's BatterBox.
        int atBats = controler.BattingResultList.Count(r => r.IsTop == controler.IsFirstAttack && r.ResultKind != BattingResult.Result.RunnerOther
            && r.ResultKind != BattingResult.Result.RunnerSuccess && r.ResultKind != BattingResult.Result.RunnerOut
            && r.ResultKind != BattingResult.Result.ChangePlayer && r.ResultKind != BattingResult.Result.Foul);
        Assert.True(atBats > 0);
        Assert.Equal(atBats, GameData.GetMyPlayers().Sum(p => p.PlayerRecord.BatterBox));
        Assert.True(GameData.GetMyPlayers().Sum(p => p.PlayerRecord.ThrowIning) > 0);
        // The practice game's schedule entry is removed, and the manager's win and loss counts
        // stay at 0.
        Assert.DoesNotContain(schedule, GameData.GameScheduleList);
        Assert.Equal(0, GameData.GetManager().CountYearWin + GameData.GetManager().CountYearLoose);
    }

    [Fact]
    public void TournamentGameWonPutsTheNextRoundInTheSchedule()
    {
        Play.NewGame();
        Play.Run("call ModalPanel.OnBtnNoClicked");
        School me = GameData.GetMySchool();
        // Builds my state's local tournament and adds its games to the schedule; exactly one
        // scheduled game is a tournament game at this point.
        TournamentManager.CreateTournamentLocal(me.StateId, false);
        TournamentManager.TournamentToSchedule(GameData.GameScheduleList);
        GameSchedule first = GameData.GameScheduleList.Single(s => s.IsTournament);
        // The turn is moved to that game's day and the starting flag set before the tournament
        // scene loads.
        GameData.NowTurn = first.Turn;
        GameData.IsStartingTournamentGame = true;
        SceneManager.LoadScene("TournamentScene");
        Play.Run("show");
        Random.InitState(2);

        // Starts the game, simulates it to the end, then waits for the return to the tournament
        // screen.
        string shown = Play.Run("call TournamentSceneScript.OnBtnGameStartClicked", "call PaneOperationScript.OnBtnFinish", "wait 240", "show");

        Assert.StartsWith("scene: TournamentScene", shown);
        // The round-1 game with the scheduled id; it may not end in a tie.
        TournamentGame game = TournamentManager.GetTournamentGame(first.TournamentGameId, 1);
        Manager manager = GameData.GetManager();
        Assert.NotEqual(game.PointTop, game.PointBottom);
        Assert.DoesNotContain(first, GameData.GameScheduleList);
        // この種では自校が勝つ (負けた時は TournamentTests): 1 勝、2 回戦が予定に入る
        Assert.Same(me, game.Winner);
        Assert.Equal(new[] { 1, 0 }, new[] { manager.CountYearWin, manager.CountYearLoose });
        // My next game is the single round-2 game that lists my school, and its id must be in the
        // schedule.
        TournamentGame next = TournamentManager.TournamentTable[2].Single(g => g.TeamTop == me || g.TeamBottom == me);
        Assert.Contains(GameData.GameScheduleList, s => s.TournamentRound == 2 && s.TournamentGameId == next.Id);
    }

    /// <summary>
    /// 地区大会（10月、全国扱い）の決勝に勝つ: 打者と投手の成績、監督の戦績、春の甲子園の出場権、人気
    /// </summary>
    [Fact]
    public void WinningTheRegionalFinalRecordsFiguresCountersAndSpringKoushienEntry()
    {
        Play.NewGame();
        School me = GameData.GetMySchool();
        List<School> schools = new SchoolDao().LoadSchools(me.StateId).Where(s => s.Id != me.Id).ToList();
        School other = schools[0];
        // 7 × 4 × 7 + 3 gives turn 199.
        GameData.NowTurn = 7 * 4 * 7 + 3; // 1年目10月
        // My school is the bottom team of the final, so it does not attack first.
        var final = new TournamentGame { Id = 3, TeamTop = other, TeamBottom = me };
        // A hand-built table: both round-1 games already decided and the final as the only round-2
        // game.
        TournamentManager.TournamentTable = new Dictionary<int, List<TournamentGame>>
        {
            [1] = new List<TournamentGame>
            {
                new TournamentGame { Id = 1, TeamTop = me, TeamBottom = schools[1], PointTop = 5, PointBottom = 1 },
                new TournamentGame { Id = 2, TeamTop = other, TeamBottom = schools[2], PointTop = 4, PointBottom = 2 },
            },
            [2] = new List<TournamentGame> { final },
        };
        // The schedule entry points at round 2, game 3, on the current turn.
        GameSchedule schedule = new GameSchedule { Turn = GameData.NowTurn, OtherTeamId = other.Id, TournamentRound = 2, TournamentGameId = 3 };
        GameData.GameScheduleList = new List<GameSchedule> { schedule };
        SceneManager.LoadScene("GameScene");
        Play.Run("show");
        GameControler controler = Controler;
        Assert.False(controler.IsFirstAttack);

        Player batter = MyOrders[0];
        // My pitcher is the player in my order with PositionInGame 1.
        Player pitcher = MyOrders.First(p => p.PositionInGame == 1);
        Player[] others = controler.TopOrders;
        // Results are cleared so the records come only from the results added next.
        controler.BattingResultList.Clear();
        // With target base 2 here and the walk next, the batter gets 2 plate appearances, 1 at
        // bat, 1 hit, 1 walk and 2 total bases.
        AddResult(controler, BattingResult.Result.Hit, batter, others[0], false, 1, 2);        // 二塁打
        AddResult(controler, BattingResult.Result.Ball4, batter, others[0], false, 3);
        // My pitcher gets a strikeout in inning 1 and a home run in inning 2: 2 innings and 2
        // batters faced, as the two runner events add to neither.
        AddResult(controler, BattingResult.Result.StrikeK, others[0], pitcher, true, 1);
        AddResult(controler, BattingResult.Result.HomeRun, others[1], pitcher, true, 2);
        AddResult(controler, BattingResult.Result.RunnerOther, others[2], pitcher, true, 2);    // 暴投は失策でない
        controler.BattingResultList.Last().SubResult = BattingResult.Result.ThrowError;
        // This ThrowError gives my bottom side the error count of 1 on the board, while the top
        // stays at 0.
        AddResult(controler, BattingResult.Result.RunnerSuccess, others[2], pitcher, true, 2);  // 盗塁は打席に数えない。捕手の送球エラーは失策
        controler.BattingResultList.Last().SubResult = BattingResult.Result.ThrowError;
        // Bottom leads 2-1, so my school wins the final.
        controler.PointTop = 1;
        controler.PointBottom = 2;
        // Kept from before the end so the increments can be checked.
        int cooporate = me.Cooporate;
        int popular = me.Popular;

        // Runs the end-of-game handling directly on the results set above, with no play.
        GameSceneScript.Instance.DoEndGame();

        Assert.Empty(EngineLoop.Exceptions);
        string board = Play.Run("show");
        // The board shows the inning of the last recorded result, the top of the second.
        Assert.Equal(new[] { "0", "1", "2回表" }, new[] { Line(board, "Canvas/PaneScore/Top/Error"),
            Line(board, "Canvas/PaneScore/Bottom/Error"), Line(board, "Canvas/PaneScore/Ining") });
        Assert.Equal(new[] { 2, 1, 1, 1, 2 }, new[] { batter.PlayerRecord.BatterBox, batter.PlayerRecord.CountBat,
            batter.PlayerRecord.CountHit, batter.PlayerRecord.Count4Ball, batter.PlayerRecord.CountRuida });
        Assert.Equal(new[] { 2, 2, 1, 1 }, new[] { pitcher.PlayerRecord.ThrowIning, pitcher.PlayerRecord.ThrowBatter,
            pitcher.PlayerRecord.CountGetStrike, pitcher.PlayerRecord.CountHitted });
        Assert.Equal(new[] { 1, 2 }, new[] { final.PointTop, final.PointBottom });
        Manager manager = GameData.GetManager();
        // One win in the year, total and summer counters, one Koshien entry and no loss.
        Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { manager.CountYearWin, manager.CountTotalWin, manager.CountSummerYearWin,
            manager.CountEntryKoushien, manager.CountYearLoose });
        Assert.True(me.IsEntryFinal);
        Assert.Equal(cooporate + 1, me.Cooporate);
        Assert.Equal(popular, me.PopularPreGame);
        // Popular becomes 10 and its previous value is kept in PopularPreGame.
        Assert.Equal(10, me.Popular);
        Assert.Equal("春の甲子園出場決定", me.PopularEventText);
        // The schedule is empty, and the flags mark a return from a game and the end of the
        // tournament.
        Assert.Empty(GameData.GameScheduleList);
        Assert.True(GameData.IsFromGame);
        Assert.True(TournamentManager.IsTournamentEnd);
    }

    /// <summary>
    /// Sums the seven defensive skills so any defensive growth shows up as a difference.
    /// </summary>
    private static int Defence(Player p) => p.SkillPitchDefence + p.SkillCacth + p.Skill1B + p.Skill2B + p.Skill3B + p.SkillSS + p.SkillOutField;

    /// <summary>1 番 (打撃 10) が投手 (投球 pitching) から安打、myPoint 対 otherPoint で練習試合を終え、1 番の打撃と守備の伸びを返す</summary>
    private static (int Batting, int Defence) GrowthAfterPracticeGame(int pitching, int myPoint, int otherPoint)
    {
        Play.NewGame();
        School me = GameData.GetMySchool();
        School other = new SchoolDao().LoadSchools(me.StateId).First(s => s.Id != me.Id);
        // A schedule entry without tournament fields is a practice game.
        GameData.GameScheduleList = new List<GameSchedule> { new GameSchedule { Turn = GameData.NowTurn, OtherTeamId = other.Id } };
        SceneManager.LoadScene("GameScene");
        Play.Run("show");
        GameControler controler = Controler;
        Player batter = MyOrders[0];
        // Both senses at 40 and both batting skills at 10, so batting growth is the skill sum
        // minus 20.
        batter.SenceBatting = batter.SenceDefence = 40;
        batter.SkillBat = batter.SkillLongHit = 10;
        int defence = Defence(batter);
        // The pitcher whose SkillPitching is varied is slot 0 of the fielder array chosen by
        // IsFirstAttack, and is also the pitcher in the hit recorded next.
        Pitcher pitcher = (Pitcher)(controler.IsFirstAttack ? controler.BottomFielders : controler.TopFielders)[0];
        pitcher.SkillPitching = pitching;
        controler.BattingResultList.Clear();
        // One hit by my first batter in inning 1, in my half.
        AddResult(controler, BattingResult.Result.Hit, batter, pitcher, controler.IsFirstAttack, 1, 1);
        controler.PointTop = controler.IsFirstAttack ? myPoint : otherPoint;
        controler.PointBottom = controler.IsFirstAttack ? otherPoint : myPoint;

        GameSceneScript.Instance.DoEndGame();

        Assert.Empty(EngineLoop.Exceptions);
        // Returns the growth in batting skills and in total defence.
        return (batter.SkillBat + batter.SkillLongHit - 20, Defence(batter) - defence);
    }

    [Fact]
    public void CloseGameAgainstAStrongPitcherGrowsTheBatterAndHisDefence_ALopsidedOneLess()
    {
        // A 2-3 loss against pitching 40, a 12-0 win against pitching 40, and a 3-2 win against
        // pitching 5.
        var closeLoss = GrowthAfterPracticeGame(40, 2, 3);
        var lopsidedWin = GrowthAfterPracticeGame(40, 12, 0);
        var closeWinAgainstAWeakPitcher = GrowthAfterPracticeGame(5, 3, 2);

        Assert.True(closeLoss.Batting > lopsidedWin.Batting, closeLoss + " / " + lopsidedWin);
        Assert.True(closeLoss.Batting > closeWinAgainstAWeakPitcher.Batting, closeLoss + " / " + closeWinAgainstAWeakPitcher);
        // 守備は 3 点差以内なら、試合で守った位置だけ 1
        Assert.Equal(new[] { 1, 0, 1 }, new[] { closeLoss.Defence, lopsidedWin.Defence, closeWinAgainstAWeakPitcher.Defence });
    }

    /// <summary>
    /// Builds a result with the given kind, batter and pitcher, hit to center, sets its half and
    /// inning, and appends it to the controller's list.
    /// </summary>
    private static void AddResult(GameControler controler, BattingResult.Result kind, Player batter, Player pitcher, bool isTop, int ining, int batterBase = 0)
    {
        var result = new BattingResult(kind, BattingResult.Position.Center, batter, pitcher, (Pitcher)pitcher) { IsTop = isTop, Ining = ining };
        // Slot 0 holds the batter's target base, for example 2 for the double above; it stays 0
        // when not given.
        result.RunnerTargetBases[0] = batterBase;
        controler.BattingResultList.Add(result);
    }
}
