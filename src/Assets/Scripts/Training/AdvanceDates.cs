/*
 * Lets the player choose how far to advance time, either one day (0) or one week (1), and passes
 * that choice to the training scene's next-step handler. The up and down buttons go through
 * ChangeRange, which clamps the value, refreshes the label and button states, and stores the value
 * in the screen settings. SetRange on its own does not store it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Training
{
    /// <summary>
    /// 時間を進めるコントローラー
    /// ・上下ボタンで進める期間（0:1日 1:1週間）を選び、進めるボタンで練習を実行する
    /// </summary>
    public class AdvanceDates : MonoBehaviour
    {
        private const int RANGE_DAY = 0;
        private const int RANGE_WEEK = 1;
        private readonly string[] RANGE_TEXTS = { "1日", "1週間" };

        [SerializeField] private Text rangeText;
        [SerializeField] private Button upButton;
        [SerializeField] private Button downButton;

        private int range = RANGE_DAY;

        void Start()
        {
            UpdateView();
        }

        public int GetRange()
        {
            return range;
        }

        public void SetRange(int range)
        {
            // Clamping keeps range a valid index into RANGE_TEXTS. For example, SetRange(5) gives
            // 1 (week) and SetRange(-1) gives 0 (day).
            this.range = Mathf.Clamp(range, RANGE_DAY, RANGE_WEEK);
            UpdateView();
        }

        /// <summary>
        /// 時間を進める
        /// </summary>
        public void OnAdvanceDateButtonClick()
        {
            TrainingSceneScript.Instance.BtnNextClick(range);
        }

        /// <summary>
        /// 進める期間を長くする
        /// </summary>
        public void OnUpButtonClick()
        {
            ChangeRange(range + 1);
        }

        /// <summary>
        /// 進める期間を短くする
        /// </summary>
        public void OnDownButtonClick()
        {
            ChangeRange(range - 1);
        }

        private void ChangeRange(int newRange)
        {
            SetRange(newRange);
            // 画面設定として保存（セーブ時にScreenDaoで書き出す）
            ConfigData.ScreenStatus[ConfigData.ScreenUIKey.TimeAddRange] = range;
        }

        private void UpdateView()
        {
            rangeText.text = RANGE_TEXTS[range];
            // Each button is disabled at its end of the range, so pressing up on week or down on
            // day can't happen.
            upButton.interactable = range < RANGE_WEEK;
            downButton.interactable = range > RANGE_DAY;
        }
    }
}
