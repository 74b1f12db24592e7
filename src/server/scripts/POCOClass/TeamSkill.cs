/// <summary>
/// チームスキル（特訓「チームスキル獲得」で身に付く、学校単位の対策）.
/// School.TeamSkills に入り、School.csv の 24〜31 列に int で保存される（0 = 空き）ので番号は変えないこと。
/// 番号は特訓の選択肢の順（左投手 / 右横手や下手投げ / カーブ・スライダー / ムービングボール / 縦の変化球）。
/// </summary>
public enum TeamSkill
{
    None = 0,
    CounterLeftArm = 1,     // 左投手対策
    CounterRightSide = 2,   // 右横手や下手投げ対策
    CounterSlider = 3,      // カーブ・スライダー対策
    CounterMovingBall = 4,  // ムービングボール対策
    CounterFallBall = 5,    // 縦の変化球対策

    // 投球側の判定（Pitcher.CreateBallPattern, BattingControler）は横の変化（Breaking / Slider）に対して
    // この名前で効果を見る。付与されるのは CounterSlider だけなので同じ値にしておく。
    CounterBreakingBall = CounterSlider,
}
