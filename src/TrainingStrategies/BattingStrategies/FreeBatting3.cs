/*
 * Level-3 free batting. It reuses the parent's whole session and only fills in the eye hook, so at
 * this level strength rises by one every session.
 */
using UnityEngine;

public class FreeBatting3 : FreeBatting
{
    public FreeBatting3() : base()
    {
        this.name = "フリーバッティング";
        this.level = 3;
        this.explain = "バッティング技術を向上させます。ただし実戦向けで難易度は高く、上級者向けです。選球眼が上がる時もあります。投手は打撃投手をやる中でコントロールが伸びる事もありますが、故障のリスクもあります。";
        this.category = Category.Batting;
        this.leaderSkill = LeaderSkill.Batting;
        this.baseEnergyDrain = BASE_ENERGY_DRAIN + 4;
        this.baseMotivateDrain = -7;
    }
    public override TrainingPlan TrainingPlanEnum { get { return TrainingPlan.FreeBatting3; } }

    protected override void TrainEye(Player player, Manager manager, int target, int target1)
    {
        // On success the Eye special skill is added at 1 or raised by one, up to 3. The level rate
        // comes from the Eye stat, not from the special-skill count.
        if (target * GetLeadCompatiProbabRate(manager, player) * GetLevelProbabRate(player.Eye) >= target1)
        {
            if (!player.SpecialSkills.ContainsKey(Player.Skill.Eye))
                player.SpecialSkills.Add(Player.Skill.Eye, 1);
            else
            {
                if (player.SpecialSkills[Player.Skill.Eye] < 3)
                    player.SpecialSkills[Player.Skill.Eye] += 1;
            }
        }
    }
}
