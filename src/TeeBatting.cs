/*
 * Tee batting trains only long-hit power. The player makes one roll against a target from a range
 * narrower than the base maximum. An injury check follows, then a coin-flip condition bonus of 2
 * before condition is recentred.
 */
using System;
using UnityEngine;

public class TeeBatting : TrainingStrategy {

	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.TeeBatting; } }

	public TeeBatting()
		: base() {
		this.name = "ティーバッティング";
		this.level = 1;
		this.explain = "固定されたボールやトスされたボールを強く叩くことで、ボールを遠くに飛ばすコツをつかみます（長打力の向上）。一定以上の効果は上がりません。調子が少しだけ上がる事もあります。";
		this.category = Category.Batting;
		this.leaderSkill = LeaderSkill.Batting;
		this.baseEnergyDrain = BASE_ENERGY_DRAIN + 3;  //消費体力
		this.baseMotivateDrain = 0;    //やる気消費
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log) {
		Manager leaderManager = GetManager(leader, player);

		player.Motivation = player.Motivation - this.baseMotivateDrain + GetLeadCompatiEffect(leaderManager, player);	//やる気関連

		// 能力上昇
		int grow = GetTargetValue(player, player.SenceBatting, leaderManager.SkillBat) - (player.SkillLongHit * 2);
		// The target runs from 1 to just below 90% of TARGET_BASE_MAX. For example, with a maximum
		// of 100 it is 1 to 89, so the same grow value succeeds more often than against a
		// full-range target.
		int target = UnityEngine.Random.Range(1, TARGET_BASE_MAX * 9 / 10);
		if (grow * GetLeadCompatiProbabRate(leaderManager, player) * GetLevelProbabRate(player.SkillLongHit) >= target ) {	//長打力
			player.SkillLongHit += GetUpWithMotivation(player);
		}
		CheckInjulyByStrength(player);
		if (UnityEngine.Random.Range(0, 2) == 1) {
			// The bump happens before CenterCondition, so the centring step works on the raised
			// value.
			player.Condition += 2;
		}
		CenterCondition(player);
		AfterTraining(player, leader, log);
	}
}
