/*
 * Level-2 free batting, also the base of the level-3 variant. It rolls for contact, power and
 * bunting, calls the TrainEye hook (empty here) for batting eye, sometimes adds strength, and
 * gives players training at position 1 an extra pitching roll. TrainEye and the two-argument
 * GetLevelProbabRate are virtual, so a subclass can change eye growth and the level rate.
 */
using System.Linq;
using UnityEngine;

public class FreeBatting : TrainingStrategy
{
    public FreeBatting() : base()
    {
        this.name = "フリーバッティング";
        this.level = 2;
        this.explain = "バッティング技術を向上させます。\n" +
            "このレベルだと雑になりがちなので、選球眼が上がりません。投手は打撃投手をやる中でコントロールが伸びる事もありますが、故障のリスクもあります。";
        this.category = Category.Batting;
        this.leaderSkill = LeaderSkill.Batting;
        this.baseEnergyDrain = BASE_ENERGY_DRAIN + 4;
        this.baseMotivateDrain = -6;
    }
    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.FreeBatting; } }

    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        var manager = GetManager(leader, player);

        // This adds baseMotivateDrain instead of subtracting it, so the −6 here lowers motivation
        // by 6 before GetLeadCompatiEffect is added.
        player.Motivation = player.Motivation + baseMotivateDrain + GetLeadCompatiEffect(manager, player);

        // 打撃技術
        int target = GetTargetValue(player, player.SenceBatting, manager.SkillBat);
        int target1 = target - player.SkillBat * 2;
        int target2 = target - player.SkillLongHit * 2;
        int target3 = target - player.SkillBant * 2;

        // One roll is shared by the contact and power checks, so a low roll tends to raise both at
        // once.
        int target4 = Random.Range(1, TARGET_BASE_MAX);
        if (target1 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillBat, player) >= target4)
        {
            int a = GetUpWithMotivation(player);
            player.SkillBat += a;
        }
        if (target2 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillLongHit, player) >= target4)
        {
            int a = GetUpWithMotivation(player);
            player.SkillLongHit += a;
        }
        if (player.GetBatterType() == Player.BatterType.Average)
        {
            // Bunting growth is scaled by batter type: a target of 40 becomes 52 for Average
            // hitters and 28 for Sluggers.
            target3 = Mathf.FloorToInt(target3 * 1.3f);
        }
        else if (player.GetBatterType() == Player.BatterType.Slugger)
        {
            target3 = Mathf.FloorToInt(target3 * 0.7f);
        }
        target4 = Random.Range(1, TARGET_BASE_MAX);
        if (target3 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillBant) >= target4)
        {
            player.SkillBant += GetUpWithMotivation(player);
        }

        // 選球眼
        target1 = player.SenceBatting + manager.SkillBat - player.Eye * 2;
        target4 = Random.Range(1, TARGET_BASE_MAX);
        TrainEye(player, manager, target1, target4);

        // 力
        if (Random.Range(0, 4 - level) == 0)
        {
            player.Strength += 1;
        }

        // 投手のみ、迂回的な成長がある。
        if (player.TrainingPosition == 1)
        {
            // 野手のみの時に作動させる判定と一緒なので、投手はバッティング能力の方がやや成長する。
            Pitcher pitcher = (Pitcher)player;
            int pitchTarget = GetTargetValue(player, player.SencePitch, manager.SkillBattery) - pitcher.SkillPitching * 2;
            int pitchRandom = Random.Range(1, TARGET_BASE_MAX);
            // スキルが高いと判定低くなる
            int pitchGap = Mathf.Abs((1 * 3 / 3 * 4 * 3 - 6) - pitcher.SkillPitching);
            float pitchRate = 1.0f - (pitchGap / ((float)36));
            if (pitchTarget * GetLeadCompatiProbabRate(manager, player) * pitchRate >= pitchRandom)
            {
                pitcher.SkillPitching += GetUpWithMotivation(player);
            }
            CheckInjulyBySkill(player, ((Pitcher)player).SkillPitching);
        }
        // Injury is judged on pitching skill for players now at position 1 (cast to Pitcher
        // again), otherwise on contact skill. A pitcher in training position 1 is therefore
        // checked twice.
        if (player.NowPosition == 1)
        {
            CheckInjulyBySkill(player, ((Pitcher)player).SkillPitching);
        }
        else
        {
            CheckInjulyBySkill(player, player.SkillBat);
        }

        CenterCondition(player);
        AfterTraining(player, leader, log);
    }

    protected virtual void TrainEye(Player player, Manager manager, int target, int target1)
    {
    }

    /// <summary>
    /// The default ignores the player; a subclass can override it to vary the rate per player.
    /// </summary>
    protected virtual float GetLevelProbabRate(int skill, Player player)
    {
        return GetLevelProbabRate(skill);
    }
}
