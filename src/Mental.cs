/*
 * Runs mental training that may add or strengthen one randomly chosen special skill. Results are
 * logged only when something changed, and every session adds 2 Rusty without a condition step.
 */
using System;
using UnityEngine;

public class Mental : TrainingStrategy
{
	public Mental()
	{
		base.name = "メンタルトレーニング";
		base.explain = "精神面の向上です。ピンチに強くなったりします。\n疲労も溜まりません。";
		this.level = 3;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Character;
	}

	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.Mental;
		}
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		// The target is a fixed 80, scaled only by leader compatibility, so player stats do not
		// affect the odds.
		int target = 80;
		int roll = UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
		if (target * base.GetLeadCompatiProbabRate(manager, player) >= roll)
		{
			// Range(1, 5) yields 1 to 4, which is converted into a Player.Skill value.
			int value = UnityEngine.Random.Range(1, 5);
			Player.Skill skill = (Player.Skill)Enum.ToObject(typeof(Player.Skill), value);
			string logText = "";
			// A new skill is added only while fewer than 5 are held. A held skill can climb to 3,
			// and at 3 or with a full set nothing changes and nothing is logged.
			if (player.SpecialSkills.Count < 5 || player.SpecialSkills.ContainsKey(skill))
			{
				if (!player.SpecialSkills.ContainsKey(skill))
				{
					player.SpecialSkills[skill] = 1;
					logText = logText + "「" + GameDictionalies.GetSkillStr(skill) + "に強くなった気がする」\n";
				}
				else if (player.SpecialSkills[skill] < 3)
				{
					player.SpecialSkills[skill] += 1;
					logText = logText + "「" + GameDictionalies.GetSkillStr(skill) + "に強くなった気がする」\n";
				}
			}
			if (logText.Length > 0)
			{
				log.AddLog(player, logText);
			}
		}
		player.Rusty += 2;
		base.AfterTraining(player, leader, log);
	}
}
