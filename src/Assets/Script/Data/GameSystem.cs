using UnityEngine;

namespace Assets.Script.Model
{
    /// <summary>
    /// ゲーム内共通変数
    /// </summary>
    public class GameConstant
    {
        /// <summary>
        /// ベンチ入りメンバー上限値
        /// </summary>
        public const int BENCH_MAX = 18;
    }
}
