/*
 * Holds the bracket line controllers of one round so callers can register a controller at a slot
 * and reach every match's lines through the returned array.
 */
using UnityEngine;

namespace Tournament
{
    /// <summary>
    /// データ管理
    /// ・ラウンドクラス
    /// ・指示された試合にアクセスし、勝敗表示変更処理をさせる
    /// </summary>
    public class WinLineOfRound : MonoBehaviour
    {
        [SerializeField] private WinLineChanger[] winLineChangers;

        /// <summary>
        /// WinLineChanger登録処理
        /// </summary>
        /// <param name="changer">登録するWinLineChanger</param>
        /// <param name="index">指定場所</param>
        public void SetWinLineChenger(WinLineChanger changer, int index)
        {
            // An index at or past the array length is ignored, so registration never grows the
            // array.
            if (winLineChangers.Length <= index)
            {
                return;
            }

            winLineChangers[index] = changer;
        }


        public WinLineChanger[] GetWinLineChangers()
        {
            // Returns the field's array itself, so writes into it change this round's entries.
            return winLineChangers;
        }
    }
}
