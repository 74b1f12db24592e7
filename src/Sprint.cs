/*
 * Sprint training runs at level 2, or at level 3 when the school holds item 8. Motivation changes
 * by compatibility minus a fixed drain. Toughness and leg power gain one point, and speed gains
 * one on a coin flip. Chance rolls for speed and toughness scale with level, limit gap and leader
 * modifier. Players whose growing category matches this category or All get an extra point of
 * speed and leg power.
 */
using System;
using UnityEngine;

public class Sprint : TrainingStrategy {

	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Sprint; } }

	public Sprint()
		: base() {
		this.name = "短距離ダッシュ";
		this.level = 2;
		this.explain = "スピードアップと下半身の強化を図ります。ややきついトレーニングで、練習リーダーの技術より、人徳や性格的な相性が問われます。「タイヤ」を持っていると強度がレベル３になります。";
		// The drain is computed from level 2 before the item check, so the level-3 upgrade raises
		// the success thresholds but not the energy cost.
		this.baseEnergyDrain = (level * 10) + BASE_ENERGY_DRAIN;  //消費体力
		this.baseMotivateDrain = 12;    //やる気消費
		this.category = Category.Physical;
		this.leaderSkill = LeaderSkill.Character;
		//タイヤがあったら強度３
		if (GameData.GetMySchool().hasItem(8)) {
			this.level = 3;
		}
	}

	public override void DoTraining (Player player, Person leader, TrainingResultLog log) {
		Manager leaderManager = GetManager(leader, player);

		player.Motivation += GetLeadCompatiEffect(leaderManager, player);   //やる気関連
		player.Motivation -= baseMotivateDrain;

		player.Toughness += 1;	// タフネス 
		player.LegPow += 1; // 脚力
		// A one-in-two speed gain, against one in ten for light running.
		if (UnityEngine.Random.Range(0, 2) == 1) {
			player.RunSpeed++;  // 走力
		}

		int phisicalRev = Mathf.Max(GetLeadPhisicalRev(leaderManager, player), 0);

		// At level 3 the base threshold is 90 instead of 60, before the limit gap and three times
		// the modifier are added.
		if (UnityEngine.Random.Range(0, TARGET_BASE_MAX) <= (level * 30) + player.RunSpeedLimit - player.RunSpeed + (phisicalRev * 3) ) {
			player.RunSpeed += 1;	// 走力
		}
		if (UnityEngine.Random.Range(0, TARGET_BASE_MAX) <= (level * 30) + player.ToughnessLimit - player.Toughness + (phisicalRev * 3) ) {
			// Unlike light running, a toughness success here adds only 1 point.
			player.Toughness += 1;	// タフネス 
		}
		// A GrowingCategory of 0 or below skips the bonus entirely.
		if (player.GrowingCategory > 0) {
			// For an enum, GetHashCode yields its underlying value, so the stored number is
			// compared against the numeric values of this category and All.
			if (player.GrowingCategory == category.GetHashCode() || player.GrowingCategory == Category.All.GetHashCode() ) {
				player.RunSpeed += 1;    // 走力
				player.LegPow += 1; // 脚力
			}
		}
		CheckInjulyByStrength(player);
		CenterCondition(player);
		AfterTraining(player, leader, log);
	}
}
