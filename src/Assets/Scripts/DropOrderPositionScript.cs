/*
 * Position tag in a batting-order row: it stores a fielding position number, shows its short
 * label, and swaps with another tag dropped on it. The swap runs in a coroutine with raycasts
 * blocked: this tag moves into the dragged tag's old row at once, and the place where the dragged
 * tag will land is redirected here. The coroutine then waits a frame and confirms the arrangement.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Arrange
{
    /// <summary>
    /// 打順表の守備位置の札（DraggablePositionEg と同じオブジェクトに付く）。札の上に札を落とすと入れ替える
    /// </summary>
    public class DropOrderPositionScript : MonoBehaviour, IDropHandler
    {
        /// <summary>
        /// Set only through SetPositionTextKanji, so the stored number and the shown label stay in
        /// step.
        /// </summary>
        private int position;

        public int GetPosition()
        {
            return position;
        }

        /// <summary>
        /// 守備位置を設定して「投」「捕」などで表示する
        /// </summary>
        public void SetPositionTextKanji(int position)
        {
            this.position = position;
            transform.Find("Text").GetComponent<Text>().text = GameDictionalies.GetPositionStrJpInitial(position);
        }

        public virtual void OnDrop(PointerEventData data)
        {
            DraggablePositionEg dragObj = data.pointerDrag.GetComponent<DraggablePositionEg>();
            // This object's own DraggablePositionEg is the tag being swapped out.
            DraggablePositionEg hereObj = gameObject.GetComponent<DraggablePositionEg>();
            if (dragObj == null)
            {
                return;
            }

            SetCanvasBlockRaycast(false);
            // Passes the dragged tag's original parent and position, together with this tag's
            // current ones.
            StartSwapPlaces(dragObj, hereObj, dragObj.parentTransform, dragObj.prePosision, transform.parent, transform.position);
        }

        /// <summary>
        /// Overridable entry point so a subclass can start the swap differently.
        /// </summary>
        protected virtual void StartSwapPlaces(DraggablePositionEg dragObj, DraggablePositionEg hereObj, Transform parentTransform, Vector2 prePos,
            Transform hereParent, Vector2 herePos)
        {
            StartCoroutine(SwapPlaces(dragObj, hereObj, parentTransform, prePos, hereParent, herePos));
        }

        private IEnumerator SwapPlaces(DraggablePositionEg dragObj, DraggablePositionEg hereObj, Transform parentTransform, Vector2 prePos,
            Transform hereParent, Vector2 herePos)
        {
            // 掴んだ札はドラッグが終わるとここへ、ここの札は掴んだ札の元の打順へ
            dragObj.parentTransform = hereParent;
            dragObj.prePosision = herePos;
            // This tag moves immediately into the dragged tag's original row and spot.
            hereObj.transform.SetParent(parentTransform);
            hereObj.transform.position = prePos;

            // 掴んだ札が置かれてから、選手の守備位置とグラウンドのプレートを合わせる
            yield return null;
            ArrangeSceneScript.Instance.ConfirmArrange();
            SetCanvasBlockRaycast(true);
        }

        protected virtual void SetCanvasBlockRaycast(bool b)
        {
            ArrangeSceneScript.Instance.SetCanvasBlockRaycast(b);
        }
    }
}
