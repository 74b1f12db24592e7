/*
 * Combined bunting and base-running drill. The bunt roll matches the plain bunting drill, an
 * independent running roll follows, and the injury check uses whichever of the two skills is
 * higher.
 */
using UnityEngine;

public class BantRun : TrainingStrategy
{

    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.BantRun; } }

    public BantRun()
    {
        this.name = "バント＆走塁";
        this.level = 2;
        this.explain = "バントと走塁の練習です。バントの習熟スピードは他の打撃技術と同様、指導者の技術と本人のセンスの影響を受けますが、" +
            "上限が打撃センスの影響を受けないため、誰でも努力次第で高いレベルに達します。";
        this.category = Category.All;
        this.leaderSkill = LeaderSkill.Running;
        this.baseEnergyDrain = BASE_ENERGY_DRAIN;
        this.baseMotivateDrain = 2;
    }

    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        var manager = GetManager(leader, player);

        player.Motivation = player.Motivation - baseMotivateDrain + GetLeadCompatiEffect(manager, player);

        // バント
        int target = GetTargetValue(player, player.SenceBatting, manager.SkillBat) / 2;
        int target1 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
        if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillBant) >= target1)
        {
            player.SkillBant += GetUpWithMotivation(player);

        }

        // 走塁
        target = GetTargetValue(player, player.SenceRun, manager.SkillRun) - player.SkillRun * 2;
        target1 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
        if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillRun) >= target1)
        {

            player.SkillRun += GetUpWithMotivation(player);
        }
        CheckInjulyBySkill(player, Mathf.Max(player.SkillBant, player.SkillRun));
        CenterCondition(player);
        AfterTraining(player, leader, log);
    }
}
