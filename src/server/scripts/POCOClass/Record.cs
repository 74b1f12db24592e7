/*
 * Presents one player's record as display values: counts pass straight through from
 * player.PlayerRecord, while rates are recomputed on each read and returned as text, with "-" when
 * their denominator is zero. Batting-style rates go through formatAverage with three decimals,
 * pitching rates through formatPitchAverage with two, and FuturePath builds a career text from the
 * record's draft rank and path enums.
 */
using System;

[System.Serializable]
public class Record
{
	/// <summary>
	/// Assigning Player swaps this object, and since nothing is cached, every property then
	/// reflects the new player.
	/// </summary>
	private Player player = new Player();
	/// <summary>
	/// Only PlayerName and AverageBat check for a missing player; the other members read
	/// player.PlayerRecord directly, so both must be set first.
	/// </summary>
	public string PlayerName { get { if (player != null) { return player.NameFull; } return ""; } }
	public string AverageBat { get { return GetAverageBat(); } }
	public int CountBatterBox { get { return player.PlayerRecord.BatterBox; } }
	public int CountBatting { get { return player.PlayerRecord.CountBat; } }
	public int CountHit { get { return player.PlayerRecord.CountHit; } }
	public int HomeRun { get { return player.PlayerRecord.CountHomeRunTotal; } }
	public int RBI { get { return player.PlayerRecord.Rbi; } }
	public int CountStrikeOut { get { return player.PlayerRecord.CountStrikeOut; } }
	public int Count4Ball { get { return player.PlayerRecord.Count4Ball; } }
	public int CountSacrifice { get { return player.PlayerRecord.CountSacrifice; } }
	public int CountSteal { get { return player.PlayerRecord.CountSteal; } }
	public string AverageRun { get { return GetAverageRun(); } }
	public string AverageSlugger { get { return GetAverageSlugger(); } }
	public string OPS { get { return GetOPS(); } }
	public int Error { get { return player.PlayerRecord.CountError; } }
	public string AvarageERun { get { return GetAverageERun(); } }
	public int CountPitch { get { return player.PlayerRecord.CountPitch; } }
	public int CountPitchIning { get { return player.PlayerRecord.ThrowIning; } }
	public int CountHitted { get { return player.PlayerRecord.CountHitted; } }
	/// <summary>
	/// Hits allowed over batters faced: 30 hits against 120 batters gives 0.25, shown as ".250".
	/// </summary>
	public string AverageHitted { get { if (player.PlayerRecord.ThrowBatter > 0) { return formatAverage(((float)player.PlayerRecord.CountHitted / (float)player.PlayerRecord.ThrowBatter)); } return "-"; } }
	public int GetStrikeOut { get { return player.PlayerRecord.CountGetStrike; } }
	/// <summary>
	/// Strikeouts scaled to nine innings: 20 strikeouts over 30 innings gives 20 * 9 / 30 = 6,
	/// shown as "6.00".
	/// </summary>
	public string AverageGetStrikeOut { get { if (player.PlayerRecord.ThrowIning > 0) { return formatPitchAverage((float)player.PlayerRecord.CountGetStrike * 9f / player.PlayerRecord.ThrowIning); } return "-"; } }
	public int CountGive4Ball { get { return player.PlayerRecord.CountGiveWalk; } }
	public int WildPitch { get { return player.PlayerRecord.CountWildPitch; } }
	public int LoosePoint { get { return player.PlayerRecord.LoosePoint; } }
	public int EarnedRun { get { return player.PlayerRecord.EarnedRun; } }
	public string FuturePath { get { return BuildFuturePathString(); } }
	public int GraduateYear { get { return player.EnterYear + 2; } }
	public Player Player { get { return player; } set { player = value; } }

