/*
 * Receives drops of DragObjectScript objects and stacks the children of its Viewport/Content in
 * rows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class DropFieldScript : MonoBehaviour, IDropHandler
{
    public virtual void OnDrop(PointerEventData data)
    {
        // Drops of objects without DragObjectScript are ignored.
        DragObjectScript dragObj = data.pointerDrag.GetComponent < DragObjectScript > ();
        if (dragObj == null) {
            return;
        }

        Transform dragTransform = this.gameObject.transform.Find("Viewport").Find("Content");

        // change the coordinate.
        dragObj.parentTransform = dragTransform;
    }

    protected virtual void copyObject(DragObjectScript gObject){
    }

    public virtual void Arrange(bool isReload){
        
        Transform content = this.transform.Find("Viewport").Find("Content");

        for (int i = 0; i < content.childCount; i++)
        {
            // Rows start 30 below the top edge of the content and are 30 apart; a content height
            // of 300 gives y values 120, 90, 60 and so on.
            content.GetChild(i).GetComponent < RectTransform > ().anchoredPosition = new Vector2(0, content.GetComponent<RectTransform>().sizeDelta.y / 2 - 30 - 30 * i);
        }
    }
}
