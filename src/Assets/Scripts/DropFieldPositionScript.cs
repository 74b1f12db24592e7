/*
 * Accepts a player plate dropped on an empty ground position, either moving a fielder there or
 * bringing a bench or reserve player into the lineup at this position, then confirms the
 * arrangement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FieldCategory = DragObjectScript.FieldCategory;

namespace Arrange
{
    /// <summary>
    /// グラウンド上の守備位置（PositionField1～9）。名前の番号が守備位置
    /// </summary>
    public class DropFieldPositionScript : MonoBehaviour, IDropHandler
    {
        public int GetFieldPosition()
        {
            // Only the last character of the object name is read, e.g. "PositionField7" gives 7,
            // so the number must be a single digit.
            return int.Parse(this.gameObject.name.Substring(this.gameObject.name.Length - 1));
        }

        /// <summary>
        /// 空いた守備位置へのドロップ
        /// </summary>
        public void OnDrop(PointerEventData data)
        {
            DraggableRawPlayer dragRaw = data.pointerDrag.GetComponent<DraggableRawPlayer>();
            // An occupied position ignores the drop.
            if (dragRaw == null || GetComponentInChildren<DraggableRawPlayer>() != null)
            {
                return;
            }

            switch (dragRaw.PreParentFieldCategory)
            {
                case FieldCategory.Position:
                    // 守備位置を移る（打順表の札も合わせる）
                    dragRaw.DropTo(this.transform);
                    ArrangeSceneScript.Instance.SetOrderPositionsForFieldPositions();
                    break;
                case FieldCategory.Bench:
                case FieldCategory.Reserve:
                    // スタメンに入る（この守備位置の空いた打順へ）
                    dragRaw.DeleteBenchSlot();
                    // The position number tells AddOrderRawPlayer which empty order row the player
                    // joins.
                    ArrangeSceneScript.Instance.AddOrderRawPlayer(dragRaw, GetFieldPosition());
                    dragRaw.IsDropping = true;
                    break;
                default:
                    // 打順のプレートはグラウンドには置けない
                    return;
            }
            ArrangeSceneScript.Instance.ConfirmArrange();
        }
    }
}
