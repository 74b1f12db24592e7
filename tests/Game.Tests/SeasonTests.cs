/*
 * Drives a new game's training scene through its seasonal events one week at a time, then checks
 * the texts shown and the game data left behind. Most scenario tests call Start, move
 * GameData.NowTurn to just before an event with Turn, and call Week. Week clicks the advance
 * button and lets Answer click through modal dialogs, result panes and event messages until a
 * choice is offered or nothing is left. Rule tests set numbers by hand and then call
 * TrainingSceneScript's private methods through Invoke, or GameData's calendar checks. Every test
 * works on the shared static GameData and the active scene, so each one begins by building a fresh
 * game.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>季節の行事: 冬の練習、フォーム改造、年度末と監督の成長、卒業・ドラフト・新入生、他校の入れ替え、設備、エンディング</summary>
public class SeasonTests
{
    /// <summary>1 年目の month 月 week 週の月曜 (月 = ターン / 28 の 3 月始まり、年度は 4 月から)</summary>
    private static int Turn(int month, int week, int year = 1) => ((month >= 4 ? month - 3 : month + 9) + (year - 1) * 12) * 28 + (week - 1) * 7;

    /// <summary>新しいゲームの練習画面。説明は受けず、進める期間を 1 週間にする</summary>
    private static void Start()
    {
        Play.NewGame();
        // Declining the opening modal can raise further windows, so whatever it shows is passed
        // through Answer before the period is changed.
        Answer(Play.Run("call ModalPanel.OnBtnNoClicked"));
        Play.Run("call Training.AdvanceDates.OnUpButtonClick");
    }

    /// <summary>一週進め、出てきたものに答える (確認は「はい」、結果は閉じる、会話は次へ)。選択肢の会話で止まる。見えたものを返す</summary>
    private static string Week() => Answer(Play.Run("call Training.AdvanceDates.OnAdvanceDateButtonClick"));

    private static string Answer(string shown)
    {
        // Runs at most 60 rounds and only while the training scene is active, so a move to another
        // scene (for example the ending) ends the loop and keeps what was collected.
        for (int i = 0; i < 60 && SceneManager.GetActiveScene().name == "TrainingScene"; i++)
        {
            var modal = Object.FindObjectOfType<ModalPanel>();
            if (modal != null && modal.IsPanelActive())
            {
                // Yes confirms two-button questions. If the panel is still up afterwards, it was a
                // one-button notice that needs OK instead.
                shown += Play.Run("show", "call ModalPanel.OnBtnYesClicked");
                if (modal.IsPanelActive()) shown += Play.Run("call ModalPanel.OnBtnOkClicked");
            }
            else if (Object.FindObjectOfType<TrainingResult.PaneTrainResultScript>() != null)
            {
                shown += Play.Run("call PaneTrainResultScript.OnBtnClose");
            }
            else if (Object.FindObjectOfType<PaneEventMessageScript>() != null)
            {
                string s = Play.Run("show");
                shown += s;
                // A pane with toggles is a choice the test must make itself, so the loop stops
                // here and leaves the message open.
                if (s.Contains("PaneToggle/Toggle0")) break;
                shown += Play.Run("call PaneEventMessageScript.OnBtnNext");
            }
            else break;
        }
        return shown;
    }

    /// <summary>
    /// Calls a non-public instance method of the TrainingSceneScript in the scene and picks the
    /// overload by the runtime types of args. A null argument can't be passed, because its type is
    /// read.
    /// </summary>
    private static T Invoke<T>(string method, params object[] args) =>
        (T)typeof(TrainingSceneScript).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, args.Select(a => a.GetType()).ToArray())
            .Invoke(Object.FindObjectOfType<TrainingSceneScript>(), args);

    /// <summary>
    /// Sums thirteen ability values over the whole roster, giving one number that moves whenever
    /// any training changes any player.
    /// </summary>
    private static int Stats() => GameData.GetMyPlayers().Sum(p => p.Strength + p.RunSpeed + p.ThrowPow + p.Toughness
        + p.SkillBat + p.SkillInField + p.SkillOutField + p.Skill1B + p.Skill2B + p.Skill3B + p.SkillSS + p.SkillCacth + p.SkillPitchDefence);

    [Fact]
    public void Winter_MenuInDecember_ChosenTrainingUntilFebruary()
    {
        Start();
        // The prefecture is set before the turn so that December offers the winter menu this test
        // expects.
        GameData.GetMySchool().StateId = 16;                // 神奈川 (雪国でない)
        GameData.NowTurn = Turn(11, 4);
        // Turn(11, 4) is turn 8 * 28 + 21 = 245, the last week of November, so this single week
        // reaches December and its menu.
        string menu = Week();
        Assert.Contains("何をさせましょうか？", menu);
        Assert.Contains("Toggle1/Label: 身体＋守備強化", menu);

        // Toggle0 is selected by default, so it is switched off before Toggle1 is switched on.
        // Next then submits the choice.
        string chosen = Answer(Play.Run("set Canvas/PaneEventMessage/Panel/PaneToggle/Toggle0 off",
            "set Canvas/PaneEventMessage/Panel/PaneToggle/Toggle1 on", "call PaneEventMessageScript.OnBtnNext"));
        Assert.Contains("寒くてもボールを常に触っていた方がいいですよね。", chosen);
        // The second toggle, 身体＋守備強化, is stored as winter training id 2.
        Assert.Equal(2, GameData.GetMySchool().WinterTrainingId);

        // 冬の間は選んだ練習だけ (練習場の練習は使わない)。2 月 1 週に終わる
        int before = Stats();
        string weeks = "";
        while (GameData.NowTurn < Turn(2, 1)) weeks += Week();
        // Any change to the summed abilities shows that the chosen winter training ran in the
        // weeks up to turn Turn(2, 1) = 308.
        Assert.NotEqual(before, Stats());
        Assert.Contains("２月になりました。まだ寒いですが、待ちに待った球春ですね！", weeks);
        // The winter choice is cleared once February arrives.
        Assert.Equal(0, GameData.GetMySchool().WinterTrainingId);
    }

    [Fact]
    public void StyleChange_AcceptedOnMonday_CompletedTheWeekAfter()
    {
        Start();
        Player player = GameData.GetMyPlayers()[0];
        // The target batter type always differs from the current one: Slugger becomes Average, and
        // any other type becomes Slugger.
        player.ChallangingBatterType = player.GetBatterType() == Player.BatterType.Slugger ? Player.BatterType.Average : Player.BatterType.Slugger;
        // ShowChangeStyleMessage reads its subject from the private eventPersonList, so the player
        // is put there through reflection.
        typeof(TrainingSceneScript).GetField("eventPersonList", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(Object.FindObjectOfType<TrainingSceneScript>(), new List<Person> { player });

        string asked = Answer(Play.Run("call TrainingSceneScript.ShowChangeStyleMessage"));
        Assert.Contains("を目指したくて…今のフォームを変えようかと思うんですが…", asked);
        Assert.Contains("Toggle0/Label: よし、やってみろ", asked);
        Answer(Play.Run("call PaneEventMessageScript.OnBtnNext"));
        // Accepting with the default Toggle0 stamps the current turn as the start of the change.
        // The cast shows that roster players are Pitcher objects.
        Assert.Equal(GameData.NowTurn, ((Pitcher)player).ChallangingArmAngleTurn);

        string done = Week();
        Assert.Matches("このフォーム…(いいかも|ダメかも|こんなもんかなあ)", done);
        Assert.Equal(Player.BatterType.None, player.ChallangingBatterType);
        // One week later the change is done: the target type is None and the start turn is back to
        // 0.
        Assert.Equal(0, ((Pitcher)player).ChallangingArmAngleTurn);
    }

    [Fact]
    public void YearEnd_BonusPointsRaiseManagerSkills_OverspendRefused()
    {
        Start();
        // Turn(3, 4) is the last week of year 1, so the next week is the year-end review.
        GameData.NowTurn = Turn(3, 4);
        GameData.GetManager().CountYearWin = 3;
        GameData.GetManager().CountYearLoose = 1;
        string review = Week();
        Assert.Contains("監督、一年間お疲れさまでした。", review);
        // Three wins and one loss give 40 points, the upper bound that
        // CalcBonus_WinsMinusLossesAgainstManagerPower_Between0And40 shows.
        Assert.Contains("今季は公式戦3勝したので、ボーナスが40ポイントあります。", review);
        Assert.Contains("Canvas/PaneManager/DspTotalBonusText: 40", Play.Run("show"));
        // The season's win count is reset as soon as the review has used it.
        Assert.Equal(0, GameData.GetManager().CountYearWin);

        // 走塁 10 + 打撃 10×2 + バッテリー 10×2 = 50 > 40
        string over = Play.Run("set Canvas/PaneManager/DropRun 10", "set Canvas/PaneManager/DropBat 10", "set Canvas/PaneManager/DropBattery 10",
            "call PaneManagerScript.OnBtnDecideClicked", "show");
        Assert.Contains("使用ボーナスがオーバーしています。", over);
        Play.Run("call ModalPanel.OnBtnOkClicked");
        Assert.Equal(0, GameData.GetManager().SkillRun);

        // Dropping battery to 0 leaves 10 + 10×2 = 30, which fits within 40, so confirmation is
        // asked instead.
        string ok = Play.Run("set Canvas/PaneManager/DropBattery 0", "call PaneManagerScript.OnBtnDecideClicked", "show");
        Assert.Contains("これでよろしいですか？", ok);
        Play.Run("call ModalPanel.OnBtnYesClicked");
        // Skills change only after Yes. The refused attempt above left SkillRun at 0.
        Assert.Equal(10, GameData.GetManager().SkillRun);
        Assert.Equal(10, GameData.GetManager().SkillBat);
        Assert.Equal(0, GameData.GetManager().SkillBattery);
        Assert.Null(Object.FindObjectOfType<PaneManagerScript>());
    }

    [Fact]
    public void Graduation_ThirdYearsLeave_AndAreWrittenWithTheirFuture()
    {
        // 練習試合をしてから (セーブもロードもせずに) 卒業: 3 年生はその日の成績で評価され、その成績で書かれる
        GameSceneTests.StartPracticeGame();
        Answer(Play.Run("call PaneOperationScript.OnBtnFinish", "wait 300"));
        // Keys each third-year's id to the plate appearances from the practice game that was just
        // played, before anything is saved or loaded.
        Dictionary<int, int> thirds = GameData.GetMyPlayers().Where(p => p.GetGrade(1) == 3).ToDictionary(p => p.Id, p => p.PlayerRecord.BatterBox);
        Assert.Contains(thirds.Values, boxes => boxes > 0);
        GameData.NowTurn = Turn(7, 1);
        Assert.Contains("今日で３年生は引退ですね。", Week());

        // Graduates leave the active roster but remain in the store of all players, where the next
        // check finds them.
        Assert.DoesNotContain(GameData.GetMyPlayers(), p => thirds.ContainsKey(p.Id));
        List<Player> all = new PlayerDao().LoadTmpMyAllPlayers();
        // Each graduate gets a future path, and its record still holds the same-day BatterBox
        // captured above.
        Assert.All(all.Where(p => thirds.ContainsKey(p.Id)), p =>
        {
            Assert.NotEqual(PlayerRecord.FuturePathBase.NONE, p.PlayerRecord.FuturePathBaseEnum);
            Assert.NotEqual(PlayerRecord.FuturePath.NONE, p.PlayerRecord.FuturePathEnum);
            Assert.Equal(thirds[p.Id], p.PlayerRecord.BatterBox);
        });
        // The store must hold as many entries for these ids as there were graduates.
        Assert.Equal(thirds.Count, all.Count(p => thirds.ContainsKey(p.Id)));
    }

    [Fact]
    public void Draft_InNovemberWeek3_AnnouncesTheGraduatePickedByThePros()
    {
        Start();
        // 夏に卒業した 3 年生のうち一人がプロ上位の評価 (その後にセーブしたゲームが持つ状態)
        var dao = new PlayerDao();
        List<Player> all = dao.LoadTmpMyAllPlayers();
        // The pick comes from the stored list, so the flags set on it are what SaveTmpMyAllPlayers
        // writes back.
        Player pick = all.First(p => p.GetGrade(1) == 3);
        pick.PlayerRecord.FuturePathBaseEnum = PlayerRecord.FuturePathBase.PRO;
        pick.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.PRO_HIGH;
        pick.PlayerRecord.DraftRank = 2;
        dao.SaveTmpMyAllPlayers(all, true);
        GameData.GetMySchool().IsGraduated = true;
        // Marking the school graduated and removing the third-years recreates the roster of a game
        // saved after the summer graduation. The first remaining player is then made captain.
        GameData.GetMyPlayers().RemoveAll(p => p.GetGrade(1) == 3);
        GameData.GetMyPlayers()[0].CaptainInt = 1;

        // The draft message appears when this week advances from the second to the third November
        // week.
        GameData.NowTurn = Turn(11, 2);
        string draft = Week();
        Assert.Contains("監督、今日はドラフトですね。", draft);
        Assert.Contains(pick.NameFull + "君が2位で指名されました！", draft);
    }

    [Fact]
    public void NewYear_OtherSchoolsSwapInApril_NewFirstYearsJoinInAprilWeek2()
    {
        Start();
        int before = GameData.GetMyPlayers().Count;
        Dictionary<int, Player> others = new PlayerDao().LoadAllOtherPlayers().ToDictionary(p => p.Id);
        string weeks = "";
        while (GameData.NowTurn < Turn(4, 1)) weeks += Week();
        // 他校: 最上級生の枠に新入生 (今年の入学)、残りは一年ずつ上の学年に
        Dictionary<int, Player> swapped = new PlayerDao().LoadAllOtherPlayers().ToDictionary(p => p.Id);
        // Other schools' grades come from EnterYear: -1 is the oldest year still enrolled and 1
        // the newest. After April begins, the oldest slot holds new entrants (1) and everyone else
        // is one year older (1 becomes 0).
        Player oldest = others.Values.First(p => p.EnterYear == -1), youngest = others.Values.First(p => p.EnterYear == 1);
        Assert.Equal(1, swapped[oldest.Id].EnterYear);
        Assert.Equal(0, swapped[youngest.Id].EnterYear);
        Assert.Equal(before, GameData.GetMyPlayers().Count);

        weeks += Week();
        Assert.Contains("今日から新学期です。どんな新入生が来るか楽しみですね！", weeks);
        List<Player> freshmen = GameData.GetMyPlayers().Where(p => p.EnterYear == 1).ToList();
        // Freshmen arrive in the second April week, and their number is 4 + Popular / 2 with
        // integer division, for example 4 + 5 / 2 = 6.
        Assert.Equal(4 + GameData.GetMySchool().Popular / 2, freshmen.Count);
        Assert.Equal(before + freshmen.Count, GameData.GetMyPlayers().Count);
        string shown = Play.Run("show");
        Assert.All(freshmen, p => Assert.Contains("DisplayName: " + p.NameFirst + " " + p.NameLast, shown));
    }

    [Fact]
    public void Equipment_InMayWeek1_TheSchoolGetsAnItem()
    {
        Start();
        GameData.GetMySchool().Cooporate = 10;
        GameData.GetMySchool().Money = 10;
        GameData.GetMySchool().SchoolTypeEnum = School.SchoolType.PRIVATE;
        int items = GameData.GetMySchool().ItemList.Count;
        string weeks = "";
        while (GameData.NowTurn < Turn(5, 1)) weeks += Week();
        // The equipment event can stop at a choice pane. Next takes the default option, and Answer
        // handles whatever follows.
        if (Object.FindObjectOfType<PaneEventMessageScript>() != null) weeks += Answer(Play.Run("call PaneEventMessageScript.OnBtnNext"));   // 道具の選択肢
        Assert.Matches("ついに完成しました！|体育館を使わせてくれる|学校が部の躍進に期待して", weeks);
        Assert.Equal(items + 1, GameData.GetMySchool().ItemList.Count);
    }

    /// <summary>10 年目の夏の卒業 (そこまで遊んだセーブが持つ状態: 生徒は 8..10 年目の入学、監督の戦績) からエンディングへ</summary>
    private static string ReachEnding()
    {
        Start();
        // Adding nine to every EnterYear makes the current roster look like students entered in
        // years 8 to 10.
        foreach (Player p in GameData.GetMyPlayers()) p.EnterYear += 9;
        Manager m = GameData.GetManager();
        m.CountTotalWin = 31; m.CountEntryKoushien = 2; m.CountTotalWinKoushien = 3; m.CountChampionship = 1; m.AssessProfessional = 1;
        // Turn(7, 1, 10) = (4 + 108) * 28 = 3136, the summer graduation of year 10, which leads to
        // the ending.
        GameData.NowTurn = Turn(7, 1, 10);
        return Week() + Play.Run("show");
    }

    [Fact]
    public void Ending_AtTheTenthYearsGraduation_ShowsTheThirdYearsFutures_ThenTheManagersAssessment_EndQuits()
    {
        string shown = ReachEnding();
        Assert.Contains("とうとう、退任の時が来た。", shown);
        // GetGrade(10) picks a player who is a third-year in year 10, and the end scene's first
        // comment is expected to describe that player's future.
        Player first = GameData.GetMyPlayers().First(p => p.GetGrade(10) == 3);
        Assert.Matches("scene: EndScene\n(.*\n)*Canvas/CanvasUpper/PaneComment/Text: " + first.NameFull + "は、.+。", shown);

        string end = Play.Run("wait 5000", "show");
        // 31 and the literals 6, 12 and 20 follow from the records ReachEnding set. The
        // professional count and assessment are read back because the tenth-year graduation can
        // change them from the values set earlier.
        Assert.Contains("Canvas/CanvasUpper/PaneComment/Text: 公式戦通算勝利数:31勝\\n甲子園出場回数:2回\\n甲子園通算勝利数:3勝\\n全国制覇回数:1回\\n"
            + "プロ指名数:" + GameData.GetManager().CountProfessional + "人\\n総合評価:" + (31 + 6 + 12 + 20 + 10 * GameData.GetManager().AssessProfessional), end);
        Play.Run("call EndSceneScript.OnBtnEnd");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void Ending_Buttons_CaptureWhereChosen_CancelWritesNothing_TweetAndBackToTitle()
    {
        ReachEnding();
        Play.Run("wait 5000");
        // Using a fresh directory under the temp path means any file in it can only have come from
        // this test.
        string dir = Path.Combine(Path.GetTempPath(), "season-capture-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Assert.Contains("FileSelector/MessageText: 画像ファイル名を入力してください", Play.Run("call EndSceneScript.OnBtnCapture", "show"));
        Play.Run("call FileSelector.Cancel");
        Assert.Empty(Directory.GetFiles(dir));

        // Saving twice under the same name shows the numbering: the second capture is written as
        // end(1).png. Each save's notice is closed with OK. The "\\n" expected below is a literal
        // backslash-n in the show text.
        string saved = Play.Run("call EndSceneScript.OnBtnCapture", "call FileSelector.Confirm " + dir + "/end.png", "show", "call ModalPanel.OnBtnOkClicked",
            "call EndSceneScript.OnBtnCapture", "call FileSelector.Confirm " + dir + "/end.png", "show", "call ModalPanel.OnBtnOkClicked");
        Assert.Contains(dir + "/end.png\\nに保存しました。", saved);
        Assert.Contains(dir + "/end(1).png\\nに保存しました。", saved);
        Assert.Equal(new[] { "end(1).png", "end.png" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal).ToArray());
        // The chosen folder is remembered as the screenshot directory.
        Assert.Equal(dir, ConfigData.ScreenshotDir);

        // The share text begins with the URI-escaped school name followed by 高校 and a space.
        Assert.StartsWith("OpenURL: http://twitter.com/share?text=" + System.Uri.EscapeDataString(GameData.GetMySchool().Name + "高校 "),
            Play.Run("call EndSceneScript.OnBtnTweet"));
        Assert.StartsWith("scene: StartScene", Play.Run("call EndSceneScript.OnBtnStart", "show"));
        Directory.Delete(dir, true);
    }

    // ---- 決まり ----

    [Fact]
    public void CalcBonus_WinsMinusLossesAgainstManagerPower_Between0And40()
    {
        Start();
        Manager m = GameData.GetManager();
        // 力 = 打撃×2 + バッテリー×2 + 守備×10/7 + 走塁 + 人間性×10 + 創造性×10 = 40 + 40 + 21 + 10 + 60 + 60 = 231
        m.SkillBat = 20; m.SkillBattery = 20; m.SkillFielder = 15; m.SkillRun = 10; m.Humanity = 6; m.Idea = 6;
        m.CountYearWin = 2; m.CountYearLoose = 3;
        // With power 231, (2 + 2 - 3) * 7 + 250 - 231 = 7 + 19 = 26.
        Assert.Equal(26, Invoke<int>("CalcBonus"));      // (2 + 2 - 3) * 7 + 250 - 231
        m.CountYearWin = 9;
        // (9 + 2 - 3) * 7 + 19 = 75, capped at 40.
        Assert.Equal(40, Invoke<int>("CalcBonus"));
        m.CountYearWin = 0; m.CountYearLoose = 10;
        // (0 + 2 - 10) * 7 + 19 = -37, raised to 0.
        Assert.Equal(0, Invoke<int>("CalcBonus"));
    }

    [Fact]
    public void DoSchoolBonus_MovesCooporateByTheSeason_AndMoneyBySchoolType()
    {
        Start();
        School school = GameData.GetMySchool();
        Manager m = GameData.GetManager();

        // 公立: 勝ち越し 2 (目標 2 + 5 - 5 = 2 → 1)、財政は一律 6
        school.SchoolTypeEnum = School.SchoolType.PUBLIC; school.Cooporate = 5; school.Money = 9;
        m.CountYearWin = 2; m.CountYearLoose = 0;
        // The return value is the change in cooperation, and it is added to Cooporate (5 becomes
        // 6). A public school's money is set to 6 whatever it was before.
        Assert.Equal(1, Invoke<int>("DoSchoolBonus"));
        Assert.Equal(6, school.Cooporate);
        Assert.Equal(6, school.Money);

        // 私立: 大勝 (12 / 3 = 4 → 3)、財政は人気へ半分寄る
        school.SchoolTypeEnum = School.SchoolType.PRIVATE; school.Cooporate = 3; school.Popular = 9; school.Money = 3;
        m.CountYearWin = 10;
        Assert.Equal(3, Invoke<int>("DoSchoolBonus"));
        // A private school's money moves half the gap toward popularity: 3 + (9 - 3) / 2 = 6.
        Assert.Equal(6, school.Cooporate);
        Assert.Equal(6, school.Money);

        // 大負け: 協力は 1 より下がらない。人気との差が 1 以下なら財政 = 人気
        school.Cooporate = 3; school.Popular = 7; school.Money = 6;
        m.CountYearWin = 0; m.CountYearLoose = 12;
        // 3 - 3 would give 0, but cooperation stops at 1. Money 6 is within 1 of popularity 7, so
        // it becomes 7.
        Assert.Equal(-3, Invoke<int>("DoSchoolBonus"));
        Assert.Equal(1, school.Cooporate);
        Assert.Equal(7, school.Money);
    }

    [Fact]
    public void AssessPlayersFuture_ThirdYearsByScoutingOrRecords()
    {
        Start();
        GameData.NowTurn = Turn(7, 1, 3);
        Manager m = GameData.GetManager();
        // Turn(7, 1, 3) is the summer graduation of year 3, so players with EnterYear 1 are the
        // third-years judged here.
        m.CountSummerYearWin = 10;                           // 評価者補正 10 * 5 / 4 = 12、過去の栄光 (10 / 5 - 1) * 5 = 5
        List<Player> players = GameData.GetMyPlayers().Take(6).ToList();
        foreach (Player p in players)
        {
            // 投打の力はなし (投手・打者の補正 0)、守備位置なし
            p.EnterYear = 1; p.NowPosition = 0; p.SkillBat = 0; p.RunSpeed = 0; p.Strength = 0; p.ThrowPow = 0; ((Pitcher)p).SkillPitching = 0;
            // These two lines clear height and special pitches, so the only factors left are the
            // ones each test player is given below.
            p.Height = 160; ((Pitcher)p).SpecialBallList.Clear();
            p.PlayerRecord = new PlayerRecord();
        }
        // Scouting batting points of 400, 150 and 95 separate the first three players into high
        // pro, university-then-pro, and amateur.
        int[] scouting = { 400, 150, 95 };
        for (int i = 0; i < 3; i++)
        {
            players[i].PlayerRecord.ScoutPointStartedYear = 1;
            players[i].PlayerRecord.ScoutPointBat = scouting[i];
        }
        // This player has no scouting or records, only the personality and toughness values set
        // here, and ends up retiring with the POWER path.
        players[3].Character = 1; players[3].ToughnessLimit = 120; players[3].Toughness = 100;
        // 記録: 長打 (60 塁打 / 90 打数) で 8 点、投球 (被安打 + 与四球 60 / 80 回) で 10 点
        PlayerRecord r = players[4].PlayerRecord;
        r.BatterBox = 100; r.CountBat = 90; r.CountRuida = 60; r.CountHit = 30; r.Count4Ball = 10; r.CountSteal = 0;
        r.ThrowIning = 80; r.CountHitted = 40; r.CountGiveWalk = 20;
        // A player who entered in year 2 is a second-year in year 3, so no future is assessed.
        players[5].EnterYear = 2;
        int professional = m.CountProfessional, assess = m.AssessProfessional;

        // The false argument is passed as is, and its bool type is part of how Invoke picks the
        // overload.
        Invoke<object>("AssessPlayersFuture", players, false);

        Assert.Equal(PlayerRecord.FuturePath.PRO_HIGH, players[0].PlayerRecord.FuturePathEnum);
        Assert.InRange(players[0].PlayerRecord.DraftRank, 1, 3);
        Assert.Equal(PlayerRecord.FuturePath.PRO_UNIVERCITY, players[1].PlayerRecord.FuturePathEnum);
        Assert.Equal(PlayerRecord.FuturePathBase.PRO, players[1].PlayerRecord.FuturePathBaseEnum);
        Assert.Equal(PlayerRecord.FuturePathBase.AMATEUR, players[2].PlayerRecord.FuturePathBaseEnum);
        Assert.Equal(PlayerRecord.FuturePathBase.RETIRE, players[3].PlayerRecord.FuturePathBaseEnum);
        Assert.Equal(PlayerRecord.FuturePath.POWER, players[3].PlayerRecord.FuturePathEnum);
        Assert.Equal(PlayerRecord.FuturePath.PRO_LOW, players[4].PlayerRecord.FuturePathEnum);
        Assert.InRange(players[4].PlayerRecord.DraftRank, 4, 10);
        Assert.Equal(PlayerRecord.FuturePathBase.NONE, players[5].PlayerRecord.FuturePathBaseEnum);
        // Players 0 and 4 are the two picked by the pros.
        Assert.Equal(professional + 2, m.CountProfessional);
        Assert.Equal(assess + 3, m.AssessProfessional);
        Assert.Equal(0, m.CountSummerYearWin);
    }

    [Fact]
    public void Calendar_GraduationYearEndPracticeGameAndLotteryDays()
    {
        Start();
        School school = GameData.GetMySchool();
        GameData.GameScheduleList.Clear();
        // Sets the turn before evaluating, so each check reads the calendar at the given day. The
        // schedule list was cleared just above, so no stored game affects the result.
        bool At(int turn, System.Func<bool> predicate) { GameData.NowTurn = turn; return predicate(); }

        // 卒業: 7 月 (大会も甲子園出場もなし)、8 月 2 週から (大会なし)、9 月 1 週は必ず。卒業済みなら無し
        Assert.True(At(Turn(7, 1), () => GameData.IsGraduateDay()));
        Assert.False(At(Turn(6, 4), () => GameData.IsGraduateDay()));
        Assert.False(At(Turn(8, 1), () => GameData.IsGraduateDay()));
        Assert.True(At(Turn(8, 2), () => GameData.IsGraduateDay()));
        school.IsEntryFinal = true;
        // With a national entry the July graduation is skipped. The graduation then falls on
        // September week 1, which is always a graduation day unless the school has already
        // graduated.
        Assert.False(At(Turn(7, 3), () => GameData.IsGraduateDay()));
        Assert.True(At(Turn(9, 1), () => GameData.IsGraduateDay()));
        school.IsGraduated = true;
        Assert.False(At(Turn(9, 1), () => GameData.IsGraduateDay()));

        // Turn(4, 1, 2) = 13 * 28 = 364, the first April Monday of year 2.
        Assert.True(At(Turn(4, 1, 2), () => GameData.IsYearEndDay()));
        Assert.False(At(Turn(4, 2, 2), () => GameData.IsYearEndDay()));

        // 練習試合: 5 月 4 週、6 月 2 週、9 月 2 週、甲子園に出るなら 2 月 4 週も
        Assert.True(At(Turn(5, 4), () => GameData.IsTestGameTurn()));
        Assert.True(At(Turn(9, 2), () => GameData.IsTestGameTurn()));
        Assert.False(At(Turn(5, 3), () => GameData.IsTestGameTurn()));
        Assert.True(At(Turn(2, 4), () => GameData.IsTestGameTurn()));
        school.IsEntryFinal = false;
        Assert.False(At(Turn(2, 4), () => GameData.IsTestGameTurn()));

        // 抽選: 6 月 4 週・9 月 3 週は県大会 (1)、出場が決まっていれば 7 月 4 週 (2)、10 月 3 週 (3)、3 月 1 週 (4)
        Assert.Equal(1, GameData.GetLotteryTournamentType(Turn(6, 4)));
        // Three days after the September week 3 Monday still counts as the lottery, so the check
        // covers the whole week.
        Assert.Equal(1, GameData.GetLotteryTournamentType(Turn(9, 3) + 3));
        Assert.Equal(0, GameData.GetLotteryTournamentType(Turn(7, 4)));
        Assert.Equal(0, GameData.GetLotteryTournamentType(Turn(10, 3)));
        school.IsEntryFinal = true;
        school.IsEntryLocalFinal = true;
        Assert.Equal(2, GameData.GetLotteryTournamentType(Turn(7, 4)));
        Assert.Equal(3, GameData.GetLotteryTournamentType(Turn(10, 3)));
        Assert.Equal(4, GameData.GetLotteryTournamentType(Turn(3, 1)));
        Assert.Equal(0, GameData.GetLotteryTournamentType(Turn(3, 2)));
    }
}
