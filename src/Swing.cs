/*
 * Bat swing practice updates motivation, then may add a point of strength on a coin flip. Contact
 * and power hitting each roll for a gain. Both share one base value from batting sense and leader
 * batting skill, and both are tested against the same target, each reduced by how high that skill
 * already is. Injury, condition and the shared after-training step follow.
 */
using System;
using UnityEngine;

public class Swing : TrainingStrategy {
	
	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Swing; } }

	public Swing()
		: base() {
		this.name = "素振り";
		this.level = 1;
		this.explain = "打撃フォームを身体に染み込ませ、スイングスピードを上げます。退屈な練習ですが、基礎がない選手には必要です。";
		this.category = Category.Batting;
		this.leaderSkill = LeaderSkill.Batting;
		this.baseEnergyDrain = (level * 6) + BASE_ENERGY_DRAIN;  //消費体力
		this.baseMotivateDrain = 8;    //やる気消費
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log) {
		Manager leaderManager = GetManager(leader, player);

		player.Motivation = player.Motivation - this.baseMotivateDrain + GetLeadCompatiEffect(leaderManager, player);	//やる気関連

		if (UnityEngine.Random.Range(0, 2) == 0) {
			player.Strength++;
		}

		int growBat = GetTargetValue(player, player.SenceBatting, leaderManager.SkillBat) - (player.SkillBat * 2);
		// Only the subtracted current skill differs from the contact value, so whichever of the
		// two is lower grows more easily.
		int growLong = GetTargetValue(player, player.SenceBatting, leaderManager.SkillBat) - (player.SkillLongHit * 2);

		// The target is drawn once, from 1 up to just below TARGET_BASE_MAX * 11 / 10, and reused.
		// A low draw therefore tends to raise both skills, and a high one neither. For example, a
		// maximum of 100 gives 1 to 109.
		int target = UnityEngine.Random.Range(1, TARGET_BASE_MAX * 11 / 10);
		if (growBat * GetLeadCompatiProbabRate(leaderManager, player) * GetLevelProbabRate(player.SkillBat) >= target ) {
			player.SkillBat += GetUpWithMotivation(player);
		}

		if (growLong * GetLeadCompatiProbabRate(leaderManager, player) * GetLevelProbabRate(player.SkillLongHit) >= target ) {	//長打力
			player.SkillLongHit += GetUpWithMotivation(player);
		}
		CheckInjulyByStrength(player);
		CenterCondition(player);
		AfterTraining(player, leader, log);
	}
}
