/*
 * Static lookup tables that turn game ids and enum values into display strings and shared objects.
 * Representative slots (StateId) are grouped into autumn regional areas by areaStates, so GetArea
 * searches those lists and GetAreaName chains that result into areaDictionary. The only state
 * built at run time is the training-strategy cache. It holds one instance per plan and is rebuilt
 * whenever GameData.GetMySchool returns a different school from the one it was built for. Most
 * lookups return an empty string, or null for objects, when the key is unknown, instead of
 * throwing.
 */
using System.Collections.Generic;

/// <summary>
/// ゲーム中で使う名前や対応表を纏めたクラス.
/// </summary>
public static class GameDictionalies
{
    #region 都道府県・地区

    /// <summary>
    /// 夏の甲子園の代表枠ごとの地区（北海道と東京は二つに分かれるので 49）. 番号は高野連の代表校一覧の順.
    /// 番号は schoolseed.csv、School.csv の StateId として保存されるので変えないこと。
    /// </summary>
    private static readonly Dictionary<int, string> stateDictionary = new Dictionary<int, string>()
    {
        { 1, "北北海道" }, { 2, "南北海道" },
        { 3, "青森" }, { 4, "岩手" }, { 5, "秋田" }, { 6, "山形" }, { 7, "宮城" }, { 8, "福島" },
        { 9, "茨城" }, { 10, "栃木" }, { 11, "群馬" }, { 12, "埼玉" }, { 13, "千葉" },
        { 14, "東東京" }, { 15, "西東京" },
        { 16, "神奈川" }, { 17, "山梨" },
        { 18, "新潟" }, { 19, "長野" },
        { 20, "静岡" }, { 21, "愛知" }, { 22, "岐阜" }, { 23, "三重" },
        { 24, "富山" }, { 25, "石川" }, { 26, "福井" },
        { 27, "滋賀" }, { 28, "京都" }, { 29, "大阪" }, { 30, "兵庫" }, { 31, "奈良" }, { 32, "和歌山" },
        { 33, "岡山" }, { 34, "広島" }, { 35, "鳥取" }, { 36, "島根" }, { 37, "山口" },
        { 38, "香川" }, { 39, "徳島" }, { 40, "愛媛" }, { 41, "高知" },
        { 42, "福岡" }, { 43, "佐賀" }, { 44, "長崎" }, { 45, "熊本" }, { 46, "大分" }, { 47, "宮崎" }, { 48, "鹿児島" },
        { 49, "沖縄" },
    };

    /// <summary>
    /// 秋季地区大会の地区.
    /// 1 北海道と 10 東京は都道府県の中だけの大会（各代表枠から3校）、4 北信越 5 東海 7 中国 8 四国は各県2校、
    /// 2 東北 3 関東 6 近畿 9 九州は各県1校（TournamentManager.CreateTournamentLocalFinal）。
    /// 1 北海道 2 東北 4 北信越は雪国（冬の練習）。
    /// </summary>
    private static readonly Dictionary<int, string> areaDictionary = new Dictionary<int, string>()
    {
        { 1, "北海道" }, { 2, "東北" }, { 3, "関東" }, { 4, "北信越" }, { 5, "東海" },
        { 6, "近畿" }, { 7, "中国" }, { 8, "四国" }, { 9, "九州" }, { 10, "東京" },
    };

    /// <summary>地区ごとの代表枠（StateId）</summary>
    private static readonly Dictionary<int, int[]> areaStates = new Dictionary<int, int[]>()
    {
        { 1, new int[] { 1, 2 } },
        { 2, new int[] { 3, 4, 5, 6, 7, 8 } },
        { 3, new int[] { 9, 10, 11, 12, 13, 16, 17 } },
        { 4, new int[] { 18, 19, 24, 25, 26 } },
        { 5, new int[] { 20, 21, 22, 23 } },
        { 6, new int[] { 27, 28, 29, 30, 31, 32 } },
        { 7, new int[] { 33, 34, 35, 36, 37 } },
        { 8, new int[] { 38, 39, 40, 41 } },
        { 9, new int[] { 42, 43, 44, 45, 46, 47, 48, 49 } },
        { 10, new int[] { 14, 15 } },
    };

