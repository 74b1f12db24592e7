/*
 * Runs toss batting, which can grow only SkillBat. It is followed by an injury check, condition
 * and wrap-up.
 */
using System;
using UnityEngine;

public class Pepper : TrainingStrategy
{
	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.Pepper;
		}
	}

	public Pepper()
	{
		base.name = "トスバッティング";
		this.level = 1;
		base.explain = "バッティングの基礎です。一定以上の効果は上がりません。";
		base.category = TrainingStrategy.Category.Batting;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Batting;
		this.baseEnergyDrain = TrainingStrategy.BASE_ENERGY_DRAIN + 1;
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		// Motivation changes only by the leader compatibility effect, because no drain is applied.
		player.Motivation += base.GetLeadCompatiEffect(manager, player);
		int target = base.GetTargetValue(player, player.SenceBatting, manager.SkillBat) - player.SkillBat * 2;
		// The roll's upper bound is cut to 100/115 of the normal range (about 87%, in integer
		// arithmetic), which makes success more likely at the same target.
		int target2 = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX * 100 / 115);
		if (target * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(player.SkillBat) >= target2)
		{
			player.SkillBat += base.GetUpWithMotivation(player);
		}
		base.CheckInjulyBySkill(player, player.SkillBat);
		base.CenterCondition(player);
		base.AfterTraining(player, leader, log);
	}
}
