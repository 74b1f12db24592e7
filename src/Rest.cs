/*
 * A rest session restores energy and motivation. It may stop condition drifting further toward an
 * extreme, then recentres condition. With small odds it lowers one group of skills or adds
 * rustiness, and stats are adjusted last.
 */
using System;
using UnityEngine;

public class Rest : TrainingStrategy {

	public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Rest; } }

	public override void DoTraining(Player player, Person leader, TrainingResultLog log) {
		player.NowEnergy += player.ToughnessWithRusty / 3;
		player.Motivation += 20;

		// Velocity is only considered when condition is still moving outward: falling below 25 or
		// rising above 75. A one-in-three roll then stops it.
		if ((player.ConditionVelocity < 0 && player.Condition < 25) ||
			(player.ConditionVelocity > 0 && player.Condition > 75) ) {
			if (UnityEngine.Random.Range(0, 3) == 0) {
				player.ConditionVelocity = 0;
			}
		}

		CenterCondition(player);

		// rnd runs 0 to 17. Values 1 to 4 each drop one skill group (1 in 18 each), 12 to 17 add
		// rustiness (6 in 18), and the rest change nothing here.
		int rnd = UnityEngine.Random.Range(0, 18);
		switch (rnd) {
		case 1:
			Pitcher p = (Pitcher)player;
			p.SkillPitching--;
			p.SkillPitchDefence--;
			p.SkillPickOff--;
			break;
		case 2:
			// Only the four infield position skills are floored at 0 inside this step.
			player.Skill1B = Mathf.Max(player.Skill1B - 1, 0);
			player.Skill2B = Mathf.Max(player.Skill2B - 1, 0);
			player.Skill3B = Mathf.Max(player.Skill3B - 1, 0);
			player.SkillSS = Mathf.Max(player.SkillSS - 1, 0);
			break;
		case 3:
			player.SkillBant--;
			player.SkillBat--;
			player.SkillRun--;
			break;
		case 4:
			player.SkillCacth--;
			player.SkillInField--;
			player.SkillOutField--;
			break;
		}

		if (rnd > 11) {
			player.Rusty += 3;
		}

		AdjustMinMax(player);
	}
}
