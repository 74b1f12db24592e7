/*
 * Moves the message window either to the front or to just behind the active windows that share its
 * parent.
 */
using UnityEngine;

namespace WindowSort
{
    /// <summary>
    /// メッセージウィンドウと各ウィンドウ（WindowElement）の前後関係を切り替える
    /// </summary>
    public class WindowSorter : MonoBehaviour
    {
        [SerializeField]
        private Transform messageWindow;

        /// <summary>
        /// メッセージウィンドウを最前面に出す
        /// </summary>
        public void ToMoreFrontMessage()
        {
            // The last sibling is drawn last, so it appears in front.
            messageWindow.SetAsLastSibling();
        }

        /// <summary>
        /// メッセージウィンドウを、同じ親の下で表示中のウィンドウすべての後ろに下げる
        /// </summary>
        public void ToMoreBackMessage()
        {
            Transform parent = messageWindow.parent;
            int index = messageWindow.GetSiblingIndex();
            // Only active direct children of the same parent count; deeper windows fail the parent
            // check. E.g. with the message at index 5 and windows at 2 and 4, the index becomes 2
            // and the message sits behind both.
            foreach (WindowElement window in parent.GetComponentsInChildren<WindowElement>())
            {
                if (window.transform.parent == parent && window.transform.GetSiblingIndex() < index)
                {
                    index = window.transform.GetSiblingIndex();
                }
            }
            messageWindow.SetSiblingIndex(index);
        }
    }
}
