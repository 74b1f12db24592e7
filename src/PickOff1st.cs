/*
 * Runs a simple pickoff drill. Every player is treated as a Pitcher, SkillPickOff may grow, and
 * then two injury checks run before condition and wrap-up.
 */
using System;
using UnityEngine;

public class PickOff1st : TrainingStrategy
{
	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.PickOff1;
		}
	}

	public PickOff1st()
	{
		base.name = "牽制";
		this.level = 2;
		base.explain = "シンプルな牽制の練習です。リーダーはバッテリー技術が問われます。";
		base.category = TrainingStrategy.Category.All;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Battery;
		this.baseEnergyDrain = TrainingStrategy.BASE_ENERGY_DRAIN + 6;
		this.baseMotivateDrain = -3;
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		// The drain of -3 raises motivation by 3 before the leader compatibility effect is added.
		player.Motivation = player.Motivation - this.baseMotivateDrain + base.GetLeadCompatiEffect(manager, player);
		// The cast is applied to every player, with no check of TrainingPosition.
		Pitcher pitcher = (Pitcher)player;
		// Each point of SkillPickOff takes 2 off the target, so pickoff growth slows as the skill
		// rises.
		int target = base.GetTargetValue(player, player.SencePitch, manager.SkillBattery) - pitcher.SkillPickOff * 2;
		int target2 = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
		if (target * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(pitcher.SkillPickOff) >= target2)
		{
			pitcher.SkillPickOff += base.GetUpWithMotivation(player);
		}
		// Injury is checked twice, once by SkillPitching and once by SkillRun, so either skill can
		// trigger it.
		base.CheckInjulyBySkill(player, pitcher.SkillPitching);
		base.CheckInjulyBySkill(player, player.SkillRun);
		base.CenterCondition(player);
		base.AfterTraining(player, leader, log);
	}
}
