// 試合（GameScene）: GameControler の試合終了の規則、BattingControler のバントとエンドラン、試合後の記録
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
    // ---- GameControler の規則 ----------------------------------------------------------------

    private static List<Player> CreateTeam(School school, int startId)
    {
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
        var top = new School { Id = 1, Name = "先攻", Uniform = new Uniform() };
        var bottom = new School { Id = 2, Name = "後攻", Uniform = new Uniform() };
        GameData.SetSchool(top);
        List<Player> topPlayers = CreateTeam(top, 100);
        List<Player> bottomPlayers = CreateTeam(bottom, 200);
        GameData.SetMyPlayers(topPlayers);

        var game = new GameControler { IsFirstAttack = true, OtherPlayers = bottomPlayers };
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
        for (int i = 0; i < runners.Length; i++)
        {
            offence[i].NowRunnerBase = runners[i];
        }
        if (isTop) game.NowBatterTop = 3; else game.NowBatterBottom = 3;
        return game;
    }

    [Fact]
    public void BasesLoadedWalkInBottomNinthEndsTheGameWithX()
    {
        GameControler game = CreateGame(9, false, 3, 3, 1, 2, 3);

        Assert.Equal(GameControler.InterruptStatus.EndGame, game.RestartGame(GameControler.Operation.Walk));
        Assert.Equal(4, game.PointBottom);

        var scores = new List<Score> { new Score(), new Score() };
        game.SyncScores(scores);
        Assert.Equal("1X", scores[1].Point9);
    }

    [Fact]
    public void TenRunLeadEndsTheGameFromTheFifthInningOnly()
    {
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
        Assert.Equal(3, ninth.PointBottom);

        GameControler tenth = CreateGame(10, true, 3, 3, 1, 2, 3);
        Assert.NotEqual(GameControler.InterruptStatus.EndGame, tenth.RestartGame(GameControler.Operation.Walk));
        Assert.Equal(4, tenth.PointTop);
    }

    [Fact]
    public void GameTiedAfterTwelveInningsIsDecidedByTieBreak()
    {
        Random.InitState(15);
        GameControler game = CreateGame(13, true, 2, 2);

        Assert.Equal(GameControler.InterruptStatus.EndGame, game.RestartGame(GameControler.Operation.CompleteGame));
        Assert.True(game.DoneSuddenDeath);
        Assert.NotEqual(game.PointTop, game.PointBottom);
    }

    // ---- BattingControler: バントとエンドラン ----------------------------------------------

    private static List<BattingResult> Repeat(System.Func<Pitcher, Catcher, Player, Player[], BattingResult> bat)
    {
        Random.InitState(7);
        GameControler game = CreateGame(1, true, 0, 0);
        Player[] defence = game.TopFielders;
        // 球は速いが制球の悪い投手
        defence[0].Height = 180;
        defence[0].ThrowPow = 100;
        return Enumerable.Range(0, 300).Select(_ => bat((Pitcher)defence[0], (Catcher)defence[1], game.TopOrders[0], defence)).ToList();
    }

    [Fact]
    public void HitAndRunNeverWalksAndCanMissOrFoul()
    {
        var controler = new BattingControler();
        List<BattingResult> hitAndRun = Repeat((p, c, b, d) => controler.DoBatting(p, c, b, d, isOperatedHitAndRun: true, isExistRunner: true, isSituationNone: 1, isSettingTime: true));
        List<BattingResult> normal = Repeat((p, c, b, d) => controler.DoBatting(p, c, b, d));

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
        List<BattingResult> squeeze = Repeat((p, c, b, d) => controler.DoBant(p, c, b, d, isSqueeze: true, isSafty: false, true, 3, isNormal: false));
        List<BattingResult> sacrifice = Repeat((p, c, b, d) => controler.DoBant(p, c, b, d, isSqueeze: false, isSafty: false, true, 3, isNormal: true));

        Assert.DoesNotContain(squeeze, r => r.ResultKind == BattingResult.Result.Ball4);
        Assert.Contains(squeeze, r => r.ResultKind == BattingResult.Result.RunnerOther);
        Assert.Contains(sacrifice, r => r.ResultKind == BattingResult.Result.Ball4);
        Assert.DoesNotContain(sacrifice, r => r.ResultKind == BattingResult.Result.RunnerOther);
        Assert.Contains(sacrifice, r => r.ResultKind == BattingResult.Result.Foul && r.Log == "バント失敗！");
    }

    // ---- 試合後の記録 (GameSceneScript.DoEndGame) -------------------------------------------

    private School mySchool;
    private School otherSchool;
    private GameSchedule schedule;
    private GameSceneScript scene;
    private GameControler controler;

    /// <summary>
    /// 自校と相手校（Tmp/ に保存）を作り、今日の試合の GameScene を開く
    /// </summary>
    private void OpenGameScene(int round, int gameId, System.Action beforeStart = null)
    {
        EngineLoop.Reset();
        Random.InitState(3);
        SceneTable.Register();
        SceneContent.PrefabContents["RawPlayerGame"] = new[] { typeof(GameScene.RawPlayerGame), typeof(TouchPlayerScript),
            typeof(GameScene.DraggableRawPlayerGame), typeof(GameScene.DropFieldGamePlayerScript) };
        SceneContent.PrefabContents["PositionMarkGame"] = new[] { typeof(GameScene.PositionMarkGame),
            typeof(GameScene.DraggableGamePosition), typeof(GameScene.DropGamePositionScript) };
        GameData.NowTurn = 7 * 4 * 7 + 3; // 1年目10月
        GameData.IsFromGame = false;
        GameData.TutorialPhase = 99;

        mySchool = new School { Id = 1, Name = "自校", StateId = 13, Popular = 5, Cooporate = 5, Money = 5, Uniform = new Uniform() };
        otherSchool = new School { Id = 2, Name = "相手校", StateId = 14, Popular = 5, Cooporate = 5, Money = 5, Uniform = new Uniform() };
        GameData.SetSchool(mySchool);
        var manager = new Manager { NameFirst = "監督", NameLast = "太郎", SchoolBelong = mySchool };
        GameData.SetManager(manager);
        GameData.SetMyPlayers(DataCreater.InitPlayerList(mySchool, false, manager, DataCreater.CreateSpecialBallGacha(), 100));
        List<Manager> others = DataCreater.CreateManagerDatas(new List<School> { otherSchool });
        new SchoolDao().SaveTmpSchools(new List<School> { otherSchool });
        new ManagerDao().SaveTmpManagers(others);
        new PlayerDao().SaveTmpPlayers(DataCreater.InitAllPlayerList(others, DataCreater.CreateSpecialBallGacha()));

        schedule = new GameSchedule { Turn = GameData.NowTurn, OtherTeamId = otherSchool.Id, TournamentRound = round, TournamentGameId = gameId };
        GameData.GameScheduleList = new List<GameSchedule> { schedule, new GameSchedule { Turn = GameData.NowTurn + 7, OtherTeamId = 9 } };
        beforeStart?.Invoke();

        SceneContent.FieldPaths["PaneOperationScript.diamondView"] = "/DiamondView";
        SceneTable.Build("GameScene");
        // ダイアモンドの選手名プレートは名前とタッチの両方を持つ
        var diamond = (GameScene.DiamondView)typeof(GameSceneScript).GetField("diamondView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameSceneScript.Instance);
        var plates = (GameScene.RawPlayerGame[])typeof(GameScene.DiamondView).GetField("rawPlayers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(diamond);
        foreach (GameScene.RawPlayerGame plate in plates)
        {
            plate.gameObject.AddComponent<TouchPlayerScript>();
        }
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.Empty(EngineLoop.Exceptions);
        scene = GameSceneScript.Instance;
        controler = (GameControler)typeof(GameSceneScript).GetField("controler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
    }

    private Player[] MyOrders => controler.IsFirstAttack ? controler.TopOrders : controler.BottomOrders;

    private Player[] OtherOrders => controler.IsFirstAttack ? controler.BottomOrders : controler.TopOrders;

    private bool MyTop => controler.IsFirstAttack;

    private void AddResult(BattingResult.Result kind, Player batter, Player pitcher, bool isTop, int ining, int batterBase = 0)
    {
        var result = new BattingResult(kind, BattingResult.Position.Center, batter, pitcher, (Pitcher)pitcher) { IsTop = isTop, Ining = ining };
        result.RunnerTargetBases[0] = batterBase;
        controler.BattingResultList.Add(result);
    }

    /// <summary>
    /// 地区大会（10月、全国扱い）の決勝：1回戦は勝ち済み
    /// </summary>
    private TournamentGame final;

    private void CreateLocalFinal()
    {
        var a = new School { Id = 3, Name = "A校", Popular = 3 };
        var b = new School { Id = 4, Name = "B校", Popular = 3 };
        var first = new TournamentGame { Id = 1, TeamTop = mySchool, TeamBottom = a, PointTop = 5, PointBottom = 1 };
        var other = new TournamentGame { Id = 2, TeamTop = otherSchool, TeamBottom = b, PointTop = 4, PointBottom = 2 };
        final = new TournamentGame { Id = 3, TeamTop = otherSchool, TeamBottom = mySchool };
        TournamentManager.TournamentTable = new Dictionary<int, List<TournamentGame>>
        {
            [1] = new List<TournamentGame> { first, other },
            [2] = new List<TournamentGame> { final },
        };
    }

    [Fact]
    public void WinningTheLocalFinalRecordsFiguresCountersAndSpringKoushienEntry()
    {
        OpenGameScene(2, 3, CreateLocalFinal);
        Assert.False(MyTop);
        Assert.True(scene.IsPreGamePhase);

        Player batter = MyOrders[0];
        Player pitcher = MyOrders.First(p => p.PositionInGame == 1);
        controler.BattingResultList.Clear();
        AddResult(BattingResult.Result.Hit, batter, OtherOrders[0], false, 1, 2);        // 二塁打
        AddResult(BattingResult.Result.Ball4, batter, OtherOrders[0], false, 3);
        AddResult(BattingResult.Result.StrikeK, OtherOrders[0], pitcher, true, 1);
        AddResult(BattingResult.Result.HomeRun, OtherOrders[1], pitcher, true, 2);
        AddResult(BattingResult.Result.RunnerSuccess, OtherOrders[2], pitcher, true, 2);  // 盗塁は打席に数えない
        controler.PointTop = 1;
        controler.PointBottom = 2;
        int cooporate = mySchool.Cooporate;

        scene.DoEndGame();

        Assert.Empty(EngineLoop.Exceptions);
        Assert.Equal(new[] { 2, 1, 1, 1, 2 }, new[] { batter.PlayerRecord.BatterBox, batter.PlayerRecord.CountBat,
            batter.PlayerRecord.CountHit, batter.PlayerRecord.Count4Ball, batter.PlayerRecord.CountRuida });
        Assert.Equal(new[] { 2, 2, 1, 1 }, new[] { pitcher.PlayerRecord.ThrowIning, pitcher.PlayerRecord.ThrowBatter,
            pitcher.PlayerRecord.CountGetStrike, pitcher.PlayerRecord.CountHitted });
        Assert.Equal(1, final.PointTop);
        Assert.Equal(2, final.PointBottom);
        Manager manager = GameData.GetManager();
        Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { manager.CountYearWin, manager.CountTotalWin, manager.CountSummerYearWin,
            manager.CountEntryKoushien, manager.CountYearLoose });
        Assert.True(mySchool.IsEntryFinal);
        Assert.Equal(cooporate + 1, mySchool.Cooporate);
        Assert.Equal(cooporate, mySchool.CooporatePreGame);
        Assert.Equal(5, mySchool.PopularPreGame);
        Assert.Equal(10, mySchool.Popular);
        Assert.Equal("春の甲子園出場決定", mySchool.PopularEventText);
        Assert.DoesNotContain(schedule, GameData.GameScheduleList);
        Assert.Single(GameData.GameScheduleList);
        Assert.True(GameData.IsFromGame);
        Assert.True(TournamentManager.IsTournamentEnd);
    }

    [Fact]
    public void LosingCountsALossAndAnUpsetLowersPopularity()
    {
        OpenGameScene(2, 3, CreateLocalFinal);
        otherSchool.Popular = 2;
        controler.BattingResultList.Clear();
        controler.PointTop = 3;
        controler.PointBottom = 0;

        scene.DoEndGame();

        Manager manager = GameData.GetManager();
        Assert.Equal(new[] { 0, 0, 1 }, new[] { manager.CountYearWin, manager.CountTotalWin, manager.CountYearLoose });
        Assert.False(mySchool.IsEntryFinal);
        Assert.Equal(4, mySchool.Popular);
        Assert.Equal("", mySchool.PopularEventText);
    }

    [Fact]
    public void PracticeGamePlayedToTheEndRecordsEveryPlateAppearanceAndNoCounters()
    {
        OpenGameScene(0, 0);

        scene.GetComponentInChildren<PaneOperationScript>(true).OnBtnFinish();

        Assert.Empty(EngineLoop.Exceptions);
        Assert.False(scene.IsPreGamePhase);
        Assert.NotEqual(controler.PointTop, controler.PointBottom);
        int myPlateAppearances = controler.BattingResultList.Count(r => r.IsTop == MyTop && r.Batter.SchoolBelong.Id == mySchool.Id
            && r.ResultKind != BattingResult.Result.RunnerOther && r.ResultKind != BattingResult.Result.RunnerSuccess
            && r.ResultKind != BattingResult.Result.RunnerOut && r.ResultKind != BattingResult.Result.ChangePlayer
            && r.ResultKind != BattingResult.Result.Foul);
        Assert.True(myPlateAppearances > 0);
        Assert.Equal(myPlateAppearances, GameData.GetMyPlayers().Sum(p => p.PlayerRecord.BatterBox));
        Assert.True(GameData.GetMyPlayers().Sum(p => p.PlayerRecord.ThrowIning) > 0);
        Assert.Equal(0, GameData.GetManager().CountTotalWin + GameData.GetManager().CountYearLoose);
        Assert.DoesNotContain(schedule, GameData.GameScheduleList);
        Assert.True(GameData.IsFromGame);
    }
}
