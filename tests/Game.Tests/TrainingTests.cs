/*
 * Drives the training screen through Play.Run command strings (call, set, drag, key, show). Tests
 * then read the text dump that "show" returns and check the global GameData. Helpers start a game
 * without the tutorial, find players by the captain flag or by their ground in TrainingDic[1],
 * drag name plates onto grounds, and clear away whatever result panels, event messages and modals
 * appear. The tests cover planning a week, Monday events, the tutorial, plan checks that refuse or
 * question advancing, and direct calls to a drill, the result log and Player.Clone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// 練習画面: 週の練習計画、時間を進める、イベント、チュートリアル、練習の結果
public class TrainingTests
{
    /// <summary>
    /// Several tests press the advance button; the plan checks run at that point, before any time
    /// passes.
    /// </summary>
    private const string Advance = "call Training.AdvanceDates.OnAdvanceDateButtonClick";

    /// <summary>新しいゲームで説明を断り、練習画面で操作できるところまで。進める期間は1週間</summary>
    private static void NewGameWithoutTutorial()
    {
        Play.NewGameWithoutTutorial();
        // One press sets the advance period to a week, so a single advance takes NowTurn from 0 to
        // 7, as later asserts expect.
        Play.Run("call Training.AdvanceDates.OnUpButtonClick");
    }

    /// <summary>
    /// Find returns null when no player has CaptainInt 1, so callers rely on a new game having
    /// named a captain.
    /// </summary>
    private static Player Captain => GameData.GetMyPlayers().Find(p => p.CaptainInt == 1);

    /// <summary>
    /// The tests treat key 1 of TrainingDic as the player's ground; ground 4 is the one the
    /// question dialog calls the schoolyard.
    /// </summary>
    private static List<Player> On(int placeId) => GameData.GetMyPlayers().FindAll(p => p.TrainingDic[1] == placeId);

    /// <summary>選手の名札のパス</summary>
    private static string Plate(Player player)
        => Host.PathOf(Object.FindObjectsOfType<Training.DraggableRawPlayerTr>().First(r => r.Player == player).gameObject);

    /// <summary>名札を練習場へドラッグする。押すと選手の情報が開き、初めてなら説明が出るので閉じる</summary>
    private static void Move(Player player, int placeId)
    {
        // Paths come from Plate on each call, because plates are looked up by scene object rather
        // than stored.
        Play.Run($"drag {Plate(player)} Canvas/PaneTrainPlace{placeId}/ScrollTrain");
        CloseDialogs();
    }

    /// <summary>結果を閉じ、出てきたメッセージと質問に答えていく。見たメッセージを返す</summary>
    private static List<string> CloseDialogs()
    {
        var seen = new List<string>();
        // The cap of 40 stops a dialog that keeps reappearing from looping forever, and the loop
        // ends once none of the four known panels is in the dump.
        for (int i = 0; i < 40; i++)
        {
            string shown = Host.Show();
            // Modals are checked in order: one showing BtnOk is closed with OK, and any other
            // modal with a message is answered Yes.
            if (shown.Contains("Canvas/PaneResult/")) Play.Run("call TrainingResult.PaneTrainResultScript.OnBtnClose");
            else if (shown.Contains("Canvas/PaneEventMessage/Panel/Panel/TxtMessage"))
            {
                // Only the message line is kept, so callers can search the wording of each event.
                seen.Add(shown.Split('\n').First(l => l.StartsWith("Canvas/PaneEventMessage/Panel/Panel/TxtMessage")));
                Play.Run("call PaneEventMessageScript.OnBtnNext");
            }
            else if (shown.Contains("Canvas/ModalPanel/ModalPanelObject/BtnOk")) Play.Run("call ModalPanel.OnBtnOkClicked");
            else if (shown.Contains("Canvas/ModalPanel/ModalPanelObject/Message")) Play.Run("call ModalPanel.OnBtnYesClicked");
            else break;
        }
        return seen;
    }

    [Fact]
    public void PlanningAWeekTrainsEachGroundAndShowsTheChangesThenTheNextWeek()
    {
        NewGameWithoutTutorial();
        Player captain = Captain;
        // The captain goes to ground 4 first; the loops then trim or fill ground 4 to exactly
        // three players without ever moving the captain off it.
        Move(captain, 4);
        while (On(4).Count > 3) Move(On(4).First(p => p != captain), 6);
        while (On(4).Count < 3) Move(On(6).First(), 4);

        // RightArrow advances time like the button, and the trailing show captures the result
        // panel it opens.
        string shown = Play.Run(
            "set Canvas/PaneTrainPlace4/SelectTraining トスバッティング",
            "set Canvas/PaneTrainPlace4/SelectLeader " + captain.NameFirst + captain.NameLast,
            "set Canvas/PaneTrainPlace6/SelectTraining ランニング",
            "set Canvas/PaneTrainPlace6/SelectLeader 山田太郎",
            "key RightArrow", "show");

        Assert.Equal(7, GameData.NowTurn);
        Assert.Equal(2, GameData.NowWeek);
        // TrainingLeaders[1][4] holds the leader chosen for ground 4.
        Assert.Same(captain, GameData.TrainingLeaders[1][4]);
        Assert.Contains("Canvas/PaneResult/TitleText: 練習の結果", shown);
        var rows = shown.Split('\n').Where(l => l.StartsWith("Canvas/PaneResult/Content/Row")).ToList();
        Assert.NotEmpty(rows);
        foreach (string row in rows)
        {
            // Each row holds a name followed by the drill in full-width brackets; Single fails if
            // a row matches no player or more than one.
            Player player = GameData.GetMyPlayers().Single(p => row.Contains(": " + p.NameFirst + p.NameLast + "（"));
            Assert.Contains(player.TrainingDic[1] == 4 ? "（トスバッティング）" : "（ランニング（軽））", row);
        }
        // Closing the result panel removes every PaneResult line from the dump.
        Assert.DoesNotContain("Canvas/PaneResult/", Play.Run("call TrainingResult.PaneTrainResultScript.OnBtnClose", "show"));
    }

    [Fact]
    public void MondaysBringInjuriesAndTheCalendarsEventDialogs()
    {
        NewGameWithoutTutorial();
        Play.Run("set Canvas/PaneTrainPlace4/SelectLeader 山田太郎");
        Player hurt = On(6).Last();
        hurt.IsInjuryEntry = true;   // 練習でケガをしかけた (CheckInjury が月曜に見る)
        var seen = new List<string>();
        // Five one-week advances from turn 0 give 5 × 7 = 35.
        for (int week = 0; week < 5; week++)
        {
            Play.Run(Advance);
            seen.AddRange(CloseDialogs());
        }

        Assert.Equal(35, GameData.NowTurn);   // 4月第2週
        Assert.Contains(seen, m => m.Contains("練習中に" + hurt.NameFirst + "君がケガをしました！"));
        Assert.Contains(seen, m => m.Contains("今日から新学期です。"));
    }

    [Fact]
    public void TheTutorialGuidesTheFirstWeekAndBlocksTimeUntilItsStep()
    {
        // Answers Yes to the tutorial offer, then steps past its two opening messages.
        Play.NewGame();
        Play.Run("call ModalPanel.OnBtnYesClicked", "call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext");
        Assert.Contains("チュートリアル中なので、これ以上時間を進められません。", Play.Run(Advance, "show"));
        Play.Run("call ModalPanel.OnBtnOkClicked");

        // Picking a drill for ground 4 moves the tutorial on to the drag step.
        Assert.Contains("にいる生徒をドラッグして、校庭にドロップしてください。",
            Play.Run("set Canvas/PaneTrainPlace4/SelectTraining ダッシュ", "show"));
        Play.Run("call PaneEventMessageScript.OnBtnNext");
        // The student is taken from ground 6 but is not that ground's leader.
        Player student = On(6).First(p => p != GameData.TrainingLeaders[1][6]);
        Move(student, 4);
        Assert.Equal(3, GameData.TutorialPhase);
        Play.Run("call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext");
        // Choosing leader option 2 is refused with a prompt to pick the manager; the name is set
        // after OK.
        Assert.Contains("ここではリーダーに監督を選んでください。", Play.Run("set Canvas/PaneTrainPlace4/SelectLeader 2", "show"));
        Assert.Contains("『翌週へ』を押してください。",
            Play.Run("call ModalPanel.OnBtnOkClicked", "set Canvas/PaneTrainPlace4/SelectLeader 山田太郎", "show"));

        Play.Run("call PaneEventMessageScript.OnBtnNext", Advance);
        // The tutorial's advance moves only to turn 1, not the seven turns of a normal week.
        Assert.Equal(1, GameData.NowTurn);
        Assert.Contains("このように、生徒の様子を見て練習内容を少しずつ変えては時間を進める事で",
            Play.Run("call TrainingResult.PaneTrainResultScript.OnBtnClose", "show"));
        Assert.Equal(6, GameData.TutorialPhase);
    }

    // CheckTraining: 進められないとき、そのわけを出して時間は止まったまま
    [Theory]
    [InlineData("NoDrill", "選手がいるのに練習が未設定の場所があります。")]
    [InlineData("LeaderTwice", "練習リーダーが二箇所で指導してます。")]
    [InlineData("LeaderElsewhere", "君が練習参加してないのに練習リーダーになっています。")]
    [InlineData("NoCaptain", "練習前にキャプテンと副キャプテンを指名してください。")]
    [InlineData("InjuredStarterBeforeGame", "試合を控えてオーダーが決まっていません。\\n怪我人や休部中の人がオーダーに入っていないでしょうか。")]
    public void CheckTrainingRefusesAnUnsoundPlan(string fault, string message)
    {
        // Each case breaks one rule, then advancing must show the message and leave NowTurn at 0;
        // the dump shows line breaks as a literal \n.
        NewGameWithoutTutorial();
        string captain = Captain.NameFirst + Captain.NameLast;
        switch (fault)
        {
            case "NoDrill": Play.Run("set Canvas/PaneTrainPlace4/SelectTraining 0"); break;
            case "LeaderTwice": Play.Run("set Canvas/PaneTrainPlace4/SelectLeader " + captain, "set Canvas/PaneTrainPlace6/SelectLeader " + captain); break;
            case "LeaderElsewhere": Play.Run("set Canvas/PaneTrainPlace4/SelectLeader " + captain, "set Canvas/PaneTrainPlace6/SelectLeader 山田太郎"); break;
            case "NoCaptain": GameData.GetMyPlayers().ForEach(p => p.CaptainInt = 0); break;
            case "InjuredStarterBeforeGame":
                // The game at turn 5 falls within the first week, and a player with NowPosition 1
                // is marked injured.
                GameData.GameScheduleList.Add(new GameSchedule { Turn = 5, OtherTeamId = 2 });
                GameData.GetMyPlayers().First(p => p.NowPosition == 1).IsInjury = true;
                break;
        }

        Assert.Contains(message, Play.Run(Advance, "show"));
        Assert.Equal(0, GameData.NowTurn);
    }

    // CheckTraining の確かめ: 「はい」で進み、「いいえ」で止まる
    [Fact]
    public void CheckTrainingAsksAboutAGroundWithoutLeaderOrStudents()
    {
        NewGameWithoutTutorial();
        // Emptying ground 4 leaves it with neither leader nor students, which only raises a
        // question rather than a refusal.
        foreach (Player player in On(4)) Move(player, 6);
        Assert.Contains("校庭のリーダーがいません。\\n校庭で練習する生徒がいません。\\nこのまま時間を進めますか？", Play.Run(Advance, "show"));
        Play.Run("call ModalPanel.OnBtnNoClicked");
        Assert.Equal(0, GameData.NowTurn);

        // Yes lets the same plan advance the full week.
        Play.Run(Advance, "call ModalPanel.OnBtnYesClicked");
        Assert.Equal(7, GameData.NowTurn);
    }

    // 練習の効果: センスの上限まで伸びる (監督がリーダー、相性もやる気も十分で必ず伸びる場面)
    [Fact]
    public void PepperRaisesBattingUpToTheBattingSense()
    {
        // The tutorial phase is set well past 6, the last phase the tutorial test reaches.
        GameData.TutorialPhase = 99;
        var leader = new Manager { SkillBat = 60, Humanity = 5, Character = 1 };
        var gifted = new Pitcher { SenceBatting = 60, SkillBat = 6, Motivation = 100, NowEnergy = 100, Toughness = 100, Character = 1 };
        // 打撃の成長期 (GrowingCategory 2) なら目標は監督の打撃技術で決まり、必ず伸びる
        var limited = new Pitcher { SenceBatting = 7, SkillBat = 6, Motivation = 100, NowEnergy = 100, Toughness = 100, Character = 1, GrowingCategory = 2 };
        var log = new TrainingResultLog();
        TrainingStrategy pepper = GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Pepper);

        pepper.DoTraining(gifted, leader, log);
        pepper.DoTraining(limited, leader, log);

        // From 6, gifted rises into 8 to 12, still far under its sense of 60, while limited stops
        // at its sense of 7.
        Assert.InRange(gifted.SkillBat, 8, 12);
        Assert.Equal(7, limited.SkillBat);
        // The log records the pepper drill once for the player it was run on.
        Assert.Equal(new[] { pepper }, log.PlayerTrainings[gifted]);
    }

    [Fact]
    public void TrainResultLogsOnlyChangedAbilities()
    {
        var changed = new Pitcher { Id = 1, NameFirst = "鈴木", NameLast = "次郎" };
        var unchanged = new Pitcher { Id = 2, NameFirst = "高橋", NameLast = "三郎" };
        GameData.SetMyPlayers(new List<Player> { changed, unchanged });
        // Clones taken before the changes act as the before snapshot that CheckAndAddLogs compares
        // against.
        var before = new List<Player> { changed.Clone(), unchanged.Clone() };

        changed.SkillBant += 3;
        changed.SkillOutField -= 1;
        var log = new TrainingResultLog();
        new GameObject().AddComponent<TrainingResult.PaneTrainResultScript>().CheckAndAddLogs(before, log);

        // Changes are written as label and signed amount, joined by a full-width slash and ending
        // in a newline.
        Assert.Equal("バント +3／外野守備 -1\n", log.Log[changed]);
        Assert.False(log.Log.ContainsKey(unchanged));
    }

    [Fact]
    public void TheCopyBeforeTrainingKeepsItsOwnSkillsTrainingsAndRecord()
    {
        var player = new Pitcher();
        player.PlayerRecord.CountHit = 1;
        Player copy = player.Clone();

        copy.SpecialSkills[Player.Skill.Pinch] = 1;
        copy.TrainingDic[1] = 3;
        copy.PlayerRecord.CountHit = 2;
        // The original keeps 0 skills, 0 trainings and 1 hit, so Clone gave the copy its own
        // collections and record.
        Assert.Equal((0, 0, 1), (player.SpecialSkills.Count, player.TrainingDic.Count, player.PlayerRecord.CountHit));
    }
}
