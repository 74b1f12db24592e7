/*
 * Light running changes motivation by the leader compatibility effect minus a fixed drain.
 * Toughness and leg power each gain one point, and speed has a one-in-ten bonus. Two further
 * chance rolls for speed and toughness favour players far below their limits and leaders with a
 * positive physical modifier.
 */
using System;
using UnityEngine;

public class Running : TrainingStrategy {
	
	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Running; } }

	public Running() {
		this.name = "ランニング（軽）";
		this.level = 1;
		this.explain = "練習に耐える体力の向上が主な目的です。練習リーダーの技術より、人徳や性格的な相性が問われます。";
		this.baseEnergyDrain = (level * 5) + BASE_ENERGY_DRAIN;  //消費体力
		this.baseMotivateDrain = 10;    //やる気消費
		this.category = Category.Physical;
		this.leaderSkill = LeaderSkill.Character;
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log) {
		Manager leaderManager = GetManager(leader, player);

		player.Motivation += GetLeadCompatiEffect(leaderManager, player);   //やる気関連
		player.Motivation -= baseMotivateDrain;

		player.Toughness += 1;	// タフネス 
		player.LegPow += 1; //脚力
		if (UnityEngine.Random.Range(0, 10) == 0) {
			player.RunSpeed++;  // 走力
		}

		// A negative leader modifier is floored at 0, so a poor leader never pushes the odds below
		// the plain level-and-gap formula.
		int phisicalRev = Mathf.Max(GetLeadPhisicalRev(leaderManager, player), 0);

		// A roll succeeds when it is at or under the threshold. For example, level 1 gives 30, a
		// player 20 below RunSpeedLimit adds 20 and a modifier of 2 adds 6, so rolls 0 to 56
		// succeed.
		if (UnityEngine.Random.Range(0, TARGET_BASE_MAX) <= (level * 30) + player.RunSpeedLimit - player.RunSpeed + (phisicalRev * 3) ) {
			player.RunSpeed += 1;	// 走力
		}
		// The same formula is applied to toughness, but a success here adds 2 points rather than
		// 1.
		if (UnityEngine.Random.Range(0, TARGET_BASE_MAX) <= (level * 30) + player.ToughnessLimit - player.Toughness + (phisicalRev * 3) ) {
			player.Toughness += 2;	// タフネス 
		}
		CheckInjulyByStrength(player);
		CenterCondition(player);
		AfterTraining(player, leader, log);
	}
}
