namespace Core.Commands
{
    /// <summary>
    /// 大会前の特訓. School.SpecialTrainingId の値
    /// （TournamentSceneScript.DecideSpecialTraining: 1 ライバル校対策, 2 チームスキル獲得, 3 新球やスキル獲得,
    /// 4 心のトレーニング, 5 調整, 6 いつも通り）。
    /// </summary>
    public class SpecialTraining
    {
        public enum SpecialTrainingType
        {
            // 「いつも通り」: 特訓中でも普通の練習を行う
            Hero = 6,
        }
    }
}