    /// <summary>
    /// 代表枠（StateId → 名前）
    /// </summary>
    public static Dictionary<int, string> StateDictionary
    {
        // Callers receive the shared dictionary itself, so any change they make to it is seen by
        // GetStateName and every other reader.
        get { return stateDictionary; }
    }

    /// <summary>
    /// 代表枠が属する地区の番号
    /// </summary>
    public static int GetArea(int stateId)
    {
        // This is a linear scan over the ten areas. No StateId appears in two lists, so the first
        // match is the only one and enumeration order does not matter. For example, 14 (東東京) is
        // found only under area 10, not under area 3 (関東).
        foreach (var area in areaStates)
        {
            if (System.Array.IndexOf(area.Value, stateId) >= 0)
            {
                return area.Key;
            }
        }
        // Ids listed under no area, such as 0 or 50, give 0. Area 0 has no name entry, so
        // GetAreaName then returns an empty string.
        return 0;
    }

    /// <summary>
    /// 代表枠が属する地区の名前
    /// </summary>
    public static string GetAreaName(int stateId)
    {
        string name;
        // Two lookups in a row. For example, stateId 16 gives area 3, and area 3 gives "関東".
        return areaDictionary.TryGetValue(GetArea(stateId), out name) ? name : "";
    }

    /// <summary>
    /// 代表枠の名前
    /// </summary>
    public static string GetStateName(int stateId)
    {
        string name;
        // Unknown ids give an empty string, not an exception.
        return stateDictionary.TryGetValue(stateId, out name) ? name : "";
    }

    #endregion

    #region 練習

    /// <summary>
    /// 練習は練習ごとに一つのインスタンスを共有する（選択肢の中から IndexOf で探すため）。
    /// コンストラクタが自校の設備を見るので、自校が替わったら（新規・ロード）作り直す。
    /// </summary>
    private static Dictionary<TrainingStrategy.TrainingPlan, TrainingStrategy> trainingStrategies;
    /// <summary>
    /// The school the cached strategies were built for. It is compared with != against the current
    /// school on every call to decide whether to rebuild.
    /// </summary>
    private static School trainingStrategiesSchool;

    /// <summary>
    /// Returns the shared instance for the plan, building or rebuilding the whole cache first when
    /// needed.
    /// </summary>
    public static TrainingStrategy GetTrainingStrategy(TrainingStrategy.TrainingPlan plan)
    {
        // The cache is rebuilt when it was never built or when the current school differs from the
        // cached one. Instances handed out before a rebuild are different objects from those
        // returned after it.
        if (trainingStrategies == null || trainingStrategiesSchool != GameData.GetMySchool())
        {
            trainingStrategiesSchool = GameData.GetMySchool();
            // Every strategy constructor runs once per rebuild, not once per call.
            trainingStrategies = CreateTrainingStrategies();
        }
        TrainingStrategy strategy;
        // Plans with no entry in the table give null, so callers must check for it.
        return trainingStrategies.TryGetValue(plan, out strategy) ? strategy : null;
    }

