/*
 * Lets a panel be dragged by the pointer while keeping the offset between the grab point and its
 * position, unless IsFix is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggablePanel : MonoBehaviour, IDragHandler, IBeginDragHandler
{
    private Vector2 dragStartTransformPos = Vector2.zero;
    private Vector2 dragStartPointerPosCenterDiff = Vector2.zero;

    private bool isFix = false;
    public bool IsFix {
        get { return isFix; }
        set { isFix = value; }
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        if(isFix){
            return;
        }

        dragStartTransformPos = transform.position;
        dragStartPointerPosCenterDiff = (Vector2)transform.position - eventData.position;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if(isFix){
            return;
        }

        // The start position cancels out, leaving pointer plus offset: a panel at (100,100)
        // grabbed at (110,90) has offset (-10,10), so a pointer at (200,200) puts it at (190,210).
        transform.position = dragStartTransformPos + eventData.position - dragStartTransformPos + dragStartPointerPosCenterDiff;
    }
}
