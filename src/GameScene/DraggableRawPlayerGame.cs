/*
 * Limits dragging a player plate to ChangePlayer mode, to players of the GameData school, and to
 * players whose PositionInGame is not -1. A refused drag is recorded in draggable so that its end
 * event is ignored. At the end of an allowed drag, the plate returns to its old parent and
 * position and rejoins the bench slot. SetVitality forwards the HP values to the bar.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameScene
{
    public class DraggableRawPlayerGame : Arrange.DraggableRawPlayer
    {
        [SerializeField] Training.RawPlayerHpBar hpBar;
        /// <summary>
        /// Set at each drag start; OnEndDrag checks it because its own guard does not test
        /// PositionInGame.
        /// </summary>
        bool draggable = true;
        public override void OnBeginDrag(PointerEventData data)
        {
            if (GameSceneScript.Instance.GetMode() != GameSceneScript.Mode.ChangePlayer
                || Player.SchoolBelong.Id != GameData.GetMySchool().Id
                || Player.PositionInGame == -1)
            {
                draggable = false;
                return;
            }
            draggable = true;
            base.OnBeginDrag(data);
        }

        public override void OnDrag(PointerEventData data)
        {
            if (GameSceneScript.Instance.GetMode() != GameSceneScript.Mode.ChangePlayer
                || Player.SchoolBelong.Id != GameData.GetMySchool().Id || Player.PositionInGame == -1)
            {
                return;
            }
            base.OnDrag(data);
        }

        /// <summary>
        /// Overrides the base pointer-down handler with nothing.
        /// </summary>
        public override void OnPointerDown(PointerEventData data)
        {
            
        }

        public override void SetBenchSlot()
        {
            // Only players with PositionInGame of 0 or below go into a bench slot.
            if (Player.PositionInGame > 0) return;
            base.SetBenchSlot();
        }

        public override void ChangeParentToUpper()
        {
            // Reparents under the scene script during a drag, keeping the world position.
            transform.SetParent(GameSceneScript.Instance.transform);
        }

        public override void OnEndDrag(PointerEventData data)
        {
            if (GameSceneScript.Instance.GetMode() != GameSceneScript.Mode.ChangePlayer || Player.SchoolBelong.Id != GameData.GetMySchool().Id)
            {
                return;
            }
            if (!draggable)
            {
                return;
            }
            transform.SetParent(PreParent);
            if (canvasGroup != null)
            {
                canvasGroup.blocksRaycasts = true;
            }
            InsertToBenchSlot();
            transform.position = PrePos;
        }

        public void SetVitality(int nowValue, int maxValue)
        {
            hpBar.SetRange(nowValue, maxValue);
        }
    }
}
