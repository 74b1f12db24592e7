/*
 * An indoor winter batting session adds small random gains to physical stats. Bunt, contact and
 * power then gain amounts sized by a float growth score built from batting sense, leader batting
 * skill, an item bonus and two compatibility rates. Afterwards it may lower one other skill, may
 * take a point of wisdom, and may weaken one special ball. Energy is then set to toughness rather
 * than drained.
 */
using System;
using UnityEngine;

public class WinterBatting : TrainingStrategy {

	public WinterBatting()
		: base() {
		this.name = "冬の打撃練習";
		this.level = 2;
		this.baseEnergyDrain = 0;  //消費体力
		this.baseMotivateDrain = 0;
		this.explain = "室内練習場で打ち込みます。";
		this.category = Category.Batting;
		this.leaderSkill = LeaderSkill.Batting;
	}

	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Special; } }

	public override void DoTraining(Player player, Person leader, TrainingResultLog log) {
		Manager leaderManager = GetManager(leader, player);
		Manager playerManager = GetManager(player, player);

		// Range bounds are exclusive: throw power, toughness and leg power gain 0 to 2, strength 0
		// to 3 and speed 0 or 1.
		player.ThrowPow += UnityEngine.Random.Range(0, 3);
		player.Toughness += UnityEngine.Random.Range(0, 3);
		player.Strength += UnityEngine.Random.Range(0, 4);
		player.RunSpeed += UnityEngine.Random.Range(0, 2);
		player.LegPow += UnityEngine.Random.Range(0, 3);

		int item = 0;
		// Owning item 4 adds 15 to both growth scores.
		if (GameData.GetMySchool().hasItem(4)) {
			item = 15;
		}

		float growBat = (player.SenceBatting + leaderManager.SkillBat + item - player.SkillBat);
		float growLong = (player.SenceBatting + leaderManager.SkillBat + item - player.SkillLongHit);
		// Float division keeps fractions. For example, sense 40, leader 30, no item and contact 25
		// give 45, then 45 / 15 + 6 = 9.
		growBat = growBat / 15 + 6;
		growLong = growLong / 15 + 6;

		// 相性良い場合など
		growBat += GetLeadCompatiProbabRate(leaderManager, player) + GetLeadCompatiProbabRate(playerManager, player);
		growLong += GetLeadCompatiProbabRate(leaderManager, player) + GetLeadCompatiProbabRate(playerManager, player);

		// Character 0 takes the smaller motivation offset of Humanity - 6; every other value takes
		// Humanity - 10.
		if (player.Character == 0) {
			player.Motivation += player.Humanity - 6;
		}
		else {
			player.Motivation += player.Humanity - 10;
		}
		// The ceiling of score / 3 plus the motivation bonus is clamped to 2..4 and then used as
		// an exclusive bound, so contact gains 0 to 3. For example, a score of 9 gives 3, plus a
		// bonus of 1 makes 4, which then stays at the 4 cap.
		int upVolume = Math.Max(2, Math.Min(4, Mathf.CeilToInt(growBat / 3) + GetUpWithMotivation(player) ) );
		int upVolumeL = Math.Max(2, Math.Min(4, Mathf.CeilToInt(growLong / 3) + GetUpWithMotivation(player) ) );
		player.SkillBant += UnityEngine.Random.Range(0, GetUpWithMotivation(player));
		player.SkillBat += UnityEngine.Random.Range(0, upVolume);
		player.SkillLongHit += UnityEngine.Random.Range(0, upVolumeL);

		// デメリット
		int rnd = UnityEngine.Random.Range(0, 13);
		switch (rnd) {
		case 1:
			player.Skill1B -= UnityEngine.Random.Range(1, 6);
			break;
		case 2:
			player.Skill2B -= UnityEngine.Random.Range(1, 6);
			break;
		case 3:
			player.Skill3B -= UnityEngine.Random.Range(1, 6);
			break;
		case 4:
			((Pitcher)player).SkillPitching -= UnityEngine.Random.Range(1, 6);
			break;
		case 5:
			player.SkillCacth -= UnityEngine.Random.Range(1, 6);
			break;
		case 6:
			player.SkillInField -= UnityEngine.Random.Range(1, 6);
			break;
		case 7:
			player.SkillOutField -= UnityEngine.Random.Range(1, 6);
			break;
		case 8:
			player.SkillPitchDefence -= UnityEngine.Random.Range(1, 6);
			break;
		case 9:
			player.SkillRun -= UnityEngine.Random.Range(1, 6);
			break;
		case 10:
			player.SkillSS -= UnityEngine.Random.Range(1, 6);
			break;
		case 11:
			((Catcher)player).Lead -= 1;
			break;
		case 12:
			((Pitcher)player).SkillPickOff -= UnityEngine.Random.Range(1, 6);
			break;
		default:
			break;
		}

		player.Wisdom -= UnityEngine.Random.Range(0, 2);
		// targetval is 6 minus the number of special balls, floored at 3. With no balls it stays 6
		// and the check never fires; one ball gives a 1-in-5 chance, and three or more give 1 in
		// 3.
		int targetval = Math.Max(3, 6 - ( (Pitcher)player).SpecialBallList.Count );
		if (UnityEngine.Random.Range(0, targetval) == 0 && targetval < 6) {
			// Picks a ball index, and the loop walks the keys until that index. That ball loses a
			// level only if it is above 1, so no ball drops below level 1.
			rnd = UnityEngine.Random.Range(0, ( (Pitcher)player).SpecialBallList.Count);
			int i = 0;
			foreach (SpecialBall sb in ((Pitcher)player).SpecialBallList.Keys) {
				if (i == rnd && ((Pitcher)player).SpecialBallList[sb] > 1) {
					((Pitcher)player).SpecialBallList[sb] -= 1;
				break;
				}
				if (i >= rnd) {
					break;
				}
				i++;
			}
		}

		// Energy is set to full toughness, so the session ends with energy restored, not drained.
		player.NowEnergy = player.Toughness;
		CenterCondition(player);
		AfterTraining(player, leader, log);
	}
}
