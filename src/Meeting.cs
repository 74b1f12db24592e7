/*
 * Runs a meeting that may raise Wisdom, and sometimes Humanity with it. For position 2 it may also
 * raise the catcher's Lead. No energy drain is set, and Rusty grows by 3 each session.
 */
using System;
using UnityEngine;

public class Meeting : TrainingStrategy
{
	public Meeting()
	{
		base.name = "ミーティング";
		base.explain = "野球に対する知識を深めます。野球脳が上がることで、走塁や捕手のリードが上がります。練習への取り組みや人生訓を語ることもあり、人間性が上がる事もあります。疲労は溜まりません。リーダーはバッテリー技術と走塁技術を問われます。";
		this.level = 3;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Running;
	}

	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.Meeting;
		}
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		// Only the leader compatibility effect changes motivation, because no base drain is
		// applied here.
		player.Motivation += base.GetLeadCompatiEffect(manager, player);
		// A fixed sense of 40 is used with the leader's averaged battery and run skills. For
		// example, 60 and 41 average to 50 by integer division. No level rate is multiplied in.
		int target = base.GetTargetValue(player, 40, (manager.SkillBattery + manager.SkillRun) / 2) - player.Wisdom * 2;
		int roll = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
		if (target * base.GetLeadCompatiProbabRate(manager, player) >= roll)
		{
			player.Wisdom += base.GetUpWithMotivation(player);
			// Humanity can rise only in a session where Wisdom rose, and then only 1 time in 3.
			if (UnityEngine.Random.Range(0, 3) == 0)
			{
				player.Humanity++;
			}
		}
		if (player.TrainingPosition == 2)
		{
			// Position 2 is handled as a Catcher, and its own target uses half of the leader's
			// battery skill.
			Catcher catcher = player as Catcher;
			int target2 = base.GetTargetValue(player, 40, manager.SkillBattery / 2) - catcher.Lead * 2;
			roll = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
			if (target2 * base.GetLeadCompatiProbabRate(manager, player) >= roll)
			{
				// The Lead gain is half the usual gain, rounded up, so 3 becomes 2 and 1 stays 1.
				catcher.Lead += Mathf.CeilToInt(base.GetUpWithMotivation(player) / 2f);
			}
		}
		base.CenterCondition(player);
		player.Rusty += 3;
		base.AfterTraining(player, leader, log);
	}
}
