/*
 * Allows a position marker to be dragged only in the scene's ChangePlayer mode. When a drag ends,
 * the marker is always returned to its old parent and position, and the position change itself is
 * left to the drop target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameScene
{
    public class DraggableGamePosition : Arrange.DraggablePositionEg
    {
        public override void OnBeginDrag(PointerEventData data)
        {
            if (GameSceneScript.Instance.GetMode() != GameSceneScript.Mode.ChangePlayer)
            {
                return;
            }
            base.OnBeginDrag(data);
        }

        public override void OnDrag(PointerEventData data)
        {
            if (GameSceneScript.Instance.GetMode() != GameSceneScript.Mode.ChangePlayer)
            {
                return;
            }
            base.OnDrag(data);
        }

        /// <summary>
        /// Replaces the base end-drag handling: raycasts are restored and the marker snaps back to
        /// prePosision under parentTransform.
        /// </summary>
        public override void OnEndDrag(PointerEventData data)
        {
            if (GameSceneScript.Instance.GetMode() != GameSceneScript.Mode.ChangePlayer)
            {
                return;
            }
            if (canvasGroup != null)
            {
                canvasGroup.blocksRaycasts = true;
            }
            transform.SetParent(parentTransform);
            transform.position = prePosision;
        }

        /// <summary>
        /// Passing false keeps the marker's local position, rotation and scale under the scene
        /// script's transform while dragging.
        /// </summary>
        protected override void SetUpperParent()
        {
            transform.SetParent(GameSceneScript.Instance.transform, false);
        }
    }
}
