/*
 * One row of the batting-order table. The row keeps its order number as a field and reaches its
 * player plate and position tag as children, so swapping order numbers between rows reorders the
 * lineup without moving plates or tags. A drop onto an empty row either renumbers a lineup player
 * or brings in a bench or reserve player, then confirms the arrangement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FieldCategory = DragObjectScript.FieldCategory;

namespace Arrange
{
    /// <summary>
    /// 打順表の一行（打順の番号・選手プレート・守備位置の札）
    /// 守備位置は子の札（DropOrderPositionScript）が持つので、札を入れ替えると守備位置も入れ替わる
    /// </summary>
    public class OrderField : MonoBehaviour, IDropHandler
    {
        /// <summary>
        /// 0 until SetOrderNumber is called.
        /// </summary>
        private int orderNumber;

        /// <summary>
        /// 選手が置かれて打順・守備位置が決まっているか
        /// </summary>
        public bool IsInited { get; set; }

        public int GetOrderNumber()
        {
            return orderNumber;
        }

        public void SetOrderNumber(int order)
        {
            orderNumber = order;
        }

        /// <summary>
        /// 打順を入れ替える（行ごと入れ替わるので守備位置は選手についていく）
        /// </summary>
        public void SwapOrderWith(OrderField other)
        {
            // E.g. rows numbered 3 and 7 end up numbered 7 and 3.
            int order = GetOrderNumber();
            SetOrderNumber(other.GetOrderNumber());
            other.SetOrderNumber(order);
        }

        public int GetNowPosition()
        {
            // The number comes from the child tag, not from the row itself.
            return GetSetDropOrderPositionInChildren().GetPosition();
        }

        public void SetNowPosition(int position)
        {
            GetSetDropOrderPositionInChildren().SetPositionTextKanji(position);
        }

        public DraggableRawPlayer GetSetDraggableRawPlayerInChildren()
        {
            return GetComponentInChildren<DraggableRawPlayer>();
        }

        public DropOrderPositionScript GetSetDropOrderPositionInChildren()
        {
            return GetComponentInChildren<DropOrderPositionScript>();
        }

        /// <summary>
        /// 空いた打順へのドロップ
        /// </summary>
        public void OnDrop(PointerEventData data)
        {
            DraggableRawPlayer dragRaw = data.pointerDrag.GetComponent<DraggableRawPlayer>();
            // Only an empty row accepts a plate.
            if (dragRaw == null || GetSetDraggableRawPlayerInChildren() != null)
            {
                return;
            }

            switch (dragRaw.PreParentFieldCategory)
            {
                case FieldCategory.Order:
                    // 打順だけを移す
                    dragRaw.PreParent.GetComponent<OrderField>().SwapOrderWith(this);
                    dragRaw.DropTo(dragRaw.PreParent);
                    break;
                case FieldCategory.Bench:
                case FieldCategory.Reserve:
                    // スタメンに入る（守備位置はこの行の札の位置）
                    dragRaw.DropTo(this.transform);
                    // From now on the plate is treated as an order plate.
                    dragRaw.PreParentFieldCategory = FieldCategory.Order;
                    break;
                default:
                    // 守備位置のプレートは打順表には置けない
                    return;
            }
            ArrangeSceneScript.Instance.ConfirmArrange();
        }
    }
}
