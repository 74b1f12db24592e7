/*
 * Runs a pickoff-versus-steal drill whose effect depends on TrainingPosition. Above 2, running is
 * trained. Position 1 is treated as a Pitcher and trains SkillPickOff, and position 2 trains
 * throwing and position defence. Every player then gets a Wisdom roll, CenterCondition and
 * AfterTraining.
 */
using System;
using UnityEngine;

public class PickOff : TrainingStrategy
{
	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.PickOff;
		}
	}

	public PickOff()
	{
		base.name = "牽制ｖｓ盗塁";
		this.level = 3;
		base.explain = "投手や捕手が牽制し、走者はそれをかいくぐって盗塁します。投手は牽制技術、捕手は肩と守備、それ以外は走塁技術が上がります。リーダーはバッテリー技術と走塁技術が問われます。難度が高い練習なので、投手は牽制技術が備わってる投手向けです。";
		base.category = TrainingStrategy.Category.All;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Battery;
		this.baseEnergyDrain = TrainingStrategy.BASE_ENERGY_DRAIN + 5;
		this.baseMotivateDrain = -3;
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		// The drain of -3 adds 3 motivation before the compatibility effect.
		player.Motivation = player.Motivation - this.baseMotivateDrain + base.GetLeadCompatiEffect(manager, player);
		// Positions above 2 train running: a 1-in-2 RunSpeed point, then a SkillRun roll with its
		// own injury check.
		if (player.TrainingPosition > 2)
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				player.RunSpeed += 1;
			}
			int target = base.GetTargetValue(player, player.SenceRun, manager.SkillRun) - player.SkillRun * 2;
			int target2 = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
			if (target * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(player.SkillRun) >= target2)
			{
				player.SkillRun += base.GetUpWithMotivation(player);
			}
			base.CheckInjulyBySkill(player, player.SkillRun);
		}
		if (player.TrainingPosition == 1)
		{
			// Position 1 is cast to Pitcher, and its pickoff target uses the leader's battery
			// skill.
			Pitcher pitcher = (Pitcher)player;
			int target3 = base.GetTargetValue(player, player.SencePitch, manager.SkillBattery) - pitcher.SkillPickOff * 2;
			int target4 = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
			if (target3 * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(pitcher.SkillPickOff) >= target4)
			{
				pitcher.SkillPickOff += base.GetUpWithMotivation(player);
			}
			// The injury check uses SkillPitchDefence rather than the skill that was trained.
			base.CheckInjulyBySkill(player, pitcher.SkillPitchDefence);
		}
		if (player.TrainingPosition == 2)
		{
			// Position 2 may gain ThrowPow 1 time in 2, then rolls against
			// TrainingPositionDefence, and its injury is checked by SkillCacth.
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				player.ThrowPow += 1;
			}
			int target5 = base.GetTargetValue(player, player.SenceDefence, manager.SkillBattery) - player.TrainingPositionDefence * 2;
			int target6 = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
			if (target5 * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(player.TrainingPositionDefence) >= target6)
			{
				player.TrainingPositionDefence += base.GetUpWithMotivation(player);
			}
			base.CheckInjulyBySkill(player, player.SkillCacth);
		}
		// Range(0, 40) yields 0 to 39. With Wisdom 10 the limit is 30, a 31/40 chance, and Wisdom
		// 41 or more never passes.
		if (UnityEngine.Random.Range(0, 40) <= 40 - player.Wisdom)
		{
			player.Wisdom++;
		}
		base.CenterCondition(player);
		base.AfterTraining(player, leader, log);
	}
}
