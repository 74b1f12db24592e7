/*
 * Intra-squad game drill. It overrides GetTargetValue with a sense-heavy, partly random formula,
 * then rolls for contact, power, running, fielding and wisdom. Pitchers also roll for pitching and
 * pick-off, and catchers for Lead. Batting and pitching successes raise condition, write temporary
 * record counts and call GameUtil.CheckEscapeSlump. The session ends by adjusting condition
 * sensitivity and checking injury on fielding.
 */
using UnityEngine;
using System.Linq;

public class InnerGame : TrainingStrategy
{

    public InnerGame()
    {
        this.name = "紅白戦";
        this.level = 3;
        this.explain = "実戦練習です。スランプ中の選手はこう言うところで調子を取り戻したりします。指導者の能力も問われますが、選手が各自のセンスで気づく要素が大きいです。投手は野手の倍ケガのリスクがあります。";
        this.category = Category.All;
        this.leaderSkill = LeaderSkill.Batting;
        this.baseEnergyDrain = BASE_ENERGY_DRAIN + 4;
        this.baseMotivateDrain = -10;
    }
    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.InnerGame; } }


    /// <summary>
    /// If the player's growing category matches this plan's category or All, the result is the
    /// larger of (sense + 10) × 2 and twice the leader skill; sense 20 and leader skill 30 give
    /// max(60, 60) = 60. Everyone else gets a coin flip between sense × 2 (40) and sense + leader
    /// skill (50), drawn again on each call.
    /// </summary>
    protected override int GetTargetValue(Player player, int sence, int leaderskill)
    {
        if (player.GrowingCategory > 0 && (player.GrowingCategory == category.GetHashCode() || player.GrowingCategory == Category.All.GetHashCode()))
        {
            return Mathf.Max ((sence + 10) * 2, leaderskill * 2);
        }

        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            return sence * 2;
        }
        return sence + leaderskill;
    }
    public override void DoTraining(Player player, Person leader,TrainingResultLog log)
    {
        var manager = GetManager(leader, player);

        // baseMotivateDrain is −10 and is subtracted, so motivation rises by 10 plus
        // GetLeadCompatiEffect.
        player.Motivation = player.Motivation - baseMotivateDrain + GetLeadCompatiEffect(manager, player);

        // 打撃技術
        int target1 = GetTargetValue(player, player.SenceBatting, manager.SkillBat) - player.SkillBat * 2;
        int target2 = GetTargetValue(player, player.SenceBatting, manager.SkillBat) - player.SkillLongHit * 2;
        int target3 = GetTargetValue(player, player.SenceRun, manager.SkillRun) - player.SkillRun * 2;

        // This single roll is used by all three batting checks.
        int target4 = Random.Range(1, TARGET_BASE_MAX);
        if (target1 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillBat) >= target4)
        {
            player.SkillBat += GetUpWithMotivation(player);
            // A success raises condition by 5, or by only 1 during a slump, before the
            // slump-escape check runs.
            if (player.IsInSlump)
            {
                player.Condition += 1;
            }
            else
            {
                player.Condition += 5;
            }
            player.PlayerRecord.CountHitTmp = 2;
            player.PlayerRecord.CountHomeRunTmp = UnityEngine.Random.Range(0, 1);
            GameUtil.CheckEscapeSlump(player,false);
        }

        int target5;
        if (target2 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillLongHit) >= target4)
        {
            // A passing power check still needs Range(0, 6) < target5: 2 in 6 for Average hitters,
            // 4 in 6 for MiddleHitter, and every time for other types.
            target5 = 6;
            switch (player.GetBatterType())
            {
                case Player.BatterType.Average:
                    target5 = 2;
                    break;
                case Player.BatterType.MiddleHitter:
                    target5 = 4;
                    break;
                default:
                    break;
            }
            if (UnityEngine.Random.Range(0, 6) < target5)
            {
                player.SkillLongHit += GetUpWithMotivation(player);
            }
        }

        int target6;
        if (target3 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillRun) >= target4)
        {
            // Running follows the same pattern: 4 in 6 for MiddleHitter, 2 in 6 for Sluggers, and
            // every time for other types.
            target6 = 6;

            switch (player.GetBatterType())
            {
                case Player.BatterType.MiddleHitter:
                    target6 = 4;
                    break;
                case Player.BatterType.Slugger:
                    target6 = 2;
                    break;
                default:
                    break;

            }
            if (UnityEngine.Random.Range(0, 6) < target6)
            {
                player.SkillRun += GetUpWithMotivation(player);
            }
        }

        // 守備技術
        int target = GetTargetValue(player, player.SenceDefence, manager.SkillFielder) - player.TrainingPositionDefence * 2;
        target1 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
        if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.TrainingPositionDefence) >= target1)
        {
            player.TrainingPositionDefence += GetUpWithMotivation(player);
        }
        // Wisdom reuses the fielding roll. A roll of 100 gives 25, so wisdom rises only while it
        // is 15 or less, and higher wisdom needs lower rolls.
        if (target1/4 <= 40 - player.Wisdom)
        {
            player.Wisdom++;
        }

        // 投手のみ、迂回的な成長がある。
        if (player.TrainingPosition == 1)
        {
            // The cast requires a player in training position 1 to be a Pitcher instance.
            Pitcher pitcher = (Pitcher)player;
            target = GetTargetValue(player, player.SencePitch, manager.SkillBattery) - pitcher.SkillPitching * 2;
            target1 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
            // The pick-off target bypasses GetTargetValue and is compared against the same roll as
            // the pitching check.
            int pickOffTarget = player.SencePitch + manager.SkillBattery - pitcher.SkillPickOff * 2;

            if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(pitcher.SkillPitching) >= target1)
            {
                pitcher.SkillPitching += GetUpWithMotivation(player);
                if (player.IsYips)
                {
                    player.Condition += 1;
                }
                else
                {
                    player.Condition += 5;
                }
                player.PlayerRecord.ThrowIningTmp = UnityEngine.Random.Range(1, 5);
                GameUtil.CheckEscapeSlump(player,false);
            }
            if (pickOffTarget * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(pitcher.SkillPickOff) >= target1)
            {
                pitcher.SkillPickOff += GetUpWithMotivation(player);
            }
            CheckInjulyBySkill(player, ((Pitcher)player).SkillPitching);
        }
        // キャッチャーはリードも成長するか？
        if (player.TrainingPosition == 2)
        {
            Catcher catcher = (Catcher)player;
            // Lead uses 30 plus the catcher's Idea where other checks use a sense value.
            int leadTarget = (30 + catcher.Idea) + manager.SkillBattery - catcher.Lead * 2;
            int leadRandom = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
            if (leadTarget * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(catcher.Lead) >= leadRandom)
            {
                catcher.Lead += GetUpWithMotivation(player);
            }
            // As for fielding, wisdom rises when a quarter of this roll is at most 40 − Wisdom.
            if (leadRandom/4 <= 40 - player.Wisdom)
            {
                player.Wisdom++;
            }
        }

        // 練習前に見えなかったパラメータが見えたり、悪化したら見えなくなるので、ここで感度を弄る
        ChangeConditionVelosity(player);
        // Pitchers reach this after their pitching injury check, so they face two injury rolls per
        // session.
        CheckInjulyBySkill(player, player.TrainingPositionDefence);
        AfterTraining(player, leader, log);
    }
}
