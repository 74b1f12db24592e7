/*
 * Case knock: runs the full seat-knock session using this class's drains, then gives a chance of
 * wisdom.
 */
using UnityEngine;

public class CaseKnock : Knock
{

    public CaseKnock() : base()
    {
        this.name = "ケースノック";
        this.level = 3;
        this.explain = "実戦を想定し、状況に応じて送球するノックです。基礎技術（内野基礎または外野守備）が26近辺の選手に最適です。疲労度はやや低く、やる気も余り落ちません";
        this.baseEnergyDrain = BASE_ENERGY_DRAIN + 5;
        this.baseMotivateDrain = -2;
        this.category = Category.Fielding;
        this.leaderSkill = LeaderSkill.Fielding;
    }
    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.CaseKnock; } }

    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        base.DoTraining(player, leader, log);

        // Range(0, 40) yields 0 to 39, so wisdom 10 passes on 31 of 40 rolls, wisdom 40 on 1, and
        // above 40 never.
        if (Random.Range(0, 40) <= 40 - player.Wisdom)
        {
            player.Wisdom++;
        }
    }
}
