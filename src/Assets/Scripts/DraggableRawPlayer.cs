/*
 * Drives a player plate on the arrangement screen. A press shows the player's dialog, and a drag
 * lifts the plate above the scene and follows the pointer. When the drag ends, the plate either
 * stays where a drop handler placed it through DropTo, which sets isDropping, or goes back to
 * parentTransform. DropTo runs during the drop, before OnEndDrag; it clears the slot emptied at
 * drag start, centers the plate in its new parent and calls Init again, which turns raycast
 * blocking back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FieldCategory = DragObjectScript.FieldCategory;

namespace Arrange
{
    /// <summary>
    /// 編成画面の選手プレート（打順・守備位置・ベンチ・ベンチ外）。ドラッグして入れ替える
    /// </summary>
    public class DraggableRawPlayer : AbstractRawPlayer, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler
    {
        public Player Player { get; set; }

        /// <summary>
        /// 今いる場所の種類（打順・守備位置・ベンチ・ベンチ外）
        /// </summary>
        public FieldCategory PreParentFieldCategory { get; set; }

        public virtual void OnPointerDown(PointerEventData data)
        {
            // The x is scaled to a 1920-wide reference: with Screen.width 1280 and x 700, 700 *
            // 1920 / 1280 = 1050 > 960, so a plate on the right half passes isLeft true.
            bool isLeft = transform.position.x * 1920 / Screen.width > 960 ? true : false;
            PanePlayerDialogs.Instance.ShowDialog(Player, isLeft);
        }

        public virtual void OnBeginDrag(PointerEventData data)
        {
            this.BeginDragFromSlot();
            this.ChangeParentToUpper();
            this.transform.position = data.position;
        }

        public virtual void OnDrag(PointerEventData data)
        {
            this.transform.position = data.position;
        }

        public virtual void OnEndDrag(PointerEventData data)
        {
            // isDropping is set by DropTo during the drop, which comes before OnEndDrag. It is
            // cleared here so the next drag starts clean.
            if (isDropping)
            {
                // ドロップ先で置き場所が決まった
                isDropping = false;
                // Tutorial phase 7 moves on only when the tutorial is waiting and the drop
                // succeeded; a drag that returns the plate does not advance it.
                if (GameData.IsTutorialWaiting && GameData.TutorialPhase == 7)
                {
                    GameData.TutorialPhase++;
                    GameData.IsTutorialWaiting = false;
                }
                return;
            }

            this.transform.SetParent(parentTransform);

            if (this.canvasGroup != null)
            {
                this.canvasGroup.blocksRaycasts = true;
            }

            this.InsertToBenchSlot();

            // The saved position is restored only when the plate is back under the parent it had
            // before the drag. Otherwise the position is left as the calls above set it.
            if (this.parentTransform == this.preParent)
            {
                this.transform.position = prePosision;
            }
        }

        /// <summary>
        /// ドラッグ中は画面の一番上に置く
        /// </summary>
        public virtual void ChangeParentToUpper()
        {
            // Unlike DraggablePositionEg, this keeps the world position when reparenting.
            // OnBeginDrag then moves the plate to the pointer anyway.
            this.transform.SetParent(ArrangeSceneScript.Instance.transform);
        }

        public override void Init(Player player)
        {
            base.Init(player);
            // The drop branch of OnEndDrag returns before restoring blocksRaycasts, so a dropped
            // plate becomes pickable again only through this line, reached from DropTo.
            this.canvasGroup.blocksRaycasts = true;
        }

        /// <summary>
        /// ドロップ先（打順枠・守備位置・ベンチの一覧）に置く。ドラッグ開始時に空けた枠は消す
        /// </summary>
        public void DropTo(Transform parent)
        {
            this.DeleteBenchSlot();
            // Passing false keeps local values, and the next line zeroes the local position, so
            // the plate sits at its new parent's center.
            this.transform.SetParent(parent, false);
            this.transform.localPosition = Vector2.zero;
            this.isDropping = true;
            this.Init(Player);
        }
    }
}
