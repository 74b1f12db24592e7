/// <summary>
/// School.SpecialTrainingTeamSkillId（特訓で狙っているチームスキル）の値.
/// TournamentSceneScript が TeamSkill.GetHashCode() を入れるので、TeamSkill と同じ番号にする。
/// </summary>
public enum TeamSkillConstant
{
    /// <summary>
    /// Each member casts the matching TeamSkill member, so a renumbering in TeamSkill carries over
    /// here unchanged.
    /// </summary>
    COUNTER_LEFTARM = (int)TeamSkill.CounterLeftArm,
    COUNTER_RIGHTSIDE = (int)TeamSkill.CounterRightSide,
    COUNTER_SLIDER = (int)TeamSkill.CounterSlider,
    COUNTER_MOVINGBALL = (int)TeamSkill.CounterMovingBall,
    COUNTER_FALLBALL = (int)TeamSkill.CounterFallBall,
}
