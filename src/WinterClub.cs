/*
 * Winter time spent in another club gives one of four random stat pairs a motivation-sized gain.
 * Then one skill always takes a penalty, wisdom may drop, and one special ball may lose a level.
 * One session in six also shifts the arm-angle effect. Finally energy is set to toughness and
 * condition is recentred.
 */
using System;
using UnityEngine;

public class WinterClub : TrainingStrategy {
	
	public WinterClub()
		: base() {
		this.name = "他の部活動";
		this.level = 2;
		this.baseEnergyDrain = 0;  //消費体力
		this.baseMotivateDrain = 0;
		this.category = Category.Fielding;
		this.leaderSkill = LeaderSkill.Fielding;
		this.explain = "冬だけ他のクラブの練習に参加します。生徒の身体を鍛えるとともに、意外と野球に必要な感覚が磨かれるかもしれません。";
	}

	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Special; } }

	public override void DoTraining(Player player, Person leader, TrainingResultLog log) {
		Manager leaderManager = GetManager(leader, player);
		Manager playerManager = GetManager(player, player);

		// Character 2 takes only Humanity - 1 while every other value takes Humanity - 5.
		if (player.Character == 2) {
			player.Motivation += player.Humanity - 1;
		}
		else {
			player.Motivation += player.Humanity - 5;
		}
		// The same motivation-based amount feeds every gain below; skill gains add a further 0 to
		// 3 on top.
		int upVolume = GetUpWithMotivation(player);

		// rnd is 0 to 3, each value 1 in 4: 1 gives batting, 2 throwing and pitching, 3 infield
		// and speed, 0 toughness and leg power.
		int rnd = UnityEngine.Random.Range(0, 4);
		Pitcher p;
		switch (rnd) {
		case 1:
			player.Strength += upVolume;
			player.SkillBat += upVolume + UnityEngine.Random.Range(0, 4);
			break;
		case 2:
			player.ThrowPow += upVolume;
			((Pitcher)player).SkillPitching += upVolume + UnityEngine.Random.Range(0, 4);
			break;
		case 3:
			player.SkillInField += upVolume + UnityEngine.Random.Range(0, 4);
			player.RunSpeed += upVolume;
			break;
		default:
			player.Toughness += upVolume;
			player.LegPow += upVolume;
			break;
		}

		// デメリット
		rnd = UnityEngine.Random.Range(0, 13);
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
			player.SkillBant -= UnityEngine.Random.Range(1, 6);
			break;
		case 5:
			player.SkillCacth -= UnityEngine.Random.Range(1, 6);
			break;
		case 6:
			player.SkillLongHit -= UnityEngine.Random.Range(1, 6);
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
			((Pitcher)player).SkillPitching -= UnityEngine.Random.Range(1, 6);
			break;
		}
		player.Wisdom -= UnityEngine.Random.Range(0, 2);
		// The same weakening chance applies: never with no special balls, 1 in 5 with one ball,
		// and 1 in 3 with three or more.
		int targetval = Math.Max(3, 6 - ((Pitcher)player).SpecialBallList.Count);
		if (UnityEngine.Random.Range(0, targetval) == 0 && targetval < 6) {
			rnd = UnityEngine.Random.Range(0, ((Pitcher)player).SpecialBallList.Count);
			int i = 0;
			foreach (SpecialBall sb in ((Pitcher)player).SpecialBallList.Keys) {
				// Only the ball at the chosen index is touched, and only while its level is above
				// 1.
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
		// A 1-in-6 roll raises the arm-angle effect by 1 to 3, passing false to the setter.
		rnd = UnityEngine.Random.Range(0, 6);
		p = player as Pitcher;
		if (rnd == 0) {
			p.SetNowArmAngleEffect(p.GetNowArmAngleEffect() + UnityEngine.Random.Range(1, 4), false);
		}

		// Energy is restored to toughness instead of being drained.
		player.NowEnergy = player.Toughness;
		CenterCondition(player);
		AfterTraining(player, leader, log);
	}
}
