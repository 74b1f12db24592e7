/*
 * Holds one player's physical stats, talents, per-position fielding skills, special skills, hands,
 * batter type, in-game state, injury and condition values, and derives from them the ratings used
 * elsewhere. Raw values live in private fields. Some setters clamp them: the *Limit caps, 0–40 for
 * position skills and 0–100 for condition. Rusty lowers the physical stats through the *WithRusty
 * getters. Batting ratings chain: GetLongHit and GetMeet scale by batterType, the tired and
 * condition variants adjust those, and Ability100ToStr or Ability40ToStr turns a number into a
 * letter grade. Clone gives the copy its own dictionaries and record.
 */
using System.Collections.Generic;
using UnityEngine;

// 選手クラス
// 選手のStatus、Record、個性など

public class Player : Person {
    /// <summary>
    /// Special skill levels keyed by Skill. A skill absent from the map reads as level 0 through
    /// GetSpecialSkillValue. The Has*Skill checks look only at which keys are present, not at their
    /// values.
    /// </summary>
    private Dictionary<Skill, int> specialSkillDic = new Dictionary<Skill, int>();
    /// <summary>
    /// Maps a day number to a training field id for GetTrainingFieldId; Clone copies it into a new
    /// dictionary.
    /// </summary>
    private Dictionary<int, int> trainingDic = new Dictionary<int, int>();

    // 身体系
    private int height; // 身長
    /// <summary>
    /// WidthString reads 0 and 1 as its first two labels and any other value as the third.
    /// </summary>
    private int width; // 体格: 0-2 細-太
    private int throwPow; // 肩力
    private int strength; // 筋力
    private int runSpeed; // 走力
    private int toughness; // 体力
    private int legPow; // 脚力

    /// <summary>
    /// Caps for the matching stat setters. A cap of 0 means no cap, so the value is stored as
    /// given. Changing a cap does not re-clamp a value already stored.
    /// </summary>
    private int throwPowLimit;
    private int strengthLimit;
    private int runSpeedLimit;
    private int toughnessLimit;

    // 天賦
    private int senceDefence; // 守備センス
    private int senceBatting;// 打撃センス
    private int sencePitch;// 投球センス
    private int senceRun; // 走塁センス

    //特殊能力
    public enum Skill {
        // メンタル
        Pinch = 1,
        Chance = 2,
        CloseGame = 3,
        Behind = 4,
        Concentrate = 5,
        Recover = 6,

        // 打球傾向
        Eye = 10,
        RightHitting = 11, // 逆方向への打球が多い en:Opposite field hitting
        RunsBattedIn = 12,
        Succession = 13,
        AdvanceBase = 14,
        
        // 走塁
        CounterSpeed = 15,
        CounterSlow = 16,
        CounterLeftArm = 17,
        CounterRightSide = 18,

        // 守備
        Spin = 21,
        Grounder = 22,
        HideBall = 23,
        StartUp = 24,
        SetPosition = 25,
        Stable = 26,
	}

    // スキル系 年々で変化する
    private int skillOutField;      // 外野
    private int skillInField;       // 内野
    private int skillSS;            // 遊撃
    private int skill3B;            // 三塁
    private int skill2B;            // 二塁
    private int skill1B;            // 一塁
    private int skillCacth;         // 捕手
    private int skillPitchDefence;  // 投手
    private int skillBat;           // ミート
    private int skillBant;          // バント能力低いとバントしづらい
    private int skillRun;           // 走塁技術
    private int skillThrow;         // 送球技術
    private int skillLongHit;      // 長打
    private int wisdom;             // 賢さ

    // 打者タイプ
    public enum BatterType {
        /// <summary>
        /// None is what an unset batterType holds. GetLongHit and GetMeet treat it like Average,
        /// while GetEye gives it no modifier.
        /// </summary>
        None = 0,
        Average = 1, // アベレージ
        MiddleHitter = 2, // 中距離
        Slugger = 3 // スラッガー
    }

