/*
 * Frames a rectangular cut-out by placing the top and bottom panels at y1 and y2, and the side
 * panels at x1 and x2 with height y1 - y2, centred vertically, then shows the object.
 */
using UnityEngine;

public class PaneFocusScript : MonoBehaviour {

    public RectTransform left;
    public RectTransform top;
    public RectTransform bottom;
    public RectTransform right;

    //くり抜きの大きさを調整する
    public void SetFocus(float x1, float x2, float y1, float y2)
    {
        top.anchoredPosition = new Vector2(0, y1);
        bottom.anchoredPosition = new Vector2(0, y2);
        left.sizeDelta = new Vector2(left.sizeDelta.x, y1 - y2);
        right.sizeDelta = new Vector2(left.sizeDelta.x, y1 - y2);
        left.anchoredPosition = new Vector2(x1, (y1 + y2) / 2);
        right.anchoredPosition = new Vector2(x2, (y1 + y2) / 2);
        gameObject.SetActive(true);
    }
}
