/*
 * Bunting drill: applies the motivation change, rolls once to raise bunting skill, then checks
 * injury, recentres condition and passes the player to the shared post-training step.
 */
using UnityEngine;

public class Bant : TrainingStrategy
{

    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Bant; } }

    public Bant()
    {
        this.name = "バント";
        this.level = 1;
        this.explain = "バントの習熟スピードは他の打撃技術と同様、指導者の技術と本人のセンスの影響を受けますが、" +
            "上限が打撃センスの影響を受けないため、誰でも努力次第で高いレベルに達します。";
        this.category = Category.Batting;
        this.leaderSkill = LeaderSkill.Batting;
        this.baseEnergyDrain = BASE_ENERGY_DRAIN;
        this.baseMotivateDrain = 2;
    }

    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        var manager = GetManager(leader, player);

        player.Motivation = player.Motivation - baseMotivateDrain + GetLeadCompatiEffect(manager, player);

        // The target is halved and, unlike most drills, no current skill is subtracted, so a
        // rising skill slows growth only through GetLevelProbabRate. For example a target value of
        // 60 becomes 30, and the check passes when 30 × both rates is at least a roll from 1 to
        // TARGET_BASE_MAX − 1.
        int target = GetTargetValue(player, player.SenceBatting, manager.SkillBat) / 2;
        int target1 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
        if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillBant) >= target1)
        {
            player.SkillBant += GetUpWithMotivation(player);
        }
        CheckInjulyBySkill(player, player.SkillBant);
        CenterCondition(player);
        AfterTraining(player, leader, log);
    }
}
