/*
 * Seat knock, also the base of both case-knock drills. It applies motivation and may give
 * outfielders throwing power. One roll decides growth of the training position's defence value.
 * Random physical growth follows, then the injury check and the shared post-training step.
 */
using UnityEngine;

public class Knock : TrainingStrategy
{

    public Knock() : base()
    {
        this.name = "シートノック";
        this.level = 2;
        this.baseEnergyDrain = BASE_ENERGY_DRAIN + 8;
        this.baseMotivateDrain = 0;
        this.category = Category.Fielding;
        this.leaderSkill = LeaderSkill.Fielding;
        this.explain = "選手を定位置に付かせた守備練習の基本です。各自「練習中の守備位置」の守備能力が上がります。\n内野は内野基礎が、外野は外野守備が16程度の生徒に最適です。";
    }
    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Knock; } }

    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        var manager = GetManager(leader, player);

        player.Motivation = player.Motivation - baseMotivateDrain + GetLeadCompatiEffect(manager, player);

        // 外野の時、1/5で肩力プラス
        if (UnityEngine.Random.Range(0, 5) == 0 && player.TrainingPosition > 6)
        {
            player.ThrowPow += 1;
        }

        int fatigueBonus = 0;
        // When the school holds item 5, the target gains 1500 / 100 = 15 in integer arithmetic.
        if (GameData.GetMySchool().hasItem(5))
        {
            // 疲労ヘッドギア
            fatigueBonus = 1500 / 100;
        }

        int target = GetTargetValue(player, player.SenceDefence, manager.SkillFielder) + fatigueBonus - player.TrainingPositionDefence * 2;
        int target1 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
        // The roll raises TrainingPositionDefence, but the level rate comes from infield skill for
        // positions up to 6 and from outfield skill from 7 upward.
        int fieldingSkill = player.TrainingPosition < 7 ? player.SkillInField : player.SkillOutField;
        if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(fieldingSkill) >= target1)
        {
            player.TrainingPositionDefence += GetUpWithMotivation(player);
        }

        GrowExtraPhisical(player);

        int focusFieldingSkill = player.TrainingPosition > 6 ? player.SkillOutField : player.SkillInField;
        CheckInjulyBySkill(player, focusFieldingSkill);
        CenterCondition(player);
        AfterTraining(player, leader, log);
    }

    /// <summary>
    /// Three independent rolls: toughness 1 in 10, run speed 1 in 5 and throwing power 1 in 5.
    /// </summary>
    protected override void GrowExtraPhisical(Player player)
    {
        if (UnityEngine.Random.Range(0, 10) == 0)
        {
            player.Toughness++;
        }
        if (UnityEngine.Random.Range(0, 5) == 0)
        {
            player.RunSpeed++;
        }
        if (UnityEngine.Random.Range(0, 5) == 0)
        {
            player.ThrowPow++;
        }
    }
}