    private static Dictionary<TrainingStrategy.TrainingPlan, TrainingStrategy> CreateTrainingStrategies()
    {
        // Each plan gets one entry here. A plan missing from this table makes GetTrainingStrategy
        // return null. Some keys map to classes with different names: PitchingBreakingBall to
        // PitchBreakBall, PickOff1 to PickOff1st, and Special to SpecialSkillTraining.
        return new Dictionary<TrainingStrategy.TrainingPlan, TrainingStrategy>()
        {
            { TrainingStrategy.TrainingPlan.Rest, new Rest() },
            { TrainingStrategy.TrainingPlan.Running, new Running() },
            { TrainingStrategy.TrainingPlan.Sprint, new Sprint() },
            { TrainingStrategy.TrainingPlan.Muscle, new Muscle() },
            { TrainingStrategy.TrainingPlan.Swing, new Swing() },
            { TrainingStrategy.TrainingPlan.BaseRunning, new BaseRunning() },
            { TrainingStrategy.TrainingPlan.CatchBall, new CatchBall() },
            { TrainingStrategy.TrainingPlan.Pepper, new Pepper() },
            { TrainingStrategy.TrainingPlan.Bant, new Bant() },
            { TrainingStrategy.TrainingPlan.FreeBatting, new FreeBatting() },
            { TrainingStrategy.TrainingPlan.MachineBatting, new MachineBatting() },
            { TrainingStrategy.TrainingPlan.Knock, new Knock() },
            { TrainingStrategy.TrainingPlan.CaseKnock, new CaseKnock() },
            { TrainingStrategy.TrainingPlan.ShadowPitching, new ShadowPitching() },
            { TrainingStrategy.TrainingPlan.Pitching, new Pitching() },
            { TrainingStrategy.TrainingPlan.PickOff, new PickOff() },
            { TrainingStrategy.TrainingPlan.InnerGame, new InnerGame() },
            { TrainingStrategy.TrainingPlan.KnockInfield, new KnockInfield() },
            { TrainingStrategy.TrainingPlan.Mental, new Mental() },
            { TrainingStrategy.TrainingPlan.PitchingBreakingBall, new PitchingBreakBall() },
            { TrainingStrategy.TrainingPlan.TeeBatting, new TeeBatting() },
            { TrainingStrategy.TrainingPlan.FreeBatting3, new FreeBatting3() },
            { TrainingStrategy.TrainingPlan.MachineBatting2, new MachineBatting2() },
            { TrainingStrategy.TrainingPlan.MachineBatting3, new MachineBatting3() },
            { TrainingStrategy.TrainingPlan.InnerGameLarge, new InnerGameLarge() },
            { TrainingStrategy.TrainingPlan.KnockOutfield, new KnockOutfield() },
            { TrainingStrategy.TrainingPlan.CaseKnockInfield, new CaseKnockInfield() },
            { TrainingStrategy.TrainingPlan.Meeting, new Meeting() },
            { TrainingStrategy.TrainingPlan.KnockTennis, new KnockTennis() },
            { TrainingStrategy.TrainingPlan.Muscle2, new Muscle2() },
            { TrainingStrategy.TrainingPlan.Muscle3, new Muscle3() },
            { TrainingStrategy.TrainingPlan.PitchingBreakingBall3, new PitchingBreakBall3() },
            { TrainingStrategy.TrainingPlan.BantRun, new BantRun() },
            { TrainingStrategy.TrainingPlan.PickOff1, new PickOff1st() },
            { TrainingStrategy.TrainingPlan.Special, new SpecialSkillTraining() },
        };
    }

    /// <summary>練習場所（placeId 1〜6）</summary>
    private static readonly Dictionary<int, Place> places = new Dictionary<int, Place>()
    {
        { 1, new Place(1, "グラウンド（大）", 0) },
        { 2, new Place(2, "グラウンド（小）", 0) },
        { 3, new Place(3, "屋内練習場", 0) },
        { 4, new Place(4, "校庭", 0) },
        { 5, new Place(5, "体育館", 0) },
        { 6, new Place(6, "学校周辺", 0) },
    };

    public static Place GetPlace(int id)
    {
        Place place;
        // Ids outside 1 to 6 give null.
        return places.TryGetValue(id, out place) ? place : null;
    }

    public static string GetPlaceStr(int id)
    {
        Place place = GetPlace(id);
        // Uses GetPlace, so an unknown id gives an empty string instead of a null dereference.
        return place == null ? "" : place.Name;
    }

    #endregion

    #region 選手・学校

    /// <summary>
    /// 特殊スキルの名前（「チャンス-1」＝チャンスに弱い）
    /// </summary>
    private static readonly Dictionary<Player.Skill, string> skillDictionary = new Dictionary<Player.Skill, string>()
    {
        // メンタル
        { Player.Skill.Pinch, "ピンチ" },
        { Player.Skill.Chance, "チャンス" },
        { Player.Skill.CloseGame, "接戦" },
        { Player.Skill.Behind, "逆境" },
        { Player.Skill.Concentrate, "集中力" },
        { Player.Skill.Recover, "回復" },
        // 打球傾向
        { Player.Skill.Eye, "選球眼" },
        { Player.Skill.RightHitting, "流し打ち" },
        { Player.Skill.RunsBattedIn, "打点" },
        { Player.Skill.Succession, "連打" },
        { Player.Skill.AdvanceBase, "進塁打" },
        // 対投手
        { Player.Skill.CounterSpeed, "対速球" },
        { Player.Skill.CounterSlow, "対遅球" },
        { Player.Skill.CounterLeftArm, "対左投手" },
        { Player.Skill.CounterRightSide, "対右横手" },
        // 投手
        { Player.Skill.Spin, "ノビ" },
        { Player.Skill.Grounder, "ゴロ" },
        { Player.Skill.HideBall, "球持ち" },
        { Player.Skill.StartUp, "立ち上がり" },
        { Player.Skill.SetPosition, "対ランナー" },
        { Player.Skill.Stable, "安定感" },
    };

