/*
 * Makes a position card draggable. Drag start records the card's world position and parent, stops
 * it blocking raycasts so the target under the pointer can receive the drop, and moves it under
 * the scene root so it draws above everything. During the drag it follows the pointer. At the end
 * it unblocks raycasts and goes back to parentTransform at prePosision; a drop handler can rewrite
 * both fields before that happens.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Arrange
{
    /// <summary>
    /// 打順表の守備位置の札（「投」など）。ドラッグして他の札の上に落とすと守備位置を入れ替える
    /// </summary>
    public class DraggablePositionEg : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        public Transform parentTransform;
        public Vector2 prePosision;

        [SerializeField]
        protected CanvasGroup canvasGroup;

        public virtual void OnBeginDrag(PointerEventData data)
        {
            // The world position is stored as a Vector2, so z is dropped and restored as 0.
            this.prePosision = this.transform.position;
            this.parentTransform = this.transform.parent;
            if (canvasGroup != null)
            {
                // With raycasts off, RaycastAll under the pointer finds the card or slot below
                // instead of the dragged card.
                canvasGroup.blocksRaycasts = false;
            }
            SetUpperParent();
            this.transform.position = data.position;
        }

        public virtual void OnDrag(PointerEventData data)
        {
            this.transform.position = data.position;
        }

        /// <summary>
        /// parentTransform の prePosision へ置く（入れ替えが決まっていればドロップ先が書き換えてある）
        /// </summary>
        public virtual void OnEndDrag(PointerEventData data)
        {
            if (canvasGroup != null)
            {
                canvasGroup.blocksRaycasts = true;
            }
            transform.SetParent(parentTransform);
            transform.position = prePosision;
        }

        /// <summary>
        /// ドラッグ中は画面の一番上に置く
        /// </summary>
        protected virtual void SetUpperParent()
        {
            // Passing false keeps the local position, so the world position changes on
            // reparenting; OnBeginDrag moves the card to the pointer right after.
            transform.SetParent(ArrangeSceneScript.Instance.transform, false);
        }
    }
}
