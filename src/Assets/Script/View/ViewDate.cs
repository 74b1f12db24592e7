/*
 * Shows a year, month and week as sprites. Each number is split into a tens image, hidden when the
 * tens digit is zero, and a ones image, while the week picks one of four sprites. Out-of-range
 * values either show a fixed fallback or log an error.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Training
{
    //表示央のスプライトの前提条件
    //--黒線背景以下のantialias offであること

    public class ViewDate : MonoBehaviour
    {
        [SerializeField] private Sprite[] yearNumericSprites = new Sprite[10];
        [SerializeField] private Sprite[] monthNumericSprites = new Sprite[10];
        [SerializeField] private Sprite[] weekSprites = new Sprite[4];

        [SerializeField] private Image yearImage10;   //消せば一桁
        [SerializeField] private Image yearImage1;
        [SerializeField] private Image monthImage10;  //消せば一桁
        [SerializeField] private Image monthImage1;
        [SerializeField] private Image weekImage;

        //引数は全て1開始とする
        public void SetDate(int year, int month, int week)
        {
            SetYear(year);
            SetMonth(month);
            SetWeek(week);
        }

        private void SetYear(int year)
        {
            // Years outside 1 to 99 show the sprites at index 0 and 1 with the tens image visible,
            // without logging.
            if (year < 1 || year > 99)
            {
                yearImage10.color = Color.white;
                yearImage10.sprite = yearNumericSprites[0];
                yearImage1.sprite = yearNumericSprites[1];
            }
            else
            {
                // oneDigit holds the tens value and tenDigit the ones digit: year 23 gives
                // oneDigit 20 and tenDigit 3, so the tens image shows sprite 2 and the ones image
                // sprite 3; year 7 hides the tens image and shows sprite 7.
                int oneDigit = year / 10 * 10;
                int tenDigit = year - oneDigit;

                if (oneDigit == 0)
                    yearImage10.color = Color.clear;
                else
                {
                    yearImage10.sprite = yearNumericSprites[oneDigit / 10];
                    yearImage10.color = Color.white;
                }

                yearImage1.sprite = yearNumericSprites[tenDigit];
            }
        }

        private void SetMonth(int month)
        {
            // Months above 12 log an error and show sprite 0 in both places.
            if (month > 12)
            {
                Debug.LogError("月が範囲外です。値：" + month);
                monthImage10.sprite = monthNumericSprites[0];
                monthImage1.sprite = monthNumericSprites[0];
                monthImage10.color = Color.white;
            }
            else
            {
                int oneDigit = month / 10 * 10;
                int tenDigit = month - oneDigit;

                if (oneDigit == 0)
                    monthImage10.color = Color.clear;
                else
                {
                    monthImage10.sprite = monthNumericSprites[oneDigit / 10];
                    monthImage10.color = Color.white;
                }
                monthImage1.sprite = monthNumericSprites[tenDigit];
            }
        }

        private void SetWeek(int week)
        {
            // Weeks 1 to 4 map to sprites 0 to 3; any other value logs an error and leaves the
            // previous week sprite shown.
            if (week >= 1 && week <= 4)
                weekImage.sprite = weekSprites[week - 1];
            else Debug.LogError("週の指定が1~4の範囲外です。値："+ week);
        }
    }
}
