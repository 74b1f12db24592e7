/*
 * Static GameData holds the running game's shared state: the player's school, its manager and
 * players, the game schedule, schools in play, the weekly training plans and leaders, the turn
 * counter and some scene and tutorial flags. Calendar properties derive year, month, week and day
 * from the turn counter, and the schedule, lottery and tournament queries combine those values
 * with the schedule list, school entry flags and TournamentManager. The getters for the school,
 * manager, player list and help flags create empty objects when nothing has been set, so callers
 * get an object even before loading. InitTrainingData must run before the per-day training
 * dictionaries are read. The file also holds the data classes GameSchedule, IningLog, Item and
 * Manager, and factories that build fixed pitch, item, support manager and manager data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// All members are static, so every scene shares one copy of this state until a setter replaces it.
/// </summary>
public class GameData
{
    /// <summary>
    /// Set by SetSchool; GetMySchool replaces a null value with a new School.
    /// </summary>
    private static School school;

    /// <summary>
    /// Set by SetManager; GetManager replaces a null value with a new Manager, but GetPerson(0)
    /// returns this field as stored.
    /// </summary>
    private static Manager manager;

    /// <summary>
    /// マネージャーの名前データ.
    /// </summary>
    public static SupportManager Support;

    /// <summary>
    /// 選手リスト.
    /// </summary>
    private static List<Player> myPlayers;

    /// <summary>
    /// 試合予定のリスト.
    /// </summary>
    private static List<GameSchedule> gameScheduleList = new List<GameSchedule>();

    /// <summary>
    /// 進行中の試合のリスト.
    /// </summary>
    private static List<School> requestedSchools = new List<School>();

    /// <summary>
    /// Day of week (1-7) to place (1 to TrainingSceneScript.MAX_PLACES) to strategy; empty until
    /// InitTrainingData fills every slot with null.
    /// </summary>
    private static Dictionary<int, Dictionary<int, TrainingStrategy>> trainingPlans =
        new Dictionary<int, Dictionary<int, TrainingStrategy>>();

    /// <summary>
    /// Same day and place keys as trainingPlans, holding the person who leads each slot.
    /// </summary>
    private static Dictionary<int, Dictionary<int, Person>> trainingLeaders =
        new Dictionary<int, Dictionary<int, Person>>();

    /// <summary>
    /// One turn is one day: 7 turns make a week and MAX_WEEK weeks make a month, and every calendar
    /// property below is computed from this value.
    /// </summary>
    private static int nowTurn;

    /// <summary>
    /// 何週で年度終了かの数値.
    /// </summary>
    public static int MAX_WEEK = 4;

    /// <summary>
    /// Plain storage behind TutorialPhase; nothing in this class reads it.
    /// </summary>
    private static int tutorialPhase;

    /// <summary>
    /// Keys for the help-shown flags kept in helpEventFlags.
    /// </summary>
    public enum HelpKey
    {
        Trouble,
    };

    /// <summary>
    /// ヘルプの表示・非表示（一回のみ）
    /// </summary>
    private static System.Collections.Generic.Dictionary<GameData.HelpKey, bool>
        helpEventFlags;

    /// <summary>
    /// Backing field of IsSelectSpecialTrainingMode.
    /// </summary>
    private static bool isSelectingTournamentRival = false;

    /// <summary>
    /// Backing field of IsFromGame.
    /// </summary>
    private static bool isFromGame = false;

    /// <summary>
    /// Backing field of IsTutorialWaiting.
    /// </summary>
    private static bool isTutorialWaiting = false;

    /// <summary>
    /// Public field set and read by other scripts; nothing in this class uses it.
    /// </summary>
    public static string PreScene;

    /// <summary>
    /// Public flag set and read by other scripts; nothing in this class uses it.
    /// </summary>
    public static bool IsStartingTournamentGame = false;

    /// <summary>
    /// ターン.
    /// </summary>
    public static int NowTurn
    {
        // Reads the raw counter; the getter has no side effects.
        get { return GameData.nowTurn; }
        // Setting the turn directly skips the energy recovery that AddTurn performs.
        set { GameData.nowTurn = value; }
    }

    /// <summary>
    /// ターンを進める.
    /// </summary>
    public static void AddTurn()
    {
        // The counter moves first, so recovery runs after the turn has already changed.
        GameData.nowTurn++;
        // AddTurn always passes true, so a normal turn advance uses the larger 0.4 recovery rate.
        RecoverAfterTurn(true);
    }
    /// <summary>
    /// ターンを進めた後の疲労回復.
    /// </summary>
    public static void RecoverAfterTurn(bool isAllDay)
    {
        // rate scales each player's recovery: 0.4 for a full day and 0.25 otherwise.
        float rate = isAllDay ? 0.4f : 0.25f;
        // GetMyPlayers never returns null, so this loop is skipped on an empty roster.
        foreach (Player player in GameData.GetMyPlayers())
        {
            RecoverPlayer(player, rate);
        }
    }

    /// <summary>
    /// Adds energy in proportion to ToughnessWithRusty, scaled by rate and by the Recover skill's
    /// sign and size. Example with toughness 50 and rate 0.4: no skill adds 20, Recover 1
    /// multiplies by 1.4 for about 28, and Recover -1 multiplies by 0.8 for about 16.
    /// </summary>
    public static void RecoverPlayer(Player player, float rate)
    {
        // GetSpecialSkillValue is called up to three times; the branches only compare its value
        // with zero.
        if (player.GetSpecialSkillValue(Player.Skill.Recover) > 0)
        {
            // A positive skill rounds down, so the bonus never pays more than the exact product.
            player.NowEnergy += Mathf.FloorToInt(
                player.ToughnessWithRusty
                    * (
                        0.3f
                        * player.GetSpecialSkillValue(Player.Skill.Recover)
                        + 1.1f
                    )
                    * rate
            );
        }
        else if (player.GetSpecialSkillValue(Player.Skill.Recover) < 0)
        {
            // A negative skill shrinks the factor by 0.15 per point from 0.95, rounded up so a
            // small penalty still gives some energy.
            player.NowEnergy += Mathf.CeilToInt(
                player.ToughnessWithRusty
                    * (
                        0.15f
                        * player.GetSpecialSkillValue(Player.Skill.Recover)
                        + 0.95f
                    )
                    * rate
            );
        }
        else
        {
            // No skill gives toughness times rate, rounded up.
            player.NowEnergy += Mathf.CeilToInt(
                player.ToughnessWithRusty * rate
            );
        }
    }

    /// <summary>
    /// 大会中か.
    /// </summary>
    /// <returns>大会期間中である.</returns>
    public static bool IsTournamentNow()
    {
        // Looks at yesterday and today only: a tournament game on turn NowTurn-1 or NowTurn makes
        // this true.
        foreach (GameSchedule sch in gameScheduleList)
        {
            if (
                sch.Turn >= GameData.NowTurn - 1
                && sch.Turn <= GameData.NowTurn
                && sch.IsTournament
            )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 大会期間か.
    /// </summary>
    /// <returns>大会期間中である.</returns>
    public static bool IsTournamentWeek()
    {
        // weekBegin rounds the turn down to a multiple of 7, so NowTurn 10 checks turns 7 through
        // 13.
        int weekBegin = GameData.NowTurn - GameData.NowTurn % 7;
        int weekEnd = weekBegin + 7;
        foreach (GameSchedule sch in gameScheduleList)
        {
            if (
                sch.Turn >= weekBegin
                && sch.Turn < weekEnd
                && sch.IsTournament
            )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 大会が予約されているか.
    /// </summary>
    public static bool HasTournamentSchedule()
    {
        // Any tournament game from yesterday onward counts, no matter how far ahead it is.
        foreach (GameSchedule sch in gameScheduleList)
        {
            if (sch.Turn >= GameData.NowTurn - 1 && sch.IsTournament)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 年度.
    /// </summary>
    public static int NowYear
    {
        // Month index m = turn / 7 / MAX_WEEK, and (m + 11) / 12 makes year 1 start at m = 1
        // (April). With MAX_WEEK 4, turns 0-27 are year 0 (March) and turn 28 is year 1 (April).
        get { return (GameData.nowTurn / 7 / MAX_WEEK + 11) / 12; }
    }

    /// <summary>
    /// 指定ターンの年度.
    /// </summary>
    public static int GetYear(int turn)
    {
        // Same formula as NowYear for an arbitrary turn.
        return (turn / 7 / MAX_WEEK + 11) / 12;
    }

    /// <summary>
    /// 月.
    /// </summary>
    public static int NowMonth
    {
        // Month index 0 maps to March and 1 to April, so (m + 2) % 12 + 1 cycles 3, 4, ..., 12, 1,
        // 2. Example: turn 35 gives m = 1, which is April.
        get { return (GameData.nowTurn / 7 / MAX_WEEK + 2) % 12 + 1; }
    }

    /// <summary>
    /// 指定ターンの月.
    /// </summary>
    public static int GetMonth(int turn)
    {
        // Same formula as NowMonth for an arbitrary turn.
        return (turn / 7 / MAX_WEEK + 2) % 12 + 1;
    }

    /// <summary>
    /// 週.
    /// </summary>
    public static int NowWeek
    {
        // Week inside the month, 1 to MAX_WEEK; turn 35 is week 5 % 4 + 1 = 2.
        get { return GameData.nowTurn / 7 % MAX_WEEK + 1; }
    }

    /// <summary>
    /// Same formula as NowWeek for an arbitrary turn.
    /// </summary>
    public static int GetWeek(int turn)
    {
        return (turn / 7) % MAX_WEEK + 1;
    }

    /// <summary>
    /// 曜日.
    /// </summary>
    public static int NowDayInWeek
    {
        // Day inside the week, 1 to 7; these are the keys used by TrainingPlans and
        // TrainingLeaders.
        get { return GameData.nowTurn % 7 + 1; }
    }

    /// <summary>
    /// 今の年月週.
    /// </summary>
    public static string NowWeekStr
    {
        get
        {
            return GameData.NowYear.ToString()
                + "年目"
                + GameData.NowMonth.ToString()
                + "月　第"
                + GameData.NowWeek.ToString()
                + "週";
        }
    }

    /// <summary>
    /// 練習設定.
    /// 例）曜日 -> 練習場所 -> 練習内容
    /// </summary>
    public static Dictionary<
        int,
        Dictionary<int, TrainingStrategy>
    > TrainingPlans
    {
        get { return trainingPlans; }
        set { trainingPlans = value; }
    }

    /// <summary>
    /// リーダー設定.
    /// 例）曜日 -> 練習場所 -> リーダー
    /// </summary>
    public static Dictionary<int, Dictionary<int, Person>> TrainingLeaders
    {
        get { return trainingLeaders; }
        set { trainingLeaders = value; }
    }

    /// <summary>
    /// 試合の一覧.
    /// </summary>
    /// <returns></returns>
    public static List<GameSchedule> GameScheduleList
    {
        get { return gameScheduleList; }
        set { gameScheduleList = value; }
    }

    /// <summary>
    /// 試合中のリスト.
    /// </summary>
    /// <returns></returns>
    public static List<School> RequestedSchools
    {
        get { return requestedSchools; }
        set { requestedSchools = value; }
    }

    /// <summary>
    /// Rebuilds all seven day entries with a fresh dictionary per day, so earlier plans and leaders
    /// for days 1-7 are replaced by null slots.
    /// </summary>
    public static void InitTrainingData()
    {
        for (int wday = 1; wday <= 7; wday++)
        {
            Dictionary<int, TrainingStrategy> dayDict =
                new System.Collections.Generic.Dictionary<int, TrainingStrategy>();
            Dictionary<int, Person> leaderDict =
                new System.Collections.Generic.Dictionary<int, Person>();

            // Place numbers start at 1, matching the keys the training screens read.
            for (int place = 1; place <= TrainingSceneScript.MAX_PLACES; place++)
            {
                dayDict[place] = null;
                leaderDict[place] = null;
            }

            // The indexer overwrites existing keys, so calling this again does not throw.
            TrainingPlans[wday] = dayDict;
            TrainingLeaders[wday] = leaderDict;
        }
    }

    // 自分のチーム
    public static void SetSchool(School param)
    {
        school = param;
    }

    // 自分のチーム
    public static School GetMySchool()
    {
        // The created School is stored, so later calls return the same object.
        if (GameData.school == null)
        {
            // データが壊れて読めない場合
            GameData.school = new School();
        }
        return GameData.school;
    }

    // 監督
    public static void SetManager(Manager param)
    {
        GameData.manager = param;
    }

    public static Manager GetManager()
    {
        if (GameData.manager == null)
        {
            // データが壊れて読めない場合
            GameData.manager = new Manager();
        }
        return manager;
    }

    // 選手のリスト
    public static void SetMyPlayers(List<Player> players)
    {
        GameData.myPlayers = players;
    }

    public static List<Player> GetMyPlayers()
    {
        // The empty list is stored, so players added to it stay in the shared roster.
        if (GameData.myPlayers == null)
        {
            // データが壊れて読めない場合
            GameData.myPlayers = new List<Player>();
        }
        return GameData.myPlayers;
    }

    /// <summary>
    /// Returns a new filtered list, so adding to or removing from it leaves the stored roster
    /// unchanged.
    /// </summary>
    public static List<Player> GetMyActivePlayers()
    {
        if (GameData.myPlayers == null)
        {
            // This empty list is not stored, unlike the one from GetMyPlayers.
            return new List<Player>();
        }
        // Keeps only players for whom IsStudent is true in the current year.
        return myPlayers.FindAll(n => n.IsStudent(NowYear));
    }

    /// <summary>
    /// Id 0 means the manager; any other id is looked up in the roster. The fields are read
    /// directly, so no fallback objects are created here.
    /// </summary>
    public static Person GetPerson(int id)
    {
        if (id == 0)
        {
            return manager;
        }
        else
        {
            foreach (Player p in myPlayers)
            {
                if (p.Id == id)
                {
                    return p;
                }
            }
        }
        // Also reached when no player has the id.
        return null;
    }

    /// <summary>
    /// 特殊球の一覧.
    /// </summary>
    static Dictionary<int, SpecialBall> allSpecialBalls;

    /// <summary>
    /// 特殊球の取得.
    /// </summary>
    public static Dictionary<int, SpecialBall> GetAllSpecialBalls()
    {
        // Built once and cached; an empty dictionary also triggers a rebuild.
        if (allSpecialBalls != null && allSpecialBalls.Count > 0)
        {
            return allSpecialBalls;
        }

        // Each entry is keyed by the GetHashCode of its ballEnum value, so lookups must build the
        // key the same way; Add throws if two entries share a key.
        allSpecialBalls = new Dictionary<
            int,
            SpecialBall
        >();

        SpecialBall changeUp = new SpecialBall(
            SpecialBall.BallEnum.Changeup,
            "チェンジアップ",
            SpecialBall.Category.Fall,
            3,
            10
        );
        allSpecialBalls.Add(changeUp.SpecialBallEnum.GetHashCode(), changeUp);

        SpecialBall curveCircle = new SpecialBall(
            SpecialBall.BallEnum.Circle,
            "サークルチェンジ",
            SpecialBall.Category.Inside,
            3,
            10
        );
        allSpecialBalls.Add(
            curveCircle.SpecialBallEnum.GetHashCode(),
            curveCircle
        );

        SpecialBall curve = new SpecialBall(
            SpecialBall.BallEnum.Curve,
            "カーブ",
            SpecialBall.Category.Breaking,
            3,
            25
        );
        allSpecialBalls.Add(curve.SpecialBallEnum.GetHashCode(), curve);

        SpecialBall curve_slow = new SpecialBall(
            SpecialBall.BallEnum.CurveSlow,
            "スローカーブ",
            SpecialBall.Category.Breaking,
            3,
            08
        );
        allSpecialBalls.Add(
            curve_slow.SpecialBallEnum.GetHashCode(),
            curve_slow
        );

        SpecialBall curve_small = new SpecialBall(
            SpecialBall.BallEnum.CurveSmall,
            "カーブもどき",
            SpecialBall.Category.Breaking,
            1,
            25
        );
        allSpecialBalls.Add(
            curve_small.SpecialBallEnum.GetHashCode(),
            curve_small
        );

        SpecialBall curve_niagara = new SpecialBall(
            SpecialBall.BallEnum.CurveSpecial,
            "ナイアガラカーブ",
            SpecialBall.Category.Breaking,
            5,
            2
        );
        allSpecialBalls.Add(
            curve_niagara.SpecialBallEnum.GetHashCode(),
            curve_niagara
        );

        SpecialBall cutter = new SpecialBall(
            SpecialBall.BallEnum.Cutter,
            "カットボール",
            SpecialBall.Category.Slider,
            4,
            9
        );
        allSpecialBalls.Add(cutter.SpecialBallEnum.GetHashCode(), cutter);

        SpecialBall fork = new SpecialBall(
            SpecialBall.BallEnum.Fork,
            "フォーク",
            SpecialBall.Category.Fall,
            4,
            15
        );
        allSpecialBalls.Add(fork.SpecialBallEnum.GetHashCode(), fork);

        SpecialBall fork_special = new SpecialBall(
            SpecialBall.BallEnum.ForkSpecial,
            "高速フォーク",
            SpecialBall.Category.Fall,
            5,
            2
        );
        allSpecialBalls.Add(
            fork_special.SpecialBallEnum.GetHashCode(),
            fork_special
        );

        SpecialBall knuckle = new SpecialBall(
            SpecialBall.BallEnum.Knuckle,
            "ナックル",
            SpecialBall.Category.Miracle,
            5,
            1
        );
        allSpecialBalls.Add(
            knuckle.SpecialBallEnum.GetHashCode(),
            knuckle
        );

        SpecialBall knuckle_curve = new SpecialBall(
            SpecialBall.BallEnum.KnuckleCurve,
            "ナックルカーブ",
            SpecialBall.Category.Breaking,
            4,
            5
        );
        allSpecialBalls.Add(
            knuckle_curve.SpecialBallEnum.GetHashCode(),
            knuckle_curve
        );

        SpecialBall driveScrew = new SpecialBall(
            SpecialBall.BallEnum.Screw,
            "スクリュー",
            SpecialBall.Category.Inside,
            4,
            5
        );
        allSpecialBalls.Add(
            driveScrew.SpecialBallEnum.GetHashCode(),
            driveScrew
        );

        SpecialBall shoot = new SpecialBall(
            SpecialBall.BallEnum.Shoot,
            "シュート",
            SpecialBall.Category.Inside,
            3,
            5
        );
        allSpecialBalls.Add(shoot.SpecialBallEnum.GetHashCode(), shoot);

        SpecialBall shoot_special = new SpecialBall(
            SpecialBall.BallEnum.ShootSpecial,
            "カミソリシュート",
            SpecialBall.Category.Inside,
            5,
            2
        );
        allSpecialBalls.Add(
            shoot_special.SpecialBallEnum.GetHashCode(),
            shoot_special
        );

        SpecialBall sinker = new SpecialBall(
            SpecialBall.BallEnum.Sinker,
            "シンカー",
            SpecialBall.Category.Fall,
            3,
            5
        );
        allSpecialBalls.Add(sinker.SpecialBallEnum.GetHashCode(), sinker);

        SpecialBall slider = new SpecialBall(
            SpecialBall.BallEnum.Slider,
            "スライダー",
            SpecialBall.Category.Slider,
            3,
            60
        );
        allSpecialBalls.Add(slider.SpecialBallEnum.GetHashCode(), slider);

        SpecialBall slider_special = new SpecialBall(
            SpecialBall.BallEnum.SliderSpecial,
            "高速スライダー",
            SpecialBall.Category.Slider,
            5,
            2
        );
        allSpecialBalls.Add(
            slider_special.SpecialBallEnum.GetHashCode(),
            slider_special
        );

        SpecialBall split = new SpecialBall(
            SpecialBall.BallEnum.Split,
            "スプリット",
            SpecialBall.Category.Fall,
            3,
            10
        );
        allSpecialBalls.Add(split.SpecialBallEnum.GetHashCode(), split);

        SpecialBall split_slowCurve = new SpecialBall(
            SpecialBall.BallEnum.SplitSmall,
            "チェンジもどき",
            SpecialBall.Category.Fall,
            2,
            20
        );
        allSpecialBalls.Add(
            split_slowCurve.SpecialBallEnum.GetHashCode(),
            split_slowCurve
        );

        SpecialBall twoSeam = new SpecialBall(
            SpecialBall.BallEnum.TwoSeam,
            "ツーシーム",
            SpecialBall.Category.Inside,
            2,
            15
        );
        allSpecialBalls.Add(twoSeam.SpecialBallEnum.GetHashCode(), twoSeam);

        SpecialBall vSlider = new SpecialBall(
            SpecialBall.BallEnum.VSlider,
            "縦スライダー",
            SpecialBall.Category.Fall,
            3,
            20
        );
        allSpecialBalls.Add(vSlider.SpecialBallEnum.GetHashCode(), vSlider);

        // The 21 entries above form the full pitch table.
        return allSpecialBalls;
    }

    /// <summary>
    /// キャプテンがいるか.
    /// </summary>
    public static bool ExistCaptain()
    {
        // Values 2 and 3 of CheckExistCaptain mean a captain is present.
        return CheckExistCaptain() >= 2;
    }

    /// <summary>
    /// サブキャプテンがいるか.
    /// </summary>
    public static bool ExistSubCaptain()
    {
        // Values 1 and 3 of CheckExistCaptain mean a sub-captain is present.
        int existCaptain = CheckExistCaptain();
        return existCaptain == 1 || existCaptain == 3;
    }

    /// <summary>
    /// キャプテンとサブキャプテンが両方いるか.
    /// </summary>
    public static bool ExistCaptains()
    {
        return CheckExistCaptain() == 3;
    }

    /// <summary>
    /// キャプテン、サブキャプテンの存在確認
    /// </summary>
    /// <returns>0はなし、1はサブキャプテンのみ、2はキャプテンのみ、3は両方</returns>
    public static int CheckExistCaptain()
    {
        // CaptainInt 1 marks the captain, whose flag is worth 2, and CaptainInt 2 marks the
        // sub-captain, whose flag is worth 1; the result adds them, as in a two-bit mask.
        bool existCaptainA = false;
        bool existCaptainB = false;
        foreach (Player pl in GameData.GetMyPlayers())
        {
            if (pl.CaptainInt == 1)
            {
                existCaptainA = true;
            }
            if (pl.CaptainInt == 2)
            {
                existCaptainB = true;
            }
        }

        if (existCaptainA)
        {
            if (existCaptainB)
            {
                return 3;
            }
            else
            {
                return 2;
            }
        }
        else
        {
            if (existCaptainB)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// 現在のキャプテンを取る.
    /// </summary>
    public static Player GetCaptain()
    {
        // Returns the first match in roster order if more than one player has CaptainInt 1.
        foreach (Player pl in GameData.GetMyPlayers())
        {
            if (pl.CaptainInt == 1)
            {
                return pl;
            }
        }
        return null;
    }

    /// <summary>
    /// 現在のサブキャプテンを取る.
    /// </summary>
    public static Player GetSubCaptain()
    {
        foreach (Player pl in GameData.GetMyPlayers())
        {
            if (pl.CaptainInt == 2)
            {
                return pl;
            }
        }
        return null;
    }

    /// <summary>
    /// 指定ターンの試合情報を取得する.
    /// </summary>
    /// <param name="turn">ターン.</param>
    public static GameSchedule GetNowGameSchedule(int turn)
    {
        // Returns the first schedule on that exact turn, or null when there is none.
        foreach (GameSchedule s in GameScheduleList)
        {
            if (turn == s.Turn)
            {
                return s;
            }
        }
        return null;
    }

    /// <summary>
    /// 次の試合があるターンを返す.
    /// </summary>
    /// <returns>次のターン.</returns>
    public static int GetNextGameScheduleTurn()
    {
        // Keeps the smallest Turn not before NowTurn, so a game today counts; -1 means none.
        int ret = -1;
        foreach (GameSchedule s in GameScheduleList)
        {
            if (s.Turn >= NowTurn)
            {
                if (ret == -1 || ret > s.Turn)
                {
                    ret = s.Turn;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// ゲーム　次の週
    /// </summary>
    public static bool ExistGameScheduleNextWeek(int turn)
    {
        // turn + 7 - turn % 7 is the first turn of the next week, so turn 10 checks turns 14 to
        // 20.
        return ExistGameScheduleWeek(turn + 7 - turn % 7);
    }

    /// <summary>
    /// ゲーム　今週
    /// </summary>
    public static bool ExistGameScheduleWeek(int turn)
    {
        // The range starts at turn itself, not at the week start, and ends on the week's last
        // turn: turn 10 checks 10 to 13.
        int endTurn = turn + 7 - turn % 7 - 1;
        foreach (GameSchedule set in GameScheduleList)
        {
            if (set.Turn >= turn && set.Turn <= endTurn)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ゲームを削除する（試合棄権関連）
    /// </summary>
    /// <param name="turn"></param>
    /// <returns></returns>
    public static bool DeleteGameScheduleMonth(int turn)
    {
        // The end is the last turn of the fourth week counted from the current week: turn 10
        // deletes games on turns 10 to 34.
        int endTurn = turn + 7 * MAX_WEEK - turn % 7 - 1;
        // Matches are collected first because removing from GameScheduleList while iterating it
        // would throw.
        List<GameSchedule> deleteList = new List<GameSchedule>();
        foreach (GameSchedule set in GameScheduleList)
        {
            if (set.Turn >= turn && set.Turn <= endTurn)
            {
                deleteList.Add(set);
            }
        }

        bool ret = false;
        foreach (GameSchedule set in deleteList)
        {
            GameScheduleList.Remove(set);
            // True only if at least one game was removed.
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// 今日が試合の日か.
    /// </summary>
    /// <param name="turn">ターン.</param>
    /// <returns>試合の日である.</returns>
    public static bool IsGameDay(int turn = -1)
    {
        // -1 stands for today.
        if (turn == -1)
        {
            turn = GameData.NowTurn;
        }
        return GetNowGameSchedule(turn) != null;
    }

    /// <summary>
    /// 新年度の春かチェックする.
    /// </summary>
    /// <returns>新年度の春である.</returns>
    public static bool IsYearStartDay()
    {
        // True on every day of April week 2.
        if (GameData.NowMonth == 4 && NowWeek == 2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 今日が卒業の日か.
    /// </summary>
    /// <param name="turn">ターン.</param>
    /// <returns>卒業の日である.</returns>
    public static bool IsGraduateDay(int turn = -1)
    {
        if (turn == -1)
        {
            turn = GameData.NowTurn;
        }

        // A school marked IsGraduated never graduates again.
        if (GameData.GetMySchool().IsGraduated)
        {
            // 引退した.
            return false;
        }
        // July counts only when no tournament game lies ahead and the school has not entered the
        // final.
        if (
            GameData.NowMonth == 7
            && !(GameData.HasTournamentSchedule()
            || GetMySchool().IsEntryFinal)
        )
        {
            // 大会に進出していない
            return true;
        }
        // August from week 2 on counts when no tournament game lies ahead.
        if (
            GameData.NowMonth == 8
            && GameData.NowWeek > 1
            && !(GameData.HasTournamentSchedule())
        )
        {
            // 大会に進出していない
            return true;
        }
        // Every school not yet marked graduated graduates in September week 1.
        if (GameData.NowMonth == 9 && GameData.NowWeek == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 今日が一年の終わりの日か.
    /// </summary>
    /// <param name="turn">ターン.</param>
    /// <returns>年終りの日である.</returns>
    public static bool IsYearEndDay(int turn = -1)
    {
        // The month and week checked below are the current ones from NowMonth and NowWeek.
        if (turn == -1)
        {
            turn = GameData.NowTurn;
        }

        // True on every day of April week 1.
        if (GameData.NowMonth == 4 && GameData.NowWeek == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 指定週の大会抽選か.
    /// </summary>
    public static bool IsLotteryTurn(int turn)
    {
        // Every day of a lottery week qualifies, because GetLotteryTournamentType checks only
        // month and week.
        return GameData.GetLotteryTournamentType(turn) > 0;
    }

    /// <summary>
    /// 練習試合の週か.
    /// </summary>
    public static bool IsTestGameTurn()
    {
        // && binds tighter than ||, so each line is a month-and-week pair; the February pair also
        // needs IsEntryFinal.
        if (
            GameData.NowMonth == 5 && GameData.NowWeek == 4
            || GameData.NowMonth == 6 && GameData.NowWeek == 2
            || GameData.NowMonth == 9 && GameData.NowWeek == 2
            || (
                GameData.NowMonth == 2
                && GameData.NowWeek == 4
                && GameData.GetMySchool().IsEntryFinal
            )
        )
        {
            return true;
        }
        return false;
    }

    // 抽選タイプ.
    // - 0: なし
    // - 1: 通常
    // - 2: 夏の大会予選抽選
    // - 3: 秋・優勝決定大会
    // - 4: 既出場校による夏の大会予行練習
    public static int GetLotteryTournamentType(int turn)
    {
        // Works on the given turn, not on NowTurn. Example: turns 105-111 are June week 4 of year
        // 1 and return 1.
        int month = GameData.GetMonth(turn);
        int week = GameData.GetWeek(turn);

        if (
            (month == 6 && week == 4) // 6月は高校選手権大会
            || (month == 9 && week == 3) // 秋は秋季大会
        )
        {
            return 1;
        }
        // Type 3 needs both the entry flag and October week 3; the months checked do not overlap,
        // so the order of the checks does not change the result.
        if (GameData.GetMySchool().IsEntryLocalFinal && month == 10 && week == 3) // 10月に高校選手権大会、の地方大会に出る
        {
            return 3;
        }
        if (GameData.GetMySchool().IsEntryFinal)
        {
            if (month == 7 && week == 4) // 7月は甲子園の予選
            {
                return 2;
            }
            if (month == 3 && week == 1) // 春と夏の試合の合間（体験入部期間）に練習試合
            {
                return 4;
            }
        }

        return 0;
    }

    // 最後の抽選を現在ターンからさかのぼって取得する
    public static int GetLastLotteryTurn()
    {
        // Walks back one turn at a time and stops at the first lottery turn. The loop ends after
        // checking a turn in April, so a search never crosses into the previous school year; from
        // any April turn it returns -1. Turn 0 is never checked.
        for (int i = GameData.NowTurn; i > 0; i--)
        {
            if (IsLotteryTurn(i))
            {
                return i;
            }
            // Checked after the lottery test, but April has no lottery type, so an April turn
            // never matches.
            if (GetMonth(i) == 4)
            {
                // 年度始まり
                break;
            }
        }
        return -1;
    }

    // 次の抽選を現在ターンから取得する
    public static int GetLotteryTurn()
    {
        // Walks forward from NowTurn with no fixed bound; the break at the next April ends it
        // within a year. A NowTurn of 0 or less skips the loop and returns -1.
        for (int i = GameData.NowTurn; i > 0; i++)
        {
            if (IsLotteryTurn(i))
            {
                return i;
            }
            // Breaks at the first turn of a later April; NowTurn itself is excluded so a start in
            // April does not end the search at once.
            if (i != GameData.NowTurn && GetMonth(i) == 4 && GetMonth(i - 1) != 4)
            {
                // 年度始まり
                break;
            }
        }
        return -1;
    }

    /// <summary>
    /// 今トーナメント中なら、そのトーナメントの名前を表す.
    /// </summary>
    public static string GetNowTournamentStr()
    {
        // With no tournament loaded, TournamentTable is not read.
        if (!TournamentManager.IsExistTournament())
        {
            return "";
        }
        // A positive StateId in the first entry of round 1 marks a regional qualifier, named after
        // the player's state.
        if (TournamentManager.TournamentTable[1][0]
            .StateId
            > 0)
        {
            return GameDictionalies.GetStateName(GameData.GetMySchool().StateId)
                + "地区予選";
        }
        if (GameData.NowMonth == 2 || GameData.NowMonth == 3)
        {
            return "春の甲子園";
        }
        // These month checks run only when the table's StateId is 0 or less.
        if (GameData.NowMonth == 8 || GameData.NowMonth == 7)
        {
            return "夏の甲子園";
        }
        if (GameData.NowMonth == 10 || GameData.NowMonth == 11)
        {
            GameDictionalies.GetStateName(GameData.GetMySchool().StateId);
            // The area name comes from the player's school StateId.
            return GameDictionalies.GetAreaName(GameData.GetMySchool().StateId)
                + "大会";
        }
        return "";
    }

    /// <summary>
    /// 春夏甲子園は出場決定していれば、「出場決定」の文章を、
    /// しかし、まだなら「出場目指して！」の文章を書く
    /// </summary>
    public static string GetNowTargetTournamentStr()
    {
        // Only the branch matching the school's entry flags is tried, so a school with
        // IsEntryFinal never gets the regional texts.
        if (GameData.GetMySchool().IsEntryFinal)
        {
            if (NowMonth >= 11 || NowMonth <= 3)
            {
                if (TournamentManager.IsExistTournament())
                {
                    // The three checks cover the rest of this week and the next two full weeks: at
                    // turn 10 that is turns 10-13, 14-20 and 21-27.
                    if (
                        GameData.ExistGameScheduleWeek(nowTurn)
                        || GameData.ExistGameScheduleNextWeek(nowTurn)
                        || GameData.ExistGameScheduleNextWeek(nowTurn + 7)
                    )
                    {
                        return "春の甲子園出場中";
                    }
                }
                else
                {
                    // With no tournament loaded yet, an entered school is shown as qualified.
                    return "春の甲子園出場決定！";
                }
            }
            else if (NowMonth == 7 || NowMonth == 8)
            {
                if (TournamentManager.IsExistTournament())
                {
                    if (
                        GameData.ExistGameScheduleWeek(nowTurn)
                        || GameData.ExistGameScheduleNextWeek(nowTurn)
                        || GameData.ExistGameScheduleNextWeek(nowTurn + 7)
                    )
                    {
                        return "夏の甲子園出場中";
                    }
                }
                else
                {
                    return "夏の甲子園出場決定！";
                }
            }
        }
        else if (GameData.GetMySchool().IsEntryLocalFinal)
        {
            if (NowMonth == 9 || NowMonth == 10 || NowMonth == 11)
            {
                if (TournamentManager.IsExistTournament())
                {
                    if (
                        GameData.ExistGameScheduleWeek(nowTurn)
                        || GameData.ExistGameScheduleNextWeek(nowTurn)
                        || GameData.ExistGameScheduleNextWeek(nowTurn + 7)
                    )
                    {
                        return GameDictionalies.GetAreaName(
                                GameData.GetMySchool().StateId
                        )
                            + "大会出場中";
                    }
                }
                else
                {
                    return GameDictionalies.GetAreaName(
                            GameData.GetMySchool().StateId
                    )
                        + "大会出場決定";
                }
            }
        }
        else
        {
            // A school with neither entry flag gets text only while a tournament is loaded and a
            // game is near; otherwise the method falls through to an empty string.
            if (TournamentManager.IsExistTournament())
            {
                if (
                    GameData.ExistGameScheduleWeek(nowTurn)
                    || GameData.ExistGameScheduleNextWeek(nowTurn)
                    || GameData.ExistGameScheduleNextWeek(nowTurn + 7)
                )
                {
                    if (NowMonth == 6 || NowMonth == 7)
                    {
                        return "夏季"
                            + GameDictionalies.GetStateName(GetMySchool().StateId)
                            + "地区予選出場中";
                    }
                    else if (NowMonth == 9 || NowMonth == 10)
                    {
                        return "秋季"
                            + GameDictionalies.GetStateName(GetMySchool().StateId)
                            + "地区予選出場中";
                    }
                }
            }
        }
        return "";
    }

    /// <summary>
    /// 現在のトーナメントでなんという回戦か
    /// </summary>
    /// <returns>どの回戦か、それともトーナメント戦ではない場合は、null.</returns>
    public static string GetTournamentRoundText()
    {
        GameSchedule gameSchedule =
            GameData.GetNowGameSchedule(GameData.NowTurn);
        if (gameSchedule != null && gameSchedule.IsTournament)
        {
            // maxRound depends on the state and seeding of the first entry in round 1 of the
            // loaded table.
            int maxRound = TournamentManager.GetMaxRound(
                    TournamentManager.TournamentTable[1][0].StateId,
                    TournamentManager.TournamentTable[1][0].IsSheed
            );

            // Rounds count up toward maxRound. Example with maxRound 6: round 6 is the final, 5
            // the semifinal, 4 the quarterfinal, and 3 gives "3回戦".
            int round = gameSchedule.TournamentRound;
            if (round == maxRound)
            {
                return "決勝";
            }
            if (round + 1 == maxRound)
            {
                return "準決勝";
            }
            if (round + 2 == maxRound)
            {
                return "準々決勝";
            }
            return String.Format("{0}回戦", round);
        }

        return null;
    }

    /// <summary>
    /// スペシャルトレーニング期間（試合日）かチェックする.
    /// </summary>
    /// <returns>試合期間である</returns>
    public static bool IsSelectSpecialTrainingMode
    {
        // Reads and writes isSelectingTournamentRival.
        get { return isSelectingTournamentRival; }
        set { isSelectingTournamentRival = value; }
    }

    /// <summary>
    /// チュートリアル中のフェーズ.
    /// </summary>
    public static int TutorialPhase
    {
        get { return tutorialPhase; }
        set { tutorialPhase = value; }
    }

    public static bool IsTutorialWaiting
    {
        get { return isTutorialWaiting; }
        set { isTutorialWaiting = value; }
    }

    /// <summary>
    /// 画面端にいるキャラクターにタッチしてヘルプ表示したかのフラグを取る
    /// </summary>
    static System.Collections.Generic.Dictionary<GameData.HelpKey,
        bool> GetHelpEventFlags()
    {
        // Created on first use, so a null set through HelpEventFlags is replaced by an empty
        // dictionary on the next read.
        if (helpEventFlags == null)
        {
            helpEventFlags = new System.Collections.Generic.Dictionary<
                GameData.HelpKey,
                bool
            >();
        }
        return helpEventFlags;
    }

    /// <summary>
    /// 画面端にいるキャラクターにタッチしてヘルプ表示したかのフラグを取る
    /// </summary>
    public static System.Collections.Generic.Dictionary<GameData.HelpKey,
        bool> HelpEventFlags
    {
        set { helpEventFlags = value; }
        // A missing key means that help has not been shown yet; callers must use TryGetValue or
        // ContainsKey, because the indexer throws for a missing key.
        get { return GetHelpEventFlags(); }
    }

    public static RecordSceneScript.Mode RecordSceneMode;

    public static bool IsFromGame
    {
        get { return isFromGame; }
        set { isFromGame = value; }
    }

    /// <summary>
    /// Ids 0-3 fill in name parts and an image key; any other id returns an object with only Id
    /// set.
    /// </summary>
    public static SupportManager CreateSupportManager(int id)
    {
        SupportManager manager = new SupportManager();
        manager.Id = id;

        switch (id)
        {
            case 0:
                manager.NameFirst = "如月";
                manager.NameLast = "瑠衣";
                manager.Image = "kisaragi";
                break;
            case 1:
                manager.NameFirst = "柏崎";
                manager.NameLast = "メイ";
                manager.Image = "may";
                break;
            case 2:
                manager.NameFirst = "香月";
                manager.NameLast = "弥生";
                manager.Image = "yayoi";
                break;
            case 3:
                manager.NameFirst = "水無月";
                manager.NameLast = "涼";
                manager.Image = "minadsuki";
                break;
        }

        return manager;
    }
}

// スケジュール.
public class GameSchedule
{
    /// <summary>
    /// Turn number in the same day count as GameData.NowTurn.
    /// </summary>
    private int turn;

    private int otherTeamId;

    /// <summary>
    /// 0 or less means a non-tournament game; a positive value is the round number used by
    /// GetTournamentRoundText.
    /// </summary>
    int tournamentRound;

    int tournamentGameId;

    /// <summary>
    /// False unless set, so a new schedule counts as not being at the visitor's ground.
    /// </summary>
    private bool isVisitorGround = false;

    public int Turn
    {
        get { return turn; }
        set { turn = value; }
    }

    public int OtherTeamId
    {
        get { return otherTeamId; }
        set { otherTeamId = value; }
    }

    public bool IsTournament
    {
        // Derived from the round, so only TournamentRound needs setting to mark a tournament game.
        get { return tournamentRound > 0; }
    }

    public int TournamentRound
    {
        get { return tournamentRound; }
        set { tournamentRound = value; }
    }

    public int TournamentGameId
    {
        get { return tournamentGameId; }
        set { tournamentGameId = value; }
    }

    public bool IsVisitorGround
    {
        get { return isVisitorGround; }
        set { isVisitorGround = value; }
    }
}

/// <summary>
/// 試合のイニングログ.
/// </summary>
[Serializable]
public class IningLog
{
    /// <summary>
    /// The private fields carry SerializeField, and the class is Serializable, so Unity's
    /// serializer writes and reads them.
    /// </summary>
    [SerializeField]
    int ining;

    [SerializeField]
    bool isTop;

    [SerializeField]
    string logText;

    public string LogText
    {
        get { return logText; }
        set { logText = value; }
    }

    public int Ining
    {
        get { return ining; }
        set { ining = value; }
    }

    public bool IsTop
    {
        get { return isTop; }
        set { isTop = value; }
    }
}

/// <summary>
/// アイテム.
/// </summary>
public class Item
{
    int id;

    string name;

    string description;

    string imageFileName;

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    public string ImageFileName
    {
        get { return imageFileName; }
        set { imageFileName = value; }
    }

    /// <summary>
    /// Ids 1-8 get a fixed name and description; any other id gets "その他" for both. ImageFileName is
    /// not set here and stays null.
    /// </summary>
    public static Item CreateItem(int id)
    {
        Item item = new Item();
        item.id = id;

        switch (id)
        {
            case 1:
                item.name = "グラウンド（大）";
                item.description = "専用グラウンドで効果的な練習ができるようになる。";
                break;
            case 2:
                item.name = "グラウンド（小）";
                item.description = "専用グラウンドで本格的な練習ができるようになる。";
                break;
            case 3:
                item.name = "屋内練習場";
                item.description = "屋内練習場で練習ができるようになる。";
                break;
            case 4:
                item.name = "ピッチングマシン";
                item.description = "マシン打撃練習ができるようになる。";
                break;
            case 5:
                item.name = "ノックマシン";
                item.description = "ノックの効果が上がる。";
                break;
            case 6:
                item.name = "ピッチングネット";
                item.description = "投球練習の効果が上がる。";
                break;
            case 7:
                item.name = "体育館";
                item.description = "体育館で練習できるようになる。他、用具が増えて筋トレできる場所が増える。";
                break;
            case 8:
                item.name = "タイヤ";
                item.description = "ダッシュの効果が増す。";
                break;
            default:
                item.name = "その他";
                item.description = "その他";
                break;
        }

        return item;
    }
}

/// <summary>
/// 監督.
/// </summary>
public class Manager : Person
{
    /// <summary>
    /// 野手指導力.
    /// </summary>
    int skillFielder;

    /// <summary>
    /// バッテリー指導力.
    /// </summary>
    int skillBattery;

    /// <summary>
    /// 打撃指導力.
    /// </summary>
    int skillBat;

    /// <summary>
    /// 走塁指導力.
    /// </summary>
    int skillRun;

    /// <summary>
    /// 今年度地区予選優勝.
    /// </summary>
    int countYearWin;

    /// <summary>
    /// 今年度夏の優勝.
    /// </summary>
    int countOneYearWin;

    /// <summary>
    /// Backing field of CountTotalWin.
    /// </summary>
    int countTotalWin;

    /// <summary>
    /// 通算甲子園優勝回数.
    /// </summary>
    int countTotalWinKoushien;

    /// <summary>
    /// 甲子園出場回数.
    /// </summary>
    int countEntryKoushien;

    /// <summary>
    /// 地区大会出場回数.
    /// </summary>
    int countChampionship;

    /// <summary>
    /// プロ選手出場.
    /// </summary>
    int countProfessional;

    /// <summary>
    /// 今年度敗戦数.
    /// </summary>
    int countYearLoose;

    /// <summary>
    /// 評価：プロ選手.
    /// </summary>
    int assessProfessional;

    /// <summary>
    /// 最初の優勝年度.
    /// </summary>
    int firstVictoryYear;

    /// <summary>
    /// 野手指導.
    /// </summary>
    public int SkillFielder
    {
        get { return skillFielder; }
        set { skillFielder = value; }
    }

    /// <summary>
    /// バッテリー指導.
    /// </summary>
    public int SkillBattery
    {
        get { return skillBattery; }
        set { skillBattery = value; }
    }

    /// <summary>
    /// 打撃指導.
    /// </summary>
    public int SkillBat
    {
        get { return skillBat; }
        set { skillBat = value; }
    }

    /// <summary>
    /// 走塁指導.
    /// </summary>
    public int SkillRun
    {
        get { return skillRun; }
        set { skillRun = value; }
    }

    /// <summary>
    /// 今年度地区大会優勝.
    /// </summary>
    public int CountYearWin
    {
        get { return countYearWin; }
        set { this.countYearWin = value; }
    }

    /// <summary>
    /// Lets code that holds a Person tell the manager apart from players.
    /// </summary>
    public override bool IsManager
    {
        get { return true; }
    }

    /// <summary>
    /// 通算優勝回数.
    /// </summary>
    public int CountTotalWin
    {
        get { return countTotalWin; }
        set { countTotalWin = value; }
    }

    /// <summary>
    /// 通算甲子園優勝回数.
    /// </summary>
    public int CountTotalWinKoushien
    {
        get { return countTotalWinKoushien; }
        set { countTotalWinKoushien = value; }
    }

    /// <summary>
    /// 甲子園出場回数.
    /// </summary>
    public int CountEntryKoushien
    {
        get { return countEntryKoushien; }
        set { countEntryKoushien = value; }
    }

    /// <summary>
    /// 地区大会出場回数.
    /// </summary>
    public int CountChampionship
    {
        get { return countChampionship; }
        set { countChampionship = value; }
    }

    /// <summary>
    /// プロ選手数.
    /// </summary>
    public int CountProfessional
    {
        get { return countProfessional; }
        set { countProfessional = value; }
    }

    /// <summary>
    /// 今年度敗戦数.
    /// </summary>
    public int CountYearLoose
    {
        get { return countYearLoose; }
        set { countYearLoose = value; }
    }

    /// <summary>
    /// 評価：プロ選手.
    /// </summary>
    public int AssessProfessional
    {
        get { return assessProfessional; }
        set { assessProfessional = value; }
    }

    /// <summary>
    /// 最初の優勝年度.
    /// </summary>
    public int FirstVictoryYear
    {
        get { return firstVictoryYear; }
        set { firstVictoryYear = value; }
    }

    /// <summary>
    /// 今年度夏の優勝.
    /// </summary>
    public int CountSummerYearWin
    {
        // Stored in countOneYearWin.
        get { return countOneYearWin; }
        set { countOneYearWin = value; }
    }

    /// <summary>
    /// Copies identity and personality from the player, then takes each coaching skill from a
    /// matching player skill and adds a captaincy bonus.
    /// </summary>
    public static Manager CreateManager(Pitcher player)
    {
        Manager newManager = new Manager();
        newManager.Character = player.Character;
        newManager.Idea = player.Idea;
        newManager.Humanity = player.Humanity;

        newManager.NameFirst = player.NameFirst;
        newManager.NameLast = player.NameLast;
        newManager.SchoolBelong = player.SchoolBelong;

        // The bonus is 0.24 for the captain, 0.12 for the sub-captain and 0 for anyone else.
        float bonus = 0;
        if (player.CaptainInt == 1)
        {
            bonus = 0.24f;
        }
        else if (player.CaptainInt == 2)
        {
            bonus = 0.12f;
        }

        // Each skill s becomes s + floor((40 - s) * bonus), closing part of the gap to 40.
        // Example: a captain with SkillBat 20 gets 20 + floor(4.8) = 24. Above 40 the term is
        // negative, so a captain with 50 drops to 50 + floor(-2.4) = 47.
        newManager.skillBat = player.SkillBat
            + Mathf.FloorToInt((40 - player.SkillBat) * bonus);
        // Battery skill starts from the better of pitching and catching.
        int haba = Mathf.Max(player.SkillPitching, player.SkillCacth);
        newManager.SkillBattery = haba + Mathf.FloorToInt((40 - haba) * bonus);
        // Fielder skill starts from the best of the six fielding skills.
        int fielder = Mathf.Max(
                player.Skill1B,
                player.Skill2B,
                player.Skill3B,
                player.SkillSS,
                player.SkillInField,
                player.SkillOutField
        );
        newManager.SkillFielder = fielder
            + Mathf.FloorToInt((40 - fielder) * bonus);
        newManager.skillRun = player.SkillRun
            + Mathf.FloorToInt((40 - player.SkillRun) * bonus);
        return newManager;
    }
}