	/// <summary>
	/// Joins up to three parts: a professional part from a positive DraftRank, which takes
	/// precedence, or else from the pro values of FuturePathEnum; a fixed phrase when the base path
	/// is AMATEUR; and an occupation when the base path is not PRO.
	/// </summary>
	private string BuildFuturePathString()
	{
		string result = "";

		if (player.PlayerRecord.DraftRank > 0)
			result += "ドラフト" + player.PlayerRecord.DraftRank + "位指名。高卒プロ入り";
		else
		{
			switch (player.PlayerRecord.FuturePathEnum)
			{
				case PlayerRecord.FuturePath.PRO_HIGH:
					result += "ドラフト上位指名。高卒プロ入り";
					break;
				case PlayerRecord.FuturePath.PRO_LOW:
					result += "ドラフト下位指名。高卒プロ入り";
					break;
				case PlayerRecord.FuturePath.PRO_AMATEUR:
					result += "社会人野球に進み、その後プロ入り";
					break;
				case PlayerRecord.FuturePath.PRO_UNIVERCITY:
					result += "大学卒業後、プロ入り";
					break;
			}
		}
		if (player.PlayerRecord.FuturePathBaseEnum == PlayerRecord.FuturePathBase.AMATEUR)
		{
			result += "卒業後も野球を続けていたが、プロ入りせず";
		}
		if (player.PlayerRecord.FuturePathBaseEnum != PlayerRecord.FuturePathBase.PRO)
		{
			var hasBefore = false;
			// Remembers whether earlier text exists so a joining particle follows the occupation;
			// it is appended even when no occupation case matched.
			if (result.Length > 0)
				hasBefore = true;

			switch (player.PlayerRecord.FuturePathEnum)
			{
				case PlayerRecord.FuturePath.POWER:
					result += "ガテン系";
					break;
				case PlayerRecord.FuturePath.COMPANY:
					result += "サラリーマン";
					break;
				case PlayerRecord.FuturePath.TEACHER:
					result += "教師";
					break;
				case PlayerRecord.FuturePath.RESEARCHER:
					result += "研究職";
					break;
				case PlayerRecord.FuturePath.MASTER:
					result += "大工";
					break;
				case PlayerRecord.FuturePath.ARTIST:
					result += "芸術家";
					break;
				case PlayerRecord.FuturePath.SALESMAN:
					result += "営業職";
					break;
				case PlayerRecord.FuturePath.PRIME:
					result += "起業";
					break;
			}

			if (hasBefore)
				result += "に";
		}

		return result;
	}

	private string GetAverageBat()
	{
		if (player == null || player.PlayerRecord == null)
			return "-";

		if (player.PlayerRecord.CountBat == 0)
			return "-";
		return formatAverage((float) player.PlayerRecord.CountHit / player.PlayerRecord.CountBat);
	}

	private string GetAverageRun()
	{
		if (player.PlayerRecord.BatterBox == 0)
			return "-";
		// Hits plus walks over BatterBox: 30 hits and 10 walks in 100 gives 0.4, shown as ".400".
		return formatAverage(((float) player.PlayerRecord.CountHit + player.PlayerRecord.Count4Ball) / player.PlayerRecord.BatterBox);
	}
	private string GetAverageERun()
	{
		if (player.PlayerRecord.ThrowIning == 0)
			return "-";
		// Earned runs per nine innings: 5 in 15 innings gives 5 / 15 * 9 = 3, shown as "3.00".
		return formatPitchAverage((float) player.PlayerRecord.EarnedRun / player.PlayerRecord.ThrowIning * 9);
	}

	private string GetAverageSlugger()
	{
		if (player.PlayerRecord.CountBat == 0)
			return "-";
		return formatAverage((float) player.PlayerRecord.CountRuida / player.PlayerRecord.CountBat);
	}
	private string GetOPS()
	{
		// Sums the GetAverageRun and GetAverageSlugger ratios, so both denominators must be
		// non-zero; .400 plus .550 shows as ".950", while 1.05 keeps its digit as "1.050".
		if (player.PlayerRecord.BatterBox == 0 || player.PlayerRecord.CountBat == 0)
			return "-";
		float tmp1 = ((float) player.PlayerRecord.CountHit + player.PlayerRecord.Count4Ball) / player.PlayerRecord.BatterBox;
		float tmp2 = (float) player.PlayerRecord.CountRuida / player.PlayerRecord.CountBat;
		return formatAverage((float) (tmp1 + tmp2));
	}

	/// <summary>
	/// Formats with three decimals in the current culture, then below 1 keeps the four characters
	/// after the leading digit: 0.3333 becomes "0.333", then ".333".
	/// </summary>
	public static string formatAverage(float average)
	{
		string result = String.Format("{0:f3}", average);
		if (average >= 1f)
			return result;
		return result.Substring(1, 4);
	}

	private string formatPitchAverage(float average)
	{
		return String.Format("{0:f2}", average);
	}

	private string GetPointString(int ining)
	{
		return "0";
	}

	private bool IsIningEnd(int ining)
	{
		return false;
	}
	public string GetTotalPoint()
	{
		return "0";
	}
}
