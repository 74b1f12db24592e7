/*
 * Runs breaking-ball practice. Position 2 trains SkillCacth and Wisdom. Everyone else, after a
 * pass, either learns a new ball from a teammate through GetNewBall or raises the level of one
 * held ball. CanLearn limits which balls can be taught, and NewBallRev and GetGrowTarget are
 * virtual hooks for subclasses.
 */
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
		// The drain of -7 adds 7 motivation each session.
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
			if (target * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(pitcher.SkillCacth) >= target2)
			{
				pitcher.SkillCacth += base.GetUpWithMotivation(player);
			}
			// The catcher's Wisdom check uses the same 0–39 roll as PickOff, and the gain is half
			// the usual gain plus 1, so 3 gives 2.
			if (UnityEngine.Random.Range(0, 40) <= 40 - player.Wisdom)
			{
				player.Wisdom += base.GetUpWithMotivation(player) / 2 + 1;
			}
			base.CheckInjulyBySkill(player, pitcher.SkillCacth);
		}
		else
		{
			int itemBonus = 0;
			if (GameData.GetMySchool().hasItem(6))
			{
				itemBonus = 15;
			}
			// The pitching target subtracts a fixed 12 rather than a skill penalty, so growth here
			// does not slow as skills rise.
			int target3 = base.GetTargetValue(player, player.SencePitch, manager.SkillBattery) + itemBonus - 12;
			int target4 = this.GetGrowTarget();
			if (target3 * base.GetLeadCompatiProbabRate(manager, player) * base.GetLevelProbabRate(pitcher.SkillPitching) >= target4)
			{
				// Range(0, 8) must exceed Count + 3. That is 4/8 with no balls, 3/8 with one, 1/8
				// with three, and never with four or more. HasLackBall must also be false, or the
				// branch falls to upgrading.
				if (UnityEngine.Random.Range(0, 8) > pitcher.SpecialBallList.Count + 3 && !this.HasLackBall(pitcher))
				{
					this.GetNewBall(player as Pitcher, log);
				}
				else
				{
					foreach (SpecialBall specialBall in pitcher.SpecialBallList.Keys)
					{
						// Range(1, 3) yields 1 or 2. A level-1 ball always rises, a level-2 ball
						// rises half the time, and a level-3 ball never does. Only the first ball
						// that rises counts, because the loop breaks.
						if (3 - pitcher.SpecialBallList[specialBall] >= UnityEngine.Random.Range(1, 3))
						{
							pitcher.SpecialBallList[specialBall]++;
							break;
						}
					}
				}
			}
			base.CheckInjulyBySkill(player, pitcher.SkillPitching);
		}
		base.AfterTraining(player, leader, log);
	}

	/// <summary>
	/// The default grow target is a full-range roll, and subclasses can override it.
	/// </summary>
	protected virtual int GetGrowTarget()
	{
		return UnityEngine.Random.Range(1, TrainingStrategy.TARGET_BASE_MAX);
	}

	/// <summary>
	/// Returns true when any ball is at level 1, or when the missing levels up to 3 sum to 3 or
	/// more. For example, levels 2, 2, 2 give 3, which is true, while levels 3 and 2 give 1, which
	/// is false.
	/// </summary>
	private bool HasLackBall(Pitcher pitcher)
	{
		bool hasLevelOneBall = false;
		int missingLevels = 0;
		foreach (int ballLevel in pitcher.SpecialBallList.Values)
		{
			missingLevels += 3 - ballLevel;
			if (ballLevel == 1)
			{
				hasLevelOneBall = true;
			}
		}
		return missingLevels >= 3 | hasLevelOneBall;
	}

	/// <summary>
	/// Collects teammates who can teach, picks one at random, picks a learnable ball at random,
	/// then rolls for a body and arm-angle mismatch. If the roll fails, the ball is not learned and
	/// only a log line is written.
	/// </summary>
	private void GetNewBall(Pitcher player, TrainingResultLog log)
	{
		List<Player> teachers = new List<Player>();
		foreach (Player teammate in GameData.GetMyPlayers())
		{
			// A teammate qualifies if either side lacks TrainingDic key 1 or both hold the same
			// value there, and if the teammate has at least one ball. The player is never chosen,
			// because CanLearn rejects balls already held.
			if ((!player.TrainingDic.ContainsKey(1) || !teammate.TrainingDic.ContainsKey(1) || player.TrainingDic[1] == teammate.TrainingDic[1]) && ((Pitcher)teammate).SpecialBallList.Count != 0)
			{
				bool canTeach = false;
				foreach (SpecialBall specialBall in ((Pitcher)teammate).SpecialBallList.Keys)
				{
					if (this.CanLearn(player, specialBall))
					{
						canTeach = true;
					}
				}
				if (canTeach)
				{
					teachers.Add(teammate);
				}
			}
		}
		if (teachers.Count == 0)
		{
			return;
		}
		Player teacher = teachers[UnityEngine.Random.Range(0, teachers.Count)];
		List<SpecialBall> learnableBalls = new List<SpecialBall>();
		foreach (SpecialBall specialBall in ((Pitcher)teacher).SpecialBallList.Keys)
		{
			if (this.CanLearn(player, specialBall))
			{
				learnableBalls.Add(specialBall);
			}
		}
		if (learnableBalls.Count == 0)
		{
			return;
		}
		SpecialBall newBall = learnableBalls[UnityEngine.Random.Range(0, learnableBalls.Count)];
		Manager teacherManager = Manager.CreateManager(teacher as Pitcher);
		int mismatch = 0;
		if (player.ArmAngleEnum != (teacher as Pitcher).ArmAngleEnum)
		{
			// A different arm angle costs 5 plus 5 per step of difference, so a gap of 2 costs 15.
			mismatch += Mathf.Abs((teacher as Pitcher).ArmAngleEnum.GetHashCode() - player.ArmAngleEnum.GetHashCode()) * 5 + 5;
		}
		// Good compatibility lowers the mismatch. An effect of 4 adds 6, and an effect of 14 takes
		// 4 off.
		mismatch -= this.GetLeadCompatiEffect(teacherManager, player) - 10;
		// A suffix is added to the teacher's name when the teacher's EnterYear is earlier than the
		// player's.
		string honorific = (player.EnterYear > teacher.EnterYear) ? "さん" : "";
		// Fails when the height gap plus 10 × the width gap plus the mismatch beats a roll from 0
		// to 59. For example, 5 + 3 + 15 = 23 fails 23 times in 60.
		if (Mathf.Abs(player.Height - teacher.Height) + Mathf.Abs(player.Width - teacher.Width) * 10f + this.NewBallRev(mismatch) > UnityEngine.Random.Range(0, 60))
		{
			log.AddLog(player, "「" + teacher.NameFirst + honorific + "から" + newBall.Name + "を教わろうと思ったけど、自分には合わない投げ方みたい…」\n");
			return;
		}
		// A newly learned ball starts at level 1 and sets IsGetNewBall on the log.
		player.SpecialBallList.Add(newBall, 1);
		log.AddLog(player, "「" + teacher.NameFirst + honorific + "から教わった" + newBall.Name + "…使えそうだ…！」\n");
		log.IsGetNewBall = true;
	}

	/// <summary>まだ持っていない球種で、その系統が 2 つ未満なら覚えられる</summary>
	private bool CanLearn(Pitcher player, SpecialBall specialBall)
	{
		return !player.SpecialBallList.ContainsKey(specialBall) && player.CountSpecialBallByCategory(specialBall.CategoryEnum) < 2;
	}

	protected virtual float NewBallRev(float rev)
	{
		// Returns the mismatch unchanged here, and subclasses can override it to scale the
		// penalty.
		return rev;
	}
}
