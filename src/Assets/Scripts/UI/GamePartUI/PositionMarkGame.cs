/*
 * Draws a field-position marker for one player. SetPositionPlayer stores the player, writes the
 * position initial into the child label, and tints the background by position number. Focus first
 * clears the highlight of every active sibling marker under the same parent, so only one marker in
 * that group stays highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameScene
{
    public class PositionMarkGame : MonoBehaviour
    {
        Player player = null;
        [SerializeField] Image backGroundImage = null;
        [SerializeField] Image focusImage = null;
        public Player Player { get { return player; } }
        readonly Color COLOR_PITCHER = new Color(1f, 0.59607846f, 0.5254902f);
        readonly Color COLOR_CATCHER = new Color(0.5254902f, 0.6039216f, 1f);
        readonly Color COLOR_INFIELDER = new Color(1f, 0.92156863f, 0.58431375f);
        readonly Color COLOR_OUTFIELDER = new Color(0.58431375f, 1f, 0.49411765f);
        readonly Color COLOR_MANAGER = new Color(1f, 0.7176471f, 0.3372549f);

        public void UnfocusAll()
        {
            // GetComponentsInChildren returns only active objects by default, and the result
            // includes this marker itself.
            var pm = transform.parent.GetComponentsInChildren<PositionMarkGame>();
            foreach (var p in pm)
            {
                p.Unfocus();
            }

        }
        public void Unfocus()
        {
            // Only the alpha changes, so the highlight keeps its editor-set tint.
            focusImage.color = new Color(focusImage.color.r, focusImage.color.g, focusImage.color.b, 0);

        }

        public void Focus()
        {
            UnfocusAll();
            focusImage.color = new Color(focusImage.color.r, focusImage.color.g, focusImage.color.b, 1);
        }

        /// <summary>
        /// Numbers 1 and 2 each have their own colour, 3 to 6 share one, and 7 to 9 share another.
        /// Number 10 makes the background transparent, and any other value, including 0 or a
        /// negative, gets the manager colour.
        /// </summary>
        public void SetPositionColor(int fieldNo)
        {
            Color setcolor;
            switch (fieldNo)
            {
                case 1:
                    setcolor = COLOR_PITCHER;
                    break;
                case 2:
                    setcolor = COLOR_CATCHER;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                    setcolor = COLOR_INFIELDER;
                    break;
                case 7:
                case 8:
                case 9:
                    setcolor = COLOR_OUTFIELDER;
                    break;
                case 10:
                    setcolor = Color.clear;
                    break;
                default:
                    setcolor = COLOR_MANAGER;
                    break;
            }
            backGroundImage.color = setcolor;
        }


        public void SetPositionPlayer(Player player)
        {
            this.player = player;
            // Requires a direct child named "Text" that carries a Text component.
            transform.Find("Text").GetComponent<Text>().text = GameDictionalies.GetPositionStrJpInitial(player.PositionInGame);
            SetPositionColor(player.PositionInGame);
        }

        public void OnPointerDown()
        {
            _ = player.SchoolBelong.Id;
            _ = GameData.GetMySchool().Id;
        }
    }
}
