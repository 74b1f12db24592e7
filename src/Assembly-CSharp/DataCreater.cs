using System;
using System.Collections.Generic;
using UnityEngine;

public class DataCreater
{
	public static Color COLOR_LIGHT_YELLOW = new Color(1f, 0.9882353f, 0.8627451f);

	public static Color COLOR_GLAY = new Color(0.9019608f, 0.9019608f, 0.9019608f);

	public static Color COLOR_BLUE = new Color(0.8509804f, 0.91764706f, 0.9529412f);

	public static List<Manager> CreateManagerDatas(List<School> schools)
	{
		List<Manager> list = new List<Manager>();
		NameDao nameDao = new NameDao();
		string[] firstNames = nameDao.LoadAllFirstNames();
		string[] lastNames = nameDao.LoadAllLastNames();
		foreach (School school in schools)
		{
			Manager item = InitManager(school, firstNames, lastNames);
			list.Add(item);
		}
		return list;
	}

	private static Manager InitManager(School school, string[] firstNames, string[] lastNames)
	{
		Manager manager = new Manager();
		manager.Character = UnityEngine.Random.Range(0, 4);
		manager.Humanity = UnityEngine.Random.Range(0, 3) + UnityEngine.Random.Range(0, 3) + school.Cooporate / 2 + 1;
		manager.Idea = UnityEngine.Random.Range(0, 5) + UnityEngine.Random.Range(0, 5) + 2;
		manager.NameFirst = firstNames[UnityEngine.Random.Range(0, firstNames.Length)];
		manager.NameLast = lastNames[UnityEngine.Random.Range(0, lastNames.Length)];
		int num = 0;
		if (school.Cooporate >= 6 && UnityEngine.Random.Range(0, 10) == 0)
		{
			num = 2;
		}
		else if (UnityEngine.Random.Range(0, 7) == 0)
		{
			num = 1;
		}
		manager.SchoolBelong = school;
		if (num == 2)
		{
			manager.SkillBat = UnityEngine.Random.Range(0, 11) + 30;
			manager.SkillBattery = UnityEngine.Random.Range(0, 11) + 30;
			manager.SkillFielder = UnityEngine.Random.Range(0, 11) + 30;
			manager.SkillRun = UnityEngine.Random.Range(0, 11) + 30;
		}
		else
		{
			manager.SkillBat = Math.Min(40, school.TmpBat + UnityEngine.Random.Range(0, 7) - 3);
			manager.SkillBattery = Math.Min(40, school.TmpBattery + UnityEngine.Random.Range(0, 7) - 3);
			manager.SkillFielder = Math.Min(40, school.TmpFielder + UnityEngine.Random.Range(0, 7) - 3);
			manager.SkillRun = Math.Min(40, school.TmpRun + UnityEngine.Random.Range(0, 7) - 3);
		}
		if (num == 1)
		{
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

	public static List<Player> InitAllPlayerList(List<Manager> managers, Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary)
	{
		List<Player> list = new List<Player>();
		foreach (Manager manager in managers)
		{
			List<Player> collection = InitPlayerList(manager.SchoolBelong, true, manager, specialBallGachaDictionary, manager.SchoolBelong.Id * 100);
			list.AddRange(collection);
		}
		return list;
	}

	public static List<Player> InitPlayerList(School school, bool isRival, Manager manager, Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary, int startId = 1, int enterYear = -1)
	{
		List<Player> list = new List<Player>();
		NameDao nameDao = new NameDao();
		string[] firstNames = nameDao.LoadAllFirstNames();
		string[] lastNames = nameDao.LoadAllLastNames();
		int num = 7 + school.Popular;
		if (enterYear > 0)
		{
			num = 4 + school.Popular / 2;
		}
		else if (isRival)
		{
			num = 12 + school.Popular * 3 / 2;
		}
		for (int i = 0; i < num; i++)
		{
			list.Add(CreatePlayer(startId + i, school, enterYear, firstNames, lastNames, specialBallGachaDictionary));
			if (enterYear <= 0)
			{
				if ((isRival && enterYear < 0 && i == num / 3 - 1) || (isRival && enterYear < 1 && i == num * 2 / 3 - 1) || (!isRival && enterYear < 0 && i == num / 2 - 1))
				{
					enterYear++;
				}
			}
		}
		if (enterYear <= 0 | isRival)
		{
			AddPositionData(list, specialBallGachaDictionary);
		}
		if (enterYear > 0 && !isRival)
		{
			AddNewStudentTrainingDatas(list);
		}
		if (enterYear <= 0 || isRival)
		{
			foreach (Player player in list)
			{
				GrowInitial(player, manager, school, isRival);
			}
		}
		if (isRival)
		{
			DecideAce(list);
		}
		return list;
	}

	private static int GetMaxEnterYear()
	{
		int result = -1;
		foreach (Player myPlayer in GameData.GetMyPlayers())
		{
			if (myPlayer.EnterYear > result)
			{
				result = myPlayer.EnterYear;
			}
		}
		return result;
	}

	private static int GetMinEnterYear()
	{
		int num = 99;
		foreach (Player myPlayer in GameData.GetMyPlayers())
		{
			if (myPlayer.EnterYear < num)
			{
				num = myPlayer.EnterYear;
			}
		}
		return num;
	}

	private static int GetMaxId()
	{
		int num = -1;
		foreach (Player myPlayer in GameData.GetMyPlayers())
		{
			if (myPlayer.Id > num)
			{
				num = myPlayer.Id;
			}
		}
		return num;
	}

	public static List<Player> CreatePlayers(School school, int max)
	{
		List<Player> list = new List<Player>();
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
			player.Motivation = 20;
			list.Add(player);
		}
		return list;
	}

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
		pitcher.Height = Math.Max(155, Math.Min(188, 144 + UnityEngine.Random.Range(school.Cooporate, 23) + UnityEngine.Random.Range(school.Cooporate, 23)));
		pitcher.Width = UnityEngine.Random.Range(0, 2) + UnityEngine.Random.Range(0, 2);
		int num = school.Popular;
		if (school.PopularSummer > 0 && UnityEngine.Random.Range(0, 2) == 1)
		{
			num = school.PopularSummer;
		}
		pitcher.Wisdom = UnityEngine.Random.Range(num, 20) + UnityEngine.Random.Range(0, num);
		if (UnityEngine.Random.Range(0, 5) >= 4)
		{
			pitcher.ThrowHand = 1;
		}
		else
		{
			pitcher.ThrowHand = 0;
		}
		int num2 = UnityEngine.Random.Range(0, 5 + num);
		if (num2 >= 8)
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
		else if (num2 == 0)
		{
			pitcher.BatHand = 0;
		}
		else
		{
			pitcher.BatHand = pitcher.ThrowHand;
		}
		num2 = UnityEngine.Random.Range(0, 5);
		if (num2 == 4)
		{
			pitcher.SetBatterType(Player.BatterType.Slugger);
		}
		else if (num2 >= 2)
		{
			pitcher.SetBatterType(Player.BatterType.MiddleHitter);
		}
		else
		{
			pitcher.SetBatterType(Player.BatterType.Average);
		}
		int num3 = 45 + school.Cooporate * 8 / 5;
		if (UnityEngine.Random.Range(0, 5) == 0)
		{
			num3 = 61;
		}
		pitcher.ThrowPowLimit = Math.Min(120, 40 + school.Cooporate * 2 + Math.Abs(UnityEngine.Random.Range(25, num3) + UnityEngine.Random.Range(25, num3) - (40 + school.Cooporate * 2)));
		pitcher.StrengthLimit = Math.Min(120, 50 + school.Cooporate * 2 + Math.Abs(UnityEngine.Random.Range(25, num3) + UnityEngine.Random.Range(25, num3) + 10 + pitcher.Width * 8 - (50 + school.Cooporate * 2)));
		pitcher.RunSpeedLimit = Math.Min(120, 30 + school.Cooporate * 2 + Math.Abs(UnityEngine.Random.Range(20, num3) + UnityEngine.Random.Range(20, num3) + 5 - pitcher.Width * 8 - (30 + school.Cooporate * 2)));
		pitcher.ToughnessLimit = Math.Min(120, 64 + Math.Abs(UnityEngine.Random.Range(30, 66) + UnityEngine.Random.Range(32, 66) - 64));
		pitcher.Toughness = UnityEngine.Random.Range(Math.Max(pitcher.ToughnessLimit / 2, school.Cooporate * 7), pitcher.ToughnessLimit - 8);
		pitcher.ThrowPow = UnityEngine.Random.Range(Math.Max(pitcher.ThrowPowLimit * 6 / 10, school.Cooporate * 6), pitcher.ThrowPowLimit - 8);
		pitcher.Strength = UnityEngine.Random.Range(Math.Max(pitcher.StrengthLimit / 2, school.Cooporate * 7), pitcher.StrengthLimit - 8);
		pitcher.LegPow = UnityEngine.Random.Range(Math.Max(pitcher.StrengthLimit / 2, school.Cooporate * 6), pitcher.StrengthLimit - 8);
		pitcher.RunSpeed = UnityEngine.Random.Range(Math.Max(pitcher.RunSpeedLimit / 2, school.Cooporate * 4), pitcher.RunSpeedLimit - 8);
		pitcher.NowEnergy = pitcher.Toughness;
		int num4 = 11 + num;
		if (UnityEngine.Random.Range(0, 5) == 0)
		{
			num4 = 21;
		}
		pitcher.SenceBatting = 20 + Math.Abs(UnityEngine.Random.Range(num, num4) + UnityEngine.Random.Range(num * 3 / 2, num4) - 20);
		pitcher.SenceDefence = 20 + Math.Abs(UnityEngine.Random.Range(num, num4) + UnityEngine.Random.Range(num * 3 / 2, num4) - 20);
		pitcher.SencePitch = 20 + Math.Abs(UnityEngine.Random.Range(num, num4) + UnityEngine.Random.Range(num * 3 / 2, num4) - 20);
		pitcher.SenceRun = 20 + Math.Abs(UnityEngine.Random.Range(num, num4) + UnityEngine.Random.Range(num * 3 / 2, num4) - 20);
		int num5 = Math.Max(num * 2 - 8, 0);
		int num6 = Math.Max(num * 12 / 5 + 8, 0);
		if (school.SchoolTypeEnum == School.SchoolType.PRIVATE)
		{
			num5 += school.Money;
			num6 += school.Money * 2 / 3;
		}
		if (UnityEngine.Random.Range(0, 6) == 0 && num6 < 32)
		{
			num6 = 32;
		}
		pitcher.SkillPitchDefence = UnityEngine.Random.Range(num5, pitcher.SenceDefence * num6 / 40 * 4 / 5);
		pitcher.SkillCacth = UnityEngine.Random.Range(num5, pitcher.SenceDefence * num6 / 40 * 4 / 5);
		pitcher.Skill1B = UnityEngine.Random.Range(num5, pitcher.SenceDefence * num6 / 40 * 4 / 5);
		pitcher.Skill2B = UnityEngine.Random.Range(num5, pitcher.SenceDefence * num6 / 40 * 4 / 5);
		pitcher.Skill3B = UnityEngine.Random.Range(num5, pitcher.SenceDefence * num6 / 40 * 4 / 5);
		pitcher.SkillSS = UnityEngine.Random.Range(num5, pitcher.SenceDefence * num6 / 40 * 4 / 5);
		pitcher.SkillInField = UnityEngine.Random.Range(num5, pitcher.SenceDefence * num6 / 40);
		pitcher.SkillOutField = UnityEngine.Random.Range(num5, pitcher.SenceDefence * num6 / 40);
		pitcher.SkillBat = UnityEngine.Random.Range(num5, pitcher.SenceBatting * num6 / 40);
		pitcher.SkillBant = UnityEngine.Random.Range(num5, pitcher.SenceBatting * num6 / 40);
		pitcher.SkillRun = UnityEngine.Random.Range(num5, pitcher.SenceRun * num6 / 40);
		pitcher.SkillLongHit = UnityEngine.Random.Range(num5, pitcher.SenceBatting * num6 / 40);
		pitcher.SkillPitching = UnityEngine.Random.Range(num5, pitcher.SencePitch * num6 / 40 * 4 / 5);
		pitcher.SkillPickOff = UnityEngine.Random.Range(num5, pitcher.SencePitch * num6 / 40 * 4 / 5);
		int num7 = UnityEngine.Random.Range(0, 10);
		if (num7 == 9)
		{
			pitcher.ArmAngleEnum = Pitcher.ArmAngle.Under;
			pitcher.ArmAngleEffectUnder = CreateArmAngleEffect(pitcher.ArmAngleEnum);
		}
		else if (num7 >= 7)
		{
			pitcher.ArmAngleEnum = Pitcher.ArmAngle.Side;
			pitcher.ArmAngleEffectSide = CreateArmAngleEffect(pitcher.ArmAngleEnum);
		}
		else if (num7 >= 4)
		{
			pitcher.ArmAngleEnum = Pitcher.ArmAngle.Quarter3;
			pitcher.ArmAngleEffect3Quarter = CreateArmAngleEffect(pitcher.ArmAngleEnum);
		}
		else
		{
			pitcher.ArmAngleEnum = Pitcher.ArmAngle.Over;
			pitcher.ArmAngleEffectOver = CreateArmAngleEffect(pitcher.ArmAngleEnum);
		}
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
		int num8 = UnityEngine.Random.Range(0, 15);
		switch (num8)
		{
		case 3:
		case 10:
		case 13:
			pitcher.FacePatternEye = num8;
			break;
		}
		pitcher.FacePatternMouth = UnityEngine.Random.Range(0, 10);
		num8 = UnityEngine.Random.Range(0, 9);
		if (num8 == 0 || num8 == 5)
		{
			pitcher.FacePatternMouth = num8;
		}
		pitcher.FacePatternNose = UnityEngine.Random.Range(0, 10);
		num8 = UnityEngine.Random.Range(0, 9);
		if (num8 == 6)
		{
			pitcher.FacePatternNose = 6;
		}
		else if (num8 == 9)
		{
			pitcher.FacePatternNose = 9;
		}
		pitcher.FacePatternOutline = UnityEngine.Random.Range(0, 11);
		pitcher.FacePatternSkin = UnityEngine.Random.Range(0, 8);
		num8 = UnityEngine.Random.Range(0, 4);
		if (num8 == 0)
		{
			pitcher.FacePatternSkin = num8;
		}
		pitcher.Condition = 50;
		pitcher.Motivation = UnityEngine.Random.Range(0, 101);
		pitcher.SpecialSkills = new Dictionary<Player.Skill, int>();
		int num9 = UnityEngine.Random.Range(0, 3) + UnityEngine.Random.Range(0, 3);
		num9 = Math.Max(num9 - 2, 0);
		for (int i = 0; i < num9; i++)
		{
			int num10 = UnityEngine.Random.Range(-2, 2) + UnityEngine.Random.Range(-1, 3);
			if (num10 == 0)
			{
				continue;
			}
			int num11 = UnityEngine.Random.Range(0, Enum.GetNames(typeof(Player.Skill)).Length);
			string value = Enum.GetNames(typeof(Player.Skill))[num11];
			Player.Skill skill = (Player.Skill)Enum.Parse(typeof(Player.Skill), value);
			if (pitcher.SpecialSkills.ContainsKey(skill) && pitcher.SpecialSkills[skill] > 0)
			{
				continue;
			}
			if (skill == Player.Skill.Spin && num10 > 0 && pitcher.SpecialSkills.ContainsKey(Player.Skill.Grounder) && pitcher.SpecialSkills[Player.Skill.Grounder] > 0)
			{
				continue;
			}
			if (skill == Player.Skill.Grounder && num10 > 0 && pitcher.SpecialSkills.ContainsKey(Player.Skill.Spin) && pitcher.SpecialSkills[Player.Skill.Spin] > 0)
			{
				continue;
			}
			if (pitcher.SpecialSkills.ContainsKey(skill))
			{
				pitcher.SpecialSkills[skill] = num10;
			}
			else
			{
				pitcher.SpecialSkills.Add(skill, num10);
			}
		}
		int num12 = UnityEngine.Random.Range(1, 10);
		pitcher.TrainingPosition = num12;
		InitSpecialBall(pitcher, specialBallGachaDictionary[pitcher.ArmAngleEnum]);
		pitcher.PlayerRecord.ScoutPointStartedYear = GameData.NowYear;
		return pitcher;
	}

