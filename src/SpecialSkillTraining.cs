/*
 * Drains motivation, then gives a chance to gain or raise one special skill, or, for players at
 * training position 1, to learn or upgrade a special pitch; it finishes by draining energy and
 * running the shared post-training steps. Other positions roll through skill ids 10–18. Position 1
 * first has a one-in-five chance at skill ids 21–26, which finishes and returns early; otherwise
 * it may draw a pitch from a list built from the arm angle.
 */
using System;
using System.Collections.Generic;

public class SpecialSkillTraining : TrainingStrategy {

	public SpecialSkillTraining()
		: base() {
		this.name = "特訓";
		this.level = 3;
		this.baseEnergyDrain = (BASE_ENERGY_DRAIN + 20);  //消費体力
		this.baseMotivateDrain = 1;   //やる気消費
	}

	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Special; } }

	public override void DoTraining(Player player, Person leader, TrainingResultLog log) {
		// 特殊能力獲得の可能性
		Manager leaderManager = GetManager(leader, player);

		// Motivation falls by the base drain and is then shifted by the leader's compatibility
		// effect.
		player.Motivation = player.Motivation - this.baseMotivateDrain + GetLeadCompatiEffect(leaderManager, player);

		if (player.TrainingPosition != 1) {
			string addSkill = "";
			for (int i = 10; i < 19; i++) {
				// Each skill id gets its own roll, with odds rising with the combined Idea: leader
				// 20 plus player 15 minus 5 is 30, which beats 30 of the 60 values from Range(0,
				// 60), so 50%.
				if (leaderManager.Idea + player.Idea - 5 > UnityEngine.Random.Range(0, 60)) {
					Player.Skill skill = (Player.Skill)Enum.ToObject(typeof(Player.Skill), i);
					// New skills start at level 1 and are added only while fewer than 5 are held;
					// the break means at most one skill changes per session.
					if (!player.SpecialSkills.ContainsKey(skill) && player.SpecialSkills.Count < 5) {
						player.SpecialSkills.Add(skill, 1);
						addSkill += "「" + GameDictionalies.GetSkillStr(skill) + "のコツ、つかんだかもしれない」\n";
						break;
					}
					else if (player.SpecialSkills.ContainsKey(skill) && player.SpecialSkills[skill] < 3) {
						player.SpecialSkills[skill] = player.SpecialSkills[skill] + 1;
						// A level still at or below 0 after the increment was negative before, so
						// it is reported as a weakness being overcome.
						if (player.SpecialSkills[skill] <= 0) {
							addSkill += "「苦手だった" + GameDictionalies.GetSkillStr(skill) + "が克服できたかも」\n";
						}
						else {
							addSkill += "「" + GameDictionalies.GetSkillStr(skill) + "が更に磨かれたぞ」\n";
						}
						break;
					}
				}
			}
			if (addSkill.Length > 0) {
				log.AddLog(player, addSkill);
			}
		}
		else {
			//投手
			if (UnityEngine.Random.Range(0, 5) == 0) {
				string addSkill = "";
				for (int i = 21; i < 27; i++) {
					if (leaderManager.Idea + player.Idea - 5 > UnityEngine.Random.Range(0, 60)) {
						Player.Skill skill = (Player.Skill)Enum.ToObject(typeof(Player.Skill), i);
						if (!player.SpecialSkills.ContainsKey(skill) && player.SpecialSkills.Count < 5) {
							player.SpecialSkills.Add(skill, 1);
							addSkill += "「" + GameDictionalies.GetSkillStr(skill) + "を身に着けたかもしれない」\n";
							break;
						}
						else if (player.SpecialSkills.ContainsKey(skill) && player.SpecialSkills[skill] < 3) {
							player.SpecialSkills[skill] = player.SpecialSkills[skill] + 1;
							if (player.SpecialSkills[skill] <= 0) {
								addSkill += "「苦手だった" + GameDictionalies.GetSkillStr(skill) + "が克服できたかも」\n";
							}
							else {
								addSkill += "「" + GameDictionalies.GetSkillStr(skill) + "が更に磨かれたぞ」\n";
							}
							break;
						}
					}
				}
				if (addSkill.Length > 0) {
					log.AddLog(player, addSkill);
				}
				// This branch finishes on its own and returns, so the pitch roll is skipped and
				// the tail runs only once.
				player.NowEnergy -= baseEnergyDrain;
				CenterCondition(player);
				AfterTraining(player, leader, log);
				return;
			}
			// 変化球もしくは決め球を覚えるかもしれない
			if (leaderManager.Idea + player.Idea - 5 > UnityEngine.Random.Range(0, 30)) {
				Pitcher p = (Pitcher)player;
				List<SpecialBall> tmpSpecialBalls = DataCreater.CreateSpecialBallGacha(p.ArmAngleEnum);
				int rnd = UnityEngine.Random.Range(0, tmpSpecialBalls.Count);
				if (!p.SpecialBallList.ContainsKey(tmpSpecialBalls[rnd])) {
					// A new pitch starts at level 1 or 2 and is added only while fewer than 2 are
					// held in its category.
					if (p.CountSpecialBallByCategory(tmpSpecialBalls[rnd].CategoryEnum) < 2) {
						p.SpecialBallList.Add(tmpSpecialBalls[rnd], UnityEngine.Random.Range(1, 3));
						log.AddLog(p, "「この" + tmpSpecialBalls[rnd].Name + "…使えるかもしれない…！」");
					}
				}
				else {
					// The new level is 1 to 3 and replaces the old one only when higher.
					int rndLevel = UnityEngine.Random.Range(1, 3) + UnityEngine.Random.Range(0, 2);
					if (rndLevel > p.SpecialBallList[tmpSpecialBalls[rnd]]) {
						p.SpecialBallList[tmpSpecialBalls[rnd]] = rndLevel;
						log.AddLog(p, "「この" + tmpSpecialBalls[rnd].Name + "…今まで" + tmpSpecialBalls[rnd].Name + "と呼んでたあれと段違いだ…！」");
					}
					else {
						log.AddLog(p, "「うーん、この" + tmpSpecialBalls[rnd].Name + "なら今までの" + tmpSpecialBalls[rnd].Name + "の方がマシか…」");
					}
				}
			}
		}
		player.NowEnergy -= baseEnergyDrain;
		CenterCondition(player);
		AfterTraining(player, leader, log);
	}
}
