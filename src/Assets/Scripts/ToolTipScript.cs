/*
 * Shows this object's tooltip text through the training scene's singleton while the pointer hovers
 * over it, placed at an offset from the object's local position, and hides it when the pointer
 * leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToolTipScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{ // interface名はみんな一緒なので名前空間については気にしなくてよい

    [SerializeField]
    private string toolTipText; // ツールチップの文字列

    /* Pointer（マウスカーソル）が
     * ボタンに入ったとき
     * 反応する
     */
    public void OnPointerEnter(PointerEventData eventData)
    {
        int tmpPosY = 40;
        int tmpPosX = 150;
        // Pointer x is scaled to a 1920-wide reference, so past 1500 the tooltip flips to the
        // left; for example, x 900 on a 1080-wide screen scales to 1600.
        if ((eventData.position.x * 1920.0f / Screen.width) > 1500.0f)
        {
            tmpPosX = -150;
        }

        TrainingSceneScript.Instance.ShowToolTip(this.toolTipText, (Vector2)this.transform.localPosition + new Vector2(tmpPosX, tmpPosY));
    }

    /* Pointer（マウスカーソル）が
     * ボタンから出たとき
     * 反応する
     */
    public void OnPointerExit(PointerEventData eventData)
    {
        TrainingSceneScript.Instance.HideToolTip();
    }
}
