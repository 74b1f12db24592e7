using System;
using System.Collections.Generic;
using UnityEngine;

public class PitchingBreakBall : TrainingStrategy
{
	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.PitchingBreakingBall;
		}
	}

	public PitchingBreakBall()
	{
		base.name = "変化球練習";
		this.level = 2;
		base.explain = "変化球の精度を上げます。手持ちの球種の精度を高めるのが主ですが、まれに練習仲間から自分にない球種を教えてもらう事もあります。野手でもできますが、捕手だと捕手力のみ上がります。\nリーダーに求められるのはバッテリー技術です。";
		base.category = TrainingStrategy.Category.Throwing;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Battery;
		this.baseEnergyDrain = TrainingStrategy.BASE_ENERGY_DRAIN + 20;
		this.baseMotivateDrain = -7;
	}

	public override void DoTraining(Player player, Person leader, TrainingResultLog log)
	{
		Manager manager = base.GetManager(leader, player);
		player.Motivation = player.Motivation - this.baseMotivateDrain + base.GetLeadCompatiEffect(manager, player);
		if (UnityEngine.Random.Range(0, 5) == 0)
		{
			player.ThrowPow += 1;
		}
		Pitcher pitcher = (Pitcher)player;
		if (pitcher.TrainingPosition == 2)
		{
			int target = base.GetTargetValue(player, player.SenceDefence, manager.SkillBattery) - pitcher.SkillCacth * 2;
			int target2 = this.GetGrowTarget();
			if ((float)target * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(pitcher.SkillCacth) >= (float)target2)
			{
				pitcher.SkillCacth += base.GetUpWithMotivation(player);
			}
			if (UnityEngine.Random.Range(0, 40) <= 40 - player.Wisdom)
			{
				player.Wisdom += base.GetUpWithMotivation(player) / 2 + 1;
			}
			base.CheckInjulyBySkill(player, pitcher.SkillCacth);
		}
		else
		{
			int num = 0;
			if (GameData.GetMySchool().hasItem(6))
			{
				num = 15;
			}
			int target3 = base.GetTargetValue(player, player.SencePitch, manager.SkillBattery) + num - 12;
			int target4 = this.GetGrowTarget();
			if ((float)target3 * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(pitcher.SkillPitching) >= (float)target4)
			{
				if (UnityEngine.Random.Range(0, 8) > pitcher.SpecialBallList.Count + 3 && !this.HasLackBall(pitcher))
				{
					this.GetNewBall(player as Pitcher, log);
				}
				else
				{
					foreach (SpecialBall current in pitcher.SpecialBallList.Keys)
					{
						if (3 - pitcher.SpecialBallList[current] >= UnityEngine.Random.Range(1, 3))
						{
							pitcher.SpecialBallList[current]++;
							break;
						}
					}
				}
			}
			base.CheckInjulyBySkill(player, pitcher.SkillPitching);
		}
		base.AfterTraining(player, leader, log);
	}

	protected virtual int GetGrowTarget()
	{
		return UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
	}

	private bool HasLackBall(Pitcher p)
	{
		bool flag = false;
		int num = 0;
		foreach (int num2 in p.SpecialBallList.Values)
		{
			num += 3 - num2;
			if (num2 == 1)
			{
				flag = true;
			}
		}
		return num >= 3 | flag;
	}

	private void GetNewBall(Pitcher player, TrainingResultLog log)
	{
		List<Player> list = new List<Player>();
		foreach (Player player2 in GameData.GetMyPlayers())
		{
			if ((!player.TrainingDic.ContainsKey(1) || !player2.TrainingDic.ContainsKey(1) || player.TrainingDic[1] == player2.TrainingDic[1]) && ((Pitcher)player2).SpecialBallList.Count != 0)
			{
				bool flag = false;
				foreach (SpecialBall key in ((Pitcher)player2).SpecialBallList.Keys)
				{
					if (!player.SpecialBallList.ContainsKey(key) && player.CountSpecialBallByCategory(key.CategoryEnum) < 2)
					{
						flag = true;
					}
				}
				if (flag)
				{
					list.Add(player2);
				}
			}
		}
		if (list.Count == 0)
		{
			return;
		}
		Player player3 = list[UnityEngine.Random.Range(0, list.Count)];
		List<SpecialBall> list2 = new List<SpecialBall>();
		foreach (SpecialBall specialBall in ((Pitcher)player3).SpecialBallList.Keys)
		{
			if (!player.SpecialBallList.ContainsKey(specialBall) && player.CountSpecialBallByCategory(specialBall.CategoryEnum) < 2)
			{
				list2.Add(specialBall);
			}
		}
		if (list2.Count == 0)
		{
			return;
		}
		SpecialBall type = list2[UnityEngine.Random.Range(0, list2.Count)];
		Manager m = Manager.CreateManager(player3 as Pitcher);
		int num = 0;
		if (player.ArmAngleEnum != (player3 as Pitcher).ArmAngleEnum)
		{
			num += Mathf.Abs((player3 as Pitcher).ArmAngleEnum.GetHashCode() - player.ArmAngleEnum.GetHashCode()) * 5 + 5;
		}
		num -= this.GetLeadCompatiEffect(m, player) - 10;
		string text = (player.EnterYear > player3.EnterYear) ? "さん" : "";
		if ((float)Mathf.Abs(player.Height - player3.Height) + (float)Mathf.Abs(player.Width - player3.Width) * 10f + this.NewBallRev((float)num) > (float)UnityEngine.Random.Range(0, 60))
		{
			log.AddLog(player, "「" + player3.NameFirst + text + "から" + type.Name + "を教わろうと思ったけど、自分には合わない投げ方みたい…」\n");
			return;
		}
		player.SpecialBallList.Add(type, 1);
		log.AddLog(player, "「" + player3.NameFirst + text + "から教わった" + type.Name + "…使えそうだ…！」\n");
		log.IsGetNewBall = true;
	}

	protected virtual float NewBallRev(float rev)
	{
		return rev;
	}
}
