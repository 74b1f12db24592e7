/*
 * Lays out the training place panels in a row and scrolls them with acceleration and braking. Init
 * records the left origin and right limit x, then spaces the active panels. Scroll and StopScroll
 * each replace the running coroutine. IsAllowScroll is both the edge test and, at an edge, the
 * reset of speed (acs) and the isScroll loop flag.
 */
using System.Collections;
using UnityEngine;
using System.Linq;

namespace Training
{
	public class TrainingPlaceScroller : MonoBehaviour
	{
		private const float CANVAS_WIDTH = 1920;
		[SerializeField] private float scrollRange = 5f;
		[SerializeField] private float acsBrakeReciprocalRange = 25f;
		[SerializeField] private float spanPlace = 60f;
		[SerializeField] private RectTransform[] trainingPlaceRectTransforms;
		[SerializeField] private RectTransform originPosTransform;
		[SerializeField] private RectTransform limitPosTransform;
		private float firstLeftPosition;
		private float limitScrollPosition;
		private Coroutine scrollCoroutine;
		private bool isScroll;
		private float acs;
		private bool isFast;

		public void Init()
		{
			// World x positions, compared later against the panels' world positions in
			// IsAllowScroll.
			firstLeftPosition = originPosTransform.position.x;
			limitScrollPosition = limitPosTransform.position.x;
			SetAlignment();
		}

		private void SetAlignment()
		{
			int alignmentNum = 0;
			foreach (RectTransform rectTransform in from t in trainingPlaceRectTransforms
													where t.gameObject.activeSelf
													orderby t.name
													select t)
			{
				float widthRatio = Screen.width / CANVAS_WIDTH;
				// Active panels are placed in name order, with the step scaled from 1920 canvas
				// units. A width of 300 and span of 60 give 360 per step on a 1920 screen and 240
				// on a 1280 screen.
				rectTransform.position = new Vector3(firstLeftPosition + widthRatio * (alignmentNum * (rectTransform.sizeDelta.x + spanPlace)), rectTransform.position.y);
				alignmentNum++;
			}
		}

		public void Scroll(bool isRight)
		{
			if (scrollCoroutine != null)
			{
				StopCoroutine(scrollCoroutine);
			}
			isScroll = true;
			scrollCoroutine = StartCoroutine(ScrollCoroutine(isRight));
		}

		public void StopScroll(bool isRight)
		{
			if (scrollCoroutine != null)
			{
				StopCoroutine(scrollCoroutine);
			}
			// Must be true, or the brake loop would not run.
			isScroll = true;
			scrollCoroutine = StartCoroutine(BrakeScrollCoroutine(isRight));
		}

		private IEnumerator ScrollCoroutine(bool isRight)
		{
			while (isScroll)
			{
				if (!IsAllowScroll(isRight))
				{
					yield break;
				}

				// Speed grows by 5 / 25 = 0.2 per frame with the defaults. It caps at 5 after 25
				// frames, or at 12.5 while fast.
				acs = Mathf.Clamp(acs + scrollRange / acsBrakeReciprocalRange, 0f, scrollRange * (isFast ? 2.5f : 1));
				for (int i = 0; i < trainingPlaceRectTransforms.Length; i++)
				{
					RectTransform rectTransform = trainingPlaceRectTransforms[i];
					Vector3 position = rectTransform.anchoredPosition;
					// Scrolling right moves panels left. Every panel in the array moves, including
					// inactive ones.
					position.x += acs * (isRight ? -1 : 1);
					rectTransform.anchoredPosition = position;
				}
				yield return null;
			}
		}

		private IEnumerator BrakeScrollCoroutine(bool isRight)
		{
			if (acs == 0)
			{
				isScroll = false;
				yield break;
			}

			while (isScroll)
			{
				if (!IsAllowScroll(isRight))
				{
					yield break;
				}

				// Slows by 5 / 50 = 0.1 per frame, clamped to scrollRange. A fast speed of 12.5
				// drops to 5 on the first step, and from 5 it takes about 50 frames to stop.
				acs = Mathf.Clamp(acs - scrollRange / (acsBrakeReciprocalRange * 2), 0f, scrollRange);
				for (int i = 0; i < trainingPlaceRectTransforms.Length; i++)
				{
					RectTransform rectTransform = trainingPlaceRectTransforms[i];
					Vector3 position = rectTransform.anchoredPosition;
					position.x += acs * (isRight ? -1 : 1);
					rectTransform.anchoredPosition = position;
				}
				if (acs < 0.1f)
				{
					isScroll = false;
					yield break;
				}
				yield return null;
			}
		}

		public void SetFast(bool isFast)
		{
			this.isFast = isFast;
		}

		public bool IsAllowScroll(bool isRight)
		{

			// Edges use the first and last active panels in array order, not the name order used
			// by SetAlignment. With no active panel, First throws.
			var leftPos = (from t in trainingPlaceRectTransforms
						   where t.gameObject.activeSelf
						   select t).First().position.x;
			var rightPos = (from t in trainingPlaceRectTransforms
							where t.gameObject.activeSelf
							select t).Last().position.x;
			// Left scrolling stops once the first panel has moved right past the origin, and right
			// scrolling stops once the last panel is left of the limit.
			if (!isRight && firstLeftPosition < leftPos)
			{
				acs = 0;
				isScroll = false;
				return false;
			}
			else if (isRight && rightPos < limitScrollPosition)
			{
				acs = 0;
				isScroll = false;
				return false;
			}
			return true;
		}

		public bool IsScrollingRequired()
		{
			// More than four active panels need scrolling.
			return trainingPlaceRectTransforms.Count(o => { return o.gameObject.activeSelf; }) > 4;
		}
	}
}
