/*
 * Tracks one team's line score over up to 12 innings: Points holds runs per inning, PointString an
 * optional text per inning, and Ining with IsTurnStarted decide which innings count as finished.
 * The PointN properties read these through GetPointString, and PointTotal sums all twelve entries.
 */
using System;

[System.Serializable]
public class Score
{
	private int[] points = new int[12];
	private String[] pointString = new String[12];
	private int ining;
	private bool isTurnStarted;
	public string teamName;
	public int countHit;
	public int countError;

	public string Point1 { get { return GetPointString(1); } }

    public string Point2 { get { return GetPointString(2); } }

    public string Point3 { get { return GetPointString(3); } }

    public string Point4 { get { return GetPointString(4); } }

    public string Point5 { get { return GetPointString(5); } }

    public string Point6 { get { return GetPointString(6); } }

    public string Point7 { get { return GetPointString(7); } }

    public string Point8 { get { return GetPointString(8); } }

    public string Point9 { get { return GetPointString(9); } }

    public string Point10 { get { return GetPointString(10); } }

    public string Point11 { get { return GetPointString(11); } }

    public string Point12 { get { return GetPointString(12); } }

	public string PointTotal { get { return GetTotalPoint(); } }

	public int[] Points { get { return points; } set { points = value; } }

	public String[] PointString { get { return pointString; } set { pointString = value; } }

	public int Ining { get { return ining; } set { ining = value; } }

	public bool IsTurnStarted { get { return isTurnStarted; } set { isTurnStarted = value; } }

	/// <summary>
	/// Innings are 1-based and index the arrays at ining - 1, so 1 to 12 are valid. Non-empty text
	/// wins; otherwise runs show only for a finished inning, else "".
	/// </summary>
	private string GetPointString(int ining)
	{
        if (pointString[ining - 1] != null && pointString[ining - 1].Length > 0) 
			return pointString[ining - 1];
		else if (IsIningEnd(ining))
			return points[ining - 1].ToString();
		else
			return "";
	}


    /// <summary>
    /// With Ining 3, innings 1 and 2 count as finished, and inning 3 only once IsTurnStarted is
    /// set.
    /// </summary>
    private bool IsIningEnd(int ining)
    {
		if (ining < this.ining || (ining <= this.ining && isTurnStarted))
			return true;
		else
			return false;
    }
    /// <summary>
    /// Adds every slot, including innings not yet finished.
    /// </summary>
    public string GetTotalPoint()
    {
        int result = 0;
        foreach (var point in points)
        {
			result += point;
        }

		return result.ToString();
    }

}
