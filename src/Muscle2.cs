/*
 * Level-2 strength training that reuses the parent logic with a larger energy drain and a
 * motivation drain that depends on item 7.
 */
using UnityEngine;

public class Muscle2 : Muscle
{
	public override TrainingStrategy.TrainingPlan TrainingPlanEnum
	{
		get
		{
			return TrainingStrategy.TrainingPlan.Muscle2;
		}
	}

	public Muscle2()
	{
		base.name = "筋力トレーニング";
		this.level = 2;
		base.explain = "上半身を中心に鍛え、筋力がアップします。体育館のよい器具があるとストレスが減ります。";
		base.category = TrainingStrategy.Category.Physical;
		base.leaderSkill = TrainingStrategy.LeaderSkill.Character;
		this.baseEnergyDrain = this.level * 8 + TrainingStrategy.BASE_ENERGY_DRAIN;
		// Item 7 is checked once, when the object is built, and halves the drain from 8 to 4.
		if (GameData.GetMySchool().hasItem(7))
		{
			this.baseMotivateDrain = 4;
			return;
		}
		this.baseMotivateDrain = 8;
	}
}
