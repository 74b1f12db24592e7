/*
 * Runs machine batting practice. Three skills grow from one shared base target: SkillBat,
 * SkillBant and SkillLongHit, each reduced by twice its own value. Batter type scales the gains
 * and the bunt odds. After the skill rolls, GrowExtraPhisical may add Strength at a rate set by
 * level, and injury is checked against SkillBat. Subclasses change only level, text and drain, and
 * reuse this DoTraining.
 */
using System;
using UnityEngine;

public class MachineBatting : TrainingStrategy
{
	public MachineBatting()
	{
		base.name = "マシン打撃";
		this.level = 1;
		base.explain = "マシンを使って効率よく打撃練習できます。ただ、機械のコントロールは正確な分、選球眼は身に付きません。難易度も高くありません。スラッガー型の生徒は長打力が伸びやすく、アベレージ型の生徒はバントが伸びやすいなど差があります。";
		base.category = TrainingStrategy.Category.Batting;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Batting;
		this.baseEnergyDrain = TrainingStrategy.BASE_ENERGY_DRAIN + 5;
		// The drain is negative, so motivation goes up. Level 1 gives -1 - 3 = -4, which adds 4.
		this.baseMotivateDrain = -this.level - 3;
	}

	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.MachineBatting;
		}
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		player.Motivation = player.Motivation - this.baseMotivateDrain + base.GetLeadCompatiEffect(manager, player);
		// The base target is computed once, and each skill then subtracts its own doubled value in
		// the lines below.
		int target = base.GetTargetValue(player, player.SenceBatting, manager.SkillBat);
		int target2 = target - player.SkillBat * 2;
		int target3 = target - player.SkillLongHit * 2;
		int target4 = target - player.SkillBant * 2;
		int roll = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
		if (target2 * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(player.SkillBat) >= roll)
		{
			if (player.GetBatterType() == Player.BatterType.MiddleHitter)
			{
				// MiddleHitter gains are multiplied by 1.6 and floored, so a gain of 3 becomes 4.
				// Average uses 1.3, so a gain of 3 becomes 3.
				player.SkillBat += Mathf.FloorToInt(base.GetUpWithMotivation(player) * 1.6f);
			}
			else if (player.GetBatterType() == Player.BatterType.Average)
			{
				player.SkillBat += Mathf.FloorToInt(base.GetUpWithMotivation(player) * 1.3f);
			}
			else
			{
				player.SkillBat += base.GetUpWithMotivation(player);
			}
		}
		// The bunt target is scaled by batter type: ×1.3 for Average and ×0.7 for Slugger, so 40
		// becomes 52 or 28.
		if (player.GetBatterType() == Player.BatterType.Average)
		{
			target4 = Mathf.FloorToInt(target4 * 1.3f);
		}
		else if (player.GetBatterType() == Player.BatterType.Slugger)
		{
			target4 = Mathf.FloorToInt(target4 * 0.7f);
		}
		// This one roll is compared against both the bunt check and the long-hit check below. A
		// low draw can therefore raise both skills in the same session.
		roll = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
		if (target4 * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(player.SkillBant) >= roll)
		{
			player.SkillBant += base.GetUpWithMotivation(player);
		}
		if (target3 * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(player.SkillLongHit) >= roll)
		{
			if (player.GetBatterType() == Player.BatterType.Slugger)
			{
				player.SkillLongHit += Mathf.FloorToInt(base.GetUpWithMotivation(player) * 1.6f);
			}
			else if (player.GetBatterType() == Player.BatterType.Average)
			{
				// Average batters get half the long-hit gain, floored, so a gain of 1 becomes 0.
				player.SkillLongHit += Mathf.FloorToInt(base.GetUpWithMotivation(player) * 0.5f);
			}
			else
			{
				player.SkillLongHit += base.GetUpWithMotivation(player);
			}
		}
		this.GrowExtraPhisical(player);
		base.CheckInjulyBySkill(player, player.SkillBat);
		base.CenterCondition(player);
		base.AfterTraining(player, leader, log);
	}

	protected override void GrowExtraPhisical(Player player)
	{
		// Range(0, 5 - level) == 0 gives 1 in 4 at level 1, 1 in 3 at level 2 and 1 in 2 at level
		// 3.
		if (UnityEngine.Random.Range(0, 5 - this.level) == 0)
		{
			player.Strength++;
		}
	}
}
