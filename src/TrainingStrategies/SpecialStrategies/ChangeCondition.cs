/// <summary>
/// Non-training plan that only changes a player's condition sensitivity; it skips the motivation
/// update, growth rolls, injury check and AfterTraining that the drills perform.
/// </summary>
public class ChangeCondition : TrainingStrategy
{
    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.Special; } }

    public ChangeCondition()
    {
        this.name = "調子の調整";
        this.level = 2;
        this.explain = "練習ではなく調子の変動用";
        this.category = Category.None;
        this.leaderSkill = LeaderSkill.Character;
    }

    public override void DoTraining(Player player, Person leader, TrainingResultLog log)
    {
        // 調子の各種パラメータ変更調整
        ChangeConditionVelosity(player);
    }
}
