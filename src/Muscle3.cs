/*
 * Level-3 strength training that reuses the parent logic. Its drain is 3 × 8 plus the base.
 */
using UnityEngine;

public class Muscle3 : Muscle
{
	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.Muscle3;
		}
	}

	public Muscle3()
	{
		base.name = "筋力トレーニング";
		this.level = 3;
		base.explain = "上半身を中心に鍛え、筋力がアップします。よい器具で行うので負荷は高いですがストレス少なく効率よいです。";
		base.category = TrainingStrategy.Category.Physical;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Character;
		this.baseEnergyDrain = this.level * 8 + TrainingStrategy.BASE_ENERGY_DRAIN;
		// The motivation drain is fixed at 4, with no item check.
		this.baseMotivateDrain = 4;
	}
}
