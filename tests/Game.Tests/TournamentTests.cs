// 練習試合の申し込み、大会の抽選とトーナメント表、大会情報、試合の日、大会前の特訓（TrainingScene と TournamentScene）
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TournamentTests
{
    private const string Bracket = "Canvas/WinLinesRound/Part01/RawSchool";

    /// <summary>時間を進め、出てくる窓に答えていく（はい・OK、結果を閉じる、メッセージを送る）。TrainingScene を離れるか窓がなくなるまで</summary>
    private static string AdvanceWeek()
    {
        string log = Play.Run("call AdvanceDates.OnAdvanceDateButtonClick");
        for (int k = 0; k < 60; k++)
        {
            string shown = Play.Run("show");
            log += shown;
            if (!shown.StartsWith("scene: TrainingScene")) break;
            if (shown.Contains("ModalPanelObject/Message")) Play.Run("call ModalPanel.OnBtnYesClicked", "call ModalPanel.OnBtnOkClicked");
            else if (shown.Contains("Canvas/PaneResult/")) Play.Run("call PaneTrainResultScript.OnBtnClose");
            else if (shown.Contains("PaneEventMessage/Panel/Panel/TxtMessage")) Play.Run("call PaneEventMessageScript.OnBtnNext");
            else break;
        }
        return log;
    }

    /// <summary>6月第3週（春の練習試合は済んだことにして飛ばす）から一週間進めて、6月第4週の抽選の日まで</summary>
    private static string ToLotteryDay()
    {
        Play.NewGameWithoutTutorial();
        GameData.NowTurn = 98;
        Play.Run("call AdvanceDates.OnUpButtonClick");
        return AdvanceWeek();
    }

    private static TournamentGame MyFirstGame => TournamentManager.TournamentTable[1][0];

    // ---- 仕事 ----------------------------------------------------------------------------------

    [Fact]
    public void PracticeGameIsBookedForTheWeekEndAndASecondRequestIsRefused()
    {
        Play.NewGameWithoutTutorial();
        string list = Play.Run("call TrainingSceneScript.OnBtnRequestGame", "show");
        // 学校リストの最後の2校はいつでも受けてくれる
        string plate = list.Split('\n').Last(l => l.Contains("PaneSchoolList/ScrollView/Viewport/Content/RawSchool(Clone)"));
        string name = plate.Substring(plate.IndexOf(": ") + 2);
        string shown = Play.Run("click " + plate.Substring(0, plate.IndexOf("/Text:")), "show");
        for (int k = 0; k < 6 && !shown.Contains("練習試合を申し込みますか？"); k++) shown = Play.Run("call PaneEventMessageScript.OnBtnNext", "show");
        shown = Play.Run("call ModalPanel.OnBtnYesClicked", "show");

        Assert.Contains("今週末、" + name + "さんとの練習試合が決定しました。", shown);
        GameSchedule game = Assert.Single(GameData.GameScheduleList);
        Assert.Equal((GameData.NowTurn + 6, false), (game.Turn, game.IsTournament));

        shown = Play.Run("call PaneEventMessageScript.OnBtnNext", "call TrainingSceneScript.OnBtnRequestGame", "show");
        Assert.Contains("ModalPanelObject/Message: 来週は既に予定が入っています。", shown);
        Assert.Single(GameData.GameScheduleList);
    }

    [Fact]
    public void TheDrawHappensOnceOnTheLotteryMonday()
    {
        string log = ToLotteryDay();

        Assert.Equal((6, 4), (GameData.NowMonth, GameData.NowWeek));
        Assert.Contains("組み合わせが決まりました！", log);
        Assert.DoesNotContain("抽選中", log);
        GameSchedule first = Assert.Single(GameData.GameScheduleList);
        Assert.Equal((1, MyFirstGame.Id), (first.TournamentRound, first.TournamentGameId));
        Assert.Equal(GameData.GetMySchool().Id, MyFirstGame.TeamTop.Id);
        Assert.Equal(MyFirstGame.TeamBottom.Id, first.OtherTeamId);
    }

    [Fact]
    public void TournamentInformationShowsTheBracketAndATouchedSchool()
    {
        ToLotteryDay();
        string shown = Play.Run("call TrainingSceneScript.BtnTournamentClick", "show");
        Assert.Contains("scene: TournamentScene", shown);
        Assert.Contains(Bracket + "0/Text: " + GameData.GetMySchool().Name, shown);
        Assert.Contains(Bracket + "1/Text: " + MyFirstGame.TeamBottom.Name, shown);
        Assert.Contains("Canvas/BackButton/Text: 戻る", shown);

        shown = Play.Run("click " + Bracket + "1", "show");
        Assert.Contains("Canvas/PaneSchool/DspSchoolNameText: " + MyFirstGame.TeamBottom.Name, shown);

        Assert.StartsWith("scene: TrainingScene", Play.Run("click Canvas/BackButton", "show"));
    }

    [Fact]
    public void RivalTrainingIsChosenOnTheBracketAndResolvedTheNextMonday()
    {
        ToLotteryDay();
        string shown = AdvanceWeek();
        Assert.Contains("scene: TournamentScene", shown);
        Assert.Contains("Toggle0/Label: ライバル校対策", shown);

        School rival = MyFirstGame.TeamBottom;
        shown = Play.Run("call PaneEventMessageScript.OnBtnNext", "click " + Bracket + "1", "click Canvas/BackButton", "show");
        Assert.Contains(rival.Name + "を最大の敵と考えてるのですね。", shown);
        Assert.StartsWith("scene: TrainingScene", Play.Run("call PaneEventMessageScript.OnBtnNext", "show"));
        Assert.Equal((1, rival.Id), (GameData.GetMySchool().SpecialTrainingId, GameData.GetMySchool().SpecialTrainingRivalId));

        string log = AdvanceWeek();
        Assert.Equal((7, 1), (GameData.NowMonth, GameData.NowWeek));
        Assert.Contains(rival.Name + (GameData.GetMySchool().CounteredRivalId == rival.Id ? "の情報は集まった" : "、全く隙が見つからない"), log);
        Assert.Equal(0, GameData.GetMySchool().SpecialTrainingId);
    }

    [Fact]
    public void SkillTrainingTiresTheStudentsAndItsResultNamesTheTraining()
    {
        ToLotteryDay();
        AdvanceWeek();
        // 「新球やスキル獲得」
        Play.Run("set Canvas/PaneEventMessage/Panel/PaneToggle/Toggle2 true", "call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext");
        Assert.Equal(3, GameData.GetMySchool().SpecialTrainingId);
        Assert.All(GameData.GetMyPlayers(), p => Assert.Equal(p.ToughnessWithRusty, p.NowEnergy));

        string log = AdvanceWeek();
        Assert.Contains("Canvas/PaneResult/TitleText: 特訓の結果", log);
        Assert.Contains("（特訓）\\n「", log);
        Assert.All(GameData.GetMyPlayers(), p => Assert.True(p.NowEnergy < p.ToughnessWithRusty, p.NameFull));
    }

    [Fact]
    public void OnTheGameDayTheMatchDialogStartsTheGameAndTheOtherGameOfTheRoundGetsItsScore()
    {
        ToLotteryDay();
        AdvanceWeek();
        // 特訓は「いつも通り」
        Play.Run("set Canvas/PaneEventMessage/Panel/PaneToggle/Toggle5 true", "call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext");
        Assert.Equal(6, GameData.GetMySchool().SpecialTrainingId);
        TournamentGame other = TournamentManager.TournamentTable[1][1];
        string shown = AdvanceWeek();
        for (int k = 0; k < 3 && !shown.Contains("scene: TournamentScene"); k++) shown = AdvanceWeek();

        Assert.Contains("Canvas/GameStartDialogObj/MatchSubjectText: 北北海道地区予選   1回戦", shown);
        Assert.Contains("GameStartDialogObj/RawSchoolVsRight/Text: " + MyFirstGame.TeamBottom.Name, shown);
        Assert.Null(other.Winner);   // 他校同士の試合は自校の試合と同じ頃に進む

        Assert.StartsWith("scene: GameScene", Play.Run("call TournamentSceneScript.OnBtnGameStartClicked", "show"));
        shown = Play.Run("call PaneOperationScript.OnBtnFinish", "wait 600", "show");
        Assert.StartsWith("scene: TournamentScene", shown);
        Assert.NotNull(other.Winner);
        Assert.Contains("Canvas/WinLinesRound/PointObj(Clone)#3: ", shown);
        // この種では自校が負ける (勝った時は GameSceneTests): 1 敗、大会の予定は残らない
        Assert.NotSame(GameData.GetMySchool(), MyFirstGame.Winner);
        Assert.Equal(1, GameData.GetManager().CountYearLoose);
        Assert.DoesNotContain(GameData.GameScheduleList, s => s.IsTournament);

        // 表をセーブして読み直しても同じ (次の回戦の試合は元の試合を番号で指す)
        var dao = new TournamentDao();
        dao.SaveTournament("大会", TournamentManager.TournamentTable);
        List<School> schools = TournamentManager.TournamentTable.Values.SelectMany(games => games).SelectMany(g => new[] { g.TeamTop, g.TeamBottom }).Distinct().ToList();
        Assert.Equal(dao.CreateSaveData(TournamentManager.TournamentTable), dao.CreateSaveData(dao.LoadTournament("大会", schools)));
    }

    // ---- 規則 ----------------------------------------------------------------------------------

    private static void CreateTournamentTable(List<School> schools, int maxRound, int stateId, bool isSheed)
    {
        typeof(TournamentManager).GetMethod("CreateTournamentTable", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { schools, maxRound, stateId, isSheed });
    }

    [Fact]
    public void TheTableHoldsMyPathWithTheTwoStrongestSchoolsKeptForTheLastRounds()
    {
        var mine = new School { Id = 100, Name = "自校" };
        GameData.SetSchool(mine);
        // 強さ（Compare）は TmpBattery で大きく離す: Id が大きいほど強い
        List<School> schools = Enumerable.Range(1, 12).Select(i => new School { Id = i, Name = "学校" + i, TmpBattery = 40 * i }).ToList();
        TournamentManager.TournamentTable = new Dictionary<int, List<TournamentGame>>();

        CreateTournamentTable(schools, 5, 1, true);

        var table = TournamentManager.TournamentTable;
        Assert.Equal(new[] { 1, 2, 3, 4 }, table.Keys.OrderBy(k => k));
        Assert.Equal(new[] { 2, 1, 1, 1 }, table.Keys.OrderBy(k => k).Select(k => table[k].Count));
        Assert.Same(mine, table[1][0].TeamTop);
        List<School> entered = table.Values.SelectMany(g => g).SelectMany(g => new[] { g.TeamTop, g.TeamBottom }).ToList();
        Assert.Equal(entered.Count, entered.Distinct().Count());
        Assert.Contains(table[4][0].TeamBottom.Id, new[] { 12 });
        Assert.Equal(11, table[3][0].TeamBottom.Id);
        Assert.DoesNotContain(table[1][0].TeamBottom.Id, new[] { 10, 11, 12 });
        Assert.All(table.Values.SelectMany(g => g), g => Assert.Equal((1, true), (g.StateId, g.IsSheed)));
    }

    [Fact]
    public void MaxRoundDependsOnThePrefectureAndSeedingOrOnTheMonth()
    {
        Assert.Equal((5, 4), (TournamentManager.GetMaxRound(35, false), TournamentManager.GetMaxRound(35, true)));
        Assert.Equal((6, 5), (TournamentManager.GetMaxRound(4, false), TournamentManager.GetMaxRound(4, true)));
        Assert.Equal((7, 6), (TournamentManager.GetMaxRound(13, false), TournamentManager.GetMaxRound(13, true)));
        Assert.Equal(5, TournamentManager.GetMaxRound(1, false));

        TournamentManager.TournamentTable = new Dictionary<int, List<TournamentGame>>();
        GameData.NowTurn = 5 * 28;   // 8月
        Assert.Equal(6, TournamentManager.GetMaxRound(0, false));
        GameData.NowTurn = 12 * 28;  // 3月
        Assert.Equal(5, TournamentManager.GetMaxRound(0, false));
        GameData.NowTurn = 7 * 28;   // 10月（地区大会）
        Assert.Equal(2, TournamentManager.GetMaxRound(0, false));
    }

    [Fact]
    public void APracticeGameIsRefusedByAFarMorePopularSchoolOrWhenNeitherSideHasAGround()
    {
        Play.NewGameWithoutTutorial();
        Play.Run("call TrainingSceneScript.OnBtnRequestGame");
        var list = Object.FindObjectOfType<PaneSchoolListScript>();
        School mine = GameData.GetMySchool();
        mine.ItemList = new List<Item>();
        string Answer(School school)
        {
            list.CheckGameEnable(school);
            return Play.Run("show").Split('\n').Single(l => l.Contains("PaneEventMessage/Panel/Panel/TxtMessage"));
        }

        Assert.Contains("レベル差がありすぎる", Answer(new School { Name = "強豪", Popular = mine.Popular + 4, IsProduceGround = true }));
        Assert.Contains("我が校にはグラウンドがありません", Answer(new School { Name = "近所", Popular = mine.Popular + 3 }));
        // 最後の2校（申し込みを受けてくれる）は人気の差があっても断らない
        Assert.Contains("是非うちと練習試合したい", Answer(new School { Name = "名門", Popular = mine.Popular + 4, ProduceGroundStatus = 2 }));
        mine.ItemList = new List<Item> { new Item { Id = 2 } };
        Assert.Contains("我が校のグラウンドを使いたい", Answer(new School { Name = "近所", Popular = mine.Popular }));
    }

    [Fact]
    public void DoOtherGamePlaysTheRoundsOtherGameAndSchedulesMyNextGameAgainstItsWinner()
    {
        Play.NewGameWithoutTutorial();
        School mine = GameData.GetMySchool();
        TournamentManager.CreateTournamentLocal(mine.StateId, false);
        MyFirstGame.PointTop = 5;   // 自校の勝ち
        MyFirstGame.PointBottom = 1;
        TournamentGame other = TournamentManager.TournamentTable[1][1];

        TournamentManager.DoOtherGame(1, mine);

        Assert.NotNull(other.Winner);
        TournamentGame next = TournamentManager.TournamentTable[2].Single(g => g.TeamUpper == mine);
        Assert.Same(other.Winner, next.TeamLower);
        Assert.Null(next.Winner);
        GameSchedule schedule = Assert.Single(GameData.GameScheduleList, s => s.TournamentRound == 2);
        Assert.Equal((other.Winner.Id, GameData.NowTurn + 2), (schedule.OtherTeamId, schedule.Turn));
    }

    [Fact]
    public void AfterMyLossTheRestOfTheTournamentIsPlayedToTheFinal()
    {
        Play.NewGameWithoutTutorial();
        School mine = GameData.GetMySchool();
        TournamentManager.CreateTournamentLocal(mine.StateId, false);
        int maxRound = TournamentManager.GetMaxRound(mine.StateId, false);
        MyFirstGame.PointTop = 1;   // 自校の負け
        MyFirstGame.PointBottom = 5;

        TournamentManager.DoOtherGame(1, MyFirstGame.TeamBottom, false);
        TournamentManager.DoOtherGames();

        Assert.True(TournamentManager.IsTournamentEnd);
        Assert.All(TournamentManager.TournamentTable.Values.SelectMany(g => g), g => Assert.NotNull(g.Winner));
        Assert.NotNull(Assert.Single(TournamentManager.TournamentTable[maxRound]).Winner);
        Assert.DoesNotContain(GameData.GameScheduleList, s => s.IsTournament);
    }
}