	private static int GetPitchingSkillEffect(Pitcher pitcher)
	{
		int num = 0;
		if (pitcher.GetSpecialSkillValue(Player.Skill.Grounder) > 0)
		{
			num += pitcher.GetSpecialSkillValue(Player.Skill.Grounder) * 3;
		}
		if (pitcher.GetSpecialSkillValue(Player.Skill.HideBall) > 0)
		{
			num += pitcher.GetSpecialSkillValue(Player.Skill.HideBall) * 2;
		}
		if (pitcher.GetSpecialSkillValue(Player.Skill.Spin) > 0)
		{
			num += pitcher.GetSpecialSkillValue(Player.Skill.Spin) * 4;
		}
		return num;
	}

	public static void AddPositionData(List<Player> players, Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary = null)
	{
		List<int> list = new List<int> { 2, 3, 4, 5, 6, 7, 8, 9, 1 };
		List<int> list2 = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
		List<Pitcher> list3 = new List<Pitcher>();
		List<Pitcher> list4 = new List<Pitcher>();
		foreach (Player player in players)
		{
			if (!player.IsStudent(GameData.NowYear))
			{
				continue;
			}
			Pitcher pitcher = (Pitcher)player;
			if (pitcher.TrainingPosition == 1)
			{
				list4.Add(pitcher);
				continue;
			}
			if (pitcher.SencePitch * 2 + pitcher.ThrowPow < 86)
			{
				continue;
			}
			int num = pitcher.SencePitch * 2 + pitcher.ThrowPow + GetPitchingSkillEffect(pitcher);
			if (pitcher.SchoolBelong.Id == GameData.GetMySchool().Id)
			{
				num = pitcher.Control * 2 + pitcher.ThrowPow;
			}
			bool flag = false;
			for (int i = 0; i < list3.Count; i++)
			{
				Pitcher pitcher2 = list3[i];
				int num2 = pitcher2.SencePitch * 2 + pitcher2.ThrowPow + GetPitchingSkillEffect(pitcher2);
				if (pitcher.SchoolBelong.Id == GameData.GetMySchool().Id)
				{
					num2 = pitcher2.Control * 2 + pitcher2.ThrowPow;
				}
				if (num > num2)
				{
					list3.Insert(i, pitcher);
					flag = true;
					break;
				}
			}
			if (list3.Count < 2 && !flag)
			{
				list3.Add(pitcher);
			}
			if (list3.Count > 2)
			{
				list3.RemoveAt(2);
			}
		}
		foreach (Pitcher item in list3)
		{
			if (list4.Count > players.Count / 3 && item.SchoolBelong.Id != GameData.GetMySchool().Id)
			{
				break;
			}
			item.TrainingPosition = 1;
			list4.Add(item);
		}
		if (specialBallGachaDictionary != null)
		{
			foreach (Pitcher player2 in players)
			{
				if (player2.TrainingPosition == 1)
				{
					AddSpecialBall(player2, specialBallGachaDictionary[player2.ArmAngleEnum]);
				}
			}
		}
		foreach (Player item2 in players)
		{
			if (!item2.IsStudent(GameData.NowYear))
			{
				item2.NowPosition = 0;
				item2.NowOrder = 0;
			}
			if (item2.NowPosition > 0 && item2.NowOrder > 0)
			{
				list.Remove(item2.NowPosition);
				list2.Remove(item2.NowOrder);
			}
			else
			{
				if (item2.NowPosition <= 0 && item2.NowOrder <= 0)
				{
					continue;
				}
				item2.NowPosition = 0;
				item2.NowOrder = 0;
			}
		}
		int num3 = 0;
		int num4 = ((GameData.NowMonth < 4 || GameData.NowMonth >= 9) ? 2 : 3);
		foreach (Player item3 in players)
		{
			if (num3 >= 4)
			{
				break;
			}
			if (item3.IsStudent(GameData.NowYear) && item3.GetGrade(GameData.NowYear) == num4 && list.Count > 0 && list2.Count > 0)
			{
				if (item3.TrainingPosition == 1 && list.Contains(1))
				{
					item3.NowPosition = 1;
					list.Remove(item3.NowPosition);
					num3++;
				}
				else if (item3.NowPosition <= 0)
				{
					item3.NowPosition = list[0];
					list.Remove(item3.NowPosition);
					num3++;
				}
				if (item3.NowPosition > 0 && item3.NowOrder <= 0)
				{
					if (item3.NowPosition <= 2 && list2.Count > 2 && UnityEngine.Random.Range(0, 7) > 0)
					{
						item3.NowOrder = list2[UnityEngine.Random.Range(2, list2.Count)];
					}
					else
					{
						item3.NowOrder = list2[UnityEngine.Random.Range(0, list2.Count)];
					}
					list2.Remove(item3.NowOrder);
				}
			}
		}
		foreach (Player item4 in players)
		{
			if (item4.IsStudent(GameData.NowYear) && list.Count > 0 && list2.Count > 0)
			{
				if (item4.TrainingPosition == 1 && list.Contains(1))
				{
					item4.NowPosition = 1;
					list.Remove(item4.NowPosition);
				}
				else if (item4.NowPosition <= 0)
				{
					item4.NowPosition = list[0];
					list.Remove(item4.NowPosition);
				}
				if (item4.NowPosition > 0 && item4.NowOrder <= 0)
				{
					item4.NowOrder = list2[UnityEngine.Random.Range(0, list2.Count)];
					list2.Remove(item4.NowOrder);
				}
			}
		}
		int num5 = 0;
		foreach (Player item5 in players)
		{
			if (num5 >= 18 && item5.NowPosition == 0)
			{
				item5.NowPosition = -1;
			}
			if (item5.NowPosition >= 0)
			{
				num5++;
			}
		}
	}

