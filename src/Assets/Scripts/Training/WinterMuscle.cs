/*
 * Special winter training that raises physical stats and long-hit skill, at the cost of one random
 * skill, some wisdom and possibly one breaking-ball level, and then refills energy. Decreases may
 * push values below range, and AfterTraining clamps them back and logs the session.
 */
using System;
using UnityEngine;

public class WinterMuscle : TrainingStrategy
{
    public WinterMuscle()
    {
        name = "冬の肉体強化";
        level = 2;
        explain = "冬の間に身体の基礎部分を鍛えます。素振りで長打力が上がる事もあります。";
        category = Category.Physical;
        leaderSkill = LeaderSkill.Character;
    }

    public override TrainingPlan TrainingPlanEnum
    {
        get { return TrainingPlan.Special; }
    }
    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        //コーチによる能力の増加量。
        var manager = GetManager(leader, player);

        GetManager(player, player);

        //学校装備ボーナス
        var schoolBonus = 0;
        // Owning school item 7 adds 2 to throwing power, strength, leg power and the long-hit
        // sense.
        if (GameData.GetMySchool().hasItem(7))
        {
            schoolBonus += 2;
        }

        //称賛叱責効果
        if (player.Character == 1)
        {
            // Character 1 gains Humanity - 6 motivation, while others gain Humanity - 10; with
            // Humanity 8 that is +2 against -2.
            player.Motivation += player.Humanity - 6;
        }
        else
        {
            player.Motivation += player.Humanity - 10;
        }

        //一般能力
        player.ThrowPow += UnityEngine.Random.Range(1, 6) + schoolBonus + GetUpWithMotivation(player);
        // Each gain calls GetUpWithMotivation separately. Since the category is Physical, no new
        // spurt starts, but an existing Physical or All spurt adds 1 and 5 motivation per call.
        player.Toughness += UnityEngine.Random.Range(1, 6) + 1 + GetUpWithMotivation(player);
        player.RunSpeed += UnityEngine.Random.Range(1, 5) + GetUpWithMotivation(player);
        player.Strength += UnityEngine.Random.Range(1, 6) + schoolBonus + GetUpWithMotivation(player);
        player.LegPow += UnityEngine.Random.Range(1, 6) + schoolBonus + GetUpWithMotivation(player);

        //スキル上昇
        var sence = Math.Min(40, Math.Max(0, player.SenceBatting + manager.SkillBat + schoolBonus - player.SkillLongHit * 2));
        // Sense is clamped to 0..40 and shrinks as long-hit grows: SenceBatting 30 plus coach
        // SkillBat 10 minus 2 × 15 long-hit gives 10, so the gain is 1 plus 0 to 3.
        player.SkillLongHit += Mathf.CeilToInt(sence / 10.0f) + UnityEngine.Random.Range(0, 4);
        // Range(0, 15) gives 0 to 14; 0 falls to the default, so every value lowers one skill.
        var tmpInt = UnityEngine.Random.Range(0, 15);

        //低下
        switch (tmpInt)
        {
            case 1:
                player.Skill1B -= UnityEngine.Random.Range(1, 6);
                break;
            case 2:
                player.Skill2B -= UnityEngine.Random.Range(1, 6);
                break;
            case 3:
                player.Skill3B -= UnityEngine.Random.Range(1, 6);
                break;
            case 4:
                player.SkillBant -= UnityEngine.Random.Range(1, 6);
                break;
            case 5:
                player.SkillCacth -= UnityEngine.Random.Range(1, 6);
                break;
            case 6:
                player.SkillLongHit -= UnityEngine.Random.Range(1, 6);
                break;
            case 7:
                player.SkillOutField -= UnityEngine.Random.Range(1, 6);
                break;
            case 8:
                player.SkillPitchDefence -= UnityEngine.Random.Range(1, 6);
                break;
            case 9:
                player.SkillRun -= UnityEngine.Random.Range(1, 6);
                break;
            case 10:
                player.SkillSS -= UnityEngine.Random.Range(1, 6);
                break;
            case 11:
                ((Catcher)player).Lead -= 1;
                break;
            case 12:
                ((Pitcher)player).SkillPickOff -= UnityEngine.Random.Range(1, 6);
                break;
            case 13:
                player.SkillBat -= UnityEngine.Random.Range(1, 6);
                break;
            case 14:
                player.SkillInField -= UnityEngine.Random.Range(1, 6);
                break;
            default:
                ((Pitcher)player).SkillPitching -= UnityEngine.Random.Range(1, 6);
                break;
        }

        //変化球劣化
        player.Wisdom -= UnityEngine.Random.Range(0, 2);

        // With no breaking balls the value is 6 and nothing is lost; one ball gives a 1/5 chance,
        // and three or more give a 1/3 chance.
        var tmpSpecialBallCount = Math.Max(3, 6 - ((Pitcher)player).SpecialBallList.Count);
        if (UnityEngine.Random.Range(0, tmpSpecialBallCount) == 0 && tmpSpecialBallCount < 6)
        {
            // Walks the keys to the chosen index and lowers that ball by 1 only if it is above 1,
            // stopping at the index either way.
            tmpInt = UnityEngine.Random.Range(0, ((Pitcher)player).SpecialBallList.Count);
            var tmpCount = 0;
            foreach (var tmpBall in ((Pitcher)player).SpecialBallList.Keys)
            {
                if (tmpCount == tmpInt && ((Pitcher)player).SpecialBallList[tmpBall] > 1)
                {
                    ((Pitcher)player).SpecialBallList[tmpBall] -= 1;
                    break;
                }
                if (tmpCount >= tmpInt)
                {
                    break;
                }
                tmpCount++;
            }
        }

        // 体力を回復させる
        player.NowEnergy = player.Toughness;

        // Energy has just been set to Toughness, and AfterTraining then caps it at
        // ToughnessWithRusty.
        AfterTraining(player, leader, log);
    }
}
