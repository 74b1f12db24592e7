using UnityEngine;

namespace WindowSort
{
    /// <summary>
    /// 重なり順を並べ替えられるウィンドウ
    /// </summary>
    public class WindowElement : MonoBehaviour
    {
        /// <summary>
        /// ウィンドウを最前面に移動する
        /// </summary>
        public void SetFront()
        {
            transform.SetAsLastSibling();
        }
    }
}
