/*
 * Derives a pitcher's control, ball speed and arm-angle growth from inherited stats (SencePitch,
 * LegPowWithRusty, ThrowPowWithRusty, Height, TmpCondition, NowEnergy, ToughnessWithRusty) and
 * from specialBallList, which maps each pitch to its level. CreateBallPattern turns that list into
 * up to four count balls and up to three finish balls. The result is cached in ballPattern and
 * read by the control effect, the Has*Ball checks and random pitch selection. The cache is built
 * on first use but is not rebuilt when specialBallList, speed or skills change, so
 * CreateBallPattern must be called again after such changes. specialBallList must be set before
 * the pattern or SpecialBallTotal is computed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pitcher : Catcher
{
	public bool IsGetFirstOut = true;
	public static readonly int ARM_ANGLE_EFFECT_OVER_MAX = 0;
	/// <summary>
	/// Caps and floors per arm angle: Over 0 to -4, three-quarter -1 to -5, side -2 to -9, under -4
	/// to -12.
	/// </summary>
	public static readonly int ARM_ANGLE_EFFECT_OVER_MIN = ARM_ANGLE_EFFECT_OVER_MAX - 4;
	public static readonly int ARM_ANGLE_EFFECT_3Q_MAX = ARM_ANGLE_EFFECT_OVER_MAX - 1;
	public static readonly int ARM_ANGLE_EFFECT_3Q_MIN = ARM_ANGLE_EFFECT_3Q_MAX - 4;
	public static readonly int ARM_ANGLE_EFFECT_SIDE_MAX = ARM_ANGLE_EFFECT_3Q_MAX - 1;
	public static readonly int ARM_ANGLE_EFFECT_SIDE_MIN = ARM_ANGLE_EFFECT_SIDE_MAX - 7;
	public static readonly int ARM_ANGLE_EFFECT_UNDER_MAX = ARM_ANGLE_EFFECT_SIDE_MAX - 2;
	public static readonly int ARM_ANGLE_EFFECT_UNDER_MIN = ARM_ANGLE_EFFECT_UNDER_MAX - 8;

	public Pitcher()
	{
	}

	public int SkillPitching { get; set; }

	public int Control { get { return GetControl(); } }

	public int GetControl()
	{
		int skillPitch = SkillPitching;
		// The 2-point penalty applies only when SkillPitching is at least SencePitch and the arm
		// angle is Over or Under. Example: skill 20, sense 10, Over, leg power 30 gives 18*3/4 =
		// 13, plus 30/12 = 2, so 15.
		if (SencePitch <= skillPitch)
		{
			if (ArmAngleEnum == ArmAngle.Over || ArmAngleEnum == ArmAngle.Under)
			{
				skillPitch -= 2;
			}
		}
		return (skillPitch * 3 / 4) + LegPowWithRusty / 12;
	}

	private float GetTiredEffect()
	{
		float effect = 1;
		// Above 75% of toughness there is no penalty. Below it the penalty grows with the square
		// of the shortfall: at 25% remaining the effect is 1 - 0.5^2 = 0.75, and at 0% it is
		// 0.4375.
		if ((float)NowEnergy / ToughnessWithRusty < 0.75f)
		{
			effect = 1 - Mathf.Pow(0.75f - (float)NowEnergy / ToughnessWithRusty, 2);//1-(0.75-x)^2
		}
		else
		{
			return 1;
		}
		return effect;
	}

	private float GetSpecialBall2ControlEffect(BallType countCase)
	{
		// An empty dictionary also triggers a rebuild, unlike the null-only checks in the Has*Ball
		// methods.
		if (ballPattern == null || ballPattern.Count == 0)
		{
			CreateBallPattern();
		}
		List<SpecialBall> specialPitches = ballPattern[countCase];
		// もし球種が無ければ係数は1
		if (specialPitches.Count == 0)
		{
			return 1f;
		}
		int ballLevelTotal = 0;
		foreach (var specialPitch in specialPitches)
		{
			if (specialPitch.SpecialBallEnum != SpecialBall.BallEnum.Strate)
			{
				ballLevelTotal += GetSpecialBallLevelIncludeStrate(specialPitch);
			}
		}
		// The divisor counts every ball in the list, including the straight, but only non-straight
		// levels are summed. Example: straight, a level-3 pitch and a level-2 pitch give
		// 5/9*0.5+0.5, about 0.78. An empty list returns 1 earlier.
		return (float)(ballLevelTotal) / (specialPitches.Count * 3) * 0.5f + 0.5f;
	}

	public int GetControlWithCondition(BallType countCase)
	{
		if (isTestMode)
		{
			// Test mode scales GetControl, so it keeps the arm-angle penalty; the normal path
			// below starts from raw SkillPitching and skips it.
			return Mathf.FloorToInt(GetControl() * GetSpecialBall2ControlEffect(countCase));
		}
		else
		{
			float workControl = SkillPitching * GetSpecialBall2ControlEffect(countCase);
			// Example: SkillPitching 20, pitch effect 0.75 gives 15; 3.75+7.5 truncates to 11, leg
			// power 30 adds 2 and TmpCondition 70 adds 5, making 18. The tired factor then
			// multiplies this before the final truncation.
			return (int)(((int)((workControl / 4) + (workControl / 2)) + LegPowWithRusty / 12 + (TmpCondition - 50) / 4) * GetTiredEffect());
		}
	}

	public int SkillPickOff { get; set; }

	public string ControlStr { get { return Player.Ability40ToStr(Control); } }

	public string SkillPickOffStr { get { return Player.Ability40ToStr(SkillPickOff); } }

	public enum ArmAngle
	{
		Over = 4,//オーバー
		Quarter3 = 3,//スリークォーター
		Side = 2,//サイド
		Under = 1,//アンダー
	}
	private ArmAngle armAngle;


	public ArmAngle ArmAngleEnum { get { return armAngle; } set { armAngle = value; } }

	public string ArmAngleStr { get { return GetArmAngleStr(); } }

	public string GetArmAngleStr()
	{
		switch (armAngle)
		{
			case ArmAngle.Over: return "オーバースロー";
			case ArmAngle.Quarter3: return "スリークォーター";
			case ArmAngle.Side: return "サイドスロー";
			// Under and any value outside the enum share this label.
			default: return "アンダースロー";
		}
	}

	public Dictionary<SpecialBall, int> SpecialBallList { get { return specialBallList; } set { specialBallList = value; } }
	private Dictionary<SpecialBall, int> specialBallList;

	public enum BallType
	{
		CountBall,
		FinishBall,
	}
	public Dictionary<BallType, List<SpecialBall>> BallPattern { get { return ballPattern; } }
	private Dictionary<BallType, List<SpecialBall>> ballPattern;

	public int ArmAngleEffectOver { get; set; }

	public int ArmAngleEffect3Quarter { get; set; }

	public int ArmAngleEffectSide { get; set; }

	public int ArmAngleEffectUnder { get; set; }

	public int ChallangingArmAngleId { get; set; }

	public int SpecialBallTotal { get { return GetSpecialBallTotal(); } }

	public string SpecialBallTotalStr { get { return Player.Ability40ToStr(SpecialBallTotal); } }

	public bool IsTrainingShadowPitching { get; set; }

	public int ChallangingArmAngleTurn { get; set; }

	public bool IsStarter;

	public bool IsRelieved;

	public bool IsIningEated;


	private int GetSpecialBallTotal()
	{
		float total = 0f;
		float effect = 1f;
		// Weights fall by 0.6 per key in dictionary enumeration order, so the first pitch counts
		// most. Example: (Power 1, level 3) then (Power 2, level 2) gives 4 + 4*0.6 = 6.4, times
		// 3, rounded to 19.
		foreach (var specialBall in specialBallList.Keys)
		{
			total += (specialBall.Power + specialBallList[specialBall]) * effect;
			effect *= 0.6f;
		}
		return Mathf.RoundToInt(total * 3);
	}

	public int GetNowArmAngleEffect()
	{
		switch (armAngle)
		{
			case ArmAngle.Quarter3: return ArmAngleEffect3Quarter;
			case ArmAngle.Side: return ArmAngleEffectSide;
			case ArmAngle.Under: return ArmAngleEffectUnder;
		}
		// Over and any unlisted value read ArmAngleEffectOver.
		return ArmAngleEffectOver;
	}
	public void SetNowArmAngleEffect(int effect, bool limited = false)
	{
		// Each branch sets its own cap. The limited cap sits below the normal one by 1
		// (three-quarter and Over), 2 (side) or 3 (under). No lower bound is applied here.
		int max = limited ? ARM_ANGLE_EFFECT_3Q_MAX - 1 : ARM_ANGLE_EFFECT_3Q_MAX;
		switch (armAngle)
		{
			case ArmAngle.Quarter3:
				max = limited ? ARM_ANGLE_EFFECT_3Q_MAX - 1 : ARM_ANGLE_EFFECT_3Q_MAX;
				if (limited)
				{
					// In limited mode the stored value can only rise and never passes the cap.
					// Example: side, limited cap -4, current -6, effect -1 becomes min(-1,-4) =
					// -4, then max(-6,-4) = -4. The unlimited branches overwrite the value and can
					// lower it.
					ArmAngleEffect3Quarter = Math.Max(ArmAngleEffect3Quarter, Math.Min(effect, max));
				}
				else
				{
					ArmAngleEffect3Quarter = Math.Min(effect, max);
				}
				break;
			case ArmAngle.Side:
				max = limited ? ARM_ANGLE_EFFECT_SIDE_MAX - 2 : ARM_ANGLE_EFFECT_SIDE_MAX;
				if (limited)
				{
					ArmAngleEffectSide = Math.Max(ArmAngleEffectSide, Math.Min(effect, max));
				}
				else
				{
					ArmAngleEffectSide = Math.Min(effect, max);
				}
				break;
			case ArmAngle.Under:
				max = limited ? ARM_ANGLE_EFFECT_UNDER_MAX - 3 : ARM_ANGLE_EFFECT_UNDER_MAX;
				if (limited)
				{
					ArmAngleEffectUnder = Math.Max(ArmAngleEffectUnder, Math.Min(effect, max));
				}
				else
				{
					ArmAngleEffectUnder = Math.Min(effect, max);
				}
				break;
			default:
				max = limited ? ARM_ANGLE_EFFECT_OVER_MAX - 1 : ARM_ANGLE_EFFECT_OVER_MAX;
				if (limited)
				{
					ArmAngleEffectOver = Math.Max(ArmAngleEffectOver, Math.Min(effect, max));
				}
				else
				{
					ArmAngleEffectOver = Math.Min(effect, max);
				}
				break;
		}
	}

	public void GrowArmAngle(float growRate, bool limited = true)
	{
		int max = limited ? ARM_ANGLE_EFFECT_3Q_MAX - 1 : ARM_ANGLE_EFFECT_3Q_MAX;
		switch (armAngle)
		{
			case ArmAngle.Quarter3:
				max = limited ? ARM_ANGLE_EFFECT_3Q_MAX - 1 : ARM_ANGLE_EFFECT_3Q_MAX;
				// growRate maps linearly from the angle's minimum to its cap and is floored. The
				// result only replaces a lower stored value, so growth never reduces it. Example:
				// under, limited cap -7, min -12, rate 0.5 gives floor(2.5) - 12 = -10.
				ArmAngleEffect3Quarter = Math.Max(ArmAngleEffect3Quarter, Mathf.FloorToInt((max - ARM_ANGLE_EFFECT_3Q_MIN) * growRate) + ARM_ANGLE_EFFECT_3Q_MIN);
				break;
			case ArmAngle.Side:
				max = limited ? ARM_ANGLE_EFFECT_SIDE_MAX - 2 : ARM_ANGLE_EFFECT_SIDE_MAX;
				ArmAngleEffectSide = Math.Max(ArmAngleEffectSide, Mathf.FloorToInt((max - ARM_ANGLE_EFFECT_SIDE_MIN) * growRate) + ARM_ANGLE_EFFECT_SIDE_MIN);
				break;
			case ArmAngle.Under:
				max = limited ? ARM_ANGLE_EFFECT_UNDER_MAX - 3 : ARM_ANGLE_EFFECT_UNDER_MAX;
				ArmAngleEffectUnder = Math.Max(ArmAngleEffectUnder, Mathf.FloorToInt((max - ARM_ANGLE_EFFECT_UNDER_MIN) * growRate) + ARM_ANGLE_EFFECT_UNDER_MIN);
				break;
			default:
				max = limited ? ARM_ANGLE_EFFECT_OVER_MAX - 1 : ARM_ANGLE_EFFECT_OVER_MAX;
				ArmAngleEffectOver = Math.Max(ArmAngleEffectOver, Mathf.FloorToInt((max - ARM_ANGLE_EFFECT_OVER_MIN) * growRate) + ARM_ANGLE_EFFECT_OVER_MIN);
				break;
		}
	}

	public int GetBallSpeed()
	{
		switch (armAngle)
		{
			// Height above 160 adds speed at 1/2 for Over, 1/3 for three-quarter, 1/4 for side and
			// nothing for under. Example: Over, effect 0, throw power 40, height 180 gives
			// 86+0+20+10 = 116.
			case ArmAngle.Quarter3: return (int)(86 + ArmAngleEffect3Quarter + ThrowPowWithRusty * 0.5f + (Height - 160) / 3);
			case ArmAngle.Side: return (int)(86 + ArmAngleEffectSide + ThrowPowWithRusty * 0.5f + (Height - 160) / 4);
			case ArmAngle.Under: return (int)(86 + ArmAngleEffectUnder + ThrowPowWithRusty * 0.5f);
		}
		return (int)(86 + ArmAngleEffectOver + ThrowPowWithRusty * 0.5f + (Height - 160) / 2);

	}

	public int GetBallSpeedWithCondition()
	{
		// Outside test mode the adjustment is -26 + condition/12.5 + 20*tired. At condition 75 and
		// full energy this nets 0. At condition 50 and the minimum tired factor 0.4375 it is
		// -13.25, so 116 becomes 102.
		return Mathf.FloorToInt(isTestMode ? GetBallSpeed() : GetBallSpeed() - 26 + (TmpCondition) / 12.5f + 20 * GetTiredEffect());
	}

	public int GetArmAngleMerit()
	{
		// Extra speed credited only to the straight's level in CreateBallPattern: under +12, side
		// +5, and +5 more when ThrowHand is 1.
		int addArmMerit = 0;
		switch (armAngle)
		{
			case ArmAngle.Under: addArmMerit = 12; break;
			case ArmAngle.Side: addArmMerit = 5; break;
		}
		if (ThrowHand == 1)
		{
			addArmMerit += 5;
		}
		return addArmMerit;
	}

	public Dictionary<BallType, List<SpecialBall>> CreateBallPattern(School rivalSchool = null)
	{
		// The dictionary is reused and refilled, so references obtained earlier through
		// BallPattern see the new lists.
		if (ballPattern != null)
		{
			ballPattern.Clear();
		}
		else
		{
			ballPattern = new Dictionary<BallType, List<SpecialBall>>();
		}
		ballPattern.Add(BallType.CountBall, new List<SpecialBall>());
		ballPattern.Add(BallType.FinishBall, new List<SpecialBall>());
		int maxBallLevel = 1;
		foreach (var kvp in specialBallList)
		{
			if (maxBallLevel < kvp.Value + kvp.Key.Power)
			{
				maxBallLevel = kvp.Value + kvp.Key.Power;
			}
		}
		// Finish balls must reach within 3 of the strongest Power plus level, with the border
		// floored at 0. Example: a best of 7 gives a border of 4.
		int ballLevelBorder = Math.Max(maxBallLevel - 3, 0);
		//ストレートについて
		int strateLevel = 3;
		// The straight starts at level 3, rises to 4 at an effective speed of 145 or more, and
		// drops to 2 below 130. Spin and HideBall skills each add 5 per point.
		int strateSpeed = GetBallSpeed() + GetArmAngleMerit() + GetSpecialSkillValue(Player.Skill.Spin) * 5 + GetSpecialSkillValue(Player.Skill.HideBall) * 5;
		if (strateSpeed >= 145)
		{
			strateLevel++;
		}
		else if (strateSpeed < 130)
		{
			strateLevel--;
		}
		var strate = new SpecialBall(SpecialBall.BallEnum.Strate, "ストレート", SpecialBall.Category.Strate, strateLevel, 1);

		ballPattern[BallType.CountBall].Add(strate);
		foreach (var kvp in specialBallList)
		{
			int corrPow = kvp.Value;
			if (rivalSchool != null)
			{
				// Each listed counter skill of the rival lowers that pitch's level by 1 for this
				// pattern only. The Slider category is also countered by CounterBreakingBall.
				if (kvp.Key.CategoryEnum == SpecialBall.Category.Fall && rivalSchool.TeamSkills.Contains(TeamSkill.CounterFallBall) ||
					kvp.Key.CategoryEnum == SpecialBall.Category.Breaking && rivalSchool.TeamSkills.Contains(TeamSkill.CounterBreakingBall) ||
					(kvp.Key.CategoryEnum == SpecialBall.Category.Slider) && rivalSchool.TeamSkills.Contains(TeamSkill.CounterBreakingBall) ||
					(kvp.Key.CategoryEnum == SpecialBall.Category.Inside) && rivalSchool.TeamSkills.Contains(TeamSkill.CounterMovingBall))
				{
					corrPow--;
				}
			}
			// Because && binds tighter than ||, a count ball needs corrected level 2 or more.
			// ForkSpecial and Circle are never count balls, and Fork, Screw, Changeup and
			// KnuckleCurve also need level 3 or more.
			if (corrPow >= 2 && kvp.Key.SpecialBallEnum != SpecialBall.BallEnum.ForkSpecial && kvp.Key.SpecialBallEnum != SpecialBall.BallEnum.Circle &&
				(kvp.Key.SpecialBallEnum != SpecialBall.BallEnum.Fork && kvp.Key.SpecialBallEnum != SpecialBall.BallEnum.Screw
				&& kvp.Key.SpecialBallEnum != SpecialBall.BallEnum.Changeup && kvp.Key.SpecialBallEnum != SpecialBall.BallEnum.KnuckleCurve || corrPow >= 3))
			{
				ballPattern[BallType.CountBall].Add(kvp.Key);
			}
		}
		foreach (var kvp in specialBallList)
		{
			int corrPow = kvp.Value;
			if (rivalSchool != null)
			{
				if (kvp.Key.CategoryEnum == SpecialBall.Category.Fall && rivalSchool.TeamSkills.Contains(TeamSkill.CounterFallBall) ||
					kvp.Key.CategoryEnum == SpecialBall.Category.Breaking && rivalSchool.TeamSkills.Contains(TeamSkill.CounterBreakingBall) ||
					(kvp.Key.CategoryEnum == SpecialBall.Category.Slider) && rivalSchool.TeamSkills.Contains(TeamSkill.CounterBreakingBall) ||
					(kvp.Key.CategoryEnum == SpecialBall.Category.Inside) && rivalSchool.TeamSkills.Contains(TeamSkill.CounterMovingBall))
				{
					corrPow--;
				}
			}
			// Cutter, TwoSeam, Shoot and CurveSlow qualify as finish balls only at corrected level
			// 3 or more. Other pitches need only reach the border.
			if (ballLevelBorder <= corrPow + kvp.Key.Power &&
				(kvp.Key.SpecialBallEnum != SpecialBall.BallEnum.Cutter && kvp.Key.SpecialBallEnum != SpecialBall.BallEnum.TwoSeam && kvp.Key.SpecialBallEnum != SpecialBall.BallEnum.Shoot
				&& kvp.Key.SpecialBallEnum != SpecialBall.BallEnum.CurveSlow || corrPow >= 3))
			{
				ballPattern[BallType.FinishBall].Add(kvp.Key);
			}
		}
		ballPattern[BallType.FinishBall].Add(strate);
		int fq(SpecialBall o1, SpecialBall o2)
		{
			// Sorts descending by Power, then by stored level; the rival correction is not used
			// here. The straight always ranks at level 3 even if its computed level differs.
			// List.Sort is unstable, so full ties keep no fixed order.
			return o1.Power < o2.Power ? 1 : o1.Power > o2.Power ? -1 : GetSpecialBallLevelIncludeStrate(o1) < GetSpecialBallLevelIncludeStrate(o2) ? 1 : GetSpecialBallLevelIncludeStrate(o1) > GetSpecialBallLevelIncludeStrate(o2) ? -1 : 0;
		}
		ballPattern[BallType.FinishBall].Sort(fq);
		if (ballPattern[BallType.FinishBall].Count > 3)
		{
			ballPattern[BallType.FinishBall].RemoveRange(3, ballPattern[BallType.FinishBall].Count - 3);
		}
		int fr(SpecialBall o1, SpecialBall o2)
		{
			// Count balls sort by level first and Power second, also descending, so the straight
			// competes for the four slots like any other pitch.
			return GetSpecialBallLevelIncludeStrate(o1) < GetSpecialBallLevelIncludeStrate(o2) ? 1 : GetSpecialBallLevelIncludeStrate(o1) > GetSpecialBallLevelIncludeStrate(o2) ? -1 : o1.Power < o2.Power ? 1 : o1.Power > o2.Power ? -1 : 0;
		}
		ballPattern[BallType.CountBall].Sort(fr);
		if (ballPattern[BallType.CountBall].Count > 4)
		{
			ballPattern[BallType.CountBall].RemoveRange(4, ballPattern[BallType.CountBall].Count - 4);
		}

		return ballPattern;
	}

	public int GetSpecialBallLevelIncludeStrate(SpecialBall ball)
	{
		if (ball.SpecialBallEnum == SpecialBall.BallEnum.Strate)
		{
			return 3;
		}
		else
		{
			// Throws if the ball is not a key of SpecialBallList, so only pitches from that list
			// or the straight may be passed.
			return SpecialBallList[ball];
		}
	}

	public SpecialBall GetSpecialBall(SpecialBall.BallEnum ballEnum)
	{
		foreach (var ball in specialBallList.Keys)
		{
			if (ball.SpecialBallEnum == ballEnum)
			{
				return ball;
			}
		}
		return null;
	}

	public bool HasGrounderBall(BallType ballType)
	{
		if (ballPattern == null)
		{
			ballPattern = CreateBallPattern();
		}
		foreach (var ball in ballPattern[ballType])
		{
			// A positive Grounder skill makes any non-empty list qualify, but an empty list still
			// returns false.
			if ((ball.SpecialBallEnum == SpecialBall.BallEnum.Split ||
				ball.SpecialBallEnum == SpecialBall.BallEnum.Cutter ||
				ball.SpecialBallEnum == SpecialBall.BallEnum.Sinker ||
				ball.CategoryEnum == SpecialBall.Category.Inside) ||
				(GetSpecialSkillValue(Player.Skill.Grounder) > 0))
			{
				return true;
			}
		}
		return false;
	}

	public bool HasSlideBall(BallType ballType)
	{
		if (ballPattern == null)
		{
			ballPattern = CreateBallPattern();
		}
		foreach (var ball in ballPattern[ballType])
		{
			if (ball.CategoryEnum == SpecialBall.Category.Breaking ||
				ball.CategoryEnum == SpecialBall.Category.Slider)
			{
				return true;
			}
		}
		return false;
	}

	public bool HasShootBall(BallType ballType)
	{
		if (ballPattern == null)
		{
			ballPattern = CreateBallPattern();
		}
		foreach (var ball in ballPattern[ballType])
		{
			if (ball.CategoryEnum == SpecialBall.Category.Inside)
			{
				return true;
			}
		}
		return false;
	}

	public bool HasFallBall(BallType ballType)
	{
		if (ballPattern == null)
		{
			ballPattern = CreateBallPattern();
		}
		foreach (var ball in ballPattern[ballType])
		{
			if (ball.CategoryEnum == SpecialBall.Category.Fall)
			{
				return true;
			}
		}
		return false;
	}

	public bool HasSlowBall(BallType ballType)
	{
		if (ballPattern == null)
		{
			ballPattern = CreateBallPattern();
		}
		// A conditioned speed under 130 counts as slow regardless of the pattern.
		if (GetBallSpeedWithCondition() < 130) { return true; }
		foreach (var ball in ballPattern[ballType])
		{
			if (ball.SpecialBallEnum == SpecialBall.BallEnum.CurveSlow ||
				ball.SpecialBallEnum == SpecialBall.BallEnum.SplitSmall)
			{
				return true;
			}
		}
		return false;
	}

	public Dictionary<BallType, List<SpecialBall>> GetBallPattern()
	{
		if (ballPattern == null)
		{
			ballPattern = CreateBallPattern();
		}
		return ballPattern;
	}

	public int CountSpecialBallByCategory(SpecialBall.Category category)
	{
		int count = 0;
		foreach (var ball in specialBallList.Keys)
		{
			if (ball.CategoryEnum == category)
			{
				count++;
			}
		}
		return count;
	}

	public SpecialBall GetSelectBall(BallType ballType)
	{
		if (BallPattern == null)
		{
			CreateBallPattern();
		}
		// Unity's integer Random.Range excludes its maximum, so the extra index Count means no
		// pitch and returns null. With three pitches, each pitch and null have a 1-in-4 chance.
		int selesctIndex = UnityEngine.Random.Range(0, BallPattern[ballType].Count + 1);
		if (selesctIndex == BallPattern[ballType].Count)
		{
			return null;
		}
		else
		{
			int i = 0;
			foreach (var specialBall in BallPattern[ballType])
			{
				if (i == selesctIndex)
				{
					return specialBall;
				}
				i++;
			}
		}
		return null;
	}
}
