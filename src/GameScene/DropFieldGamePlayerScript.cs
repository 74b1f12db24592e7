/*
 * Handles dropping one player plate onto another in ChangePlayer mode. The base drop runs only
 * when both plates hold players whose PositionInGame is not -1 and the target belongs to the
 * GameData school. The swap coroutine then hands both players to the scene script's ChangePlayer
 * instead of moving plates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Arrange;

namespace GameScene
{
	public class DropFieldGamePlayerScript : DropFieldPlayerScript
    {
		public override void OnDrop(PointerEventData data)
		{
			DraggableRawPlayer dragRaw = data.pointerDrag.GetComponent<DraggableRawPlayer>();
			DraggableRawPlayer hereRaw = gameObject.GetComponent<DraggableRawPlayer>();

			if (GameSceneScript.Instance.GetMode() != GameSceneScript.Mode.ChangePlayer || hereRaw == null || hereRaw.Player.SchoolBelong.Id != GameData.GetMySchool().Id
                || hereRaw.Player.PositionInGame == -1 || dragRaw == null || dragRaw.Player.PositionInGame == -1)
			{
				return;
			}

			base.OnDrop(data);
		}

		/// <summary>
		/// Two players both at PositionInGame 0 are not swapped, and a -1 on either side only
		/// refreshes the bench display. Otherwise both players are stored on the scene script
		/// before ChangePlayer is called, dialogs are cleared and the drop flags are reset.
		/// </summary>
		protected override IEnumerator SwapPlaces(DraggableRawPlayer dragRaw, DraggableRawPlayer hereRaw, Transform parentTransform, Vector2 prePos,
			Transform hereParent, Vector2 herePos)
		{
            //// 選手 ⇔ 選手
            if (dragRaw.Player.PositionInGame == 0 && hereRaw.Player.PositionInGame == 0)
            {
                yield break;
            }
            if (hereRaw.Player.PositionInGame == -1 || dragRaw.Player.PositionInGame == -1)
            {
                GameSceneScript.Instance.UpdateBenchDisplay();
                yield break;
            }

            GameSceneScript.Instance.SelectedPlayerFirst = dragRaw.Player;
			GameSceneScript.Instance.SelectedPlayerSecond = hereRaw.Player;
			GameSceneScript.Instance.ChangePlayer(dragRaw.gameObject.GetComponent<RawPlayerGame>(), hereRaw.gameObject.GetComponent<RawPlayerGame>());
            PanePlayerDialogs.Instance.ClearDialogView();
            dragRaw.IsDropping = false;
			hereRaw.IsDropping = false;
			SetCanvasBlockRaycast(true);
			yield return null;

		}

		/// <summary>
		/// Left empty, so the raycast toggling asked for by the drop logic, including the call in
		/// SwapPlaces, does nothing here.
		/// </summary>
		protected override void SetCanvasBlockRaycast(bool b)
		{
		}

		public void NoFunction()
		{

		}
	}
}
