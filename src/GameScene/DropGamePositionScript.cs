/*
 * Accepts drops of position markers only in ChangePlayer mode and turns a drop into a call to the
 * scene script's ChangePosition.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Arrange;

namespace GameScene
{
    public class DropGamePositionScript : DropOrderPositionScript
    {
        public override void OnDrop(PointerEventData data)
        {
            DraggableRawPlayer hereRaw = gameObject.GetComponent<DraggableRawPlayer>();

            if (GameSceneScript.Instance.GetMode() != GameSceneScript.Mode.ChangePlayer)
            {
                return;
            }

            base.OnDrop(data);
        }

        protected override void StartSwapPlaces(DraggablePositionEg dragObj, DraggablePositionEg hereObj, Transform parentTransform, Vector2 prePos,
            Transform hereParent, Vector2 herePos)
        {
            // The dragged marker is stored as SelectedRawPosition before ChangePosition receives
            // this marker; no transforms are swapped here.
            GameSceneScript.Instance.SelectedRawPosition = dragObj.gameObject.GetComponent<PositionMarkGame>();
            GameSceneScript.Instance.ChangePosition(gameObject.GetComponent<PositionMarkGame>());
        }

        /// <summary>
        /// Empty, so the base drop logic does not toggle raycast blocking.
        /// </summary>
        protected override void SetCanvasBlockRaycast(bool b)
        {
        }
    }
}
