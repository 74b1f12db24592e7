/*
 * Runs a low-level fielding drill. It may grow SkillInField and always adds Toughness. A 1-in-3
 * roll adds RunSpeed, LegPow and a second Toughness point, and injury is checked by strength
 * before condition and wrap-up.
 */
using System;
using UnityEngine;

public class KnockTennis : TrainingStrategy
{
	public KnockTennis()
	{
		base.name = "テニスボールノック";
		base.explain = "安全なテニスボールで守備の基礎と敏捷性を養います。体力や下半身強化にもなります。\n内野手以外でも内野基礎能力が上がります。";
		base.category = TrainingStrategy.Category.Fielding;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Fielding;
		this.level = 1;
		this.baseEnergyDrain = TrainingStrategy.BASE_ENERGY_DRAIN + 16;
		// A positive drain of 5 lowers motivation each session before the leader compatibility
		// effect is added back.
		this.baseMotivateDrain = 5;
	}

	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.KnockTennis;
		}
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		player.Motivation = player.Motivation - this.baseMotivateDrain + base.GetLeadCompatiEffect(manager, player);
		int target = base.GetTargetValue(player, player.SenceDefence, manager.SkillFielder) - player.SkillInField * 2;
		// The full-range roll is used here, unlike the 80% roll of the other knock drills, so
		// success is harder at equal targets.
		int roll = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
		if (target * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(player.SkillInField) >= roll)
		{
			player.SkillInField += base.GetUpWithMotivation(player);
		}
		// Together with the 1-in-3 bonus below, Toughness rises by 1 or 2 per session.
		player.Toughness++;
		if (UnityEngine.Random.Range(0, 3) == 0)
		{
			player.RunSpeed++;
			player.Toughness++;
			player.LegPow++;
		}
		base.CheckInjulyByStrength(player, 0);
		base.CenterCondition(player);
		base.AfterTraining(player, leader, log);
	}
}
