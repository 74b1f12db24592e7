/*
 * Runs one infield knock session. Motivation is adjusted first, then one roll may raise
 * SkillInField, and a separate 1-in-5 roll adds RunSpeed and ThrowPow. The base class then checks
 * injury against the new skill, applies CenterCondition, and finishes with AfterTraining.
 */
using System;
using UnityEngine;

public class KnockInfield : TrainingStrategy
{
	public KnockInfield()
	{
		base.name = "内野ノック";
		base.explain = "ポジション別ではないので、ゴロをさばく基礎能力が上がるだけです。\n内野手以外でも内野基礎能力を上げられます。";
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
			return TrainingStrategy.TrainingPlan.KnockInfield;
		}
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		player.Motivation = player.Motivation - this.baseMotivateDrain + base.GetLeadCompatiEffect(manager, player);
		int itemBonus = 0;
		// If the school owns item 5, a flat 15 is added to the target before the skill penalty.
		if (GameData.GetMySchool().hasItem(5))
		{
			itemBonus = 15;
		}
		// Each point of SkillInField takes 2 off the target, so growth slows as the skill rises.
		// For example, a base of 70 plus the bonus 15 with skill 20 gives 70 + 15 - 40 = 45.
		int target = base.GetTargetValue(player, player.SenceDefence, manager.SkillFielder) + itemBonus - player.SkillInField * 2;
		// The roll is cut to 80% with integer division, so 57 becomes 45. This makes success
		// easier than a full-range roll.
		int target2 = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX) * 8 / 10;
		if (target * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(player.SkillInField) >= target2)
		{
			player.SkillInField += base.GetUpWithMotivation(player);
		}
		if (UnityEngine.Random.Range(0, 5) == 0)
		{
			player.RunSpeed++;
			player.ThrowPow++;
		}
		base.CheckInjulyBySkill(player, player.SkillInField);
		base.CenterCondition(player);
		base.AfterTraining(player, leader, log);
	}
}
