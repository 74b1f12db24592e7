/*
 * A level-3 variant of the breaking-ball pitching practice. It runs the inherited training routine
 * unchanged and only adjusts its inputs: a higher energy drain, a lower ceiling for growth targets
 * and a scaled revision value for new balls.
 */
using System;
using UnityEngine;

public class PitchingBreakBall3 : PitchingBreakBall {
	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.PitchingBreakingBall3; } }

	public PitchingBreakBall3()
		: base() {
		this.name = "変化球練習Lv3";
		this.level = 3;
		this.explain = "変化球の精度を上げます。まれに練習仲間から自分にない球種を教えてもらう事もあります。\n通常の変化球練習よりも集中して行うため、成長率は高まりますが、技術や体力が低いとケガのリスクも高まります。";
		this.category = Category.Throwing;
		this.leaderSkill = LeaderSkill.Battery;
		this.baseEnergyDrain = BASE_ENERGY_DRAIN + 20;  //消費体力
		this.baseMotivateDrain = -7;    //やる気消費
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log) {
		base.DoTraining(player, leader, log);
	}

	protected override int GetGrowTarget() {
		// Integer Random.Range excludes its upper bound, so the target falls in 1 to
		// TARGET_BASE_MAX - 31.
		return UnityEngine.Random.Range(1, TARGET_BASE_MAX - 30);
	}

	protected override float NewBallRev(float rev) {
		// Scales the incoming revision by 0.7; for example, 10 becomes 7.
		return rev * 0.7f;
	}
}
