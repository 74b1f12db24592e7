/*
 * Base class for training menus. Each subclass sets its name, level, category and leader skill in
 * its constructor and implements DoTraining, which changes a Player's stats. As WinterMuscle
 * shows, DoTraining then ends with AfterTraining, which lowers rust, clamps every stat and appends
 * the training to the per-player log. The protected helpers supply the numbers: GetManager picks
 * whose coaching stats apply, GetTargetValue and GetUpWithMotivation size the gains and may start
 * or boost a growth spurt stored on the player, and the lead helpers turn humanity and character
 * pairing into modifiers. Injury and slump checks roll against level, skill and toughness and
 * mostly just set flags on the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class TrainingStrategy
{
    /// <summary>
    /// These numeric values double as training ids through Id, so they must stay stable;
    /// WinterMuscle reports Special (99).
    /// </summary>
    public enum TrainingPlan
    {
        Rest = 0,   //完全休養
        Running = 1, //ランニング（スターティングメンバー用）
        Sprint = 2, //ダッシュ（スターティングメンバー用）
        Muscle = 3, //筋力トレ（全員用）
        Swing = 4, //素振り（野手限定）
        BaseRunning = 5, //走塁練習（野手限定）
        CatchBall = 6, //キャッチボール（野手限定）
        Pepper = 7, //シートノック（守備練習のできる選手限定）
        Bant = 8, //バント練習
        FreeBatting = 9, //フリーバッティング
        MachineBatting = 10, //マシンバッティング
        Knock = 11, //内野ノック
        CaseKnock = 12, //多様な内野ノック
        ShadowPitching = 13, //シャドウピッチング
        Pitching = 14, //ピッチング
        PickOff = 15, //ピックオフ練習
        InnerGame = 16, //内野ゲーム
        KnockInfield = 17, //内野キャッチノック
        Mental = 18, //精神集中
        PitchingBreakingBall = 19, //変化球の練習
        TeeBatting = 20, //ティーバッティング
        FreeBatting3 = 21, //打撃３本勝負
        MachineBatting2 = 22, //高速マシンバッティング
        MachineBatting3 = 23, //固定マシンバッティング
        InnerGameLarge = 24, //内野４個 ゲーム
        KnockOutfield = 25, //外野ノック
        CaseKnockInfield = 26, //内野キャッチノック
        Meeting = 27, //ミーティング
        KnockTennis = 28, //テニスノック
        Muscle2 = 29, //体幹トレーニング
        Muscle3 = 30, //レッグトレーニング
        PitchingBreakingBall3 = 31, //高度な変化球の練習
        BantRun = 32, //バント予測走塁
        PickOff1 = 33, //牽制反応
        Special = 99,
    }

    /// <summary>
    /// All (99) is a wildcard growth-spurt category that GetTargetValue and GetUpWithMotivation
    /// match against Player.GrowingCategory, which stores these values as ints.
    /// </summary>
    public enum Category { None, Throwing, Batting, Fielding, Physical, All = 99 }
    public enum LeaderSkill { None, Battery, Batting, Fielding, Running, Character }

    ///練習の最大値（コーチの能力値込み）
    protected static int TARGET_BASE_MAX = 140;
    protected static int BASE_ENERGY_DRAIN = 15;

    /// <summary>
    /// Implementations change the player's stats and should finish with AfterTraining so that rust,
    /// clamping and logging happen, as WinterMuscle does.
    /// </summary>
    public abstract void DoTraining(Player player, Person leader, TrainingResultLog log);

    #region 基本設定

    public virtual TrainingPlan TrainingPlanEnum
    {
        get { return TrainingPlan.Rest; }
    }

    /// <summary>
    /// 練習番号を返す。
    /// </summary>
    /// <value>The id.</value>
    public int Id
    {
        // GetHashCode on an enum yields its underlying value here, so Rest gives 0 and Special
        // gives 99.
        get { return this.TrainingPlanEnum.GetHashCode(); }
    }

    protected string name;
    /// <summary>
    /// 練習名を返す。
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    protected int level;
    /// <summary>
    /// 難易度を返す。
    /// </summary>
    /// <value>The level.</value>
    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    protected string explain;
    /// <summary>
    /// 練習内容を返す
    /// </summary>
    /// <value>The explain.</value>
    public string Explain
    {
        get { return explain; }
        set { explain = value; }
    }

    protected int baseEnergyDrain;
    /// <summary>
    /// 体力消費を返す。
    /// </summary>
    /// <value>The base energy drain.</value>
    public int BaseEnergyDrain
    {
        get { return baseEnergyDrain; }
        set { baseEnergyDrain = value; }
    }

    protected int baseMotivateDrain;
    public int BaseMotivateDrain
    {
        get { return baseMotivateDrain; }
        set { baseMotivateDrain = value; }
    }

    protected LeaderSkill leaderSkill;
    /// <summary>
    /// 関連しているリーダースキルを返す。
    /// </summary>
    /// <value>The leader skill.</value>
    public LeaderSkill LeaderSkillEnum
    {
        get { return leaderSkill; }
        set { leaderSkill = value; }
    }

    protected Category category;
    /// <summary>
    /// カテゴリを返す
    /// </summary>
    /// <value>The category.</value>
    public Category CategoryEnum
    {
        get { return category; }
        set { category = value; }
    }
    #endregion

    /// <summary>
    /// Returns the growth target for a stat. With sence 20 and leaderskill 15, a matching growth
    /// spurt gives max(60, 30) = 60. Otherwise Random.Range(0, 3) yields 0 to 2, so two times in
    /// three the result is 40, and the rest of the time it is min(35, 30) = 30.
    /// </summary>
    protected virtual int GetTargetValue(Player player, int sence, int leaderskill)
    {
        //カテゴリが成長期中のものであった場合、強制的に max((sence + 10) * 2, leaderskill * 2)
        if (player.GrowingCategory > 0 && (player.GrowingCategory == category.GetHashCode() || player.GrowingCategory == Category.All.GetHashCode()))
        {
            return Mathf.Max((sence + 10) * 2, leaderskill * 2);
        }

        //３分の２で sence * 2、残りは min(sence + leaderskill, leaderskill * 2) の効果を得る。
        if (UnityEngine.Random.Range(0, 3) < 2)
        {
            return sence * 2;
        }

        return Mathf.Min(sence + leaderskill, leaderskill * 2);
    }

    /// <summary>
    /// トレーニング後の処理
    /// </summary>
    protected void AfterTraining(Player player, Person leader, TrainingResultLog log)
    {
        // Every session lowers rust by 2 and then clamps all stats. The log keeps one list per
        // player, created on the first entry, and appends this strategy each time, so a repeated
        // training shows up as repeated entries.
        player.Rusty -= 2;
        AdjustMinMax(player);
        if (log.PlayerTrainings.ContainsKey(player))
        {
            log.PlayerTrainings[player].Add(this);
        }
        else
        {
            List<TrainingStrategy> tmpList = new List<TrainingStrategy>();
            tmpList.Add(this);
            log.PlayerTrainings.Add(player, tmpList);
        }
    }
    #region 値計算関係

    /// <summary>
    /// リーダーの技術値を返す。未入力の場合は選手自身をリーダーとして扱う。
    /// </summary>
    /// <returns>The manager.</returns>
    /// <param name="leader">Leader.</param>
    protected Manager GetManager(Person leader, Player player)
    {
        // The initial instance is replaced in both branches. A null leader means the player
        // coaches themself, a Manager is used as it is, and any other Person is cast to Pitcher
        // and converted by Manager.CreateManager.
        Manager tmpManager = new Manager();

        if (leader == null)
        {
            leader = player;
        }
        if (leader is Manager)
        {
            tmpManager = (Manager)leader;
        }
        else
        {
            tmpManager = Manager.CreateManager((Pitcher)leader);
        }

        return tmpManager;
    }


    /// <summary>
    /// 能力値、モチベーションによるトレーニング効果UPを返す。成長期の効果もここで加算する。
    /// </summary>
    /// <returns>The up with motivation.</returns>
    protected int GetUpWithMotivation(Player player)
    {

        // A random float in [1, 2] is multiplied by a motivation factor. At Motivation 69 the
        // factor is 2, giving floor(2r - 0.1) between 1 and 3; at Motivation 0 the result is 1
        // only once r reaches 1.1, and 0 below that.
        int tmp = Mathf.FloorToInt(UnityEngine.Random.Range(1.0f, 2.0f) * (player.Motivation / 69.0f + 1.0f) - 0.1f);
        //成長期なら効果UP
        if (player.GrowingCategory > 0 && (player.GrowingCategory == category.GetHashCode() || player.GrowingCategory == TrainingStrategy.Category.All.GetHashCode()))
        {
            // A spurt in this category or in All adds 1 and 5 motivation on every call, so callers
            // that use this once per stat get the motivation bonus several times.
            tmp += 1;
            player.Motivation += 5;
        }
        //成長期カテゴリが無いなら160分の１で成長期に入る
        if (player.GrowingCategory == 0 && category != Category.Physical && category != Category.None && UnityEngine.Random.Range(1, 161) == 1)
        {
            // Random.Range(1, 161) returns 1 to 160, giving a 1/160 chance to start a spurt here,
            // never for Physical or None; it records the turn and adds 1 and 15 motivation.
            player.GrowingCategory = category.GetHashCode();
            player.GrowingStartTurn = GameData.NowTurn;
            tmp += 1;
            player.Motivation += 15;
        }

        // The floor at 0 matters only when Motivation is far enough below zero that the factor
        // drops under 0.1.
        return Mathf.Max(0, tmp);
    }

    /// <summary>
    /// 捕手の場合の内野手などに対するリード効果を返す。
    /// </summary>
    /// <returns>The lead compati probab rate.</returns>
    /// <param name="manager">Manager.</param>
    /// <param name="player">Player.</param>
    protected float GetLeadCompatiProbabRate(Manager manager, Player player)
    {
        // Starts at 0.95 plus 0.06 per Humanity point, so Humanity 5 gives 1.25; character
        // pairing, motivation and energy then adjust it.
        float result = 0.95f + manager.Humanity * 6 / 100.0f;

        //性格相性
        if (manager.Character == player.Character)
        {
            result += 0.07f;
        }
        else if (manager.Character - player.Character == 1 || manager.Character - player.Character == -3)
        {
            // Differences of 1 and -3 are the same step modulo 4, as are -1 and 3, so characters
            // form a cycle: one direction is the best match (+0.2), the other the worst (-0.2),
            // and the opposite pairing gets -0.07.
            result += 0.2f;
        }else if (manager.Character - player.Character == -1 || manager.Character - player.Character == 3)
        {
            result -= 0.2f;
        }
        else
        {
            result -= 0.07f;
        }

        //やる気
        result += 0.3f * (player.Motivation - 50) / 50.0f;

        //体力
        if (player.NowEnergy >= 80)
        {
            // Motivation shifts the result by up to ±0.3 around 50, energy of 80 or more adds 0.2,
            // and energy below 20 subtracts 0.2.
            result += 0.2f;
        }
        else if (player.NowEnergy < 20)
        {
            result -= 0.2f;
        }

        // Example: Humanity 5, same character, Motivation 50 and energy 50 give 1.25 + 0.07 =
        // 1.32.
        return result;
    }

    protected virtual void GrowExtraPhisical(Player player)
    { }

    protected float GetLevelProbabRate(int skill)
    {
        // Peaks at 1 when skill equals level*10 - 4 and drops by 1/36 per point away, going
        // negative beyond 36; at level 2 the peak is skill 16, skill 34 gives 0.5 and skill 52
        // gives 0.
        int tmp = Mathf.Abs(this.level * 10 - 4 - skill);
        return 1 - ((float)tmp / 36.0f);
    }

    protected int GetLeadCompatiEffect(Manager manager, Player player)
    {
        // Humanity minus 1, shifted by the same cyclic pairing: +3 for same, +6 for best, -6 for
        // worst and -3 for opposite. Humanity 5 with the best pairing gives 10.
        int tmp = -1 + manager.Humanity;
        if (manager.Character == player.Character)
        {
            tmp += 3;
        }
        else if (manager.Character - player.Character == 1 || manager.Character - player.Character == -3)
        {
            tmp += 6;
        }
        else if (manager.Character - player.Character == -1 || manager.Character - player.Character == 3)
        {
            tmp -= 6;
        }
        else
        {
            tmp -= 3;
        }
        return tmp;
    }

    protected int GetLeadPhisicalRev(Manager manager, Player player)
    {
        // Uses the same pairing with smaller steps (+1, +2, -2) around Humanity - 5; the opposite
        // pairing adds nothing.
        int tmp = manager.Humanity - 5;
        if (manager.Character == player.Character)
        {
            tmp += 1;
        }
        else if (manager.Character - player.Character == 1 || manager.Character - player.Character == -3)
        {
            tmp += 2;
        }
        else if (manager.Character - player.Character == -1 || manager.Character - player.Character == 3)
        {
            tmp -= 2;
        }
        return tmp;
    }


    protected void CenterCondition(Player player)
    {
        player.Condition += player.ConditionVelocity;
    }

    protected void ChangeConditionVelosity(Player player)
    {
        // Rolls a dice from 0 to 9. Above 80, velocity falls by 2 on 0 or by 1 on 1-3 and stays at
        // -1 or more. Below 20, it rises by 2 on 9 or by 1 on 6-8, capped at 1. Otherwise 8-9
        // raise it and 0-1 lower it, clamped to -1..1 only on the side that moved.
        int diceToConditionVelocity = UnityEngine.Random.Range(0, 10);
        if (player.Condition > 80)
        {
            if (diceToConditionVelocity == 0)
            {
                player.ConditionVelocity -= 2;
            }
            else if (diceToConditionVelocity < 4)
            {
                player.ConditionVelocity -= 1;
            }
            player.ConditionVelocity = Mathf.Max(-1, player.ConditionVelocity);
        }
        else if (player.Condition < 20)
        {
            if (diceToConditionVelocity == 9)
            {
                player.ConditionVelocity += 2;
            }
            else if (diceToConditionVelocity > 5)
            {
                player.ConditionVelocity += 1;
            }
            player.ConditionVelocity = Mathf.Min(1, player.ConditionVelocity);
        }
        else
        {
            if (diceToConditionVelocity > 7)
            {
                player.ConditionVelocity += 1;
                player.ConditionVelocity = Mathf.Min(1, player.ConditionVelocity);
            }
            else if (diceToConditionVelocity < 2)
            {
                player.ConditionVelocity -= 1;
                player.ConditionVelocity = Mathf.Max(-1, player.ConditionVelocity);
            }
        }
    }

    protected void CheckInjulyByStrength(Player player, int tmpLevel = 0)
    {
        // Tutorial phases 1 to 98 skip the check; phases 0 and 99 run it.
        if (GameData.TutorialPhase > 0 && GameData.TutorialPhase < 99)
        {
            return;
        }
        // An already injured player is not rolled again: the pending entry flag and reason are
        // cleared and DownWithInjury applies the stat loss.
        if (player.IsInjury)
        {
            player.IsInjuryEntry = false;
            player.InjuryReason = 0;
            DownWithInjury(player);
            return;
        }
        // A tmpLevel of 0 means this training's level is used, and level 1 never causes a strength
        // injury.
        if (tmpLevel == 0)
        {
            tmpLevel = this.level;
        }
        if (tmpLevel == 1)
        {
            return;
        }

        // Range(0, 30 * level) excludes its maximum, so at level 2 the threshold is 16 to 75.
        // Toughness 40 is hurt on rolls 25 to 59, a 35/60 chance; reason 1 marks a strength
        // injury.
        if ((player.ToughnessWithRusty) < (16 + UnityEngine.Random.Range(0, 30 * tmpLevel)))
        {
            player.IsInjuryEntry = true;
            player.InjuryReason = 1;
        }
    }

    public bool CheckInjulyByStrengthSimulate(Player player)
    {
        // Fixed threshold of 16 + 20 * level, for example 56 at level 2, with no tutorial or
        // injury-state checks and no side effects.
        return (player.ToughnessWithRusty) < (16 + (20 * level));
    }

    protected void CheckInjulyBySkill(Player player, int skillvalue)
    {
        if (GameData.TutorialPhase > 0 && GameData.TutorialPhase < 99)
        {
            return;
        }
        if (player.IsInjury)
        {
            player.IsInjuryEntry = false;
            player.InjuryReason = 0;
            DownWithInjury(player);
            return;
        }
        // Two rolls are needed. First, level*12 - 8 - skill must exceed a roll of 0 to 100; level
        // 3 with skill 10 gives 18, an 18/101 chance. Then toughness must fall below a roll of 0
        // to 120. Reason 2 marks a skill injury, and the slump check runs either way.
        if (((level * 12) - 8 - skillvalue) > UnityEngine.Random.Range(0, 101))
        {
            if (((player.ToughnessWithRusty) < UnityEngine.Random.Range(0, 121)))
            {
                player.IsInjuryEntry = true;
                player.InjuryReason = 2;
            }
        }

        CheckSlump(player, skillvalue);
    }
    protected void CheckSlump(Player player, int skillvalue)
    {

        // Level 1 never starts a slump; it calls GameUtil.CheckEscapeSlump instead.
        if (level == 1)
        {
            GameUtil.CheckEscapeSlump(player, false);
            return;
        }

        //調子の低下
        if ((level * 12) - 6 - skillvalue > UnityEngine.Random.Range(0, 181))
        {
            // The chance is (level*12 - 6 - skill)/181, so level 3 with skill 10 gives 20/181.
            // Throwing sets -2, Batting -1, and All -2 for TrainingPosition 1 or -1 otherwise;
            // other categories set nothing.
            if (category == Category.Throwing)
            {
                player.TmpSlumpVerocity = -2;
            }
            else if (category == Category.Batting)
            {
                player.TmpSlumpVerocity = -1;
            }
            else if (category == Category.All)
            {
                if (player.TrainingPosition == 1)
                {
                    player.TmpSlumpVerocity = -2;
                }
                else
                {
                    player.TmpSlumpVerocity = -1;
                }
            }
        }
        return;
    }

    /// <summary>
    /// レベルオーバーによる怪我した場合の処理
    /// </summary>
    private void DownWithInjury(Player player)
    {
        // Motivation rises by 10. On a dice of 0 to 17, values 1-4 each lower one skill group by
        // 1, and 12-17 (one third) add 3 rust.
        player.Motivation += 10;
        int dice = UnityEngine.Random.Range(0, 18);
        switch (dice)
        {
            case 1:
                Pitcher tmpPitcher = ((Pitcher)player);
                tmpPitcher.SkillPitching -= 1;
                player.SkillPitchDefence -= 1;
                tmpPitcher.SkillPickOff -= 1;
                break;
            case 2:
                // Only this group is floored at 0 here; the other groups are floored by the
                // AdjustMinMax call below.
                player.Skill1B = Mathf.Max(player.Skill1B - 1, 0);
                player.Skill2B = Mathf.Max(player.Skill2B - 1, 0);
                player.Skill3B = Mathf.Max(player.Skill3B - 1, 0);
                player.SkillSS = Mathf.Max(player.SkillSS - 1, 0);
                break;
            case 3:
                player.SkillBant -= 1;
                player.SkillBat -= 1;
                player.SkillRun -= 1;
                break;
            case 4:
                player.SkillCacth -= 1;
                player.SkillInField -= 1;
                player.SkillOutField -= 1;
                break;
            default:
                break;
        }

        if (dice > 11)
        {
            player.Rusty += 3;
        }

        this.AdjustMinMax(player);
    }

    #endregion
    #region ログ記録・値調整

    protected void CheckAndAddLog(TrainingResultLog log, int before, int after, Player player, string statusName)
    {

    }

    /// <summary>
    /// Clamps each skill between 0 and its matching sense value, bant and wisdom to 40, humanity to
    /// 10, motivation to 100 and energy to ToughnessWithRusty; the pitching fields are reached by
    /// casting the player to Pitcher.
    /// </summary>
    public void AdjustMinMax(Player player)
    {
        player.Skill1B = Mathf.Min(Mathf.Max(player.Skill1B, 0), player.SenceDefence);
        player.Skill2B = Mathf.Min(Mathf.Max(player.Skill2B, 0), player.SenceDefence);
        player.Skill3B = Mathf.Min(Mathf.Max(player.Skill3B, 0), player.SenceDefence);
        player.SkillSS = Mathf.Min(Mathf.Max(player.SkillSS, 0), player.SenceDefence);
        player.SkillCacth = Mathf.Min(Mathf.Max(player.SkillCacth, 0), player.SenceDefence);
        player.SkillPitchDefence = Mathf.Min(Mathf.Max(player.SkillPitchDefence, 0), player.SenceDefence);
        player.SkillInField = Mathf.Min(Mathf.Max(player.SkillInField, 0), player.SenceDefence);
        player.SkillOutField = Mathf.Min(Mathf.Max(player.SkillOutField, 0), player.SenceDefence);
        player.SkillBant = Mathf.Min(Mathf.Max(player.SkillBant, 0), 40);
        player.SkillBat = Mathf.Min(Mathf.Max(player.SkillBat, 0), player.SenceBatting);
        player.SkillRun = Mathf.Min(Mathf.Max(player.SkillRun, 0), player.SenceRun);
        player.SkillLongHit = Mathf.Min(Mathf.Max(player.SkillLongHit, 0), player.SenceBatting);
        ((Pitcher)player).SkillPickOff = Mathf.Min(Mathf.Max(((Pitcher)player).SkillPickOff, 0), player.SencePitch);
        ((Pitcher)player).SkillPitching = Mathf.Min(Mathf.Max(((Pitcher)player).SkillPitching, 0), player.SencePitch);
        player.Wisdom = Mathf.Min(Mathf.Max(player.Wisdom, 0), 40);
        player.Humanity = Mathf.Min(Mathf.Max(player.Humanity, 0), 10);
        player.Motivation = Mathf.Min(Mathf.Max(player.Motivation, 0), 100);
        player.NowEnergy = Mathf.Min(Mathf.Max(player.NowEnergy, 0), player.ToughnessWithRusty);
    }

    #endregion

    #region  文字列化
    /// <summary>
    /// カテゴリ名を文字列に書き換える。
    /// </summary>
    /// <returns>The to string.</returns>
    /// <param name="category">Category.</param>
    public static String CategoryToString(Category category)
    {
        // None and any value not listed fall through to the default label.
        switch (category)
        {
            case Category.Throwing:
                return "送球・投球";
            case Category.Batting:
                return "バッティング";
            case Category.Fielding:
                return "守備";
            case Category.Physical:
                return "身体";
            case Category.All:
                return "全て";
            default:
                return "なし";
        }
    }

    public static String LeaderSkillToString(LeaderSkill leaderSkill)
    {
        switch (leaderSkill)
        {
            case LeaderSkill.Battery:
                return "バッテリー技術";
            case LeaderSkill.Batting:
                return "打撃技術";
            case LeaderSkill.Fielding:
                return "守備技術";
            case LeaderSkill.Character:
                return "性格";
            case LeaderSkill.Running:
                return "走塁技術";
            default:
                return "";
        }
    }
    #endregion
}
