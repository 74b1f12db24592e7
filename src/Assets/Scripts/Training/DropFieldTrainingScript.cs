/*
 * A drop target for one training place. When a card lands here, it records the place id in the
 * player's TrainingDic, moves the card and its drag companions under contentTransform, and sets
 * IsDropping so their end-drag leaves them here. It then refreshes every card's heart icon for the
 * leader chosen in the sibling SelectLeader, and moves tutorial phase 2 on to 3.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Training
{
	public class DropFieldTrainingScript : DropFieldScript
	{
		[SerializeField]
		private Transform contentTransform;

		public override void OnDrop(UnityEngine.EventSystems.PointerEventData data)
		{
			base.OnDrop(data);

			DraggableRawPlayerTr dragObj = data.pointerDrag.GetComponent<DraggableRawPlayerTr>();
			if (dragObj == null)
			{
				return;
			}

			// A card with no recorded previous parent is ignored; only the base drop handling has
			// run.
			if (dragObj.PreParent == null)
			{
				return;
			}


			MoveRawPlayer(dragObj);
			DropAll(dragObj);

			// Recomputes the hearts of every card now in this place, including ones already there
			// before the drop.
			Transform trainingPlaceContent = this.transform.Find("Viewport").Find("Content");
			for (int i = 0; i < trainingPlaceContent.childCount; i++)
            {
                DraggableRawPlayerTr draggableRaw = trainingPlaceContent.GetChild(i).GetComponent<DraggableRawPlayerTr>();
                if (draggableRaw == null) continue;

                draggableRaw.SetLeadersMatch(transform.parent.Find("SelectLeader").GetComponent<SelectLeaderScript>().GetSelectedLeader());
			}

			if (GameData.IsTutorialWaiting && GameData.TutorialPhase == 2)
			{
				GameData.TutorialPhase++;
				GameData.IsTutorialWaiting = false;
			}

		}

		private void DropAll(DraggableRawPlayerTr dragObj)
		{
			// Companions were hidden at drag start, so they are shown again before moving.
			if (dragObj.SimulRawPlayers == null) return;

			foreach (DraggableRawPlayerTr rawPlayer in dragObj.SimulRawPlayers)
			{
				rawPlayer.gameObject.SetActive(true);
				MoveRawPlayer(rawPlayer);
				rawPlayer.SetSelected(false);
			}
		}

		/// <summary>
		/// 曜日1~7
		/// </summary>
		public int GetDayInWeek()
		{
			// Always 1, so every drop writes the same TrainingDic key.
			return 1;
		}

		public int GetFieldId()
		{
			// Parses the last character of the parent's name: a parent named "Place3" gives 3.
			// Only one digit is read, and a non-digit throws FormatException.
			return int.Parse(this.transform.parent.name.Substring(this.transform.parent.name.Length - 1));
		}

		private void MoveRawPlayer(DraggableRawPlayerTr rawPlayer)
		{
			//この場所にいる場所をデータとして記憶
			rawPlayer.Player.TrainingDic[GetDayInWeek()] = GetFieldId();
			rawPlayer.CanvasGroup.blocksRaycasts = true;
			// A card already in this place only gets its data updated. IsDropping stays unset, so
			// its own end-drag places it.
			if (rawPlayer.PreParent == contentTransform)
			{
				return;
			}

			rawPlayer.DeleteBenchSlot();

			rawPlayer.transform.SetParent(contentTransform);

			rawPlayer.IsDropping = true;
		}
	}

}
