/*
 * Runs one outfield knock session the same way as the infield drill, but it grows SkillOutField
 * instead. It gives the RunSpeed and ThrowPow bonus in half of all sessions, and it subtracts the
 * energy drain itself before CenterCondition and AfterTraining.
 */
using System;
using UnityEngine;

public class KnockOutfield : TrainingStrategy
{
	public KnockOutfield()
	{
		base.name = "外野ノック";
		base.explain = "ポジション別ではありませんが、外野手としては十分な練習ができます。\n外野手以外でも外野守備能力を上げられます。";
		base.category = TrainingStrategy.Category.Fielding;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Fielding;
		this.level = 2;
		this.baseEnergyDrain = TrainingStrategy.BASE_ENERGY_DRAIN + 12;
		this.baseMotivateDrain = 0;
	}

	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.KnockOutfield;
		}
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		player.Motivation = player.Motivation - this.baseMotivateDrain + base.GetLeadCompatiEffect(manager, player);
		int itemBonus = 0;
		if (GameData.GetMySchool().hasItem(5))
		{
			itemBonus = 15;
		}
		// SkillOutField is doubled and subtracted, so a high outfield skill shrinks the chance to
		// improve further.
		int target = base.GetTargetValue(player, player.SenceDefence, manager.SkillFielder) + itemBonus - player.SkillOutField * 2;
		// The roll is scaled to 80% with integer division, which lowers the bar compared with an
		// unscaled roll.
		int target2 = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX) * 8 / 10;
		if (target * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(player.SkillOutField) >= target2)
		{
			player.SkillOutField += base.GetUpWithMotivation(player);
		}
		// Range(0, 2) yields 0 or 1, so this bonus fires in half of all sessions.
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			player.RunSpeed++;
			player.ThrowPow++;
		}
		// This drill takes baseEnergyDrain off NowEnergy here, before CenterCondition runs.
		player.NowEnergy -= this.baseEnergyDrain;
		base.CenterCondition(player);
		base.AfterTraining(player, leader, log);
	}
}
