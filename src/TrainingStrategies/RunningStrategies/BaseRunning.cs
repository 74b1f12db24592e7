/*
 * Base-running drill. It gives fixed gains to speed, leg power and toughness, a chance of extra
 * speed and one running-skill roll, then checks injury by strength.
 */
using UnityEngine;

public class BaseRunning : TrainingStrategy
{

    public BaseRunning() : base()
    {
        this.name = "ベースランニング";
        this.level = 1;
        this.explain = "走力と走塁技術を上げます。技術的な難度はLv.1ですが、強度はLv.2相当なので、それなりの体力がついた生徒にやらせましょう。";
        this.category = Category.Physical;
        this.leaderSkill = LeaderSkill.Running;
        // At level 1 this comes to BASE_ENERGY_DRAIN + 5.
        this.baseEnergyDrain = level * 5 + BASE_ENERGY_DRAIN;
        this.baseMotivateDrain = 8;
    }
    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.BaseRunning; } }

    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        var manager = GetManager(leader, player);

        player.Motivation = player.Motivation - baseMotivateDrain + GetLeadCompatiEffect(manager, player);

        player.RunSpeed += 1;
        player.LegPow += 1;
        // 1回おきにプラス1
        if (Random.Range(0, 2) == 0)
        {
            // The extra point is given only while RunSpeed, already raised by one above, is at
            // most (1 + 1) × 30 = 60.
            if (player.RunSpeed <= (level + 1) * 30)
            {
                player.RunSpeed += 1;
            }
        }
        player.Toughness += 1;

        // 走塁技術
        int target = GetTargetValue(player, player.SenceRun, manager.SkillRun) - player.SkillRun * 2;
        int target1 = Random.Range(1, TARGET_BASE_MAX);
        if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillRun) >= target1)
        {

            player.SkillRun += GetUpWithMotivation(player);
        }
        CheckInjulyByStrength(player, 2);
        CenterCondition(player);
        AfterTraining(player, leader, log);
    }
}