    private int throwHand;          // 右投げ左投げ
    private int batHand;            // 左、右、スイッチ
    private int nowPosition;        // 今のポジション
    /// <summary>
    /// Position numbers follow the switches below: 0 is no position, 1–6 select the pitcher,
    /// catcher, 1B, 2B, 3B and SS skills, and other values select outfield.
    /// </summary>
    private int positionInGame;
    /// <summary>
    /// Chooses the skill that AddDefenceInGamePosition changes, independently of positionInGame.
    /// </summary>
    private int lastPositionInGame;
    private int orgPosition;
    private int trainingPosition;   // トレーニング設定されているポジション
    private int nowOrder;           // 今の打順
    private int orderInGame;
    private int orgOrder;
    private BatterType batterType;
    private int condition;          // コンディション 0-100で設定する
    private int conditionVelocity;
    /// <summary>
    /// Read through TmpCondition by the batting calculations: 50 is neutral for
    /// GetMeetWithCondition, and higher values also raise the clean-hit bonus chance.
    /// </summary>
    private int tmpCondition;
    private int tmpConditionSaved;
    private int motivation;         // モチベーション
    private int nowEnergy;          // 今の耐久力 限界はタフネスで変更 試合中に疲れた
    private BatterType challangingBatterType; //挑戦打者タイプ 初期値はNone
    private int challangingBatHand;

