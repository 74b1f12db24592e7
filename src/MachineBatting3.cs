/*
 * Level-3 machine batting that reuses the parent's DoTraining and overwrites the values set by the
 * base constructor.
 */
using UnityEngine;

public class MachineBatting3 : MachineBatting
{
	public MachineBatting3()
	{
		base.name = "マシン打撃";
		this.level = 3;
		base.explain = "マシンを使って効率よく打撃練習できます。ただ、機械のコントロールは正確な分、選球眼は身に付きません。";
		base.category = TrainingStrategy.Category.Batting;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Batting;
		this.baseEnergyDrain = TrainingStrategy.BASE_ENERGY_DRAIN + 5;
		// With level 3 the drain is -6, which adds 6 motivation, and the extra Strength roll
		// becomes a 1-in-2 chance.
		this.baseMotivateDrain = -this.level - 3;
	}

	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.MachineBatting3;
		}
	}
}
