/*
 * Catch-ball drill. It adds throwing power, then rolls fielding growth, where outfield gains face
 * a higher bar than infield. It then treats every player as a Pitcher for pitching growth, with
 * full gains and pick-off practice only for training position 1. Injury is judged on the better
 * fielding skill.
 */
using System;
using UnityEngine;

public class CatchBall : TrainingStrategy
{

    public CatchBall()
    {
        this.name = "キャッチボール";
        this.level = 1;
        this.explain = "投球や守備の基礎中の基礎です。\n" +
            "特に投手候補には丁寧にさせるべきでしょう。牽制の基礎などもここで学べます。\n";
        this.explain += "リーダーは守備技術の向上には守備技術、投手力の向上にはバッテリー技術を使います。";
        this.baseEnergyDrain = BASE_ENERGY_DRAIN + 3;
        this.baseMotivateDrain = -1;
        this.category = Category.Throwing;
        this.leaderSkill = LeaderSkill.Fielding;
    }
    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.CatchBall; } }

    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        var manager = GetManager(leader, player);

        player.Motivation = player.Motivation - baseMotivateDrain + GetLeadCompatiEffect(manager, player);

        // One point is guaranteed, with a 1 in 2 chance of a second.
        player.ThrowPow += 1;
        // 1回おきにプラス1
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            player.ThrowPow += 1;
        }

        int target = GetTargetValue(player, player.SenceDefence, manager.SkillFielder) - player.SkillInField * 2;
        int target1 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
        // 内野守備は上がりやすい
        if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillInField) >= target1)
        {
            player.SkillInField += Mathf.FloorToInt(GetUpWithMotivation(player));
        }
        // 外野守備は上がりにくい
        if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillInField) >= target1 * 3 / 2)
        {
            player.SkillOutField += Mathf.FloorToInt(GetUpWithMotivation(player));
        }


        // ピッチング、ランダムでキャッチャー側要因
        Pitcher pitcher = (Pitcher)player;
        target = GetTargetValue(player, player.SencePitch, manager.SkillBattery) - pitcher.SkillPitching * 2;
        target1 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
        if (pitcher.TrainingPosition == 1)
        {
            if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(pitcher.SkillPitching) >= target1)
            {
                pitcher.SkillPitching += GetUpWithMotivation(player);
            }
            // Pick-off practice runs only while pick-off skill is below 13.
            if (pitcher.SkillPickOff < 13)
            {
                // 牽制は変化球投げられない
                target = GetTargetValue(player, player.SencePitch, manager.SkillBattery) - pitcher.SkillPickOff * 2;
                int target2 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
                if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(pitcher.SkillPickOff) >= target2)
                {
                    pitcher.SkillPickOff += GetUpWithMotivation(player);
                }
            }
        }
        else
        {
            if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(pitcher.SkillPitching) >= target1)
            {
                // Other positions get half the gain, rounded down by integer division: a gain of 3
                // gives 1, and a gain of 1 gives 0.
                pitcher.SkillPitching += GetUpWithMotivation(player) / 2;
            }
        }
        // 怪我
        CheckInjulyBySkill(player, Mathf.Max(player.SkillInField, player.SkillOutField));
        CenterCondition(player);
        AfterTraining(player, leader, log);
    }
}
