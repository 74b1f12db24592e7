/*
 * Runs pitching practice. Toughness and ThrowPow rolls come first. Position 2 then trains
 * SkillCacth, and all other positions train SkillPitching, special-ball levels and arm angle
 * effect. Injury is checked inside each branch before AfterTraining, and CenterCondition is not
 * called here.
 */
using System;
using UnityEngine;

public class Pitching : TrainingStrategy
{
	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.Pitching;
		}
	}

	public Pitching()
	{
		base.name = "投球練習";
		this.level = 2;
		base.explain = "投球練習。野手でもできますが、捕手だと捕手力のみ上がります。\nリーダーに求められるのはバッテリー技術のみです。";
		base.category = TrainingStrategy.Category.Throwing;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Battery;
		this.baseEnergyDrain = TrainingStrategy.BASE_ENERGY_DRAIN + 20;
		this.baseMotivateDrain = -5;
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		player.Motivation = player.Motivation - this.baseMotivateDrain + base.GetLeadCompatiEffect(manager, player);
		// Toughness always rises by 1. The two rolls below can add up to 2 ThrowPow in one
		// session.
		player.Toughness++;
		if (UnityEngine.Random.Range(0, 5) == 0)
		{
			player.RunSpeed++;
			player.ThrowPow++;
		}
		if (UnityEngine.Random.Range(0, 3) == 0)
		{
			player.ThrowPow += 1;
		}
		Pitcher pitcher = (Pitcher)player;
		// Position 2 trains only SkillCacth, and its injury check uses SkillInField.
		if (pitcher.TrainingPosition == 2)
		{
			int target = base.GetTargetValue(player, player.SenceDefence, manager.SkillBattery) - pitcher.SkillCacth * 2;
			int target2 = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
			if (target * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(pitcher.SkillCacth) >= target2)
			{
				pitcher.SkillCacth += base.GetUpWithMotivation(player);
			}
			base.CheckInjulyBySkill(player, pitcher.SkillInField);
		}
		else
		{
			int itemBonus = 0;
			// If the school owns item 6, 15 is added to both the pitching target and the
			// special-ball target.
			if (GameData.GetMySchool().hasItem(6))
			{
				itemBonus = 15;
			}
			int target3 = base.GetTargetValue(player, player.SencePitch, manager.SkillBattery) + itemBonus - pitcher.SkillPitching * 2;
			int target4 = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
			if (target3 * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(pitcher.SkillPitching) >= target4)
			{
				pitcher.SkillPitching += base.GetUpWithMotivation(player);
			}
			// The special-ball target ignores current skill. For example, SencePitch 50 plus
			// SkillBattery 40 with no item gives 60.
			int target5 = player.SencePitch + manager.SkillBattery + itemBonus - 30;
			target4 = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
			if (target5 * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(pitcher.SkillPitching) >= target4)
			{
				// Balls are tried in dictionary order with chance (3 - level)/20: 10% at level 1,
				// 5% at level 2, never at 3. The loop breaks after the first increment, so at most
				// one ball rises and enumeration does not continue after the change.
				foreach (SpecialBall specialBall in pitcher.SpecialBallList.Keys)
				{
					if (3 - pitcher.SpecialBallList[specialBall] >= UnityEngine.Random.Range(1, 21))
					{
						pitcher.SpecialBallList[specialBall]++;
						break;
					}
				}
			}
			// Range(1, 200) yields 1 to 199. With SkillBattery 50, rolls 1 to 49 pass, a chance of
			// 49/199, and then 1 to 3 is added to the arm angle effect.
			int armAngleRoll = UnityEngine.Random.Range(1, 200);
			if (manager.SkillBattery > armAngleRoll)
			{
				pitcher.SetNowArmAngleEffect(pitcher.GetNowArmAngleEffect() + UnityEngine.Random.Range(1, 4), true);
			}
			base.CheckInjulyBySkill(player, pitcher.SkillPitching);
		}
		base.AfterTraining(player, leader, log);
	}
}
