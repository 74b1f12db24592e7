/*
 * Swaps two player plates when one is dropped on another. OnDrop flags both plates, blocks UI
 * raycasts and records where each plate sits. A coroutine then uses the pair of categories to
 * choose between swapping batting orders, refusing, or exchanging places, and keeps the
 * batting-order table in step with field positions. After one frame it confirms the arrangement
 * through the scene singleton and re-enables raycasts, so no second drop can start mid-swap.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using FieldCategory = DragObjectScript.FieldCategory;

namespace Arrange
{
    /// <summary>
    /// 選手プレートの上へのドロップ（プレートと同じオブジェクトに付く）。2人の場所を入れ替える
    /// </summary>
    public class DropFieldPlayerScript : MonoBehaviour, IDropHandler
    {
        public virtual void OnDrop(PointerEventData data)
        {
            DraggableRawPlayer dragRaw = data.pointerDrag.GetComponent<DraggableRawPlayer>();
            DraggableRawPlayer hereRaw = gameObject.GetComponent<DraggableRawPlayer>();
            if (dragRaw == null || hereRaw == null)
            {
                return;
            }

            // The target's flag is cleared at the start of SwapPlaces; the dragged plate's flag is
            // cleared only when the swap is refused.
            dragRaw.IsDropping = true;
            hereRaw.IsDropping = true;
            SetCanvasBlockRaycast(false);
            // The dragged plate's original parent and position come from PreParent and PrePos; the
            // target's are read now, before any reparenting changes them.
            StartCoroutine(SwapPlaces(dragRaw, hereRaw, dragRaw.PreParent, dragRaw.PrePos, hereRaw.transform.parent, hereRaw.transform.position));
        }

        protected virtual IEnumerator SwapPlaces(DraggableRawPlayer dragRaw, DraggableRawPlayer hereRaw, Transform parentTransform, Vector2 prePos,
            Transform hereParent, Vector2 herePos)
        {
            FieldCategory dragCategory = dragRaw.PreParentFieldCategory;
            FieldCategory hereCategory = hereRaw.PreParentFieldCategory;
            // Order and Position count as field categories; Bench and Reserve do not.
            bool isDragField = dragCategory == FieldCategory.Order || dragCategory == FieldCategory.Position;
            bool isHereField = hereCategory == FieldCategory.Order || hereCategory == FieldCategory.Position;
            hereRaw.IsDropping = false;

            if (dragCategory == FieldCategory.Order && hereCategory == FieldCategory.Order)
            {
                // 打順の入れ替え
                parentTransform.GetComponent<OrderField>().SwapOrderWith(hereParent.GetComponent<OrderField>());
                // Both plates stay in their rows and only the rows' order numbers are exchanged,
                // so the dragged plate just returns to its own row.
                dragRaw.DropTo(parentTransform);
            }
            else if (isDragField && isHereField && dragCategory != hereCategory)
            {
                // 打順表とグラウンドの間では入れ替えない（元の場所へ戻る）
                dragRaw.IsDropping = false;
            }
            else
            {
                // 2人の場所を入れ替える
                int hereIndex = hereRaw.transform.GetSiblingIndex();
                hereRaw.transform.SetParent(parentTransform);
                hereRaw.transform.position = prePos;
                // When the dragged plate came from a bench slot, the target plate takes that
                // slot's index so the list order is kept.
                if (dragRaw.BenchSlotTransform != null)
                {
                    hereRaw.transform.SetSiblingIndex(dragRaw.BenchSlotTransform.GetSiblingIndex());
                }
                // Each plate takes the other's category so its next drag starts from its new
                // place.
                hereRaw.PreParentFieldCategory = dragCategory;

                dragRaw.DropTo(hereParent);
                dragRaw.transform.position = herePos;
                dragRaw.transform.SetSiblingIndex(hereIndex);
                dragRaw.PreParentFieldCategory = hereCategory;

                // Two Position plates have traded ground spots, so the order table's position tags
                // are rebuilt from the ground.
                if (dragCategory == FieldCategory.Position && hereCategory == FieldCategory.Position)
                {
                    // 守備位置の入れ替え：打順表の札を合わせる
                    ArrangeSceneScript.Instance.SetOrderPositionsForFieldPositions();
                }
                else if (dragCategory == FieldCategory.Position || hereCategory == FieldCategory.Position)
                {
                    // 守備についていた選手と控えの入れ替え：打順表のプレートも控えの選手にする
                    DraggableRawPlayer fieldRaw = dragCategory == FieldCategory.Position ? dragRaw : hereRaw;
                    DraggableRawPlayer benchRaw = fieldRaw == dragRaw ? hereRaw : dragRaw;
                    DraggableRawPlayer orderRaw = ArrangeSceneScript.Instance.GetOrderRawForPositionFieldRaw(fieldRaw);
                    // The field player's order row now shows the incoming player, who keeps that
                    // batting slot.
                    orderRaw.Player = benchRaw.Player;
                    orderRaw.Init(orderRaw.Player);
                }
            }

            // 掴んだプレートのドラッグが終わってから配置を確定する
            yield return null;
            // Reached after every branch, including the refused one.
            ArrangeSceneScript.Instance.ConfirmArrange();
            SetCanvasBlockRaycast(true);
        }

        /// <summary>
        /// Overridable so a subclass can handle raycast blocking differently.
        /// </summary>
        protected virtual void SetCanvasBlockRaycast(bool b)
        {
            ArrangeSceneScript.Instance.SetCanvasBlockRaycast(b);
        }
    }
}
