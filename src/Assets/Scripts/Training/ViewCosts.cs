/*
 * Shows the total and maximum cost, turning the total red when it exceeds the maximum.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Training
{
    public class ViewCosts : MonoBehaviour
    {
        private readonly Color COST_NORMAL_COLOR = new Color(255 / 255f, 183 / 255f, 88 / 255f);
        private readonly Color COST_OVER_COLOR = new Color(234 / 255f, 51 / 255f, 47 / 255f);

        [SerializeField] Text totalCostText;
        [SerializeField] Text maxCostText;
        int totalCost;
        int maxCost;

        public void SetTotalCost(int cost)
        {
            this.totalCost = cost;
            this.totalCostText.text = cost.ToString();
            // Compares against the maxCost set at this moment, so SetMaxCost should come first.
            // Before it is called, maxCost is 0 and any positive total shows the over colour, and
            // a later change to the maximum does not recolour the total.
            if (this.totalCost <= this.maxCost)
            {
                this.totalCostText.color = COST_NORMAL_COLOR;
            }
            else
            {
                this.totalCostText.color = COST_OVER_COLOR;
            }
        }

        public void SetMaxCost(int cost)
        {
            this.maxCost = cost;
            this.maxCostText.text = cost.ToString();
        }

        public RectTransform GetMaxCostRectTransform()
        {
            return this.maxCostText.transform as RectTransform;
        }


    }
}