	public static void DecideKeyBatter(List<Player> players, int order)
	{
		Player player = null;
		Player player2 = null;
		foreach (Player player3 in players)
		{
			if (player3.IsStudent(GameData.NowYear) && player3.NowOrder == order)
			{
				player2 = player3;
				player = player3;
			}
		}
		foreach (Player player4 in players)
		{
			if (!player4.IsStudent(GameData.NowYear))
			{
				continue;
			}
			if (player == null)
			{
				player = player4;
			}
			else if (order == 1)
			{
				if (player.RunSpeed + player.SkillRunTotal + player.GetMeet() < player4.RunSpeed + player4.SkillRunTotal + player4.GetMeet())
				{
					player = player4;
				}
			}
			else if (player.GetMeet() + player.GetLongHit() < player4.GetMeet() + player4.GetLongHit())
			{
				player = player4;
			}
		}
		if (player == null)
		{
			return;
		}
		if (player2 == null && player.NowPosition > 0)
		{
			player.NowOrder = order;
		}
		else
		{
			if (player2 == null || player.Id == player2.Id || !((player2.NowPosition != 1 && player2.NowPosition != 2) || player.NowPosition != 0))
			{
				return;
			}
			if (player.NowPosition == 0)
			{
				int nowPosition = player.NowPosition;
				player.NowPosition = player2.NowPosition;
				player2.NowPosition = nowPosition;
			}
			int nowOrder = player.NowOrder;
			player.NowOrder = player2.NowOrder;
			player2.NowOrder = nowOrder;
		}
	}

