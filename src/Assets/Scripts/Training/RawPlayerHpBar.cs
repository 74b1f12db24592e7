/*
 * Fills an HP bar image to current/max and colours it by band.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Training
{
    public class RawPlayerHpBar : MonoBehaviour
    {
        private readonly Color MAX_COLOR = new Color(96 / 255f, 190 / 255f, 210 / 255f);
        private readonly Color ENOUGH_COLOR = new Color(96 / 255f, 190 / 255f, 97 / 255f);
        private readonly Color MIDDLE_COLOR = new Color(1f, 190 / 255f, 97 / 255f);
        private readonly Color FEW_COLOR = new Color(1f, 0f, 0f);

        [SerializeField] private Image valueImage;

        public void SetRange(int nowValue, int maxValue)
        {
            // Float division, so 30 / 100 gives 0.3, which falls in the MIDDLE band (0.2 up to
            // 0.51). With maxValue 0, a nowValue of 0 gives NaN, which fails every check and ends
            // up FEW_COLOR.
            float rangeVal = (float)nowValue / maxValue;
            valueImage.fillAmount = rangeVal;
            if (rangeVal >= 1f)
            {
                valueImage.color = MAX_COLOR;
                return;
            }

            if (rangeVal >= 0.51f)
            {
                valueImage.color = ENOUGH_COLOR;
                return;
            }

            if (rangeVal >= 0.2f)
            {
                valueImage.color = MIDDLE_COLOR;
                return;
            }

            valueImage.color = FEW_COLOR;
        }

        public void ChangeActive(bool toActive)
        {
            this.gameObject.SetActive(toActive);
        }
    }
}
