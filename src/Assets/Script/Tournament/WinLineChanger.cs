/*
 * Controls the highlighted lines of one match in a tournament bracket. When a winner is recorded,
 * the match's line images turn red and are moved under the grandparent of this object as its last
 * children, so they draw above the other bracket lines. A linked parent changer can have its lines
 * redrawn the same way once that parent has won, and a separate set of part lines is highlighted
 * at most once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tournament
{
    public class WinLineChanger : MonoBehaviour
    {
        /// <summary>
        /// Red used for every line a winner has passed along.
        /// </summary>
        public static readonly Color WIN_COLOR = Color.red;

        /// <summary>
        /// Set by ChangeColorWinLine; ChangeParentWinLine on a child object reads it to decide
        /// whether to redraw this object's lines.
        /// </summary>
        [SerializeField] private bool isWin;
        [SerializeField] private bool isPartWin;
        [SerializeField] private int round = 0;
        [SerializeField] private bool isNotInfo;
        /// <summary>
        /// GetPointPosImage reads element 1, so this array needs at least two images.
        /// </summary>
        [SerializeField] private Image[] winLineImages;
        [SerializeField] private Image[] winLinePartImages;
        [SerializeField] private WinLineChanger parentChanger;

        [SerializeField] private string winnerName = "";
        [SerializeField] private string loserName = "";

        public int Round
        {
            get => round;
            set => round = value;
        }

        public bool IsNotInfo
        {
            get => isNotInfo;
            set => isNotInfo = value;
        }

        public void ChangeColorWinLine(string winName, string losName)
        {
            for (int i = 0; i < winLineImages.Length; i++)
            {
                winLineImages[i].color = WIN_COLOR;
                // Reparenting under the grandparent and moving to the last sibling places the line
                // after the other children there, so Unity UI draws it on top of the uncoloured
                // lines of neighbouring matches.
                winLineImages[i].transform.SetParent(this.transform.parent.parent);
                winLineImages[i].transform.SetAsLastSibling();
            }

            isWin = true;
            winnerName = winName;
            loserName = losName;
        }

        /// <summary>
        /// Only recolours; unlike ChangeColorWinLine it neither reparents the lines nor records a
        /// winner.
        /// </summary>
        public void ChangeColorLines()
        {
            foreach (Image image in winLineImages)
            {
                image.color = WIN_COLOR;
            }
        }

        public void ChangeColorLine(int index, Color color)
        {
            // An index at or past the end is ignored rather than thrown.
            if(winLineImages.Length <= index)
            {
                return;
            }

            winLineImages[index].color = color;
        }

        /// <summary>
        /// ラウンド取得
        /// </summary>
        /// <returns>ラウンド</returns>
        public int GetRound()
        {
            return round;
        }

        /// <summary>
        /// 情報がないかを取得
        /// </summary>
        public bool GetIsNotInfo()
        {
            return isNotInfo;
        }

        /// <summary>
        /// 勝ち上がり判定取得
        /// </summary>
        /// <returns>
        /// false：未勝ち上がり
        /// true：勝ち上がり
        /// </returns>
        public bool GetIsWin()
        {
            return isWin;
        }

        /// <summary>
        /// Does nothing unless a parent changer is linked and that parent has already recorded a
        /// win; then it repeats the parent's own recolour and reparent step on the parent's lines,
        /// using the parent's grandparent.
        /// </summary>
        public void ChangeParentWinLine()
        {
            if(parentChanger == null)
            { 
                return; 
            }

            if(parentChanger.isWin == false)
            {
                return;
            }

            for (int i = 0; i < parentChanger.winLineImages.Length; i++)
            {
                parentChanger.winLineImages[i].color = WIN_COLOR;
                parentChanger.winLineImages[i].transform.SetParent(parentChanger.transform.parent.parent);
                parentChanger.winLineImages[i].transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// 部分勝ち上がり時切り替え処理
        /// </summary>
        public void ChangePartWinLine()
        {
            // isPartWin makes this one-shot: a second call returns before touching the images
            // again.
            if (isPartWin)
            {
                return;
            }

            for (int i = 0; i < winLinePartImages.Length; i++)
            {
                winLinePartImages[i].color = WIN_COLOR;
                winLinePartImages[i].transform.SetParent(this.transform.parent.parent);
                winLinePartImages[i].transform.SetAsLastSibling();
            }

            isPartWin = true;
        }

        /// <summary>
        /// Both getters return element 1, the second image of their array.
        /// </summary>
        public Image GetPointPosImage()
        {
            return winLineImages[1];
        } 
        public Image GetPosImagePart()
        {
            return winLinePartImages[1];
        } 

    }
}
