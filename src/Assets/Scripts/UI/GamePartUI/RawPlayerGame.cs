/*
 * Draws a roster row that holds a player and an optional linked position marker. Focusing a row
 * clears the highlight of every row under its parent, shows its own highlight, and focuses the
 * linked marker. SetDisable greys the background image inherited from FixedRawPlate and sets a
 * flag that GetIsDisable returns.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameScene
{
    public class RawPlayerGame : FixedRawPlate
    {
        private Player player;
        public void SetPlayer(Player player)
        {
            this.player = player;
        }

        [SerializeField] private Image focusImage = null;
        /// <summary>
        /// Optional link: the null-conditional calls skip it when no marker has been set.
        /// </summary>
        PositionMarkGame positonMark;
        public void SetPositionMark(PositionMarkGame mark)
        {
            positonMark = mark;
        }
        public Player GetPlayer()
        {
            return player;
        }

        public void Unfocus()
        {
            focusImage.color = new Color(focusImage.color.r, focusImage.color.g, focusImage.color.b, 0);
            positonMark?.Unfocus();
        }
        /// <summary>
        /// Callers can pass another container to clear rows outside this row's own parent.
        /// </summary>
        public void UnfocusAll(Transform parentTransform = null)
        {
            if (parentTransform == null)
            {
                parentTransform = this.transform.parent;
            }
            var raws = parentTransform.GetComponentsInChildren<RawPlayerGame>();
            foreach (var r in raws)
            {
                r.Unfocus();
            }

        }
        public void Focus()
        {
            UnfocusAll();
            // UnfocusAll also cleared every row's linked marker, so the marker is refocused after
            // the row highlight is set.
            focusImage.color = new Color(focusImage.color.r, focusImage.color.g, focusImage.color.b, 1);
            positonMark?.Focus();
        }

        bool isDisable = false;
        public void SetDisable()
        {
            // Nothing here resets isDisable, so once set, the row stays disabled for the life of
            // this component.
            this.backGroundImage.color = new Color(0.7372549f, 0.7372549f, 0.7372549f, 1f);
            isDisable = true;
        }

        public bool GetIsDisable()
        {
            return isDisable;
        }




    }
}
