/*
 * An edge arrow that drives TrainingPlaceScroller from pointer events. Init hides it when four or
 * fewer places are active; otherwise it adds EventTrigger entries. Hovering starts a scroll,
 * pressing and releasing toggles fast speed, and leaving starts the brake. While hovering, a
 * coroutine checks each frame whether the edge is reached and turns the arrow white when it is.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Training
{
	public class TrainingPlaceArrow : MonoBehaviour
	{
		private readonly Color SCROLL_COLOR = new Color(0, 255 / 255f, 246 / 255f);
		[SerializeField] private bool isRight;
		[SerializeField] private TrainingPlaceScroller trainingPlace;
		[SerializeField] private Image arrowImage;
		private Coroutine isScrollCheckCoroutine;
		private bool isPointerEnter = false;
		private bool isScrollAllow = false;

		/// <summary>
		/// Needs an EventTrigger component on this object. Each call adds another set of entries.
		/// </summary>
		public void Init()
		{
			if (!trainingPlace.IsScrollingRequired())
			{
				this.gameObject.SetActive(false);
				return;
			}

			EventTrigger eventTrigger = this.GetComponent<EventTrigger>();
			EventTrigger.Entry pointEnterEntry = new EventTrigger.Entry();
			pointEnterEntry.eventID = EventTriggerType.PointerEnter;
			pointEnterEntry.callback.AddListener((ev) => { ScrollTrainingPlace(false); });
			eventTrigger.triggers.Add(pointEnterEntry);

			EventTrigger.Entry pointDownEntry = new EventTrigger.Entry();
			pointDownEntry.eventID = EventTriggerType.PointerDown;
			pointDownEntry.callback.AddListener((ev) => { SetFast(true); });
			eventTrigger.triggers.Add(pointDownEntry);

			EventTrigger.Entry pointUpEntry = new EventTrigger.Entry();
			pointUpEntry.eventID = EventTriggerType.PointerUp;
			pointUpEntry.callback.AddListener((ev) => { SetFast(false); });
			eventTrigger.triggers.Add(pointUpEntry);

			EventTrigger.Entry pointLEaveEntry = new EventTrigger.Entry();
			pointLEaveEntry.eventID = EventTriggerType.PointerExit;
			pointLEaveEntry.callback.AddListener((ev) => { StopScrollTrainingPlace(); });
			eventTrigger.triggers.Add(pointLEaveEntry);

			this.gameObject.SetActive(true);
		}

		private void ScrollTrainingPlace(bool isFast)
		{
			// Already at this side's edge: no scroll starts and the arrow stays white.
			if (!trainingPlace.IsAllowScroll(isRight))
			{
				this.arrowImage.color = Color.white;
				return;
			}

			isPointerEnter = true;
			if (isScrollCheckCoroutine != null)
			{
				isScrollCheckCoroutine = null;
			}
			this.arrowImage.color = SCROLL_COLOR;
			trainingPlace.Scroll(isRight);
			// Watches for the edge each frame, since scrolling can reach it while the pointer is
			// still over the arrow.
			isScrollCheckCoroutine = StartCoroutine(IsAllowScrollCo());
		}

		private void SetFast(bool isFast)
		{
			if (!trainingPlace.IsAllowScroll(isRight))
			{
				return;
			}
			trainingPlace.SetFast(isFast);
		}

		private void StopScrollTrainingPlace()
		{
			isPointerEnter = false;
			if (isScrollCheckCoroutine != null)
			{
				isScrollCheckCoroutine = null;
			}
			this.arrowImage.color = Color.white;
			// Starts the gradual slowdown rather than stopping at once.
			trainingPlace.StopScroll(isRight);
		}

		private IEnumerator IsAllowScrollCo()
		{
			while (isPointerEnter)
			{
				isScrollAllow = trainingPlace.IsAllowScroll(isRight);
				if (!isScrollAllow)
				{
					// Ends the watch loop and shows the arrow as idle once the edge is hit.
					isPointerEnter = false;
					this.arrowImage.color = Color.white;
					isScrollCheckCoroutine = null;
					yield break;
				}
				yield return null;
			}
		}
	}
}
