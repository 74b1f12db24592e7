/*
 * Writes the same string to two stacked Text components.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Training
{
	public class NowEventText : MonoBehaviour
    {
		[SerializeField]
		private Text textUpper;

		[SerializeField]
		private Text textBottom;

		public void SetText(string str)
        {
			this.textUpper.text = str;
			this.textBottom.text = str;
		}
    }
}
