/*
 * Infield case knock. Players training below position 7 get the seat-knock session plus a wisdom
 * chance; others are handed to KnockInfield.
 */
using UnityEngine;

public class CaseKnockInfield : Knock
{

    public CaseKnockInfield()
    {
        this.name = "内野ケースノック";
        this.level = 2;
        this.explain = "実戦を想定し、状況に応じて送球するノックです。内野手は練習中ポジションの守備力が上がりますが、外野手は内野の基礎能力が上がるだけです。内野基礎能力がある程度（18程度）あった方が成長します。";
        this.baseEnergyDrain = BASE_ENERGY_DRAIN + 4;
        this.baseMotivateDrain = -2;
        this.category = Category.Fielding;
        this.leaderSkill = LeaderSkill.Fielding;
    }
    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.CaseKnockInfield; } }

    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        if (player.TrainingPosition < 7)
        {
            base.DoTraining(player, leader, log);

            if (Random.Range(0, 40) <= 40 - player.Wisdom)
            {
                player.Wisdom++;
            }
        }
        else
        {
            // A new KnockInfield instance runs with its own fields and DoTraining, so this class's
            // drains and the wisdom chance do not apply.
            new KnockInfield().DoTraining(player, leader, log);
        }

    }
}