    // スキルとか
    public bool HasMentalSkill()
    {
        // An enum's GetHashCode returns its underlying int, so any key in 1–9 matches, which
        // covers Pinch through Recover (1–6).
        foreach( Skill key in specialSkillDic.Keys)
        {
            if( key.GetHashCode() > 0 && key.GetHashCode() < 10)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasFielderSkill()
    {
        // Matches keys 10–19, which by the enum values are Eye through CounterRightSide (10–18);
        // keys 21–26 never match.
        foreach (Skill key in specialSkillDic.Keys)
        {
            if (key.GetHashCode() >= 10 && key.GetHashCode() < 20)
            {
                return true;
            }
        }
        return false;
    }

    public int SkillInField
    {
        get { return skillInField; }
        set { skillInField = value; }
    }

    // 入団年度
    private int enterYear;

    // ゲーム内ステータス
    private bool isOrdered;
    private bool isPositioned;

    // 走者の時
    private int nowRunnerBase;
    private bool isTryNextBase;

    // バッターの時
    private bool isBatterBoxed;

    // 怪我の予定
    private int injurySpan;
    private bool isInjury;
    private int rusty;
    private bool isInjuryEntry;
    private int injuryReason;

    // コンディション
    private int tmpSlumpVerocity;

    // 練習関連
    private bool isTrainingSwing;

    // 成績関連
    private bool isInSlump;
    private bool isYips;
    private bool isSabotage;

    // 個性
    private int growingCategory;

    // 成長関連
    private int growingStartTurn;

    // キャプテン性能
    private int captainInt;

    // 顔 顔は人により違うので
    private int facePatternSkin;
    private int facePatternOutline;
    private int facePatternEyebrow;
    private int facePatternEye;
    private int facePatternNose;
    private int facePatternMouth;

    // 成績
    // Playerごと分けた方が多分正しいので
    private PlayerRecord playerRecord;

    #region User Property


    public int Height { get { return height; } set { height = value; } }
    public int Width { get { return width; } set { width = value; } }
    /// <summary>
    /// Each capped setter stores the value only up to its *Limit field when that limit is non-zero.
    /// For example, limit 90 with value 95 stores 90, and limit 0 stores 95.
    /// </summary>
    public int ThrowPow { get { return throwPow; } set { throwPow = this.throwPowLimit == 0 ? value : Mathf.Min(value, this.throwPowLimit); } }
    public int Strength { get { return strength; } set { strength = this.strengthLimit == 0 ? value : Mathf.Min(value, this.strengthLimit); } }
    public int RunSpeed { get { return runSpeed; } set { runSpeed = this.runSpeedLimit == 0 ? value : Mathf.Min(value, this.runSpeedLimit); } }
    /// <summary>
    /// With a non-zero limit, Toughness is also raised to at least 20, so limit 60 with value 5
    /// stores 20. With limit 0 nothing is clamped.
    /// </summary>
    public int Toughness { get { return toughness; } set { toughness = this.toughnessLimit == 0 ? value : Mathf.Max(Mathf.Min(value, this.toughnessLimit),20); } }
    /// <summary>
    /// LegPow is capped by strengthLimit, the same cap that Strength uses.
    /// </summary>
    public int LegPow { get { return legPow; } set { legPow = this.strengthLimit == 0 ? value : Mathf.Min(value, this.strengthLimit); } }

    /// <summary>
    /// Rusty acts as a percentage cut: throwPow 80 with rusty 25 gives 80*75/100 = 60. Integer
    /// division truncates the result.
    /// </summary>
    public int ThrowPowWithRusty { get { return (this.throwPow * (100 - this.rusty) / 100); } }
    public int StrengthWithRusty { get { return (this.strength * (100 - this.rusty) / 100); } }
    public int RunSpeedWithRusty { get { return (this.runSpeed * (100 - this.rusty) / 100); } }
    public int ToughnessWithRusty { get { return (this.toughness * (100 - this.rusty) / 100); } }
    public int LegPowWithRusty { get { return (this.legPow * (100 - this.rusty) / 100); } }


    public int SenceDefence { get { return senceDefence; } set { senceDefence = value; } }
    public int SenceBatting { get { return senceBatting; } set { senceBatting = value; } }
    public int SencePitch { get { return sencePitch; } set { sencePitch = value; } }


    public int SkillOutField { get { return skillOutField; } set { skillOutField = value; } }
    /// <summary>
    /// Each position rating averages the position skill with skillInField using integer division:
    /// skillSS 30 and skillInField 21 give 25.
    /// </summary>
    public int SkillSSAverage { get { return (skillSS + skillInField) / 2; } }
    public int Skill3BAverage { get { return (skill3B + skillInField) / 2; } }
    public int Skill2BAverage { get { return (skill2B + skillInField) / 2; } }
    public int Skill1BAverage { get { return (skill1B + skillInField) / 2; } }
    public int SkillCacthAverage { get { return (skillCacth + skillInField) / 2; } }
    public int SkillPitchDefenceAverage { get { return (skillPitchDefence + skillInField) / 2; } }
    /// <summary>
    /// Position skills are clamped to 0–40 on every set, including the += in
    /// AddDefenceInGamePosition. SkillOutField and SkillInField have no clamp.
    /// </summary>
    public int SkillSS { get { return skillSS; } set { skillSS = Mathf.Max(0, Mathf.Min(40,value)); } }
    public int Skill3B { get { return skill3B; } set { skill3B = Mathf.Max(0, Mathf.Min(40, value)); } }
    public int Skill2B { get { return skill2B; } set { skill2B = Mathf.Max(0, Mathf.Min(40, value)); } }
    public int Skill1B { get { return skill1B; } set { skill1B = Mathf.Max(0, Mathf.Min(40, value)); } }
    public int SkillCacth { get { return skillCacth; } set { skillCacth = Mathf.Max(0, Mathf.Min(40, value)); } }
    public int SkillPitchDefence { get { return skillPitchDefence; } set { skillPitchDefence = Mathf.Max(0, Mathf.Min(40, value)); } }
    public int ThrowHand { get { return throwHand; } set { throwHand = value; } }
    /// <summary>
    /// Only 1 reads as left-handed here, whereas HandString treats every value except 0 as left.
    /// </summary>
    public string ThrowHandStr { get { return (ThrowHand == 1) ? "左投げ" : "右投げ"; } }
    public int BatHand { get { return batHand; } set { batHand = value; } }
    public int SkillBat { get { return skillBat; } set { skillBat = value; } }
    public int SkillBant { get { return skillBant; } set { skillBant = value; } }
    /// <summary>
    /// Computed by GetEye on every read rather than stored.
    /// </summary>
    public int Eye { get { return GetEye(); } }

    public int SkillThrow { get { return skillThrow; } set { skillThrow = value; } }


    // Nowが付くのはこのポジションにいなくても、暫定で入ってるポジション
    public int NowPosition { get { return nowPosition; } set { nowPosition = value; } }

    // このポジションにつける
    public int TrainingPosition { get { return trainingPosition; } set { trainingPosition = value; } }
    // 「今の」守備能力
    public int TrainingPositionDefence { get { return this.GetTrainingPositionDefence(); } set { SetTrainingPositionDefence(value); } }
    /// <summary>
    /// NowPositionDefence returns the averaged rating for nowPosition. DefenceInGamePosition
    /// returns an unaveraged sum for positionInGame.
    /// </summary>
    public int NowPositionDefence { get { return this.GetNowPositionDefence(); } }
    public int DefenceInGamePosition { get { return this.GetDefenceInGamePosition(); } }

    // 「今の」打順
    public int NowOrder { get { return nowOrder; } set { nowOrder = value; } }

    // ここからはstrのみ
    public string ThrowPowStr { get { return Ability100ToStr(ThrowPowWithRusty); } }
    /// <summary>
    /// Physical stat grades use the 100-scale ladder on the rusty-reduced values; the remaining
    /// grades use the 40-scale ladder.
    /// </summary>
    public string StrengthStr { get { return Ability100ToStr(StrengthWithRusty); } }
    public string RunSpeedStr { get { return Ability100ToStr(RunSpeedWithRusty); } }
    public string SenceRunStr { get { return Ability40ToStr(senceRun); } }
    public string SenceDefenceStr { get { return Ability40ToStr(senceDefence); } }
    public string SenceBattingStr { get { return Ability40ToStr(senceBatting); } }
    public string SencePitchStr { get { return Ability40ToStr(sencePitch); } }
    public string SkillInFieldStr { get { return Ability40ToStr(skillInField); } }
    public string SkillOutFieldStr { get { return Ability40ToStr(skillOutField); } }
    public string SkillSSStr { get { return Ability40ToStr(SkillSSAverage); } }
    public string Skill3BStr { get { return Ability40ToStr(Skill3BAverage); } }
    public string Skill2BStr { get { return Ability40ToStr(Skill2BAverage); } }
    public string Skill1BStr { get { return Ability40ToStr(Skill1BAverage); } }
    public string SkillCacthStr { get { return Ability40ToStr(SkillCacthAverage); } }
    public string SkillPitchDefenceStr { get { return Ability40ToStr(SkillPitchDefenceAverage); } }
    public string SkillBatStr { get { return Ability40ToStr(skillBat); } }
    public string SkillBantStr { get { return Ability40ToStr(skillBant); } }
    /// <summary>
    /// Returns a fixed string and does not read Eye.
    /// </summary>
    public string EyeStr { get { return "現在不使用"; } }
    public string SkilThrowStr { get { return Ability40ToStr(skillThrow); } }

    // 特殊能力値
    public Dictionary<Skill, int> SpecialSkills { get { return specialSkillDic; } set { this.specialSkillDic = value; } }

    /// <summary>
    /// A missing key returns 0 instead of throwing, so any Skill can be queried.
    /// </summary>
    public int GetSpecialSkillValue(Skill skill)
    {
        if(!this.SpecialSkills.ContainsKey(skill))
        {
            return 0;
        }
        return this.SpecialSkills[skill];
    }

    /// <summary>
    /// Adds the key if it is absent and overwrites it otherwise. Writes go to specialSkillDic, the
    /// same dictionary SpecialSkills returns.
    /// </summary>
    public void SetSpecialSkill(Skill skill, int value)
    {
        if (this.SpecialSkills.ContainsKey(skill))
        {
            this.specialSkillDic[skill] = value;
        }
        else
        {
            this.specialSkillDic.Add(skill, value);
        }
    }

    /// <summary>
    /// Clamped to 0–100: 120 stores 100 and -5 stores 0.
    /// </summary>
    public int Condition { get { return condition; } set { condition = Mathf.Max(0, Mathf.Min(100, value)); } }
    public int Motivation { get { return motivation; } set { motivation = value; } }
    public int EnterYear { get { return enterYear; } set { enterYear = value; } }
    /// <summary>
    /// Clamped to 0..ToughnessWithRusty only when assigned. Raising Rusty later lowers the ceiling
    /// but does not lower a value already stored.
    /// </summary>
    public int NowEnergy { get { return nowEnergy; } set { nowEnergy = Mathf.Max(0, Mathf.Min(this.ToughnessWithRusty, value)); } }
    public Dictionary<int, int> TrainingDic { get { return trainingDic; } set { trainingDic = value; } }
    public int SenceRun { get { return senceRun; } set { senceRun = value; } }
    public int SkillRun { get { return skillRun; } set { skillRun = value; } }
    /// <summary>
    /// Averages skillRun and wisdom with integer division: 30 and 25 give 27.
    /// </summary>
    public int SkillRunTotal { get { return (skillRun + wisdom) / 2; } }
    public string SkillRunStr { get { return Ability40ToStr(SkillRunTotal); } }

    // 学生の時の学年を返します
    public int GetGrade(int year)
    {
        // Grade is 1 in the entry year, so a year two after enterYear gives 3.
        return year - this.enterYear + 1;
    }

    public bool IsStudent( int year)
    {
        // A third-year player stops counting as a student once the school from
        // GameData.GetMySchool() reports IsGraduated.
        if (GetGrade(year) == 3 && GameData.GetMySchool().IsGraduated)
        {
            return false;
        }
        // Otherwise grades 1–3 are students, while years before entry (grade 0 or less) or after
        // grade 3 are not.
        return GetGrade(year) <= 3 && GetGrade(year) >= 1;
    }

    public string GetLongHitStr()
    {
        return Ability100ToStr(GetLongHit());
    }

    public int GetLongHit()
    {
        // Half of the rusty strength forms a base, and the other half is scaled by skillLongHit
        // over a per-type divisor, multiplying before dividing. With strength 80 and skillLongHit
        // 20: Slugger 40 + 800/40 = 60, MiddleHitter 40 + 800/50 = 56, Average or None 40 + 800/60
        // = 53.
        switch (batterType)
        {
            case BatterType.MiddleHitter:
                return StrengthWithRusty / 2 + StrengthWithRusty / 2 * skillLongHit / 50;
            case BatterType.Slugger:
                return StrengthWithRusty / 2 + StrengthWithRusty / 2 * skillLongHit / 40;
            case BatterType.Average:
            default:
                return StrengthWithRusty / 2 + StrengthWithRusty / 2 * skillLongHit / 60;
        }
    }

    public int GetLongHitWithTiredEffect(bool isCleanHit = false)
    {
        // Test mode returns the raw rating, skipping both the random bonus and fatigue.
        if (isTestMode)
        {
            return GetLongHit();
        }
        int bonus = 0;
        if(isCleanHit)
        {
            // Integer Random.Range excludes 200, so draws are 0–199. TmpCondition 50 sets the
            // threshold at 10, an 11-in-200 chance of the 16 bonus.
            if(Random.Range(0,200) <= 5 + TmpCondition / 10)
            {
                bonus = 16;
            }
            else
            {
                bonus = 0;
            }
        }
        // Fatigue scales the rating, then 2 is subtracted: 60 at factor 0.7975 floors to 47,
        // giving 45, or 61 with the bonus.
        return Mathf.FloorToInt(GetLongHit() * GetTiredEffect()) - 2 + bonus;
    }

    public string GetMeetStr()
    {
        return Ability40ToStr(GetMeet());
    }

    public int GetMeet()
    {
        // Scales skillBat by 35/40 for MiddleHitter and 30/40 for Slugger, so skillBat 32 gives 28
        // and 24. Average and None keep 32.
        switch (batterType)
        {
            case BatterType.MiddleHitter:
                return skillBat * 35 / 40;
            case BatterType.Slugger:
                return skillBat * 30 / 40;
            case BatterType.Average:
            default:
                return skillBat;
        }
    }

    private float GetTiredEffect()
    {
        float ret = 1;
        // Below 75% of rusty toughness, the penalty grows with the square of the shortfall: energy
        // 30 of toughness 100 gives 1 - 0.45² = 0.7975. At or above 75% the factor is 1.
        if ((float)NowEnergy / (float)ToughnessWithRusty < 0.75f)
        {
            ret = 1f - Mathf.Pow(0.75f - (float)NowEnergy / (float)ToughnessWithRusty,2f);
        }
        else
        {
            // 疲れてない時の効果
            return ret;
        }
        return ret;
    }

    public int GetMeetWithCondition()
    {
        if (isTestMode)
        {
            return GetMeet();
        }
        // 50 is neutral. Integer division truncates toward zero, so 80 adds 10, 20 subtracts 10
        // and 49 adds 0.
        int hitMissBonus = (TmpCondition - 50) / 3;
        return GetMeet() + hitMissBonus;
    }

    public int GetEye()
    {
        int eye = GetSpecialSkillValue(Skill.Eye);
        int eyeTeam = 0;
        // Base 20, plus 5 per Eye skill level, then +5 for Average, -5 for Slugger and 0
        // otherwise: Eye level 2 as Average gives 35.
        switch (batterType)
        {
            case BatterType.Slugger:
                eyeTeam = -5;
                break;
            case BatterType.Average:
                eyeTeam = 5;
                break;
        }
        return 20 + eye * 5 + eyeTeam;
    }

    // トレーニング時の守備位置を返します
    public int GetTrainingFieldId(int day)
    {
        // Indexes the dictionary directly, so a day with no entry throws KeyNotFoundException.
        return trainingDic[day];
    }

    public BatterType GetBatterType()
    {
        return this.batterType;
    }

    public void SetBatterType( BatterType value)
    {
        this.batterType = value;
    }

    // Player は mutableなので
    public Player Clone()
    {
        // MemberwiseClone shares reference fields, so both dictionaries are rebuilt and the record
        // cloned. A null record stays null and is created on first read of PlayerRecord.
        Player clone = (Player)this.MemberwiseClone();
        clone.specialSkillDic = new Dictionary<Skill, int>(this.specialSkillDic);
        clone.trainingDic = new Dictionary<int, int>(this.trainingDic);
        clone.playerRecord = this.playerRecord?.Clone();
        return clone;
    }
    #endregion

    public static string Ability100ToStr(int abl)
    {
        // Thresholds are strict: above 105 is S, 91–105 is A, then steps of 15, so exactly 90 is B
        // and 15 or less is G.
        if (abl > 105) { return "S"; }
        else if (abl > 90) { return "A"; }
        else if (abl > 75) { return "B"; }
        else if (abl > 60) { return "C"; }
        else if (abl > 45) { return "D"; }
        else if (abl > 30) { return "E"; }
        else if (abl > 15) { return "F"; }
        else { return "G"; }
    }

    public static string Ability40ToStr(int abl)
    {
        // Same ladder on a 40 scale in steps of 5: 36 or more is S, exactly 35 is A, and 5 or less
        // is G.
        if (abl > 35) { return "S"; }
        else if (abl > 30) { return "A"; }
        else if (abl > 25) { return "B"; }
        else if (abl > 20) { return "C"; }
        else if (abl > 15) { return "D"; }
        else if (abl > 10) { return "E"; }
        else if (abl > 5) { return "F"; }
        else { return "G"; }
    }

    #region 文字列

    public string HandString()
    {
        string str = "";
        // throwHand 0 is right and any other value left. batHand 0 is right, 1 is left, and
        // anything else is switch.
        if (throwHand == 0) { str += "右投"; }
        else { str += "左投"; }
        if (batHand == 0) { str += "右打"; }
        else if (batHand == 1) { str += "左打"; }
        else { str += "両打"; }
        return str;
    }

    public string WidthString()
    {
        string str = "";
        if (width == 0) { str += "ほっそり"; }
        else if (width == 1) { str += "標準"; }
        else { str += "むっちり"; }
        return str;
    }

    // それぞれのポジションの守備力をセットする
    private void SetTrainingPositionDefence(int value)
    {
        // Positions 1–6 write through the clamping setters, so values are held to 0–40. Any other
        // trainingPosition, including 0, writes SkillOutField unclamped.
        switch (trainingPosition)
        {
            case 1:
                SkillPitchDefence = value;
                break;
            case 2:
                SkillCacth = value;
                break;
            case 3:
                Skill1B = value;
                break;
            case 4:
                Skill2B = value;
                break;
            case 5:
                Skill3B = value;
                break;
            case 6:
                SkillSS = value;
                break;
            default:
                SkillOutField = value;
                break;
        }
    }

    private int GetTrainingPositionDefence()
    {
        // Mirrors SetTrainingPositionDefence: returns the raw position skill, and anything outside
        // 1–6 reads SkillOutField.
        switch (trainingPosition)
        {
            case 1:
                return SkillPitchDefence;
            case 2:
                return SkillCacth;
            case 3:
                return Skill1B;
            case 4:
                return Skill2B;
            case 5:
                return Skill3B;
            case 6:
                return SkillSS;
            default:
                return SkillOutField;
        }
    }

    private int GetNowPositionDefence()
    {
        // Here 0 yields 0, 1–6 yield the skill averaged with skillInField, and other values return
        // SkillOutField unaveraged.
        switch (nowPosition)
        {
            case 0:
                return 0;
            case 1:
                return SkillPitchDefenceAverage;
            case 2:
                return SkillCacthAverage;
            case 3:
                return Skill1BAverage;
            case 4:
                return Skill2BAverage;
            case 5:
                return Skill3BAverage;
            case 6:
                return SkillSSAverage;
            default:
                return SkillOutField;
        }
    }

    private int GetDefenceInGamePosition()
    {
        // Infield positions sum the position skill and skillInField: skillSS 30 and skillInField
        // 21 give 51 here against 25 from the average. Outfield returns SkillOutField alone, and 0
        // gives 0.
        switch (positionInGame)
        {
            case 0:
                return 0;
            case 1:
                return SkillPitchDefence + SkillInField;
            case 2:
                return SkillCacth + SkillInField;
            case 3:
                return Skill1B + SkillInField;
            case 4:
                return Skill2B + SkillInField;
            case 5:
                return Skill3B + SkillInField;
            case 6:
                return SkillSS + SkillInField;
            default:
                return SkillOutField;
        }
    }

    // 交代時の選手交代用
    public void AddDefenceInGamePosition(int value)
    {
        // Keyed on lastPositionInGame rather than positionInGame. Outfield is only 7–9 here, and 0
        // or any other value changes nothing.
        switch (lastPositionInGame)
        {
            case 0:
                // nothing to do
                break;
            case 1:
                SkillPitchDefence += value;
                break;
            case 2:
                SkillCacth += value;
                break;
            case 3:
                Skill1B += value;
                break;
            case 4:
                Skill2B += value;
                break;
            case 5:
                Skill3B += value;
                break;
            case 6:
                SkillSS += value;
                break;
            case 7:
            case 8:
            case 9:
                SkillOutField += value;
                break;
            default:
                break;
        }
    }
    #endregion

    public int PositionInGame { get => positionInGame; set => positionInGame = value; }
    /// <summary>
    /// Reading never returns null: CreatePlayerRecord makes an empty record on demand, so assigning
    /// null yields a fresh record on the next read.
    /// </summary>
    public PlayerRecord PlayerRecord { get => CreatePlayerRecord(); set => playerRecord = value; }

    private PlayerRecord CreatePlayerRecord()
    {
        if (playerRecord == null)
        {
            playerRecord = new PlayerRecord();
        }
        return playerRecord;
    }

    public int InjurySpan { get => injurySpan; set => injurySpan = value; }
    public bool IsInjury { get => isInjury; set => isInjury = value; }
    public BatterType ChallangingBatterType { get => challangingBatterType; set => challangingBatterType = value; }
    public bool IsInSlump { get => isInSlump; set => isInSlump = value; }
    public bool IsYips { get => isYips; set => isYips = value; }
    public int GrowingCategory { get => growingCategory; set => growingCategory = value; }
    public int GrowingStartTurn { get => growingStartTurn; set => growingStartTurn = value; }
    public int CaptainInt { get => captainInt; set => captainInt = value; }
    public int OrderInGame { get => orderInGame; set => orderInGame = value; }
    public int ThrowPowLimit { get => throwPowLimit; set => throwPowLimit = value; }
    public int StrengthLimit { get => strengthLimit; set => strengthLimit = value; }
    public int RunSpeedLimit { get => runSpeedLimit; set => runSpeedLimit = value; }
    public int ToughnessLimit { get => toughnessLimit; set => toughnessLimit = value; }
    public int FacePatternSkin { get => facePatternSkin; set => facePatternSkin = value; }
    public int FacePatternOutline { get => facePatternOutline; set => facePatternOutline = value; }
    public int FacePatternEyebrow { get => facePatternEyebrow; set => facePatternEyebrow = value; }
    public int FacePatternEye { get => facePatternEye; set => facePatternEye = value; }
    public int FacePatternNose { get => facePatternNose; set => facePatternNose = value; }
    public int FacePatternMouth { get => facePatternMouth; set => facePatternMouth = value; }
    public int TmpCondition { get => tmpCondition; set => tmpCondition = value; }
    public int SkillLongHit { get => skillLongHit; set => skillLongHit = value; }
    /// <summary>
    /// Capped at 40, with no lower bound.
    /// </summary>
    public int Wisdom { get => wisdom; set => wisdom = Mathf.Min(value,40); }
    /// <summary>
    /// Clamped to 0..toughness/2 using raw toughness at the time of setting: toughness 60 allows at
    /// most 30, a 30% cut.
    /// </summary>
    public int Rusty { get => rusty; set => rusty = Mathf.Max(Mathf.Min(value, this.toughness / 2), 0); }
    public int OrgPosition { get => orgPosition; set => orgPosition = value; }
    public int OrgOrder { get => orgOrder; set => orgOrder = value; }
    public int LastPositionInGame { get => lastPositionInGame; set => lastPositionInGame = value; }
    public bool IsSabotage { get => isSabotage; set => isSabotage = value; }
    public int ChallangingBatHand { get => challangingBatHand; set => challangingBatHand = value; }
    public bool IsBatterBoxed { get => isBatterBoxed; set => isBatterBoxed = value; }
    public int TmpConditionSaved { get => tmpConditionSaved; set => tmpConditionSaved = value; }
    public int ConditionVelocity { get => conditionVelocity; set => conditionVelocity = value; }
    public bool IsInjuryEntry { get => isInjuryEntry; set => isInjuryEntry = value; }
    public int TmpSlumpVerocity { get => tmpSlumpVerocity; set => tmpSlumpVerocity = value; }
    public int InjuryReason { get => injuryReason; set => injuryReason = value; }
    public bool IsTrainingSwing { get => isTrainingSwing; set => isTrainingSwing = value; }
    public bool IsOrdered { get => isOrdered; set => isOrdered = value; }
    public bool IsPositioned { get => isPositioned; set => isPositioned = value; }
    public int NowRunnerBase { get => nowRunnerBase; set => nowRunnerBase = value; }
    public bool IsTryNextBase { get => isTryNextBase; set => isTryNextBase = value; }

    /// <summary>
    /// When set, GetLongHitWithTiredEffect and GetMeetWithCondition return the unadjusted ratings.
    /// </summary>
    protected bool isTestMode;
}
