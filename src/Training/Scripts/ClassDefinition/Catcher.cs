/*
 * Catcher lead, capped at 40 on set, is averaged with Wisdom for its total and text.
 */
using System;

public class Catcher : Player {
	private int lead;

	public int Lead {
		get {
			return lead;
		}
		set {
			lead = Math.Min(40, value);
		}
	}

	public string LeadStr {
		get {
			return Player.Ability40ToStr(GetTotalLead());
		}
	}

	public int GetTotalLead() {
		return (lead + Wisdom) / 2;
	}
}