    public static Dictionary<Player.Skill, string> GetSkillDictionary()
    {
        // Returns the shared table itself, not a copy, so changes made by callers affect
        // GetSkillStr too.
        return skillDictionary;
    }

    public static string GetSkillStr(Player.Skill skill)
    {
        string name;
        // Skills with no entry in the table give an empty string.
        return skillDictionary.TryGetValue(skill, out name) ? name : "";
    }

    public static string GetBatterTypeStr(Player.BatterType type)
    {
        // BatterType values not handled below fall to default and show as an empty string.
        switch (type)
        {
            case Player.BatterType.Average:
                return "アベレージ";
            case Player.BatterType.MiddleHitter:
                return "中距離打者";
            case Player.BatterType.Slugger:
                return "スラッガー";
            default:
                return "";
        }
    }

    /// <summary>
    /// 打席（0 右, 1 左, 2 両）
    /// </summary>
    public static string GetHandStr(int hand)
    {
        // The hand codes are 0 for right, 1 for left and 2 for both sides. Any other value gives
        // an empty string.
        switch (hand)
        {
            case 0:
                return "右";
            case 1:
                return "左";
            case 2:
                return "両";
            default:
                return "";
        }
    }

    /// <summary>
    /// 守備位置の名前. 練習中の守備位置（TrainingPosition 1〜7）にも使うので、7 以降は「外野手」。
    /// </summary>
    public static string GetPositionStrJp(int position)
    {
        // Cases 7, 8 and 9 all give the same label, so left, center and right field are not told
        // apart here. Values of 0 or above 9 give an empty string.
        switch (position)
        {
            case 1:
                return "投手";
            case 2:
                return "捕手";
            case 3:
                return "一塁手";
            case 4:
                return "二塁手";
            case 5:
                return "三塁手";
            case 6:
                return "遊撃手";
            case 7:
            case 8:
            case 9:
                return "外野手";
            default:
                return "";
        }
    }

    /// <summary>
    /// 試合の守備位置（1〜9）の一文字表記
    /// </summary>
    public static string GetPositionStrJpInitial(int position)
    {
        // Unlike GetPositionStrJp, this method gives separate labels for 7, 8 and 9 (左, 中, 右).
        // Note that 9 uses the same character as a right-handed hand in GetHandStr.
        switch (position)
        {
            case 1:
                return "投";
            case 2:
                return "捕";
            case 3:
                return "一";
            case 4:
                return "二";
            case 5:
                return "三";
            case 6:
                return "遊";
            case 7:
                return "左";
            case 8:
                return "中";
            case 9:
                return "右";
            default:
                return "";
        }
    }

    public static string GetSchoolTypeStr(School school)
    {
        // Any value other than PRIVATE shows as 公立. A null school throws, because its
        // SchoolTypeEnum is read with no null check.
        return school.SchoolTypeEnum == School.SchoolType.PRIVATE ? "私立" : "公立";
    }

    #endregion

    #region 試合

    /// <summary>
    /// 塁の名前（0 と 4 は本塁）
    /// </summary>
    public static string GetBaseStr(int baseNo)
    {
        // Both 0 and 4 show as home plate, so callers can pass either number for it.
        if (baseNo == 0 || baseNo == 4)
        {
            return "本塁";
        }
        // Other numbers are joined directly to 塁. For example, 1 gives "1塁" and 3 gives "3塁".
        return baseNo + "塁";
    }

    #endregion
}
