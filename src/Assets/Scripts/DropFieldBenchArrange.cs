/*
 * Handles a player plate dropped onto the bench or reserve list: a plate coming off the field
 * first loses its batting-order plate, then it is moved here, the arrangement is confirmed and the
 * plate's category is set from the player's resulting position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FieldCategory = DragObjectScript.FieldCategory;

namespace Arrange
{
    /// <summary>
    /// ベンチ・ベンチ外の選手一覧（プレートを並べる所）
    /// ベンチ入りかベンチ外かは、どちらの一覧にいるかで ConfirmArrange が決める
    /// </summary>
    public class DropFieldBenchArrange : MonoBehaviour, IDropHandler
    {
        public void OnDrop(PointerEventData data)
        {
            DraggableRawPlayer dragRaw = data.pointerDrag.GetComponent<DraggableRawPlayer>();
            // Non-player drags, and drops back onto the list the plate came from, do nothing.
            if (dragRaw == null || dragRaw.PreParent == this.transform)
            {
                return;
            }

            if (dragRaw.PreParentFieldCategory == FieldCategory.Position)
            {
                // 守備から外れる選手は打順からも外す（ConfirmArrange が数えないよう、先に打順表から外して消す）
                DraggableRawPlayer orderRaw = ArrangeSceneScript.Instance.GetOrderRawForPositionFieldRaw(dragRaw);
                // Unparented before Destroy because Destroy only takes effect at the end of the
                // frame, and ConfirmArrange runs in this same frame.
                orderRaw.transform.SetParent(null);
                Destroy(orderRaw.gameObject);
            }
            dragRaw.DropTo(this.transform);
            ArrangeSceneScript.Instance.ConfirmArrange();
            // Set after ConfirmArrange so it reflects NowPosition as confirmed: 0 gives Bench, any
            // other value Reserve.
            dragRaw.PreParentFieldCategory = dragRaw.Player.NowPosition == 0 ? FieldCategory.Bench : FieldCategory.Reserve;
        }
    }
}
