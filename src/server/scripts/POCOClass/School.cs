/*
 * Holds a school's persistent state, such as popularity, funds, training choices, uniform, items
 * and team skills, and rates its team from a player list. Each rating method adds a per-player
 * score to powerTotal and a weight to count for each contribution, then returns powerTotal / count
 * * 3 / 2 - 5 in integer arithmetic, which the Str variants pass to Player.Ability40ToStr. Players
 * with NowPosition above zero count as the current lineup; when none has one, the methods fall
 * back to the first players in list order. ItemList and TeamSkills build their lists on first
 * read, so they never return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class School
{
    
	public enum SchoolType { PUBLIC = 0, PRIVATE = 1 };
	private int id;
	private string name;
	private int stateId;
	private int cooporate;
	private int popular;
	private int popularSummer;
	private int money;
	private SchoolType schoolTypeEnum;
	private int tmpBat;
	private int tmpBattery;
	private int tmpFielder;
	private int tmpRun;
	private bool isEntryFinal;
    private bool isEntryLocalFinal;
	private Uniform uniform;
	private List<Item> itemList;
	private int winterTrainingId;
	private int specialTrainingId;
	private int specialTrainingRivalId;
	private int specialTrainingTeamSkillId;
	private int counteredRivalId;
	private bool isGraduated;
	private List<TeamSkill> teamSkills;
	private bool isProduceGround;
	private int produceGroundStatus;
	private int popularPreGame;
	private int cooporatePreGame;
	private string popularEventText;

	public int RandomLotteryValue = 0;

    public int Cooporate { get { return cooporate; } set { cooporate = value; } }

	public int Popular { get { return popular; } set { popular = value; } }

	public int Money { get { return money; } set { money = value; } }

	/// <summary>
	/// Integer arithmetic with a floor of 13: Cooporate 3 gives 27 / 2 - 6 = 7, so 13 is used;
	/// Cooporate 4 gives 48 / 2 - 6 = 18.
	/// </summary>
	public int TotalCost { get { return Math.Max(13, (Cooporate * Cooporate * 3) / 2 - 6); } }

	public int Id { get { return id; } set { id = value; } }

	public string Name { get { return name; } set { name = value; } }

	public int StateId { get { return stateId; } set { stateId = value; } }

	public SchoolType SchoolTypeEnum { get { return schoolTypeEnum; } set { schoolTypeEnum = value; } }

	public int TmpBat { get { return tmpBat; } set { tmpBat = value; } }

	public int TmpBattery { get { return tmpBattery; } set { tmpBattery = value; } }

	public int TmpFielder { get { return tmpFielder; } set { tmpFielder = value; } }

	public int TmpRun { get { return tmpRun; } set { tmpRun = value; } }

    public bool IsProduceGround { get { return isProduceGround; } set { isProduceGround = value; } }

    public Uniform Uniform
    {
        get { return uniform; }
        set { uniform = value; }
    }

    public bool IsEntryFinal
    {
        get
        {
            return isEntryFinal;
        }
        set
        {
            this.isEntryFinal = value;
        }
    }

	public List<Item> ItemList
	{
		get
		{
			return this.GetItemList();
		}
		set
		{
			this.itemList = value;
		}
	}

	public int CounteredRivalId { get { return counteredRivalId; } set { counteredRivalId = value; } }

	public List<TeamSkill> TeamSkills
	{
		get
		{
			return this.GetTeamSkills();
		}
		set
		{
			this.teamSkills = value;
		}
	}

	public int SpecialTrainingId { get { return specialTrainingId; } set { specialTrainingId = value; } }

	public int SpecialTrainingRivalId { get { return specialTrainingRivalId; } set { specialTrainingRivalId = value; } }

	public int SpecialTrainingTeamSkillId { get { return specialTrainingTeamSkillId; } set { specialTrainingTeamSkillId = value; } }

	public bool IsGraduated { get { return isGraduated; } set { this.isGraduated = value; } }

	public bool IsEntryLocalFinal { get { return isEntryLocalFinal; } set { this.isEntryLocalFinal = value; } }

	public int PopularPreGame { get { return popularPreGame; } set { popularPreGame = value; } }

	public String PopularEventText { get { return popularEventText; } set { popularEventText = value; } }

	public int WinterTrainingId { get { return winterTrainingId; } set { winterTrainingId = value; } }

    public int CooporatePreGame { get { return cooporatePreGame; } set { cooporatePreGame = value; } }

	public int PopularSummer { get { return popularSummer; } set { popularSummer = value; } }

	public int ProduceGroundStatus { get { return produceGroundStatus; } set { produceGroundStatus = value; } }

    public string GetSchoolPitchingStr(List<Player> players)
    {
        return Player.Ability40ToStr(GetSchoolPitching(players));
    }

    /// <summary>
    /// Weights the first player at NowPosition 1 double (its score is doubled and count rises by
    /// 6), then adds players trained at position 1 but not fielded there at weight 3 until count
    /// reaches 12, and only if count is still below 9 fills from the remaining players until it
    /// reaches 9.
    /// </summary>
    public int GetSchoolPitching(List<Player> players)
    {
        var powerTotal = 0;
        var count = 0;

        foreach (var player in players)
        {
            if (player.NowPosition == 1)
            {
                var pitcher = (Pitcher)player;
                // Per-pitcher score: SkillPitching, plus four fifths of the ball speed above 110
                // after the arm angle effect, plus SpecialBallTotal; speed 140 with no angle
                // effect adds 30 * 4 / 5 = 24.
                powerTotal += pitcher.SkillPitching + (pitcher.GetBallSpeed() - pitcher.GetNowArmAngleEffect() - 110) * 4 / 5 + pitcher.SpecialBallTotal;
                powerTotal *= 2;
                count += 6;
                break;
            }
        }

        foreach (var player in players)
        {
            if (player.TrainingPosition == 1 && player.NowPosition != 1)
            {
                var pitcher = (Pitcher)player;
                powerTotal += pitcher.SkillPitching + (pitcher.GetBallSpeed() - pitcher.GetNowArmAngleEffect() - 110) * 4 / 5 + pitcher.SpecialBallTotal;
                count += 3;
                // With a fielded pitcher this admits two more, without one up to four.
                if (count >= 12)
                    break;
            }
        }
        if (count < 9)
        {
            foreach (var player in players)
            {
                if (player.TrainingPosition != 1 && player.NowPosition != 1)
                {
                    var pitcher = (Pitcher)player;
                    powerTotal += pitcher.SkillPitching + (pitcher.GetBallSpeed() - pitcher.GetNowArmAngleEffect() - 110) * 4 / 5 + pitcher.SpecialBallTotal;
                    count += 3;
                    if (count >= 9)
                        break;
                }
            }
        }
        // Starter 60 and two others at 40: powerTotal 120 + 40 + 40 = 200, count 12, so 200 / 12 =
        // 16, 16 * 3 / 2 = 24, minus 5 gives 19.
        return powerTotal / count * 3 / 2 - 5;
    }

    public string GetSchoolBattingStr(List<Player> players)
    {
        return Player.Ability40ToStr(GetSchoolBatting(players));
    }
    /// <summary>
    /// Each lineup player adds SkillBat plus 4/10 of LongHit above 20 at weight 2; the fallback
    /// takes the first nine players, since 9 * 2 = 18. Nine players averaging 40 give 360 / 18 =
    /// 20, then 30, then 25.
    /// </summary>
    public int GetSchoolBatting(List<Player> players)
    {
        var powerTotal = 0;
        var count = 0;
        foreach (var player in players)
        {
            if (player.NowPosition > 0)
            {
                powerTotal += player.SkillBat + (player.GetLongHit() - 20) * 4 / 10;
                count += 2;
            }
        }
        if (count == 0)
        {
            foreach (var player in players)
            {
                powerTotal += player.SkillBat + (player.GetLongHit() - 20) * 4 / 10;
                count += 2;
                if (count >= 18)
                    break;
            }
        }
        return powerTotal / count * 3 / 2 - 5;
    }

    public string GetSchoolDefenceStr(List<Player> players)
    {
        return Player.Ability40ToStr(GetSchoolDefence(players));
    }
    /// <summary>
    /// Lineup players add NowPositionDefence plus half ThrowPow minus 20 at weight 2, and the
    /// player at NowPosition 1 also adds SkillPickOff at weight 1. The fallback takes nine players
    /// and, with no position set, uses the better of SkillInField and SkillOutField.
    /// </summary>
    public int GetSchoolDefence(List<Player> players)
    {
        var powerTotal = 0;
        var count = 0;
        foreach (var player in players)
        {
            if (player.NowPosition > 0)
            {
                powerTotal += player.NowPositionDefence + (player.ThrowPow / 2 - 20);
                count += 2;
                if (player.NowPosition == 1)
                {
                    powerTotal += ((Pitcher)player).SkillPickOff;
                    count += 1;
                }
            }
        }
        if (count == 0)
        {
            foreach (var player in players)
            {
                powerTotal += Math.Max(player.SkillInField, player.SkillOutField) + (player.ThrowPow / 2 - 20);
                count += 2;
                if (count >= 18)
                    break;
            }
        }
        return powerTotal / count * 3 / 2 - 5;
    }

    public string GetSchoolRunningStr(List<Player> players)
    {
        return Player.Ability40ToStr(GetSchoolRunning(players));
    }
    /// <summary>
    /// Three terms per player (SkillRunTotal, half RunSpeed minus 20, SkillBant) give weight 3, so
    /// the fallback stops after six players at count 18.
    /// </summary>
    public int GetSchoolRunning(List<Player> players)
    {
        var powerTotal = 0;
        var count = 0;
        foreach (var player in players)
        {
            if (player.NowPosition > 0)
            {
                powerTotal += player.SkillRunTotal + (player.RunSpeed / 2 - 20) + player.SkillBant;
                count += 3;
            }
        }
        if (count == 0)
        {
            foreach (var player in players)
            {
                powerTotal += player.SkillRunTotal + (player.RunSpeed / 2 - 20) + player.SkillBant;
                count += 3;
                if (count >= 18)
                    break;
            }
        }
        return powerTotal / count * 3 / 2 - 5;
    }

    /// <summary>
    /// Averages the four coaching skills and adds half of Humanity plus Idea: all skills 40 with
    /// Humanity and Idea 20 each give 40 + 20 = 60.
    /// </summary>
    public string GetSchoolManagerAbilityStr(Manager manager)
    {
        return Player.Ability40ToStr((manager.SkillBat + manager.SkillBattery + manager.SkillFielder + manager.SkillRun) / 4 + (manager.Humanity + manager.Idea) / 2);
    }

	/// <summary>
	/// Stores the new list in the field, so items a caller adds through the returned list persist;
	/// a null assigned through the setter is replaced on the next read.
	/// </summary>
	private List<TeamSkill> GetTeamSkills()
	{
		if (this.teamSkills == null)
		{
			this.teamSkills = new List<TeamSkill>();
		}
		return this.teamSkills;
	}

	private List<Item> GetItemList()
	{
		if (this.itemList == null)
		{
			this.itemList = new List<Item>();
		}
		return this.itemList;
	}

    public bool hasGround()
    {
        return hasItem(1) || hasItem(2);
    }

	/// <summary>
	/// Reads through GetItemList, so before any list is assigned it finds an empty list and returns
	/// false.
	/// </summary>
	public bool hasItem(int id)
	{
		var list = GetItemList();


		foreach (var v in list)
		{
			if (v.Id == id)
				return true;
		}

		return false;
	}
}