	public static Pitcher DecideAce(List<Player> players)
	{
		Pitcher pitcher = null;
		Pitcher pitcher2 = null;
		foreach (Player player in players)
		{
			if ((player.NowPosition > 0 && player.NowOrder <= 0) || (player.NowOrder > 0 && player.NowPosition <= 0))
			{
				player.NowPosition = 0;
				player.NowOrder = 0;
			}
			if (player.IsStudent(GameData.NowYear) && player.NowPosition == 1)
			{
				pitcher2 = (Pitcher)player;
				pitcher = (Pitcher)player;
			}
		}
		int num = 0;
		if (pitcher2 == null)
		{
			for (int num2 = 9; num2 >= 1; num2--)
			{
				bool flag = false;
				foreach (Player player2 in players)
				{
					if (player2.IsStudent(GameData.NowYear) && player2.NowOrder == num2)
					{
						flag = true;
					}
				}
				if (!flag)
				{
					num = num2;
				}
			}
		}
		foreach (Player player3 in players)
		{
			if (player3.IsStudent(GameData.NowYear))
			{
				if (pitcher == null)
				{
					pitcher = (Pitcher)player3;
				}
				else if (player3.TrainingPosition == 1)
				{
					Pitcher pitcher3 = (Pitcher)player3;
					if (pitcher.GetBallSpeed() - pitcher.GetNowArmAngleEffect() + pitcher.Control + pitcher.SpecialBallTotal + pitcher.SkillPickOff / 2 + GetPitchingSkillEffect(pitcher) < pitcher3.GetBallSpeed() - pitcher3.GetNowArmAngleEffect() + pitcher3.Control + pitcher3.SpecialBallTotal + pitcher3.SkillPickOff / 2 + GetPitchingSkillEffect(pitcher3))
					{
						pitcher = pitcher3;
					}
				}
			}
		}
		if (pitcher != null)
		{
			if (pitcher2 == null)
			{
				if (num > 0)
				{
					pitcher.NowPosition = 1;
					pitcher.NowOrder = num;
				}
			}
			else if (pitcher.Id != pitcher2.Id)
			{
				int nowPosition = pitcher.NowPosition;
				int nowOrder = pitcher.NowOrder;
				pitcher.NowPosition = 1;
				pitcher.NowOrder = pitcher2.NowOrder;
				pitcher2.NowPosition = nowPosition;
				pitcher2.NowOrder = nowOrder;
			}
		}
		return pitcher;
	}

