/*
 * Runs upper-body strength training. It always adds Strength and Toughness, and two rolls, limited
 * by each stat's headroom, may add ThrowPow and more Strength. Subclasses change only level,
 * energy and motivation drain.
 */
using System;
using UnityEngine;

public class Muscle : TrainingStrategy
{
	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.Muscle;
		}
	}

	public Muscle()
	{
		base.name = "筋力トレーニング";
		this.level = 1;
		base.explain = "上半身を中心に鍛え、筋力がアップします。器具はほとんど使わず、腹筋腕立てなど自重を使うのみなので、効率は悪い一方危険も少ないです。";
		base.category = TrainingStrategy.Category.Physical;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Character;
		this.baseEnergyDrain = this.level * 8 + TrainingStrategy.BASE_ENERGY_DRAIN;
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		player.Motivation += base.GetLeadCompatiEffect(manager, player);
		player.Motivation -= this.baseMotivateDrain;
		// A negative leader physical value is clamped to 0, so a poor leader never lowers the
		// odds.
		int val = Mathf.Max(base.GetLeadPhisicalRev(manager, player), 0);
		// A player whose GrowingCategory matches this category, or All, gets a flat ThrowPow and
		// Strength point. The categories are compared through GetHashCode.
		if (player.GrowingCategory > 0 && (player.GrowingCategory == base.category.GetHashCode() || player.GrowingCategory == TrainingStrategy.Category.All.GetHashCode()))
		{
			player.ThrowPow++;
			player.Strength++;
		}
		// Success when the roll (40 and up) is within level × 30 plus headroom plus val × 3. For
		// example, level 1 with limit 80, ThrowPow 60 and val 2 gives 30 + 20 + 6 = 56.
		if (UnityEngine.Random.Range(40, TrainingStrategy.TARGET_BASE_MAX) <= this.level * 30 + player.ThrowPowLimit - player.ThrowPow + val * 3)
		{
			player.ThrowPow++;
		}
		// Strength always gains 2, and the roll below can add 2 more.
		player.Strength += 2;
		if (UnityEngine.Random.Range(40, TrainingStrategy.TARGET_BASE_MAX) <= this.level * 30 + player.StrengthLimit - player.Strength + val * 3)
		{
			player.Strength += 2;
		}
		player.Toughness++;
		base.CheckInjulyByStrength(player, 0);
		base.AfterTraining(player, leader, log);
	}
}
