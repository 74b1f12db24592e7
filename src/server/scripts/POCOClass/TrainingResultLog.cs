/*
 * Collects training results keyed by Player: a text log, the strategies each player trained, and a
 * flag for a new ball gained.
 */
using System.Collections.Generic;

public class TrainingResultLog
{
    private Dictionary<Player, string> log = new Dictionary<Player, string>();
    private Dictionary<Player, List<TrainingStrategy>> playerTrainings = new Dictionary<Player, List<TrainingStrategy>>();
	private bool isGetNewBall;

	public Dictionary<Player, string> Log { get { return log; } set { log = value; } }
	public Dictionary<Player, List<TrainingStrategy>> PlayerTrainings { get { return playerTrainings; } set { playerTrainings = value; } }

	public bool IsGetNewBall{get{ return isGetNewBall; }set{ isGetNewBall = value; }}

	public void AddLog(Player player, string logStr)
	{
		// Appends with no separator, so callers supply their own spacing.
		if (log.ContainsKey(player))
			log[player] += logStr;
		else
			log.Add(player, logStr);
	}
}
