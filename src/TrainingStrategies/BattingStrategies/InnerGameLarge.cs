/*
 * Larger-field intra-squad game. It inherits InnerGame's target formula and constructor fields but
 * runs its own session. It has the same kinds of rolls, with easier batter-type odds, throwing
 * power and run speed gains on fielding success, and a roll divisor of 6 instead of 4 for wisdom.
 */
using UnityEngine;

public class InnerGameLarge : InnerGame
{

    public InnerGameLarge()
    {
        this.name = "紅白戦（大）";
        this.level = 3;
        this.explain = "実戦練習です。広いグラウンドでのびのびやるので、脚力やパワーが上がります。指導者の能力も問われますが、選手が各自のセンスで気づく要素が大きいです。投手は野手の倍ケガのリスクがあります。";
        this.category = Category.All;
        this.leaderSkill = LeaderSkill.Batting;
        this.baseEnergyDrain = BASE_ENERGY_DRAIN + 5;
        this.baseMotivateDrain = -13;
    }
    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.InnerGameLarge; } }

    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        var manager = GetManager(leader, player);

        // −13 is subtracted, so motivation rises by 13 plus GetLeadCompatiEffect.
        player.Motivation = player.Motivation - baseMotivateDrain + GetLeadCompatiEffect(manager, player);

        // 打撃技術
        int target = GetTargetValue(player, player.SenceBatting, manager.SkillBat) - player.SkillBat * 2;
        int target1 = GetTargetValue(player, player.SenceBatting, manager.SkillBat) - player.SkillLongHit * 2;
        int target2 = GetTargetValue(player, player.SenceRun, manager.SkillRun) - player.SkillRun * 2;
        // One roll is shared by the contact, power and running checks.
        int target3 = Random.Range(1, TARGET_BASE_MAX);
        if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillBat) >= target3)
        {
            player.SkillBat += GetUpWithMotivation(player);
            if (player.IsInSlump)
            {
                player.Condition += 1;
            }
            else
            {
                player.Condition += 5;
            }
            player.PlayerRecord.CountHitTmp = 2;
            player.PlayerRecord.CountHomeRunTmp = UnityEngine.Random.Range(-1, 1);
            GameUtil.CheckEscapeSlump(player,false);
        }

        int target4;
        if (target1 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillLongHit) >= target3)
        {
            // A passing power check gives a gain 4 in 6 times for Average hitters and every time
            // for other types, since each Range(0, 6) result is below 6.
            target4 = 6;
            switch (player.GetBatterType())
            {
                case Player.BatterType.Average:
                    target4 = 4;
                    break;
                case Player.BatterType.MiddleHitter:
                    target4 = 6;
                    break;
                default:
                    break;

            }
            if (UnityEngine.Random.Range(0, 6) < target4)
            {
                player.SkillLongHit += GetUpWithMotivation(player);
            }
        }

        int target5;
        if (target2 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.SkillRun) >= target3)
        {
            // A passing running check gives a gain 4 in 6 times for Sluggers and every time for
            // other types.
            target5 = 6;

            switch (player.GetBatterType())
            {
                case Player.BatterType.MiddleHitter:
                    target5 = 6;
                    break;
                case Player.BatterType.Slugger:
                    target5 = 4;
                    break;
                default:
                    break;
            }
            if (UnityEngine.Random.Range(0, 6) < target5)
            {
                player.SkillRun += GetUpWithMotivation(player);
            }
        }
        // 守備技術
        int target6 = GetTargetValue(player, player.SenceDefence, manager.SkillFielder) - player.TrainingPositionDefence * 2;
        int target7 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);

        // 肩力も伸びる
        if (target6 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.TrainingPositionDefence) >= target7)
        {
            player.TrainingPositionDefence += GetUpWithMotivation(player);
            player.ThrowPow += 2;
            player.RunSpeed += 1;
        }
        // The divisor of 6 makes wisdom gains easier than in InnerGame: a roll of 120 gives 20,
        // enough while wisdom is 20 or less.
        if (target7/6 <= 40 - player.Wisdom)
        {
            player.Wisdom++;
        }

        // 投手のみ、迂回的な成長がある。
        if (player.TrainingPosition == 1)
        {
            // The cast requires training position 1 to be a Pitcher instance; unlike InnerGame
            // there is no pick-off roll here.
            Pitcher pitcher = (Pitcher)player;
            int target9 = GetTargetValue(player, player.SencePitch, manager.SkillBattery)
                - pitcher.SkillPitching * 2;
            int target0 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);

            if (target9 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(pitcher.SkillPitching) >= target0)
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
                // Recorded innings are 1 to 6 here, against 1 to 4 in InnerGame.
                player.PlayerRecord.ThrowIningTmp = UnityEngine.Random.Range(1, 7);
                GameUtil.CheckEscapeSlump(player,false);
            }
            CheckInjulyBySkill(player, ((Pitcher)player).SkillPitching);
        }
        // キャッチャーはリードも成長するか？
        if (player.TrainingPosition == 2)
        {
            // The cast requires training position 2 to be a Catcher instance.
            Catcher catcher = (Catcher)player;
            int target9 = (30 + catcher.Idea) + manager.SkillBattery - catcher.Lead * 2;
            int target0 = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
            if (target9 * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(catcher.Lead) >= target0)
            {
                catcher.Lead += GetUpWithMotivation(player);
            }
            if (target0 / 6 <= 40 - player.Wisdom)
            {
                player.Wisdom++;
            }
        }

        // 練習前に見えなかったパラメータが見えたり、悪化したら見えなくなるので、ここで感度を弄る
        ChangeConditionVelosity(player);
        // Pitchers already had a pitching injury check, so they are checked twice per session.
        CheckInjulyBySkill(player, player.TrainingPositionDefence);
        AfterTraining(player, leader, log);
    }
}
