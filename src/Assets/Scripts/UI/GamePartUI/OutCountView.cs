/*
 * Shows up to two out marks: 0 or a negative count hides both, 1 shows the first, and 2 or more
 * shows both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameScene
{
    public class OutCountView : MonoBehaviour
    {
        [SerializeField] Image out1Image;
        [SerializeField] Image out2Image;

        /// <summary>
        /// アウトマーク表示に反映する
        /// </summary>
        public void SetOutCount(int count)
        {
            out1Image.color = count >= 1 ? Color.white : Color.clear;
            out2Image.color = count >= 2 ? Color.white : Color.clear;
        }

    }

}