	private static void InitSpecialBall(Player player, List<SpecialBall> gachaList)
	{
		Pitcher pitcher = (Pitcher)player;
		pitcher.SpecialBallList = new Dictionary<SpecialBall, int>();
		if (pitcher.TrainingPosition == 1)
		{
			int index = UnityEngine.Random.Range(0, gachaList.Count);
			int num = Math.Max(UnityEngine.Random.Range(1, 4) + UnityEngine.Random.Range(1, 4) - 3, 1);
			pitcher.SpecialBallList.Add(gachaList[index], num);
			index = UnityEngine.Random.Range(0, gachaList.Count);
			if (pitcher.SpecialBallList.ContainsKey(gachaList[index]))
			{
				return;
			}
			pitcher.SpecialBallList.Add(gachaList[index], UnityEngine.Random.Range(1, 4));
		}
		else if (UnityEngine.Random.Range(0, 2) == 1)
		{
			int index2 = UnityEngine.Random.Range(0, gachaList.Count);
			pitcher.SpecialBallList.Add(gachaList[index2], UnityEngine.Random.Range(1, 4));
		}
	}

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

	private static void GrowInitial(Player player, Manager manager, School school, bool isRival)
	{
		if (isRival)
		{
			GrowOtherPlayer(player, manager, school);
			return;
		}
		Pitcher pitcher = (Pitcher)player;
		float num = Mathf.Min((float)(school.TmpBat + school.Money) / 50f, 1f);
		float num2 = Mathf.Min((float)(school.TmpFielder + school.Money) / 50f, 1f);
		float num3 = Mathf.Min((float)(school.TmpBattery + school.Money) / 50f, 1f);
		float num4 = Mathf.Min((float)(school.TmpRun + school.Money) / 50f, 1f);
		int num5 = Math.Min(pitcher.GetGrade(GameData.NowYear) + 1, 3);
		float num6 = Mathf.Max(0f, (float)num5 / 2.3f - 0.4f);
		pitcher.RunSpeed += Mathf.FloorToInt(num6 * 15f);
		pitcher.ThrowPow += Mathf.FloorToInt(num6 * 15f);
		pitcher.Strength += Mathf.FloorToInt(num6 * 15f);
		pitcher.Toughness += Mathf.FloorToInt(num6 * 15f);
		pitcher.LegPow += Mathf.FloorToInt(num6 * 15f);
		pitcher.Wisdom += Mathf.FloorToInt(num6 * 10f);
		if (pitcher.NowPosition > 1)
		{
			pitcher.TrainingPosition = pitcher.NowPosition;
		}
		switch (pitcher.TrainingPosition)
		{
		case 1:
			pitcher.SkillPitchDefence += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.SkillPitchDefence) * num6 * num2);
			pitcher.SkillPitching += Mathf.RoundToInt((float)(pitcher.SencePitch - pitcher.SkillPitching) * num6 * num3);
			pitcher.SkillPickOff += Mathf.RoundToInt((float)(pitcher.SencePitch - pitcher.SkillPickOff) * num6 * num3);
			pitcher.ThrowPow += Mathf.RoundToInt((float)(pitcher.ThrowPowLimit - pitcher.ThrowPow) * num6 * 0.6f);
			pitcher.LegPow += Mathf.RoundToInt((float)(pitcher.StrengthLimit - pitcher.LegPow) * num6 * 0.6f);
			break;
		case 2:
			pitcher.SkillCacth += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.SkillCacth) * num6 * num3);
			pitcher.Lead = UnityEngine.Random.Range(5, 15) + UnityEngine.Random.Range(5, 15) + (int)((float)(num5 * 5) * num3);
			pitcher.ThrowPow += Mathf.RoundToInt((float)(pitcher.ThrowPowLimit - pitcher.ThrowPow) * num6 * 0.5f);
			pitcher.SkillInField += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.SkillInField) * num6 * num2);
			break;
		case 3:
			pitcher.Skill1B += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.Skill1B) * num6 * num2);
			pitcher.Strength = Math.Min(120, Mathf.RoundToInt((float)pitcher.Strength + (10f + (float)school.Money) * num6));
			pitcher.SkillInField += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.SkillInField) * num6 * num2);
			break;
		case 4:
			pitcher.Skill2B += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.Skill2B) * num6 * num2);
			pitcher.SkillBant += Mathf.RoundToInt((float)(pitcher.SenceBatting - pitcher.SkillBant) * num6 * num);
			pitcher.SkillInField += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.SkillInField) * num6 * num2);
			break;
		case 5:
			pitcher.Skill3B += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.Skill3B) * num6 * num2);
			pitcher.SkillInField += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.SkillInField) * num6 * num2);
			break;
		case 6:
			pitcher.SkillSS += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.SkillSS) * num6 * num2);
			pitcher.ThrowPow += Mathf.RoundToInt((float)(pitcher.ThrowPowLimit - pitcher.ThrowPow) * num6 * 0.5f);
			pitcher.SkillInField += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.SkillInField) * num6 * num2);
			break;
		default:
			pitcher.SkillOutField += Mathf.RoundToInt((float)(pitcher.SenceDefence - pitcher.SkillOutField) * num6 * num2);
			pitcher.ThrowPow += Mathf.RoundToInt((float)(pitcher.ThrowPowLimit - pitcher.ThrowPow) * num6 * 0.5f);
			break;
		}
		if (pitcher.TrainingPosition != 1)
		{
			switch (pitcher.GetBatterType())
			{
			case Player.BatterType.MiddleHitter:
				pitcher.SkillBat += Mathf.RoundToInt((float)(pitcher.SenceBatting - pitcher.SkillBat) * num6 * num);
				pitcher.SkillLongHit += Mathf.RoundToInt((float)(pitcher.SenceBatting - pitcher.SkillLongHit) * num6 / 2f * num);
				pitcher.SkillRun += Mathf.RoundToInt((float)(pitcher.SenceRun - pitcher.SkillRun) * num6 * 0.3f * num4);
				pitcher.Strength += Mathf.RoundToInt((float)(pitcher.StrengthLimit - pitcher.Strength) * num6 * 0.4f);
				break;
			case Player.BatterType.Slugger:
				pitcher.SkillBat += Mathf.RoundToInt((float)(pitcher.SenceBatting - pitcher.SkillBat) * num6 / 2f * num);
				pitcher.SkillLongHit += Mathf.RoundToInt((float)(pitcher.SenceBatting - pitcher.SkillLongHit) * num6 * num);
				pitcher.SkillRun += Mathf.RoundToInt((float)(pitcher.SenceRun - pitcher.SkillRun) * num6 * 0.15f * num4);
				pitcher.Strength += Mathf.RoundToInt((float)(pitcher.StrengthLimit - pitcher.Strength) * num6 * 0.6f);
				break;
			default:
				pitcher.SkillBat += Mathf.RoundToInt((float)(pitcher.SenceBatting - pitcher.SkillBat) * num6 * num);
				pitcher.SkillLongHit += Mathf.RoundToInt((float)(pitcher.SenceBatting - pitcher.SkillLongHit) * num6 * 0.25f * num);
				pitcher.SkillRun += Mathf.RoundToInt((float)(pitcher.SenceRun - pitcher.SkillRun) * num6 * 0.6f * num4);
				pitcher.Strength += Mathf.RoundToInt((float)(pitcher.StrengthLimit - pitcher.Strength) * num6 * 0.2f);
				break;
			}
		}
		else
		{
			pitcher.SkillBat += Mathf.RoundToInt((float)(pitcher.SenceBatting - pitcher.SkillBat) * num6 / 2f * num);
			pitcher.SkillLongHit += Mathf.RoundToInt((float)(pitcher.SenceBatting - pitcher.SkillLongHit) * num6 / 2f * num);
		}
		pitcher.NowEnergy = pitcher.Toughness;
	}

	private static int CalcGrowPhisical(float growRate, float managerRate, int baseLine, int nowLine, int limit)
	{
		int num = Math.Min(Mathf.RoundToInt((float)baseLine + (112f - (float)baseLine) * (managerRate * growRate)), limit);
		return Math.Max(nowLine, Math.Min(limit, num + Mathf.RoundToInt((float)(limit - num) * growRate * 0.3f) + 6));
	}

	private static int CalcGrowSkill(float growRate, float managerRate, int baseLine, int nowLine, int limit)
	{
		int num = Math.Min(Mathf.RoundToInt((float)baseLine + (35f - (float)baseLine) * (managerRate * growRate)), limit);
		return Math.Max(nowLine, Math.Min(limit, num + Mathf.RoundToInt((float)(limit - num) * growRate * 0.3f) + 3));
	}

	public static void GrowOtherPlayer(Player player, Manager manager, School school)
	{
		Pitcher pitcher = (Pitcher)player;
		float num = Mathf.Max(Mathf.Min((float)(manager.SkillBat + school.Money - 20) / 30f, 1f), 0f);
		float num2 = Mathf.Max(Mathf.Min((float)(manager.SkillFielder + school.Money - 20) / 30f, 1f), 0f);
		float num3 = Mathf.Max(Mathf.Min((float)(manager.SkillBattery + school.Money - 20) / 30f, 1f), 0f);
		float num4 = Mathf.Max(Mathf.Min((float)(manager.SkillRun + school.Money - 20) / 30f, 1f), 0f);
		if (pitcher.NowPosition > 0 && pitcher.TrainingPosition != 1)
		{
			pitcher.TrainingPosition = pitcher.NowPosition;
		}
		int num5 = school.Cooporate + school.Money;
		int num6 = Math.Min(pitcher.GetGrade(GameData.NowYear), 3);
		float num7 = (float)num6 * 0.22f - 0.13f;
		if (GameData.NowMonth == 6)
		{
			num7 = (float)num6 * 0.22f - 0.02f;
			if (UnityEngine.Random.Range(0, 6) == 0)
			{
				pitcher.Height = Math.Min(196, pitcher.Height + UnityEngine.Random.Range(1, 7));
			}
		}
		else if (GameData.NowMonth == 7 || GameData.NowMonth == 8)
		{
			num7 = (float)num6 * 0.2f + 0.4f;
		}
		else if (GameData.NowMonth >= 9)
		{
			num7 = (float)num6 * 0.2f + 0.2f;
		}
		else if (GameData.NowMonth == 2 || GameData.NowMonth == 3)
		{
			num7 = (float)num6 * 0.2f + 0.43f;
		}
		else if (GameData.NowMonth == 10 || GameData.NowMonth == 11)
		{
			num7 = (float)num6 * 0.2f + 0.31f;
		}
		float num8 = (float)manager.Humanity / 20f + (float)school.Money / 20f;
		pitcher.RunSpeed = CalcGrowPhisical(num7, num4, num5 * 2 + 20, pitcher.RunSpeed, pitcher.RunSpeedLimit);
		pitcher.ThrowPow = CalcGrowPhisical(num7, num3, num5 * 2 + 20, pitcher.ThrowPow, pitcher.ThrowPowLimit);
		pitcher.Strength = CalcGrowPhisical(num7, num8, num5 * 2 + 20, pitcher.Strength, pitcher.StrengthLimit);
		pitcher.LegPow = CalcGrowPhisical(num7, num8, num5 * 2 + 20, pitcher.LegPow, pitcher.StrengthLimit);
		pitcher.Toughness = CalcGrowPhisical(num7, num8, num5 * 2 + 40, pitcher.Toughness, pitcher.ToughnessLimit);
		pitcher.Wisdom = CalcGrowSkill(num7, num4, num5, pitcher.Wisdom, school.Money * 2 + 20);
		pitcher.SkillRun = CalcGrowSkill(num7, num4, num5, pitcher.SkillRun, pitcher.SenceRun);
		pitcher.SkillBant = CalcGrowSkill(num7, num4, num5, pitcher.SkillBant, 40);
		pitcher.SkillBat = CalcGrowSkill(num7 * 1.1f, num, num5, pitcher.SkillBat, pitcher.SenceBatting);
		pitcher.SkillLongHit = CalcGrowSkill(num7 * 1.1f, num, num5, pitcher.SkillLongHit, pitcher.SenceBatting);
		if (pitcher.TrainingPosition == 1 && pitcher.SpecialBallList.Count > 0)
		{
			int num9 = 2 + Mathf.RoundToInt(7f * num7 * num3);
			List<SpecialBall> balls = new List<SpecialBall>();
			foreach (SpecialBall key in pitcher.SpecialBallList.Keys)
			{
				balls.Add(key);
			}
			foreach (SpecialBall item in balls)
			{
				if (pitcher.SpecialBallList[item] < num9)
				{
					pitcher.SpecialBallList[item] = Math.Min(pitcher.SpecialBallList[item] + num9, 3);
					num9 -= pitcher.SpecialBallList[item];
				}
				if (num9 <= 0)
				{
					break;
				}
			}
		}
		pitcher.SkillInField = CalcGrowSkill(num7, num2, num5, pitcher.SkillInField, pitcher.SenceDefence);
		pitcher.SkillPitchDefence = CalcGrowSkill(num7, num2, num5, pitcher.SkillPitchDefence, pitcher.SenceDefence);
		pitcher.SkillCacth = CalcGrowSkill(num7, num2, num5, pitcher.SkillCacth, pitcher.SenceDefence);
		pitcher.Skill1B = CalcGrowSkill(num7, num2, num5, pitcher.Skill1B, pitcher.SenceDefence);
		pitcher.Skill2B = CalcGrowSkill(num7, num2, num5, pitcher.Skill2B, pitcher.SenceDefence);
		pitcher.Skill3B = CalcGrowSkill(num7, num2, num5, pitcher.Skill3B, pitcher.SenceDefence);
		pitcher.SkillSS = CalcGrowSkill(num7, num2, num5, pitcher.SkillSS, pitcher.SenceDefence);
		pitcher.SkillOutField = CalcGrowSkill(num7, num2, num5, pitcher.SkillOutField, pitcher.SenceDefence);
		switch (pitcher.TrainingPosition)
		{
		case 1:
			pitcher.SkillPitching = CalcGrowSkill(num7 * 0.8f, num3, num5, pitcher.SkillPitching, pitcher.SencePitch);
			pitcher.SkillPickOff = CalcGrowSkill(num7 * 0.8f, num3, num5, pitcher.SkillPickOff, pitcher.SencePitch);
			pitcher.SkillBat = pitcher.SkillBat * 9 / 10;
			pitcher.ThrowPow = Math.Min(pitcher.ThrowPowLimit, pitcher.ThrowPow * 6 / 5);
			pitcher.LegPow = Math.Min(pitcher.StrengthLimit, pitcher.LegPow * 6 / 5);
			pitcher.Toughness = Math.Min(pitcher.ToughnessLimit, pitcher.Toughness * 5 / 4);
			pitcher.GrowArmAngle(num7 * num3, limited: true);
			break;
		case 2:
			pitcher.Lead = CalcGrowSkill(num7, num3, num5, pitcher.Lead, school.Money + 30);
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
		if (pitcher.TrainingPosition == 1)
		{
			pitcher.SkillPitching = Math.Max(pitcher.SkillPitching, 18);
			pitcher.LegPow = Math.Max(pitcher.LegPow, 68);
		}
		pitcher.NowEnergy = pitcher.Toughness;
	}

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

	public static Dictionary<Pitcher.ArmAngle, List<SpecialBall>> CreateSpecialBallGacha()
	{
		Dictionary<Pitcher.ArmAngle, List<SpecialBall>> dictionary = new Dictionary<Pitcher.ArmAngle, List<SpecialBall>>();
		List<SpecialBall> value = CreateSpecialBallGacha(Pitcher.ArmAngle.Over);
		List<SpecialBall> value2 = CreateSpecialBallGacha(Pitcher.ArmAngle.Quarter3);
		List<SpecialBall> value3 = CreateSpecialBallGacha(Pitcher.ArmAngle.Side);
		List<SpecialBall> value4 = CreateSpecialBallGacha(Pitcher.ArmAngle.Under);
		dictionary.Add(Pitcher.ArmAngle.Over, value);
		dictionary.Add(Pitcher.ArmAngle.Quarter3, value2);
		dictionary.Add(Pitcher.ArmAngle.Side, value3);
		dictionary.Add(Pitcher.ArmAngle.Under, value4);
		return dictionary;
	}

	public static List<SpecialBall> CreateSpecialBallGacha(Pitcher.ArmAngle armAngle)
	{
		List<SpecialBall> list = new List<SpecialBall>();
		Dictionary<int, SpecialBall> allSpecialBalls = GameData.GetAllSpecialBalls();
		foreach (SpecialBall value in allSpecialBalls.Values)
		{
			switch (armAngle)
			{
			case Pitcher.ArmAngle.Over:
				if (value.SpecialBallEnum == SpecialBall.BallEnum.Sinker)
				{
					continue;
				}
				break;
			case Pitcher.ArmAngle.Side:
				if (value.SpecialBallEnum == SpecialBall.BallEnum.VSlider || value.SpecialBallEnum == SpecialBall.BallEnum.Fork || value.SpecialBallEnum == SpecialBall.BallEnum.Split)
				{
					continue;
				}
				if (value.SpecialBallEnum == SpecialBall.BallEnum.ForkSpecial)
				{
					continue;
				}
				break;
			case Pitcher.ArmAngle.Under:
				if (value.SpecialBallEnum == SpecialBall.BallEnum.VSlider || value.SpecialBallEnum == SpecialBall.BallEnum.Fork || value.SpecialBallEnum == SpecialBall.BallEnum.Split || value.SpecialBallEnum == SpecialBall.BallEnum.ForkSpecial)
				{
					continue;
				}
				if (value.SpecialBallEnum == SpecialBall.BallEnum.KnuckleCurve)
				{
					continue;
				}
				break;
			}
			int num = value.Rarity;
			if (armAngle == Pitcher.ArmAngle.Side && value.SpecialBallEnum == SpecialBall.BallEnum.Slider)
			{
				num = num * 3 / 2;
			}
			for (int i = 0; i < num; i++)
			{
				list.Add(value);
			}
		}
		return list;
	}

	public static void CreateTrainingDatas()
	{
		Player player = GameData.GetMyPlayers().Find((Player x) => x.CaptainInt == 1);
		Player player2 = GameData.GetMyPlayers().Find((Player x) => x.CaptainInt == 2);
		for (int i = 1; i <= 7; i++)
		{
			Dictionary<int, TrainingStrategy> dictionary = new Dictionary<int, TrainingStrategy>();
			Dictionary<int, Person> dictionary2 = new Dictionary<int, Person>();
			for (int j = 1; j <= TrainingSceneScript.MAX_PLACES; j++)
			{
				dictionary[j] = null;
				dictionary2[j] = null;
			}
			int num = 4;
			if (GameData.GetMySchool().hasItem(1))
			{
				num = 1;
			}
			else if (GameData.GetMySchool().hasItem(2))
			{
				num = 2;
			}
			else if (GameData.GetMySchool().hasItem(3))
			{
				num = 3;
			}
			dictionary[num] = GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Pepper);
			dictionary[6] = GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Running);
			bool flag = false;
			foreach (Player myPlayer in GameData.GetMyPlayers())
			{
				if (player2 != null && myPlayer.Id == player2.Id)
				{
					myPlayer.TrainingDic.Add(i, 6);
				}
				else if (player2 == null && player != null && myPlayer.Id == player.Id)
				{
					myPlayer.TrainingDic.Add(i, 6);
				}
				else if (!flag)
				{
					flag = true;
					myPlayer.TrainingDic.Add(i, 6);
				}
				else if (myPlayer.TrainingPosition <= 2)
				{
					myPlayer.TrainingDic.Add(i, num);
				}
				else if (myPlayer.Toughness >= 80)
				{
					myPlayer.TrainingDic.Add(i, num);
				}
				else
				{
					myPlayer.TrainingDic.Add(i, 6);
				}
			}
			if (player2 != null)
			{
				dictionary2[6] = player2;
			}
			else if (player != null)
			{
				dictionary2[6] = player;
			}
			GameData.TrainingPlans[i] = dictionary;
			GameData.TrainingLeaders[i] = dictionary2;
		}
	}

	public static void AddNewStudentTrainingDatas(List<Player> playerList)
	{
		for (int i = 1; i <= 7; i++)
		{
			Dictionary<int, TrainingStrategy> dictionary = GameData.TrainingPlans[i];
			if (dictionary[6] == null)
			{
				dictionary[6] = GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Running);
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

	public static void AddOtherSkill(Manager manager)
	{
		manager.SchoolBelong.CounteredRivalId = 0;
		if (manager.Idea <= UnityEngine.Random.Range(0, 15) - 5)
		{
			return;
		}
		if ((float)(GameData.GetMySchool().Popular - 8) > (float)UnityEngine.Random.Range(0, 6))
		{
			manager.SchoolBelong.CounteredRivalId = GameData.GetMySchool().Id;
			if (manager.Idea <= UnityEngine.Random.Range(0, 15) - 5)
			{
				return;
			}
		}
		int num = ((manager.SchoolBelong.StateId != GameData.GetMySchool().StateId) ? 2 : 1);
		if (manager.SchoolBelong.Cooporate >= 9)
		{
			num = 2;
		}
		if (manager.SchoolBelong.TeamSkills.Count >= num)
		{
			return;
		}
		int num2 = UnityEngine.Random.Range(1, 6);
		TeamSkill teamSkill = TeamSkill.None;
		switch (num2)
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

	public static void SetOtherUniforms(List<School> schools)
	{
		foreach (School school in schools)
		{
			if (school.Uniform != null)
			{
				continue;
			}
			school.Uniform = new Uniform();
			int num = UnityEngine.Random.Range(0, 10);
			if (num == 3)
			{
				num = 1;
			}
			else if (num > 3)
			{
				num = 0;
			}
			school.Uniform.BaseDesign = (Uniform.Design)Enum.ToObject(typeof(Uniform.Design), num);
			school.Uniform.Color1 = RandomColor();
			school.Uniform.Color2 = RandomColor();
			num = UnityEngine.Random.Range(0, 6);
			switch (num)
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
			num = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorBrim = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), num);
			num = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorCap = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), num);
			num = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorLogo = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), num);
			num = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorPattern = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), num);
			num = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorSox = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), num);
			num = UnityEngine.Random.Range(0, 3);
			school.Uniform.ColorUnder = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), num);
			school.Uniform.Logo = school.Name;
		}
	}

	private static Color RandomColor()
	{
		int num = UnityEngine.Random.Range(0, 7);
		float num2 = 0f;
		switch (num)
		{
		case 0:
		case 1:
			num2 = 0f;
			break;
		case 2:
			num2 = 40f;
			break;
		case 3:
			num2 = 120f;
			break;
		case 4:
			num2 = 160f;
			break;
		default:
			num2 = 255f;
			break;
		}
		int num3 = UnityEngine.Random.Range(0, 6);
		float num4 = 0f;
		switch (num3)
		{
		case 0:
		case 1:
			num4 = 0f;
			break;
		case 2:
			num4 = 40f;
			break;
		case 3:
			num4 = 80f;
			break;
		default:
			num4 = ((num != 6) ? 180f : 0f);
			break;
		}
		int num5 = UnityEngine.Random.Range(0, 8);
		float num6 = 30f;
		switch (num5)
		{
		case 0:
		case 1:
			num6 = 30f;
			break;
		case 2:
			num6 = 60f;
			break;
		case 3:
			num6 = 100f;
			break;
		case 4:
			num6 = 160f;
			break;
		case 5:
			num6 = 210f;
			break;
		default:
			num6 = ((num != 6 && num3 != 5) ? 240f : 0f);
			break;
		}
		return new Color(num2 / 255f, num4 / 255f, num6 / 255f);
	}
}
