/*
 * Winter fielding practice adds small random physical gains. Training-position defence, infield
 * and outfield then gain amounts sized from defence sense, leader fielding skill, an item bonus
 * and two compatibility rates. It may lower one skill outside fielding, may take a point of wisdom
 * and may weaken one special ball. Energy is then reset to toughness.
 */
using System;
using UnityEngine;

public class WinterKnock : TrainingStrategy {
	
	public WinterKnock()
		: base() {
		this.name = "冬の守備練習";
		this.level = 2;
		this.baseEnergyDrain = 0;  //消費体力
		this.baseMotivateDrain = 0;
		this.category = Category.Fielding;
		this.leaderSkill = LeaderSkill.Fielding;
		this.explain = "冬の守備練習です。生徒の身体を考えると余り激しい練習はできませんが、冬の間に感覚を鈍らせないようにするには必要でしょう。";
	}

	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Special; } }

	public override void DoTraining(Player player, Person leader, TrainingResultLog log) {
		Manager leaderManager = GetManager(leader, player);
		Manager playerManager = GetManager(player, player);

		// Exclusive bounds: throw power and speed gain 0 to 3 and 0 to 2, toughness and leg power
		// 0 to 2, strength 0 or 1.
		player.ThrowPow += UnityEngine.Random.Range(0, 4);
		player.Toughness += UnityEngine.Random.Range(0, 3);
		player.Strength += UnityEngine.Random.Range(0, 2);
		player.RunSpeed += UnityEngine.Random.Range(0, 3);
		player.LegPow += UnityEngine.Random.Range(0, 3);

		int item = 0;
		// Owning item 5 adds 15 to the defence growth score.
		if (GameData.GetMySchool().hasItem(5)) {
			item = 15;
		}


		float growDef = (player.SenceDefence + leaderManager.SkillFielder + item - player.TrainingPositionDefence);
		// For example, sense 30, leader 20, the item 15 and position defence 20 give 45, and 45 /
		// 15 + 6 = 9.
		growDef = growDef / 15 + 6;

		// 相性良い場合など
		growDef += GetLeadCompatiProbabRate(leaderManager, player) + GetLeadCompatiProbabRate(playerManager, player);

		// Character 3 takes the smaller offset of Humanity - 6; others take Humanity - 10.
		if (player.Character == 3) {
			player.Motivation += player.Humanity - 6;
		}
		else {
			player.Motivation += player.Humanity - 10;
		}

		// The value is clamped to 2..4 and used as an exclusive bound, so position defence and
		// infield each gain 0 to 3. Outfield is bounded only by the motivation bonus.
		int upVolume = Math.Max(2, Math.Min(4, Mathf.CeilToInt(growDef / 3) + GetUpWithMotivation(player) ) );

		player.TrainingPositionDefence += UnityEngine.Random.Range(0, upVolume);
		player.SkillInField += UnityEngine.Random.Range(0, upVolume);
		player.SkillOutField += UnityEngine.Random.Range(0, GetUpWithMotivation(player));

		// デメリット
		int rnd = UnityEngine.Random.Range(0, 13);
		switch (rnd) {
		case 1:
			((Pitcher)player).SkillPitching -= UnityEngine.Random.Range(1, 6);
			break;
		case 2:
			player.SkillBat -= UnityEngine.Random.Range(1, 6);
			break;
		case 4:
			player.SkillBant -= UnityEngine.Random.Range(1, 6);
			break;
		case 6:
			player.SkillLongHit -= UnityEngine.Random.Range(1, 6);
			break;
		case 9:
			player.SkillRun -= UnityEngine.Random.Range(1, 6);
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
		// There is no weakening with zero balls, 1 in 5 with one ball, and 1 in 3 once three or
		// more are held.
		int targetval = Math.Max(3, 6 - ( (Pitcher)player).SpecialBallList.Count );
		if (UnityEngine.Random.Range(0, targetval) == 0 && targetval < 6) {
			rnd = UnityEngine.Random.Range(0, ( (Pitcher)player).SpecialBallList.Count);
			int i = 0;
			foreach (SpecialBall sb in ((Pitcher)player).SpecialBallList.Keys) {
				// The chosen ball loses a level only while above 1, so levels never fall below 1.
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

		// Energy is reset to toughness rather than reduced by a drain.
		player.NowEnergy = player.Toughness;
		CenterCondition(player);
		AfterTraining(player, leader, log);
	}
}
