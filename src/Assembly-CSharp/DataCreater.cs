/*
 * Generates randomised data for a school baseball game: rival managers, player rosters, starting
 * lineups, initial stat growth, per-arm-angle pitch pools, training assignments, rival team skills
 * and uniforms. For rivals the usual path is CreateManagerDatas, then CreateSpecialBallGacha, then
 * InitAllPlayerList, which calls InitPlayerList for each manager. InitPlayerList creates players
 * with CreatePlayer, fills the lineup with AddPositionData, grows them with GrowInitial or
 * GrowOtherPlayer and picks a pitcher with DecideAce. All randomness comes from
 * UnityEngine.Random.Range, whose integer form excludes the upper bound. Shared state is read from
 * and written to GameData: the current year and month, the player's own school and roster, and the
 * per-slot training plans and leaders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataCreater
{
	/// <summary>
	/// Preset base colours that SetOtherUniforms may choose for a uniform; components are in
	/// Unity's 0 to 1 range.
	/// </summary>
	public static Color COLOR_LIGHT_YELLOW = new Color(1f, 0.9882353f, 0.8627451f);

	public static Color COLOR_GLAY = new Color(0.9019608f, 0.9019608f, 0.9019608f);

	public static Color COLOR_BLUE = new Color(0.8509804f, 0.91764706f, 0.9529412f);

	public static List<Manager> CreateManagerDatas(List<School> schools)
	{
		List<Manager> managers = new List<Manager>();
		// The name pools are loaded once and shared by all managers. The result holds one manager
		// per school in input order, and an empty school list gives an empty result.
		NameDao nameDao = new NameDao();
		string[] firstNames = nameDao.LoadAllFirstNames();
		string[] lastNames = nameDao.LoadAllLastNames();
		foreach (School school in schools)
		{
			Manager manager = InitManager(school, firstNames, lastNames);
			managers.Add(manager);
		}
		return managers;
	}

	/// <summary>
	/// Rolls a manager for one school. Character is 0 to 3 and Idea is 2 to 10. Humanity is two 0
	/// to 2 rolls plus Cooporate / 2 + 1, so Cooporate 6 gives 4 to 8.
	/// </summary>
	private static Manager InitManager(School school, string[] firstNames, string[] lastNames)
	{
		Manager manager = new Manager();
		manager.Character = UnityEngine.Random.Range(0, 4);
		manager.Humanity = UnityEngine.Random.Range(0, 3) + UnityEngine.Random.Range(0, 3) + school.Cooporate / 2 + 1;
		manager.Idea = UnityEngine.Random.Range(0, 5) + UnityEngine.Random.Range(0, 5) + 2;
		manager.NameFirst = firstNames[UnityEngine.Random.Range(0, firstNames.Length)];
		manager.NameLast = lastNames[UnityEngine.Random.Range(0, lastNames.Length)];
		// expertType 2 is only possible when Cooporate is at least 6, at 1 in 10. Failing that,
		// every school gets a 1 in 7 chance of expertType 1, and otherwise 0.
		int expertType = 0;
		if (school.Cooporate >= 6 && UnityEngine.Random.Range(0, 10) == 0)
		{
			expertType = 2;
		}
		else if (UnityEngine.Random.Range(0, 7) == 0)
		{
			expertType = 1;
		}
		manager.SchoolBelong = school;
		if (expertType == 2)
		{
			// expertType 2 gets all four coaching skills at 30 to 40, ignoring the school's Tmp
			// values.
			manager.SkillBat = UnityEngine.Random.Range(0, 11) + 30;
			manager.SkillBattery = UnityEngine.Random.Range(0, 11) + 30;
			manager.SkillFielder = UnityEngine.Random.Range(0, 11) + 30;
			manager.SkillRun = UnityEngine.Random.Range(0, 11) + 30;
		}
		else
		{
			// Other managers follow the school's Tmp values within plus or minus 3, capped at 40
			// with no lower bound. For example, TmpBat 42 with a roll of +2 gives 40.
			manager.SkillBat = Math.Min(40, school.TmpBat + UnityEngine.Random.Range(0, 7) - 3);
			manager.SkillBattery = Math.Min(40, school.TmpBattery + UnityEngine.Random.Range(0, 7) - 3);
			manager.SkillFielder = Math.Min(40, school.TmpFielder + UnityEngine.Random.Range(0, 7) - 3);
			manager.SkillRun = Math.Min(40, school.TmpRun + UnityEngine.Random.Range(0, 7) - 3);
		}
		if (expertType == 1)
		{
			// expertType 1 overwrites just one of the four skills, chosen evenly, with a value
			// from 30 to 40.
			switch (UnityEngine.Random.Range(0, 4))
			{
			case 0:
				manager.SkillRun = UnityEngine.Random.Range(0, 11) + 30;
				break;
			case 1:
				manager.SkillBat = UnityEngine.Random.Range(0, 11) + 30;
				break;
			case 2:
				manager.SkillBattery = UnityEngine.Random.Range(0, 11) + 30;
				break;
			case 3:
				manager.SkillFielder = UnityEngine.Random.Range(0, 11) + 30;
				break;
			}
		}
		return manager;
	}

	/// <summary>
	/// Builds every rival roster. Each school's ids start at its Id times 100, so school 3 numbers
	/// its players from 300.
	/// </summary>
	public static List<Player> InitAllPlayerList(List<Manager> managers, Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary)
	{
		List<Player> players = new List<Player>();
		foreach (Manager manager in managers)
		{
			List<Player> schoolPlayers = InitPlayerList(manager.SchoolBelong, true, manager, specialBallGachaDictionary, manager.SchoolBelong.Id * 100);
			players.AddRange(schoolPlayers);
		}
		return players;
	}

	/// <summary>
	/// Creates a roster and readies it. With enterYear left at -1 the roster spans several intake
	/// years. A positive enterYear makes a single intake of new students, which gets training slots
	/// instead of a lineup or growth.
	/// </summary>
	public static List<Player> InitPlayerList(School school, bool isRival, Manager manager, Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary, int startId = 1, int enterYear = -1)
	{
		List<Player> players = new List<Player>();
		NameDao nameDao = new NameDao();
		string[] firstNames = nameDao.LoadAllFirstNames();
		string[] lastNames = nameDao.LoadAllLastNames();
		// Roster size is 7 + Popular by default, 4 + Popular / 2 for a new intake, and 12 +
		// Popular * 3 / 2 for a rival. Popular 4 gives 11, 6 and 18.
		int playerCount = 7 + school.Popular;
		if (enterYear > 0)
		{
			playerCount = 4 + school.Popular / 2;
		}
		else if (isRival)
		{
			playerCount = 12 + school.Popular * 3 / 2;
		}
		for (int i = 0; i < playerCount; i++)
		{
			// Each player is created with the enterYear in force before the increment below, and
			// ids run consecutively from startId.
			players.Add(CreatePlayer(startId + i, school, enterYear, firstNames, lastNames, specialBallGachaDictionary));
			if (enterYear <= 0)
			{
				// Steps enterYear up as the loop passes fixed fractions of the roster. A rival of
				// 18 gets players 0 to 5 at -1, 6 to 11 at 0 and 12 to 17 at 1. A non-rival of 11
				// gets players 0 to 4 at -1 and 5 to 10 at 0. A positive enterYear never changes.
				if ((isRival && enterYear < 0 && i == playerCount / 3 - 1) || (isRival && enterYear < 1 && i == playerCount * 2 / 3 - 1) || (!isRival && enterYear < 0 && i == playerCount / 2 - 1))
				{
					enterYear++;
				}
			}
		}
		// enterYear here is the value the loop left, so a rival roster that ended at 1 still gets
		// a lineup through isRival. The single | evaluates both sides but gives the same result as
		// ||.
		if (enterYear <= 0 | isRival)
		{
			AddPositionData(players, specialBallGachaDictionary);
		}
		if (enterYear > 0 && !isRival)
		{
			// A new intake for the player's own school only joins the training plans. This reads
			// GameData.TrainingPlans, which must already hold slots 1 to 7.
			AddNewStudentTrainingDatas(players);
		}
		if (enterYear <= 0 || isRival)
		{
			foreach (Player player in players)
			{
				// GrowInitial sends rivals to GrowOtherPlayer with the manager's skills; for a
				// non-rival the manager is not read.
				GrowInitial(player, manager, school, isRival);
			}
		}
		if (isRival)
		{
			// Only rivals get an ace chosen here, after growth, so the comparison uses grown
			// stats.
			DecideAce(players);
		}
		return players;
	}

	/// <summary>
	/// Returns -1 when the player's roster is empty.
	/// </summary>
	private static int GetMaxEnterYear()
	{
		int maxEnterYear = -1;
		foreach (Player myPlayer in GameData.GetMyPlayers())
		{
			if (myPlayer.EnterYear > maxEnterYear)
			{
				maxEnterYear = myPlayer.EnterYear;
			}
		}
		return maxEnterYear;
	}

	/// <summary>
	/// Returns 99 when the player's roster is empty.
	/// </summary>
	private static int GetMinEnterYear()
	{
		int minEnterYear = 99;
		foreach (Player myPlayer in GameData.GetMyPlayers())
		{
			if (myPlayer.EnterYear < minEnterYear)
			{
				minEnterYear = myPlayer.EnterYear;
			}
		}
		return minEnterYear;
	}

	/// <summary>
	/// Returns -1 when the player's roster is empty, so new ids then start at 0.
	/// </summary>
	private static int GetMaxId()
	{
		int maxId = -1;
		foreach (Player myPlayer in GameData.GetMyPlayers())
		{
			if (myPlayer.Id > maxId)
			{
				maxId = myPlayer.Id;
			}
		}
		return maxId;
	}

	/// <summary>
	/// Adds max extra players to a school. They all share one enterYear, drawn between the earliest
	/// and latest intake on the player's roster, both included through the + 1. Ids continue from
	/// the highest existing id, and each call builds a fresh pitch pool.
	/// </summary>
	public static List<Player> CreatePlayers(School school, int max)
	{
		List<Player> players = new List<Player>();
		NameDao nameDao = new NameDao();
		string[] firstNames = nameDao.LoadAllFirstNames();
		string[] lastNames = nameDao.LoadAllLastNames();
		int maxEnterYear = GetMaxEnterYear();
		int enterYear = UnityEngine.Random.Range(GetMinEnterYear(), maxEnterYear + 1);
		int maxId = GetMaxId();
		Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary = CreateSpecialBallGacha();
		for (int i = 0; i < max; i++)
		{
			Player player = CreatePlayer(maxId + 1 + i, school, enterYear, firstNames, lastNames, specialBallGachaDictionary);
			// These additions overwrite the random motivation from CreatePlayer with a fixed 20.
			player.Motivation = 20;
			players.Add(player);
		}
		return players;
	}

	/// <summary>
	/// Rolls one player's full profile. Every player is built as a Pitcher, which the casts to
	/// Pitcher across this class depend on. Stats depend on the school's Cooporate, Popular, Money
	/// and type, and the pitch pool must contain the rolled arm angle.
	/// </summary>
	private static Player CreatePlayer(int id, School school, int enterYear, string[] firstNames, string[] lastNames, Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary)
	{
		Pitcher pitcher = new Pitcher();
		pitcher.Id = id;
		pitcher.NameFirst = firstNames[UnityEngine.Random.Range(0, firstNames.Length)];
		pitcher.NameLast = lastNames[UnityEngine.Random.Range(0, lastNames.Length)];
		pitcher.SchoolBelong = school;
		pitcher.EnterYear = enterYear;
		pitcher.Character = UnityEngine.Random.Range(0, 4);
		pitcher.Humanity = UnityEngine.Random.Range(0, 5) + UnityEngine.Random.Range(0, 6) + 1;
		pitcher.Idea = UnityEngine.Random.Range(0, 5) + UnityEngine.Random.Range(0, 5) + 1;
		// Height is 144 plus two rolls from Cooporate to 22, clamped to 155..188. Cooporate 5
		// gives a raw 154 to 188, so the low end is lifted to 155.
		pitcher.Height = Math.Max(155, Math.Min(188, 144 + UnityEngine.Random.Range(school.Cooporate, 23) + UnityEngine.Random.Range(school.Cooporate, 23)));
		pitcher.Width = UnityEngine.Random.Range(0, 2) + UnityEngine.Random.Range(0, 2);
		// popular feeds the wisdom, batting-hand, sense and skill rolls. Half the time it uses
		// PopularSummer instead, when that is positive.
		int popular = school.Popular;
		if (school.PopularSummer > 0 && UnityEngine.Random.Range(0, 2) == 1)
		{
			popular = school.PopularSummer;
		}
		pitcher.Wisdom = UnityEngine.Random.Range(popular, 20) + UnityEngine.Random.Range(0, popular);
		// One time in 5 the player throws with hand 1.
		if (UnityEngine.Random.Range(0, 5) >= 4)
		{
			pitcher.ThrowHand = 1;
		}
		else
		{
			pitcher.ThrowHand = 0;
		}
		// The roll reaches 8 only when popular is at least 4; then hand 2 comes 1 time in 5 and
		// hand 1 otherwise. A roll of 0 gives hand 0, and every other roll copies the throwing
		// hand.
		int roll = UnityEngine.Random.Range(0, 5 + popular);
		if (roll >= 8)
		{
			if (UnityEngine.Random.Range(0, 5) == 2)
			{
				pitcher.BatHand = 2;
			}
			else
			{
				pitcher.BatHand = 1;
			}
		}
		else if (roll == 0)
		{
			pitcher.BatHand = 0;
		}
		else
		{
			pitcher.BatHand = pitcher.ThrowHand;
		}
		// Batter type: roll 4 gives Slugger (1 in 5), 2 or 3 gives MiddleHitter, and 0 or 1 gives
		// Average.
		roll = UnityEngine.Random.Range(0, 5);
		if (roll == 4)
		{
			pitcher.SetBatterType(Player.BatterType.Slugger);
		}
		else if (roll >= 2)
		{
			pitcher.SetBatterType(Player.BatterType.MiddleHitter);
		}
		else
		{
			pitcher.SetBatterType(Player.BatterType.Average);
		}
		// limitRollMax is 45 + Cooporate * 8 / 5, or 61 one time in 5. It is the exclusive top of
		// the two rolls that set each limit.
		int limitRollMax = 45 + school.Cooporate * 8 / 5;
		if (UnityEngine.Random.Range(0, 5) == 0)
		{
			limitRollMax = 61;
		}
		// Each limit is base + |r1 + r2 - base|, so a low sum is mirrored upward and the limit
		// never falls below base before the 120 cap. For Cooporate 5: base 50, rolls 25..52, sums
		// 50..104, limit 50..104. Each Width step raises the strength sum by 8 and lowers the
		// run-speed sum by 8.
		pitcher.ThrowPowLimit = Math.Min(120, 40 + school.Cooporate * 2 + Math.Abs(UnityEngine.Random.Range(25, limitRollMax) + UnityEngine.Random.Range(25, limitRollMax) - (40 + school.Cooporate * 2)));
		pitcher.StrengthLimit = Math.Min(120, 50 + school.Cooporate * 2 + Math.Abs(UnityEngine.Random.Range(25, limitRollMax) + UnityEngine.Random.Range(25, limitRollMax) + 10 + pitcher.Width * 8 - (50 + school.Cooporate * 2)));
		pitcher.RunSpeedLimit = Math.Min(120, 30 + school.Cooporate * 2 + Math.Abs(UnityEngine.Random.Range(20, limitRollMax) + UnityEngine.Random.Range(20, limitRollMax) + 5 - pitcher.Width * 8 - (30 + school.Cooporate * 2)));
		// Toughness uses a fixed base of 64. Sums of 62..130 give 64..130 before the 120 cap.
		pitcher.ToughnessLimit = Math.Min(120, 64 + Math.Abs(UnityEngine.Random.Range(30, 66) + UnityEngine.Random.Range(32, 66) - 64));
		// Current values are drawn from a floor up to limit - 9, since the upper bound is
		// exclusive. The floor is half the limit (60% for ThrowPow) or a Cooporate multiple,
		// whichever is higher. LegPow shares StrengthLimit.
		pitcher.Toughness = UnityEngine.Random.Range(Math.Max(pitcher.ToughnessLimit / 2, school.Cooporate * 7), pitcher.ToughnessLimit - 8);
		pitcher.ThrowPow = UnityEngine.Random.Range(Math.Max(pitcher.ThrowPowLimit * 6 / 10, school.Cooporate * 6), pitcher.ThrowPowLimit - 8);
		pitcher.Strength = UnityEngine.Random.Range(Math.Max(pitcher.StrengthLimit / 2, school.Cooporate * 7), pitcher.StrengthLimit - 8);
		pitcher.LegPow = UnityEngine.Random.Range(Math.Max(pitcher.StrengthLimit / 2, school.Cooporate * 6), pitcher.StrengthLimit - 8);
		pitcher.RunSpeed = UnityEngine.Random.Range(Math.Max(pitcher.RunSpeedLimit / 2, school.Cooporate * 4), pitcher.RunSpeedLimit - 8);
		// Energy starts full.
		pitcher.NowEnergy = pitcher.Toughness;
		// Each sense is two rolls, starting at popular and at popular * 3 / 2, up to senceRollMax
		// - 1, mirrored around 20 so it is never below 20. With popular 4 and a max of 15, sums
		// are 10..28 and senses 20..30.
		int senceRollMax = 11 + popular;
		if (UnityEngine.Random.Range(0, 5) == 0)
		{
			senceRollMax = 21;
		}
		pitcher.SenceBatting = 20 + Math.Abs(UnityEngine.Random.Range(popular, senceRollMax) + UnityEngine.Random.Range(popular * 3 / 2, senceRollMax) - 20);
		pitcher.SenceDefence = 20 + Math.Abs(UnityEngine.Random.Range(popular, senceRollMax) + UnityEngine.Random.Range(popular * 3 / 2, senceRollMax) - 20);
		pitcher.SencePitch = 20 + Math.Abs(UnityEngine.Random.Range(popular, senceRollMax) + UnityEngine.Random.Range(popular * 3 / 2, senceRollMax) - 20);
		pitcher.SenceRun = 20 + Math.Abs(UnityEngine.Random.Range(popular, senceRollMax) + UnityEngine.Random.Range(popular * 3 / 2, senceRollMax) - 20);
		// Skill floors and ceilings grow with popular, and private schools add Money to both.
		// popular 4 gives skillMin 0 and skillMaxRate 17.
		int skillMin = Math.Max(popular * 2 - 8, 0);
		int skillMaxRate = Math.Max(popular * 12 / 5 + 8, 0);
		if (school.SchoolTypeEnum == School.SchoolType.PRIVATE)
		{
			skillMin += school.Money;
			skillMaxRate += school.Money * 2 / 3;
		}
		// A 1 in 6 chance lifts a low skillMaxRate to 32.
		if (UnityEngine.Random.Range(0, 6) == 0 && skillMaxRate < 32)
		{
			skillMaxRate = 32;
		}
		// Each skill is drawn below sense * skillMaxRate / 40, with position and pitching skills
		// cut to four fifths. SenceDefence 30 and rate 16 give 12, then 9, so the draw is 0..8
		// from skillMin 0.
		pitcher.SkillPitchDefence = UnityEngine.Random.Range(skillMin, pitcher.SenceDefence * skillMaxRate / 40 * 4 / 5);
		pitcher.SkillCacth = UnityEngine.Random.Range(skillMin, pitcher.SenceDefence * skillMaxRate / 40 * 4 / 5);
		pitcher.Skill1B = UnityEngine.Random.Range(skillMin, pitcher.SenceDefence * skillMaxRate / 40 * 4 / 5);
		pitcher.Skill2B = UnityEngine.Random.Range(skillMin, pitcher.SenceDefence * skillMaxRate / 40 * 4 / 5);
		pitcher.Skill3B = UnityEngine.Random.Range(skillMin, pitcher.SenceDefence * skillMaxRate / 40 * 4 / 5);
		pitcher.SkillSS = UnityEngine.Random.Range(skillMin, pitcher.SenceDefence * skillMaxRate / 40 * 4 / 5);
		pitcher.SkillInField = UnityEngine.Random.Range(skillMin, pitcher.SenceDefence * skillMaxRate / 40);
		pitcher.SkillOutField = UnityEngine.Random.Range(skillMin, pitcher.SenceDefence * skillMaxRate / 40);
		pitcher.SkillBat = UnityEngine.Random.Range(skillMin, pitcher.SenceBatting * skillMaxRate / 40);
		pitcher.SkillBant = UnityEngine.Random.Range(skillMin, pitcher.SenceBatting * skillMaxRate / 40);
		pitcher.SkillRun = UnityEngine.Random.Range(skillMin, pitcher.SenceRun * skillMaxRate / 40);
		pitcher.SkillLongHit = UnityEngine.Random.Range(skillMin, pitcher.SenceBatting * skillMaxRate / 40);
		pitcher.SkillPitching = UnityEngine.Random.Range(skillMin, pitcher.SencePitch * skillMaxRate / 40 * 4 / 5);
		pitcher.SkillPickOff = UnityEngine.Random.Range(skillMin, pitcher.SencePitch * skillMaxRate / 40 * 4 / 5);
		// Arm angle odds are Under 1 in 10, Side 2, Quarter3 3 and Over 4. Only the effect field
		// for the chosen angle is filled.
		int armAngleRoll = UnityEngine.Random.Range(0, 10);
		if (armAngleRoll == 9)
		{
			pitcher.ArmAngleEnum = Pitcher.ArmAngle.Under;
			pitcher.ArmAngleEffectUnder = CreateArmAngleEffect(pitcher.ArmAngleEnum);
		}
		else if (armAngleRoll >= 7)
		{
			pitcher.ArmAngleEnum = Pitcher.ArmAngle.Side;
			pitcher.ArmAngleEffectSide = CreateArmAngleEffect(pitcher.ArmAngleEnum);
		}
		else if (armAngleRoll >= 4)
		{
			pitcher.ArmAngleEnum = Pitcher.ArmAngle.Quarter3;
			pitcher.ArmAngleEffect3Quarter = CreateArmAngleEffect(pitcher.ArmAngleEnum);
		}
		else
		{
			pitcher.ArmAngleEnum = Pitcher.ArmAngle.Over;
			pitcher.ArmAngleEffectOver = CreateArmAngleEffect(pitcher.ArmAngleEnum);
		}
		// A first-roll eyebrow 8 folds to 0, so 8 appears only through the separate 1 in 15
		// override.
		pitcher.FacePatternEyebrow = UnityEngine.Random.Range(0, 9);
		if (pitcher.FacePatternEyebrow == 8)
		{
			pitcher.FacePatternEyebrow = 0;
		}
		if (UnityEngine.Random.Range(0, 15) == 0)
		{
			pitcher.FacePatternEyebrow = 8;
		}
		pitcher.FacePatternEye = UnityEngine.Random.Range(0, 15);
		// A second roll makes eyes 3, 10 and 13 more frequent than other values. The mouth and
		// nose blocks below do the same for mouths 0 and 5 and nose 6, and skin 0 gets a 1 in 4
		// override.
		int faceRoll = UnityEngine.Random.Range(0, 15);
		switch (faceRoll)
		{
		case 3:
		case 10:
		case 13:
			pitcher.FacePatternEye = faceRoll;
			break;
		}
		pitcher.FacePatternMouth = UnityEngine.Random.Range(0, 10);
		faceRoll = UnityEngine.Random.Range(0, 9);
		if (faceRoll == 0 || faceRoll == 5)
		{
			pitcher.FacePatternMouth = faceRoll;
		}
		pitcher.FacePatternNose = UnityEngine.Random.Range(0, 10);
		faceRoll = UnityEngine.Random.Range(0, 9);
		if (faceRoll == 6)
		{
			pitcher.FacePatternNose = 6;
		}
		else if (faceRoll == 9)
		{
			pitcher.FacePatternNose = 9;
		}
		pitcher.FacePatternOutline = UnityEngine.Random.Range(0, 11);
		pitcher.FacePatternSkin = UnityEngine.Random.Range(0, 8);
		faceRoll = UnityEngine.Random.Range(0, 4);
		if (faceRoll == 0)
		{
			pitcher.FacePatternSkin = faceRoll;
		}
		// Condition starts at 50, and motivation is anywhere from 0 to 100.
		pitcher.Condition = 50;
		pitcher.Motivation = UnityEngine.Random.Range(0, 101);
		pitcher.SpecialSkills = new Dictionary<Player.Skill, int>();
		// The number of attempts is two 0..2 rolls summed minus 2, floored at 0. That gives 0 to 2
		// attempts, and two thirds of players get none.
		int specialSkillCount = UnityEngine.Random.Range(0, 3) + UnityEngine.Random.Range(0, 3);
		specialSkillCount = Math.Max(specialSkillCount - 2, 0);
		for (int i = 0; i < specialSkillCount; i++)
		{
			// The value is -3..3 (-2..1 plus -1..2). A 0 uses up the attempt without a retry.
			int skillValue = UnityEngine.Random.Range(-2, 2) + UnityEngine.Random.Range(-1, 3);
			if (skillValue == 0)
			{
				continue;
			}
			// Picks a name by its position in the enum and parses it back, giving an even choice
			// across the named members.
			int skillIndex = UnityEngine.Random.Range(0, Enum.GetNames(typeof(Player.Skill)).Length);
			string skillName = Enum.GetNames(typeof(Player.Skill))[skillIndex];
			Player.Skill skill = (Player.Skill)Enum.Parse(typeof(Player.Skill), skillName);
			// A positive skill is never replaced, and Spin and Grounder are never both positive.
			// An existing negative value can be overwritten by the new roll.
			if (pitcher.SpecialSkills.ContainsKey(skill) && pitcher.SpecialSkills[skill] > 0)
			{
				continue;
			}
			if (skill == Player.Skill.Spin && skillValue > 0 && pitcher.SpecialSkills.ContainsKey(Player.Skill.Grounder) && pitcher.SpecialSkills[Player.Skill.Grounder] > 0)
			{
				continue;
			}
			if (skill == Player.Skill.Grounder && skillValue > 0 && pitcher.SpecialSkills.ContainsKey(Player.Skill.Spin) && pitcher.SpecialSkills[Player.Skill.Spin] > 0)
			{
				continue;
			}
			if (pitcher.SpecialSkills.ContainsKey(skill))
			{
				pitcher.SpecialSkills[skill] = skillValue;
			}
			else
			{
				pitcher.SpecialSkills.Add(skill, skillValue);
			}
		}
		// Training position is 1..9, evenly. Position 1 is treated as pitcher throughout and
		// decides the larger pitch allotment in InitSpecialBall.
		int trainingPosition = UnityEngine.Random.Range(1, 10);
		pitcher.TrainingPosition = trainingPosition;
		InitSpecialBall(pitcher, specialBallGachaDictionary[pitcher.ArmAngleEnum]);
		pitcher.PlayerRecord.ScoutPointStartedYear = GameData.NowYear;
		return pitcher;
	}

	/// <summary>
	/// Only positive levels count: Grounder x3, HideBall x2, Spin x4. Spin 2 and HideBall 1 give
	/// 10. AddPositionData and DecideAce use this to rank pitchers.
	/// </summary>
	private static int GetPitchingSkillEffect(Pitcher pitcher)
	{
		int effect = 0;
		if (pitcher.GetSpecialSkillValue(Player.Skill.Grounder) > 0)
		{
			effect += pitcher.GetSpecialSkillValue(Player.Skill.Grounder) * 3;
		}
		if (pitcher.GetSpecialSkillValue(Player.Skill.HideBall) > 0)
		{
			effect += pitcher.GetSpecialSkillValue(Player.Skill.HideBall) * 2;
		}
		if (pitcher.GetSpecialSkillValue(Player.Skill.Spin) > 0)
		{
			effect += pitcher.GetSpecialSkillValue(Player.Skill.Spin) * 4;
		}
		return effect;
	}

	/// <summary>
	/// Assigns positions and batting orders for current students. It promotes up to two strong
	/// throwers to pitcher and tops up pitchers' pitches, then clears half-filled slots. Seniors
	/// get first pick, the rest fill what is left, and everyone past the first 18 placed drops to
	/// -1. Position 1 is pitcher and 0 means unassigned.
	/// </summary>
	public static void AddPositionData(List<Player> players, Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary = null)
	{
		// Open positions are taken from the front, so unplaced players fill 2 first and 1 last.
		List<int> openPositions = new List<int> { 2, 3, 4, 5, 6, 7, 8, 9, 1 };
		List<int> openOrders = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
		List<Pitcher> candidates = new List<Pitcher>();
		List<Pitcher> pitchers = new List<Pitcher>();
		foreach (Player player in players)
		{
			if (!player.IsStudent(GameData.NowYear))
			{
				continue;
			}
			Pitcher pitcher = (Pitcher)player;
			if (pitcher.TrainingPosition == 1)
			{
				pitchers.Add(pitcher);
				continue;
			}
			// A non-pitcher needs SencePitch * 2 + ThrowPow of at least 86 to be considered.
			// SencePitch 25 needs ThrowPow 36.
			if (pitcher.SencePitch * 2 + pitcher.ThrowPow < 86)
			{
				continue;
			}
			// The player's own school ranks by Control instead of sense plus skill bonus.
			int pitchScore = pitcher.SencePitch * 2 + pitcher.ThrowPow + GetPitchingSkillEffect(pitcher);
			if (pitcher.SchoolBelong.Id == GameData.GetMySchool().Id)
			{
				pitchScore = pitcher.Control * 2 + pitcher.ThrowPow;
			}
			// Insertion keeps candidates sorted by score, highest first. A new player goes before
			// the first weaker one and is appended only while fewer than two are held; the list is
			// then cut back to two.
			bool inserted = false;
			for (int i = 0; i < candidates.Count; i++)
			{
				Pitcher candidate = candidates[i];
				int candidateScore = candidate.SencePitch * 2 + candidate.ThrowPow + GetPitchingSkillEffect(candidate);
				if (pitcher.SchoolBelong.Id == GameData.GetMySchool().Id)
				{
					candidateScore = candidate.Control * 2 + candidate.ThrowPow;
				}
				if (pitchScore > candidateScore)
				{
					candidates.Insert(i, pitcher);
					inserted = true;
					break;
				}
			}
			if (candidates.Count < 2 && !inserted)
			{
				candidates.Add(pitcher);
			}
			if (candidates.Count > 2)
			{
				candidates.RemoveAt(2);
			}
		}
		foreach (Pitcher candidate in candidates)
		{
			// Promotion stops once pitchers outnumber a third of the whole list, non-students
			// included. The player's own school ignores that cap.
			if (pitchers.Count > players.Count / 3 && candidate.SchoolBelong.Id != GameData.GetMySchool().Id)
			{
				break;
			}
			candidate.TrainingPosition = 1;
			pitchers.Add(candidate);
		}
		if (specialBallGachaDictionary != null)
		{
			// The foreach casts every player to Pitcher, non-students included. Each current
			// pitcher gets one AddSpecialBall attempt.
			foreach (Pitcher pitcher in players)
			{
				if (pitcher.TrainingPosition == 1)
				{
					AddSpecialBall(pitcher, specialBallGachaDictionary[pitcher.ArmAngleEnum]);
				}
			}
		}
		// Non-students lose their place. A student keeps a slot only with both a position and an
		// order, and those slots leave the open lists. A student with only one of the two is
		// reset, and a player at -1 with order 0 is left as is.
		foreach (Player player in players)
		{
			if (!player.IsStudent(GameData.NowYear))
			{
				player.NowPosition = 0;
				player.NowOrder = 0;
			}
			if (player.NowPosition > 0 && player.NowOrder > 0)
			{
				openPositions.Remove(player.NowPosition);
				openOrders.Remove(player.NowOrder);
			}
			else
			{
				if (player.NowPosition <= 0 && player.NowOrder <= 0)
				{
					continue;
				}
				player.NowPosition = 0;
				player.NowOrder = 0;
			}
		}
		int assignedCount = 0;
		// Seniors are grade 2 in months below 4 or from 9 on, and grade 3 otherwise. Up to four of
		// them take positions first.
		int seniorGrade = ((GameData.NowMonth < 4 || GameData.NowMonth >= 9) ? 2 : 3);
		foreach (Player player in players)
		{
			if (assignedCount >= 4)
			{
				break;
			}
			if (player.IsStudent(GameData.NowYear) && player.GetGrade(GameData.NowYear) == seniorGrade && openPositions.Count > 0 && openOrders.Count > 0)
			{
				// A pitcher-trained senior takes position 1 while it is open. Anyone else without
				// a position takes the first open one.
				if (player.TrainingPosition == 1 && openPositions.Contains(1))
				{
					player.NowPosition = 1;
					openPositions.Remove(player.NowPosition);
					assignedCount++;
				}
				else if (player.NowPosition <= 0)
				{
					player.NowPosition = openPositions[0];
					openPositions.Remove(player.NowPosition);
					assignedCount++;
				}
				if (player.NowPosition > 0 && player.NowOrder <= 0)
				{
					// Players at positions 1 and 2 skip the first two remaining orders 6 times in
					// 7. Those are the lowest order numbers still open.
					if (player.NowPosition <= 2 && openOrders.Count > 2 && UnityEngine.Random.Range(0, 7) > 0)
					{
						player.NowOrder = openOrders[UnityEngine.Random.Range(2, openOrders.Count)];
					}
					else
					{
						player.NowOrder = openOrders[UnityEngine.Random.Range(0, openOrders.Count)];
					}
					openOrders.Remove(player.NowOrder);
				}
			}
		}
		// Remaining students fill the leftover positions in list order, with orders drawn evenly.
		foreach (Player player in players)
		{
			if (player.IsStudent(GameData.NowYear) && openPositions.Count > 0 && openOrders.Count > 0)
			{
				if (player.TrainingPosition == 1 && openPositions.Contains(1))
				{
					player.NowPosition = 1;
					openPositions.Remove(player.NowPosition);
				}
				else if (player.NowPosition <= 0)
				{
					player.NowPosition = openPositions[0];
					openPositions.Remove(player.NowPosition);
				}
				if (player.NowPosition > 0 && player.NowOrder <= 0)
				{
					player.NowOrder = openOrders[UnityEngine.Random.Range(0, openOrders.Count)];
					openOrders.Remove(player.NowOrder);
				}
			}
		}
		// Counts players holding a position of 0 or more. Once 18 have been counted, any later
		// player still at 0 drops to -1.
		int memberCount = 0;
		foreach (Player player in players)
		{
			if (memberCount >= 18 && player.NowPosition == 0)
			{
				player.NowPosition = -1;
			}
			if (player.NowPosition >= 0)
			{
				memberCount++;
			}
		}
	}

	/// <summary>
	/// Puts the best current student into batting slot order. Order 1 ranks by speed plus running
	/// skill plus meet; other orders rank by meet plus long hit. The scan starts from the slot's
	/// holder and comparisons are strict, so a tie keeps the holder.
	/// </summary>
	public static void DecideKeyBatter(List<Player> players, int order)
	{
		Player keyBatter = null;
		Player currentKeyBatter = null;
		foreach (Player player in players)
		{
			if (player.IsStudent(GameData.NowYear) && player.NowOrder == order)
			{
				currentKeyBatter = player;
				keyBatter = player;
			}
		}
		foreach (Player player in players)
		{
			if (!player.IsStudent(GameData.NowYear))
			{
				continue;
			}
			if (keyBatter == null)
			{
				keyBatter = player;
			}
			else if (order == 1)
			{
				if (keyBatter.RunSpeed + keyBatter.SkillRunTotal + keyBatter.GetMeet() < player.RunSpeed + player.SkillRunTotal + player.GetMeet())
				{
					keyBatter = player;
				}
			}
			else if (keyBatter.GetMeet() + keyBatter.GetLongHit() < player.GetMeet() + player.GetLongHit())
			{
				keyBatter = player;
			}
		}
		if (keyBatter == null)
		{
			return;
		}
		// If the slot was empty, the best player takes it only when he has a position, and any
		// order he had is replaced.
		if (currentKeyBatter == null && keyBatter.NowPosition > 0)
		{
			keyBatter.NowOrder = order;
		}
		else
		{
			// Stops when the slot was empty or the holder is already the best. It also stops when
			// the holder is at position 1 or 2 and the best player is at 0, so that holder is not
			// benched.
			if (currentKeyBatter == null || keyBatter.Id == currentKeyBatter.Id || !((currentKeyBatter.NowPosition != 1 && currentKeyBatter.NowPosition != 2) || keyBatter.NowPosition != 0))
			{
				return;
			}
			// A best player at position 0 swaps positions with the holder, leaving the holder at
			// 0. Orders are then swapped in every case, so the holder gets the best player's old
			// order.
			if (keyBatter.NowPosition == 0)
			{
				int nowPosition = keyBatter.NowPosition;
				keyBatter.NowPosition = currentKeyBatter.NowPosition;
				currentKeyBatter.NowPosition = nowPosition;
			}
			int nowOrder = keyBatter.NowOrder;
			keyBatter.NowOrder = currentKeyBatter.NowOrder;
			currentKeyBatter.NowOrder = nowOrder;
		}
	}

	/// <summary>
	/// Makes the strongest pitcher-trained student the holder of position 1 and returns him.
	/// Returns null when no students exist.
	/// </summary>
	public static Pitcher DecideAce(List<Player> players)
	{
		Pitcher ace = null;
		Pitcher currentAce = null;
		foreach (Player player in players)
		{
			// Clears any player who has a position but no order, or an order but no position.
			if ((player.NowPosition > 0 && player.NowOrder <= 0) || (player.NowOrder > 0 && player.NowPosition <= 0))
			{
				player.NowPosition = 0;
				player.NowOrder = 0;
			}
			if (player.IsStudent(GameData.NowYear) && player.NowPosition == 1)
			{
				currentAce = (Pitcher)player;
				ace = (Pitcher)player;
			}
		}
		int freeOrder = 0;
		// With no one at position 1, freeOrder ends as the lowest order from 1 to 9 that no
		// student holds, or 0 when all are taken. This works because the downward loop keeps
		// overwriting it.
		if (currentAce == null)
		{
			for (int order = 9; order >= 1; order--)
			{
				bool orderTaken = false;
				foreach (Player player in players)
				{
					if (player.IsStudent(GameData.NowYear) && player.NowOrder == order)
					{
						orderTaken = true;
					}
				}
				if (!orderTaken)
				{
					freeOrder = order;
				}
			}
		}
		// The scan starts from the current ace, or the first student if there is none, and only
		// pitcher-trained students can replace him. The score is ball speed minus arm-angle
		// effect, plus control, total special pitches, half the pickoff skill and the skill bonus.
		foreach (Player player in players)
		{
			if (player.IsStudent(GameData.NowYear))
			{
				if (ace == null)
				{
					ace = (Pitcher)player;
				}
				else if (player.TrainingPosition == 1)
				{
					Pitcher pitcher = (Pitcher)player;
					if (ace.GetBallSpeed() - ace.GetNowArmAngleEffect() + ace.Control + ace.SpecialBallTotal + ace.SkillPickOff / 2 + GetPitchingSkillEffect(ace) < pitcher.GetBallSpeed() - pitcher.GetNowArmAngleEffect() + pitcher.Control + pitcher.SpecialBallTotal + pitcher.SkillPickOff / 2 + GetPitchingSkillEffect(pitcher))
					{
						ace = pitcher;
					}
				}
			}
		}
		if (ace != null)
		{
			if (currentAce == null)
			{
				// Without a current ace, the chosen player takes position 1 only when an order is
				// free, and his previous position and order are overwritten.
				if (freeOrder > 0)
				{
					ace.NowPosition = 1;
					ace.NowOrder = freeOrder;
				}
			}
			else if (ace.Id != currentAce.Id)
			{
				// Otherwise the new ace and the old one trade positions and orders, with the new
				// ace taking position 1.
				int nowPosition = ace.NowPosition;
				int nowOrder = ace.NowOrder;
				ace.NowPosition = 1;
				ace.NowOrder = currentAce.NowOrder;
				currentAce.NowPosition = nowPosition;
				currentAce.NowOrder = nowOrder;
			}
		}
		return ace;
	}

	/// <summary>
	/// Replaces the pitch list. Pitchers draw one pitch at max(r1 + r2 - 3, 1) with r from 1..3, so
	/// 1 comes 6 times in 9, 2 twice and 3 once. They then draw a second pitch at 1..3, dropped if
	/// it repeats the first. Others have an even chance of one pitch at 1..3, and more copies in
	/// the list make a pitch likelier.
	/// </summary>
	private static void InitSpecialBall(Player player, List<SpecialBall> gachaList)
	{
		Pitcher pitcher = (Pitcher)player;
		pitcher.SpecialBallList = new Dictionary<SpecialBall, int>();
		if (pitcher.TrainingPosition == 1)
		{
			int index = UnityEngine.Random.Range(0, gachaList.Count);
			int magnification = Math.Max(UnityEngine.Random.Range(1, 4) + UnityEngine.Random.Range(1, 4) - 3, 1);
			pitcher.SpecialBallList.Add(gachaList[index], magnification);
			index = UnityEngine.Random.Range(0, gachaList.Count);
			if (pitcher.SpecialBallList.ContainsKey(gachaList[index]))
			{
				return;
			}
			pitcher.SpecialBallList.Add(gachaList[index], UnityEngine.Random.Range(1, 4));
		}
		else if (UnityEngine.Random.Range(0, 2) == 1)
		{
			int index = UnityEngine.Random.Range(0, gachaList.Count);
			pitcher.SpecialBallList.Add(gachaList[index], UnityEngine.Random.Range(1, 4));
		}
	}

	/// <summary>
	/// Adds at most one pitch. The cap is grade + (SencePitch - 26) / 5 with truncating division:
	/// grade 2 and SencePitch 31 allow 3, while SencePitch 22 adds 0. The draw is dropped if the
	/// pitch is already owned or two of its category are held.
	/// </summary>
	private static void AddSpecialBall(Player player, List<SpecialBall> gachaList)
	{
		Pitcher pitcher = (Pitcher)player;
		if (pitcher.SpecialBallList.Count >= player.GetGrade(GameData.NowYear) + (pitcher.SencePitch - 26) / 5)
		{
			return;
		}
		int index = UnityEngine.Random.Range(0, gachaList.Count);
		int magnification = Math.Max(UnityEngine.Random.Range(1, 4) + UnityEngine.Random.Range(1, 4) - 3, 1);
		if (!pitcher.SpecialBallList.ContainsKey(gachaList[index]) && pitcher.CountSpecialBallByCategory(gachaList[index].CategoryEnum) < 2)
		{
			pitcher.SpecialBallList.Add(gachaList[index], magnification);
		}
	}

	/// <summary>
	/// Applies one-off growth to the player's own starting roster; rivals go to GrowOtherPlayer
	/// instead. Growth scales with grade through growRate, and with school support through rates of
	/// (Tmp + Money) / 50 capped at 1.
	/// </summary>
	private static void GrowInitial(Player player, Manager manager, School school, bool isRival)
	{
		if (isRival)
		{
			GrowOtherPlayer(player, manager, school);
			return;
		}
		Pitcher pitcher = (Pitcher)player;
		float batRate = Mathf.Min((school.TmpBat + school.Money) / 50f, 1f);
		float fielderRate = Mathf.Min((school.TmpFielder + school.Money) / 50f, 1f);
		float batteryRate = Mathf.Min((school.TmpBattery + school.Money) / 50f, 1f);
		float runRate = Mathf.Min((school.TmpRun + school.Money) / 50f, 1f);
		// gradeLevel 1, 2 and 3 give growRate of about 0.035, 0.47 and 0.90. Flat stats then rise
		// by 0, 7 and 13, and Wisdom by 0, 4 and 9.
		int gradeLevel = Math.Min(pitcher.GetGrade(GameData.NowYear) + 1, 3);
		float growRate = Mathf.Max(0f, gradeLevel / 2.3f - 0.4f);
		pitcher.RunSpeed += Mathf.FloorToInt(growRate * 15f);
		pitcher.ThrowPow += Mathf.FloorToInt(growRate * 15f);
		pitcher.Strength += Mathf.FloorToInt(growRate * 15f);
		pitcher.Toughness += Mathf.FloorToInt(growRate * 15f);
		pitcher.LegPow += Mathf.FloorToInt(growRate * 15f);
		pitcher.Wisdom += Mathf.FloorToInt(growRate * 10f);
		// A fielder in the lineup trains at his lineup position. Position 1 is excluded, so this
		// never makes anyone a pitcher.
		if (pitcher.NowPosition > 1)
		{
			pitcher.TrainingPosition = pitcher.NowPosition;
		}
		switch (pitcher.TrainingPosition)
		{
		case 1:
			// Skills close a fraction of the gap to their sense. SencePitch 30, skill 10, growRate
			// 0.47 and rate 0.8 add round(20 * 0.376) = 8.
			pitcher.SkillPitchDefence += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.SkillPitchDefence) * growRate * fielderRate);
			pitcher.SkillPitching += Mathf.RoundToInt((pitcher.SencePitch - pitcher.SkillPitching) * growRate * batteryRate);
			pitcher.SkillPickOff += Mathf.RoundToInt((pitcher.SencePitch - pitcher.SkillPickOff) * growRate * batteryRate);
			pitcher.ThrowPow += Mathf.RoundToInt((pitcher.ThrowPowLimit - pitcher.ThrowPow) * growRate * 0.6f);
			pitcher.LegPow += Mathf.RoundToInt((pitcher.StrengthLimit - pitcher.LegPow) * growRate * 0.6f);
			break;
		case 2:
			pitcher.SkillCacth += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.SkillCacth) * growRate * batteryRate);
			// Lead is set outright rather than grown: two 5..14 rolls plus gradeLevel * 5 *
			// batteryRate, truncated.
			pitcher.Lead = UnityEngine.Random.Range(5, 15) + UnityEngine.Random.Range(5, 15) + (int)(gradeLevel * 5 * batteryRate);
			pitcher.ThrowPow += Mathf.RoundToInt((pitcher.ThrowPowLimit - pitcher.ThrowPow) * growRate * 0.5f);
			pitcher.SkillInField += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.SkillInField) * growRate * fielderRate);
			break;
		case 3:
			pitcher.Skill1B += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.Skill1B) * growRate * fielderRate);
			pitcher.Strength = Math.Min(120, Mathf.RoundToInt(pitcher.Strength + (10f + school.Money) * growRate));
			pitcher.SkillInField += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.SkillInField) * growRate * fielderRate);
			break;
		case 4:
			pitcher.Skill2B += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.Skill2B) * growRate * fielderRate);
			pitcher.SkillBant += Mathf.RoundToInt((pitcher.SenceBatting - pitcher.SkillBant) * growRate * batRate);
			pitcher.SkillInField += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.SkillInField) * growRate * fielderRate);
			break;
		case 5:
			pitcher.Skill3B += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.Skill3B) * growRate * fielderRate);
			pitcher.SkillInField += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.SkillInField) * growRate * fielderRate);
			break;
		case 6:
			pitcher.SkillSS += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.SkillSS) * growRate * fielderRate);
			pitcher.ThrowPow += Mathf.RoundToInt((pitcher.ThrowPowLimit - pitcher.ThrowPow) * growRate * 0.5f);
			pitcher.SkillInField += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.SkillInField) * growRate * fielderRate);
			break;
		default:
			pitcher.SkillOutField += Mathf.RoundToInt((pitcher.SenceDefence - pitcher.SkillOutField) * growRate * fielderRate);
			pitcher.ThrowPow += Mathf.RoundToInt((pitcher.ThrowPowLimit - pitcher.ThrowPow) * growRate * 0.5f);
			break;
		}
		// Non-pitchers grow batting by batter type; pitchers grow batting and long hit at half
		// rate.
		if (pitcher.TrainingPosition != 1)
		{
			switch (pitcher.GetBatterType())
			{
			case Player.BatterType.MiddleHitter:
				pitcher.SkillBat += Mathf.RoundToInt((pitcher.SenceBatting - pitcher.SkillBat) * growRate * batRate);
				pitcher.SkillLongHit += Mathf.RoundToInt((pitcher.SenceBatting - pitcher.SkillLongHit) * growRate / 2f * batRate);
				pitcher.SkillRun += Mathf.RoundToInt((pitcher.SenceRun - pitcher.SkillRun) * growRate * 0.3f * runRate);
				pitcher.Strength += Mathf.RoundToInt((pitcher.StrengthLimit - pitcher.Strength) * growRate * 0.4f);
				break;
			case Player.BatterType.Slugger:
				pitcher.SkillBat += Mathf.RoundToInt((pitcher.SenceBatting - pitcher.SkillBat) * growRate / 2f * batRate);
				pitcher.SkillLongHit += Mathf.RoundToInt((pitcher.SenceBatting - pitcher.SkillLongHit) * growRate * batRate);
				pitcher.SkillRun += Mathf.RoundToInt((pitcher.SenceRun - pitcher.SkillRun) * growRate * 0.15f * runRate);
				pitcher.Strength += Mathf.RoundToInt((pitcher.StrengthLimit - pitcher.Strength) * growRate * 0.6f);
				break;
			default:
				pitcher.SkillBat += Mathf.RoundToInt((pitcher.SenceBatting - pitcher.SkillBat) * growRate * batRate);
				pitcher.SkillLongHit += Mathf.RoundToInt((pitcher.SenceBatting - pitcher.SkillLongHit) * growRate * 0.25f * batRate);
				pitcher.SkillRun += Mathf.RoundToInt((pitcher.SenceRun - pitcher.SkillRun) * growRate * 0.6f * runRate);
				pitcher.Strength += Mathf.RoundToInt((pitcher.StrengthLimit - pitcher.Strength) * growRate * 0.2f);
				break;
			}
		}
		else
		{
			pitcher.SkillBat += Mathf.RoundToInt((pitcher.SenceBatting - pitcher.SkillBat) * growRate / 2f * batRate);
			pitcher.SkillLongHit += Mathf.RoundToInt((pitcher.SenceBatting - pitcher.SkillLongHit) * growRate / 2f * batRate);
		}
		// Energy is refilled to the grown Toughness.
		pitcher.NowEnergy = pitcher.Toughness;
	}

	/// <summary>
	/// Moves a stat from baseLine toward 112 by managerRate * growRate and caps it at limit. It
	/// then adds growRate * 0.3 of the remaining headroom plus 6, and never returns less than
	/// nowLine. baseLine 40, rates 0.5 and 0.6, limit 100: 62, then 62 + 7 + 6 = 75.
	/// </summary>
	private static int CalcGrowPhisical(float growRate, float managerRate, int baseLine, int nowLine, int limit)
	{
		int grown = Math.Min(Mathf.RoundToInt(baseLine + (112f - baseLine) * (managerRate * growRate)), limit);
		return Math.Max(nowLine, Math.Min(limit, grown + Mathf.RoundToInt((limit - grown) * growRate * 0.3f) + 6));
	}

	/// <summary>
	/// Same shape for skills, aiming at 35 with a bonus of 3. A limit below nowLine returns
	/// nowLine.
	/// </summary>
	private static int CalcGrowSkill(float growRate, float managerRate, int baseLine, int nowLine, int limit)
	{
		int grown = Math.Min(Mathf.RoundToInt(baseLine + (35f - baseLine) * (managerRate * growRate)), limit);
		return Math.Max(nowLine, Math.Min(limit, grown + Mathf.RoundToInt((limit - grown) * growRate * 0.3f) + 3));
	}

	/// <summary>
	/// Sets a rival player's stats for the current month and grade from the school and manager. The
	/// CalcGrow helpers never lower a value, but the position bonuses below can cut a pitcher's
	/// SkillBat.
	/// </summary>
	public static void GrowOtherPlayer(Player player, Manager manager, School school)
	{
		Pitcher pitcher = (Pitcher)player;
		// Coaching rates are (manager skill + Money - 20) / 30, clamped to 0..1. SkillBat 35 and
		// Money 3 give 0.6.
		float batRate = Mathf.Max(Mathf.Min((manager.SkillBat + school.Money - 20) / 30f, 1f), 0f);
		float fielderRate = Mathf.Max(Mathf.Min((manager.SkillFielder + school.Money - 20) / 30f, 1f), 0f);
		float batteryRate = Mathf.Max(Mathf.Min((manager.SkillBattery + school.Money - 20) / 30f, 1f), 0f);
		float runRate = Mathf.Max(Mathf.Min((manager.SkillRun + school.Money - 20) / 30f, 1f), 0f);
		// Lineup players train at their lineup position unless they are trained as pitchers.
		if (pitcher.NowPosition > 0 && pitcher.TrainingPosition != 1)
		{
			pitcher.TrainingPosition = pitcher.NowPosition;
		}
		int schoolLevel = school.Cooporate + school.Money;
		int grade = Math.Min(pitcher.GetGrade(GameData.NowYear), 3);
		// growRate depends on grade and month. The default grade * 0.22 - 0.13 gives 0.09 for
		// grade 1, and months 7 and 8 give grade * 0.2 + 0.4.
		float growRate = grade * 0.22f - 0.13f;
		if (GameData.NowMonth == 6)
		{
			growRate = grade * 0.22f - 0.02f;
			// In month 6, a 1 in 6 chance adds 1 to 6 to Height, capped at 196.
			if (UnityEngine.Random.Range(0, 6) == 0)
			{
				pitcher.Height = Math.Min(196, pitcher.Height + UnityEngine.Random.Range(1, 7));
			}
		}
		else if (GameData.NowMonth == 7 || GameData.NowMonth == 8)
		{
			growRate = grade * 0.2f + 0.4f;
		}
		else if (GameData.NowMonth >= 9)
		{
			growRate = grade * 0.2f + 0.2f;
		}
		else if (GameData.NowMonth == 2 || GameData.NowMonth == 3)
		{
			growRate = grade * 0.2f + 0.43f;
		}
		else if (GameData.NowMonth == 10 || GameData.NowMonth == 11)
		{
			growRate = grade * 0.2f + 0.31f;
		}
		// humanityRate is not clamped: Humanity 8 and Money 4 give 0.6, and larger values can
		// exceed 1. The limit still caps the results.
		float humanityRate = manager.Humanity / 20f + school.Money / 20f;
		// Physical stats start from twice the school level plus 20, or plus 40 for Toughness.
		// Wisdom and bunting have fixed ceilings, and batting grows 10% faster.
		pitcher.RunSpeed = CalcGrowPhisical(growRate, runRate, schoolLevel * 2 + 20, pitcher.RunSpeed, pitcher.RunSpeedLimit);
		pitcher.ThrowPow = CalcGrowPhisical(growRate, batteryRate, schoolLevel * 2 + 20, pitcher.ThrowPow, pitcher.ThrowPowLimit);
		pitcher.Strength = CalcGrowPhisical(growRate, humanityRate, schoolLevel * 2 + 20, pitcher.Strength, pitcher.StrengthLimit);
		pitcher.LegPow = CalcGrowPhisical(growRate, humanityRate, schoolLevel * 2 + 20, pitcher.LegPow, pitcher.StrengthLimit);
		pitcher.Toughness = CalcGrowPhisical(growRate, humanityRate, schoolLevel * 2 + 40, pitcher.Toughness, pitcher.ToughnessLimit);
		pitcher.Wisdom = CalcGrowSkill(growRate, runRate, schoolLevel, pitcher.Wisdom, school.Money * 2 + 20);
		pitcher.SkillRun = CalcGrowSkill(growRate, runRate, schoolLevel, pitcher.SkillRun, pitcher.SenceRun);
		pitcher.SkillBant = CalcGrowSkill(growRate, runRate, schoolLevel, pitcher.SkillBant, 40);
		pitcher.SkillBat = CalcGrowSkill(growRate * 1.1f, batRate, schoolLevel, pitcher.SkillBat, pitcher.SenceBatting);
		pitcher.SkillLongHit = CalcGrowSkill(growRate * 1.1f, batRate, schoolLevel, pitcher.SkillLongHit, pitcher.SenceBatting);
		if (pitcher.TrainingPosition == 1 && pitcher.SpecialBallList.Count > 0)
		{
			// Pitch points are spent over the pitches in order: each pitch below the remaining
			// points is raised toward 3, and its new value is subtracted. With 4 points and
			// pitches at 1 and 3, the first becomes 3 leaving 1, and the second is untouched.
			int ballPoints = 2 + Mathf.RoundToInt(7f * growRate * batteryRate);
			List<SpecialBall> balls = new List<SpecialBall>();
			// The keys are copied first so the values can be rewritten while looping.
			foreach (SpecialBall ball in pitcher.SpecialBallList.Keys)
			{
				balls.Add(ball);
			}
			foreach (SpecialBall ball in balls)
			{
				if (pitcher.SpecialBallList[ball] < ballPoints)
				{
					pitcher.SpecialBallList[ball] = Math.Min(pitcher.SpecialBallList[ball] + ballPoints, 3);
					ballPoints -= pitcher.SpecialBallList[ball];
				}
				if (ballPoints <= 0)
				{
					break;
				}
			}
		}
		pitcher.SkillInField = CalcGrowSkill(growRate, fielderRate, schoolLevel, pitcher.SkillInField, pitcher.SenceDefence);
		pitcher.SkillPitchDefence = CalcGrowSkill(growRate, fielderRate, schoolLevel, pitcher.SkillPitchDefence, pitcher.SenceDefence);
		pitcher.SkillCacth = CalcGrowSkill(growRate, fielderRate, schoolLevel, pitcher.SkillCacth, pitcher.SenceDefence);
		pitcher.Skill1B = CalcGrowSkill(growRate, fielderRate, schoolLevel, pitcher.Skill1B, pitcher.SenceDefence);
		pitcher.Skill2B = CalcGrowSkill(growRate, fielderRate, schoolLevel, pitcher.Skill2B, pitcher.SenceDefence);
		pitcher.Skill3B = CalcGrowSkill(growRate, fielderRate, schoolLevel, pitcher.Skill3B, pitcher.SenceDefence);
		pitcher.SkillSS = CalcGrowSkill(growRate, fielderRate, schoolLevel, pitcher.SkillSS, pitcher.SenceDefence);
		pitcher.SkillOutField = CalcGrowSkill(growRate, fielderRate, schoolLevel, pitcher.SkillOutField, pitcher.SenceDefence);
		// Position bonuses multiply stats after growth, each capped by its limit or sense. For
		// example, ThrowPow 50 times 6 / 5 is 60.
		switch (pitcher.TrainingPosition)
		{
		case 1:
			pitcher.SkillPitching = CalcGrowSkill(growRate * 0.8f, batteryRate, schoolLevel, pitcher.SkillPitching, pitcher.SencePitch);
			pitcher.SkillPickOff = CalcGrowSkill(growRate * 0.8f, batteryRate, schoolLevel, pitcher.SkillPickOff, pitcher.SencePitch);
			// Pitchers lose a tenth of their batting skill.
			pitcher.SkillBat = pitcher.SkillBat * 9 / 10;
			pitcher.ThrowPow = Math.Min(pitcher.ThrowPowLimit, pitcher.ThrowPow * 6 / 5);
			pitcher.LegPow = Math.Min(pitcher.StrengthLimit, pitcher.LegPow * 6 / 5);
			pitcher.Toughness = Math.Min(pitcher.ToughnessLimit, pitcher.Toughness * 5 / 4);
			pitcher.GrowArmAngle(growRate * batteryRate, limited: true);
			break;
		case 2:
			pitcher.Lead = CalcGrowSkill(growRate, batteryRate, schoolLevel, pitcher.Lead, school.Money + 30);
			pitcher.ThrowPow = Math.Min(pitcher.ThrowPowLimit, pitcher.ThrowPow * 11 / 10);
			pitcher.SkillCacth = Math.Min(pitcher.SenceDefence, pitcher.SkillCacth * 11 / 10);
			break;
		case 3:
			pitcher.SkillLongHit = Math.Min(pitcher.SenceBatting, pitcher.SkillLongHit * 6 / 5);
			pitcher.Strength = Math.Min(pitcher.StrengthLimit, pitcher.Strength * 6 / 5);
			break;
		case 4:
			pitcher.SkillBat = Math.Min(pitcher.SenceBatting, pitcher.SkillBat * 6 / 5);
			pitcher.SkillBant = Math.Min(40, pitcher.SkillBant * 6 / 5);
			break;
		case 5:
			pitcher.SkillBat = Math.Min(pitcher.SenceBatting, pitcher.SkillBat * 6 / 5);
			pitcher.SkillLongHit = Math.Min(pitcher.SenceBatting, pitcher.SkillLongHit * 6 / 5);
			break;
		case 6:
			pitcher.ThrowPow = Math.Min(pitcher.ThrowPowLimit, pitcher.ThrowPow * 105 / 100);
			pitcher.SkillSS = Math.Min(pitcher.SenceDefence, pitcher.SkillSS * 125 / 100);
			break;
		default:
			pitcher.ThrowPow = Math.Min(pitcher.ThrowPowLimit, pitcher.ThrowPow * 11 / 10);
			pitcher.RunSpeed = Math.Min(pitcher.RunSpeedLimit, pitcher.RunSpeed * 6 / 5);
			pitcher.SkillLongHit = Math.Min(pitcher.SenceBatting, pitcher.SkillLongHit * 6 / 5);
			break;
		}
		// Pitchers get floors of 18 pitching skill and 68 leg power, applied after the caps above.
		if (pitcher.TrainingPosition == 1)
		{
			pitcher.SkillPitching = Math.Max(pitcher.SkillPitching, 18);
			pitcher.LegPow = Math.Max(pitcher.LegPow, 68);
		}
		pitcher.NowEnergy = pitcher.Toughness;
	}

	/// <summary>
	/// Sums two even rolls from the angle's min to max, both inclusive because of the + 1. An
	/// unmatched angle gives 0.
	/// </summary>
	public static int CreateArmAngleEffect(Pitcher.ArmAngle angle)
	{
		switch (angle)
		{
		case Pitcher.ArmAngle.Over:
			return UnityEngine.Random.Range(Pitcher.ARM_ANGLE_EFFECT_OVER_MIN, Pitcher.ARM_ANGLE_EFFECT_OVER_MAX + 1) + UnityEngine.Random.Range(Pitcher.ARM_ANGLE_EFFECT_OVER_MIN, Pitcher.ARM_ANGLE_EFFECT_OVER_MAX + 1);
		case Pitcher.ArmAngle.Quarter3:
			return UnityEngine.Random.Range(Pitcher.ARM_ANGLE_EFFECT_3Q_MIN, Pitcher.ARM_ANGLE_EFFECT_3Q_MAX + 1) + UnityEngine.Random.Range(Pitcher.ARM_ANGLE_EFFECT_3Q_MIN, Pitcher.ARM_ANGLE_EFFECT_3Q_MAX + 1);
		case Pitcher.ArmAngle.Side:
			return UnityEngine.Random.Range(Pitcher.ARM_ANGLE_EFFECT_SIDE_MIN, Pitcher.ARM_ANGLE_EFFECT_SIDE_MAX + 1) + UnityEngine.Random.Range(Pitcher.ARM_ANGLE_EFFECT_SIDE_MIN, Pitcher.ARM_ANGLE_EFFECT_SIDE_MAX + 1);
		case Pitcher.ArmAngle.Under:
			return UnityEngine.Random.Range(Pitcher.ARM_ANGLE_EFFECT_UNDER_MIN, Pitcher.ARM_ANGLE_EFFECT_UNDER_MAX + 1) + UnityEngine.Random.Range(Pitcher.ARM_ANGLE_EFFECT_UNDER_MIN, Pitcher.ARM_ANGLE_EFFECT_UNDER_MAX + 1);
		default:
			return 0;
		}
	}

	/// <summary>
	/// Builds a pool for each of the four arm angles. CreatePlayer and AddPositionData index it by
	/// a pitcher's angle, so all four keys must be present.
	/// </summary>
	public static Dictionary<Pitcher.ArmAngle, List<SpecialBall>> CreateSpecialBallGacha()
	{
		Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary = new Dictionary<Pitcher.ArmAngle, List<SpecialBall>>();
		List<SpecialBall> overGachaList = CreateSpecialBallGacha(Pitcher.ArmAngle.Over);
		List<SpecialBall> quarter3GachaList = CreateSpecialBallGacha(Pitcher.ArmAngle.Quarter3);
		List<SpecialBall> sideGachaList = CreateSpecialBallGacha(Pitcher.ArmAngle.Side);
		List<SpecialBall> underGachaList = CreateSpecialBallGacha(Pitcher.ArmAngle.Under);
		specialBallGachaDictionary.Add(Pitcher.ArmAngle.Over, overGachaList);
		specialBallGachaDictionary.Add(Pitcher.ArmAngle.Quarter3, quarter3GachaList);
		specialBallGachaDictionary.Add(Pitcher.ArmAngle.Side, sideGachaList);
		specialBallGachaDictionary.Add(Pitcher.ArmAngle.Under, underGachaList);
		return specialBallGachaDictionary;
	}

	/// <summary>
	/// Builds a weighted draw list: each allowed pitch appears Rarity times, so Rarity 0 never
	/// appears and higher Rarity is drawn more often. Over drops Sinker. Side drops VSlider, Fork,
	/// Split and ForkSpecial. Under drops those and KnuckleCurve, and Quarter3 keeps everything.
	/// </summary>
	public static List<SpecialBall> CreateSpecialBallGacha(Pitcher.ArmAngle armAngle)
	{
		List<SpecialBall> gachaList = new List<SpecialBall>();
		Dictionary<int, SpecialBall> allSpecialBalls = GameData.GetAllSpecialBalls();
		foreach (SpecialBall ball in allSpecialBalls.Values)
		{
			switch (armAngle)
			{
			case Pitcher.ArmAngle.Over:
				if (ball.SpecialBallEnum == SpecialBall.BallEnum.Sinker)
				{
					continue;
				}
				break;
			case Pitcher.ArmAngle.Side:
				if (ball.SpecialBallEnum == SpecialBall.BallEnum.VSlider || ball.SpecialBallEnum == SpecialBall.BallEnum.Fork || ball.SpecialBallEnum == SpecialBall.BallEnum.Split)
				{
					continue;
				}
				if (ball.SpecialBallEnum == SpecialBall.BallEnum.ForkSpecial)
				{
					continue;
				}
				break;
			case Pitcher.ArmAngle.Under:
				if (ball.SpecialBallEnum == SpecialBall.BallEnum.VSlider || ball.SpecialBallEnum == SpecialBall.BallEnum.Fork || ball.SpecialBallEnum == SpecialBall.BallEnum.Split || ball.SpecialBallEnum == SpecialBall.BallEnum.ForkSpecial)
				{
					continue;
				}
				if (ball.SpecialBallEnum == SpecialBall.BallEnum.KnuckleCurve)
				{
					continue;
				}
				break;
			}
			int rarity = ball.Rarity;
			// A Side Slider gets half again its rarity, rounded down, so 3 becomes 4.
			if (armAngle == Pitcher.ArmAngle.Side && ball.SpecialBallEnum == SpecialBall.BallEnum.Slider)
			{
				rarity = rarity * 3 / 2;
			}
			for (int i = 0; i < rarity; i++)
			{
				gachaList.Add(ball);
			}
		}
		return gachaList;
	}

	/// <summary>
	/// Rebuilds plan slots 1 to 7 for the player's own roster. Each slot clears every place, then
	/// puts pepper at place 4, or at 1, 2 or 3 for the first of items 1, 2 and 3 the school holds.
	/// Running goes at place 6, and each player is then sent to one of those two places.
	/// </summary>
	public static void CreateTrainingDatas()
	{
		Player captain = GameData.GetMyPlayers().Find((Player x) => x.CaptainInt == 1);
		Player subCaptain = GameData.GetMyPlayers().Find((Player x) => x.CaptainInt == 2);
		for (int i = 1; i <= 7; i++)
		{
			Dictionary<int, TrainingStrategy> plans = new Dictionary<int, TrainingStrategy>();
			Dictionary<int, Person> leaders = new Dictionary<int, Person>();
			for (int j = 1; j <= TrainingSceneScript.MAX_PLACES; j++)
			{
				plans[j] = null;
				leaders[j] = null;
			}
			int pepperPlace = 4;
			if (GameData.GetMySchool().hasItem(1))
			{
				pepperPlace = 1;
			}
			else if (GameData.GetMySchool().hasItem(2))
			{
				pepperPlace = 2;
			}
			else if (GameData.GetMySchool().hasItem(3))
			{
				pepperPlace = 3;
			}
			plans[pepperPlace] = GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Pepper);
			plans[6] = GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Running);
			bool firstRunnerAssigned = false;
			// Place 6 gets the sub-captain, or the captain when there is none, plus the first
			// player reached who is not sent there that way. Training positions 1 and 2 and
			// Toughness of 80 or more go to pepper, and the rest run. Dictionary.Add throws if a
			// player's TrainingDic already has that slot.
			foreach (Player myPlayer in GameData.GetMyPlayers())
			{
				if (subCaptain != null && myPlayer.Id == subCaptain.Id)
				{
					myPlayer.TrainingDic.Add(i, 6);
				}
				else if (subCaptain == null && captain != null && myPlayer.Id == captain.Id)
				{
					myPlayer.TrainingDic.Add(i, 6);
				}
				else if (!firstRunnerAssigned)
				{
					firstRunnerAssigned = true;
					myPlayer.TrainingDic.Add(i, 6);
				}
				else if (myPlayer.TrainingPosition <= 2)
				{
					myPlayer.TrainingDic.Add(i, pepperPlace);
				}
				else if (myPlayer.Toughness >= 80)
				{
					myPlayer.TrainingDic.Add(i, pepperPlace);
				}
				else
				{
					myPlayer.TrainingDic.Add(i, 6);
				}
			}
			// The running place is led by the sub-captain, else the captain, else nobody.
			if (subCaptain != null)
			{
				leaders[6] = subCaptain;
			}
			else if (captain != null)
			{
				leaders[6] = captain;
			}
			GameData.TrainingPlans[i] = plans;
			GameData.TrainingLeaders[i] = leaders;
		}
	}

	/// <summary>
	/// Sends first-year players to running at place 6 in every plan slot, restoring the running
	/// plan there if it was empty. It reads existing plans, so slots 1 to 7 must already be filled,
	/// and each player's TrainingDic must lack those keys.
	/// </summary>
	public static void AddNewStudentTrainingDatas(List<Player> playerList)
	{
		for (int i = 1; i <= 7; i++)
		{
			Dictionary<int, TrainingStrategy> plans = GameData.TrainingPlans[i];
			if (plans[6] == null)
			{
				plans[6] = GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Running);
			}
			foreach (Player player in playerList)
			{
				if (player.GetGrade(GameData.NowYear) == 1)
				{
					player.TrainingDic.Add(i, 6);
				}
			}
		}
	}

	/// <summary>
	/// Each call resets the school's countered rival, then may mark the player's school as
	/// countered and add one team skill.
	/// </summary>
	public static void AddOtherSkill(Manager manager)
	{
		manager.SchoolBelong.CounteredRivalId = 0;
		// Idea check: gives up when Idea is at most a roll from -5 to 9. Idea 4 gives up 6 times
		// in 15, and Idea 10 never does.
		if (manager.Idea <= UnityEngine.Random.Range(0, 15) - 5)
		{
			return;
		}
		// Popular 10 beats a 0..5 roll 2 times in 6, while Popular 8 or less never does. A second
		// Idea check follows the marking.
		if ((float)(GameData.GetMySchool().Popular - 8) > UnityEngine.Random.Range(0, 6))
		{
			manager.SchoolBelong.CounteredRivalId = GameData.GetMySchool().Id;
			if (manager.Idea <= UnityEngine.Random.Range(0, 15) - 5)
			{
				return;
			}
		}
		// A rival in the same state as the player's school holds at most one team skill and others
		// two. Any school with Cooporate 9 or more holds two.
		int maxTeamSkills = ((manager.SchoolBelong.StateId != GameData.GetMySchool().StateId) ? 2 : 1);
		if (manager.SchoolBelong.Cooporate >= 9)
		{
			maxTeamSkills = 2;
		}
		if (manager.SchoolBelong.TeamSkills.Count >= maxTeamSkills)
		{
			return;
		}
		// Rolls one of five counters evenly. Rolling a skill already held adds nothing.
		int roll = UnityEngine.Random.Range(1, 6);
		TeamSkill teamSkill = TeamSkill.None;
		switch (roll)
		{
		case 1:
			teamSkill = TeamSkill.CounterLeftArm;
			break;
		case 2:
			teamSkill = TeamSkill.CounterFallBall;
			break;
		case 3:
			teamSkill = TeamSkill.CounterMovingBall;
			break;
		case 4:
			teamSkill = TeamSkill.CounterRightSide;
			break;
		case 5:
			teamSkill = TeamSkill.CounterSlider;
			break;
		}
		if (teamSkill != TeamSkill.None && !manager.SchoolBelong.TeamSkills.Contains(teamSkill))
		{
			manager.SchoolBelong.TeamSkills.Add(teamSkill);
		}
	}

	public static void AddOtherSkills(List<Manager> managers)
	{
		foreach (Manager manager in managers)
		{
			AddOtherSkill(manager);
		}
	}

	/// <summary>
	/// Gives each school without a uniform a random one; existing uniforms are kept.
	/// </summary>
	public static void SetOtherUniforms(List<School> schools)
	{
		foreach (School school in schools)
		{
			if (school.Uniform != null)
			{
				continue;
			}
			school.Uniform = new Uniform();
			// Design 0 comes 7 times in 10 (rolls 0 and 4..9), design 1 twice (rolls 1 and 3) and
			// design 2 once.
			int roll = UnityEngine.Random.Range(0, 10);
			if (roll == 3)
			{
				roll = 1;
			}
			else if (roll > 3)
			{
				roll = 0;
			}
			school.Uniform.BaseDesign = (Uniform.Design)Enum.ToObject(typeof(Uniform.Design), roll);
			school.Uniform.Color1 = RandomColor();
			school.Uniform.Color2 = RandomColor();
			// The base colour is white half the time, and otherwise light yellow, grey or blue at
			// one sixth each.
			roll = UnityEngine.Random.Range(0, 6);
			switch (roll)
			{
			case 0:
				school.Uniform.ColorBase = Color.white;
				break;
			case 1:
				school.Uniform.ColorBase = COLOR_LIGHT_YELLOW;
				break;
			case 2:
				school.Uniform.ColorBase = COLOR_GLAY;
				break;
			case 3:
				school.Uniform.ColorBase = COLOR_BLUE;
				break;
			default:
				school.Uniform.ColorBase = Color.white;
				break;
			}
			// Each trim part takes option 0, 1 or 2 evenly.
			roll = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorBrim = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), roll);
			roll = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorCap = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), roll);
			roll = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorLogo = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), roll);
			roll = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorPattern = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), roll);
			roll = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorSox = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), roll);
			roll = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorUnder = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), roll);
			school.Uniform.Logo = school.Name;
		}
	}

	/// <summary>
	/// Builds a colour from stepped 0..255 channel values scaled to Unity's 0..1 range. Red is
	/// weighted toward 0 and 255. Green's top value drops to 0 when red came from roll 6, and
	/// blue's top value drops to 0 when red rolled 6 or green rolled 5.
	/// </summary>
	private static Color RandomColor()
	{
		int redRoll = UnityEngine.Random.Range(0, 7);
		float red = 0f;
		switch (redRoll)
		{
		case 0:
		case 1:
			red = 0f;
			break;
		case 2:
			red = 40f;
			break;
		case 3:
			red = 120f;
			break;
		case 4:
			red = 160f;
			break;
		default:
			red = 255f;
			break;
		}
		int greenRoll = UnityEngine.Random.Range(0, 6);
		float green = 0f;
		switch (greenRoll)
		{
		case 0:
		case 1:
			green = 0f;
			break;
		case 2:
			green = 40f;
			break;
		case 3:
			green = 80f;
			break;
		default:
			// redRoll 6 with greenRoll 5 and blueRoll 7 gives (1, 0, 0).
			green = ((redRoll != 6) ? 180f : 0f);
			break;
		}
		int blueRoll = UnityEngine.Random.Range(0, 8);
		float blue = 30f;
		switch (blueRoll)
		{
		case 0:
		case 1:
			blue = 30f;
			break;
		case 2:
			blue = 60f;
			break;
		case 3:
			blue = 100f;
			break;
		case 4:
			blue = 160f;
			break;
		case 5:
			blue = 210f;
			break;
		default:
			blue = ((redRoll != 6 && greenRoll != 5) ? 240f : 0f);
			break;
		}
		return new Color(red / 255f, green / 255f, blue / 255f);
	}
}
