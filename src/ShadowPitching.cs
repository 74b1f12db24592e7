/*
 * Shadow pitching first updates motivation, then treats the player as a Pitcher. It rolls for a
 * pitching-skill gain whose base value shrinks as that skill rises. If the leader's battery skill
 * beats a roll, the arm-angle effect is nudged up by 1 to 3. The session then deducts the fixed
 * energy cost and recentres condition.
 */
using System;
using UnityEngine;

public class ShadowPitching : TrainingStrategy {

	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.ShadowPitching; } }

	public ShadowPitching()
		: base() {
		this.name = "シャドウピッチング";
		this.level = 1;
		this.explain = "投球フォームのチェックです。退屈な練習ですが、基礎ができていない投手には必要です。"
			+ "肩の割に球速が伸びない投手が、フォーム改善で球速アップするかもしれません。"
			+ "やらせている内にフォーム変更を申し出てくるかもしれません。";
		this.baseEnergyDrain = (BASE_ENERGY_DRAIN + 4);  //消費体力
		this.baseMotivateDrain = 5;    //やる気消費
		this.category = Category.Throwing;
		this.leaderSkill = LeaderSkill.Battery;
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log) {
		Manager leaderManager = GetManager(leader, player);

		player.Motivation = player.Motivation - this.baseMotivateDrain + GetLeadCompatiEffect(leaderManager, player);

		Pitcher pitcher = (Pitcher)player;
		// Each point of current pitching skill removes two from the base value. High skill can
		// drive grow to zero or below, and then, as long as the two rates are not negative, the
		// product can never reach a target of at least 1.
		int grow = GetTargetValue(player, player.SencePitch, leaderManager.SkillBattery) - (pitcher.SkillPitching * 2);
		int target = UnityEngine.Random.Range(1, TARGET_BASE_MAX);
		// Both rate helpers multiply the margin, so compatibility and the current skill level
		// scale the chance rather than adding to it.
		if ((grow * GetLeadCompatiProbabRate(leaderManager, player) * GetLevelProbabRate(pitcher.SkillPitching)) >= target ) {
			pitcher.SkillPitching += GetUpWithMotivation(player);
		}
		// rnd is 1 to 49. A battery skill of 50 or more always triggers the arm-angle change, and
		// 1 or less never does.
		int rnd = UnityEngine.Random.Range(1, 50);
		if (leaderManager.SkillBattery > rnd) {
			// Range(1, 4) adds 1 to 3 to the current effect before it is stored again.
			pitcher.SetNowArmAngleEffect(pitcher.GetNowArmAngleEffect() + UnityEngine.Random.Range(1, 4), true);
		}
		player.NowEnergy -= baseEnergyDrain;
		CenterCondition(player);
		AfterTraining(player, leader, log);
	}
}
