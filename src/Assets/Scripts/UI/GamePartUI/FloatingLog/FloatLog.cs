/*
 * Moves a log text upward on a logarithmic curve driven by elapsed time scaled by the game speed.
 * As it rises, it fades the text and both outlines, and it destroys its own object once it passes
 * a fixed height. The spawner calls Init to place and show the entry, then polls CanSpaenNewLog to
 * decide when the next entry may start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GameScene
{
    public class FloatLog : MonoBehaviour
    {
        private float SCROLLSPEED_COEFFICIENT = 1e-2f;
        const float MOVE_HEIGTH = 1200f;
        const float ALPHA_COEFFICIENT = 700f;
        const float TOP_Y = 540f;
        const float DESTROY_Y = 640f;
        [SerializeField] private Vector2 initPos;
        [SerializeField] private Text viewText;
        [SerializeField] private Outline outline1;
        [SerializeField] private Outline outline2;
        [SerializeField] private RectTransform viewTextRectTransform;
        private float elapsedTime = 0.0f;
        private float scrollSpeed = 0.0f;

        void Update()
        {
            //y軸から透明度を更新
            var movePos = viewTextRectTransform.anchoredPosition;
            // Alpha is (700 - y) / 540, clamped to 0..1: at y=160 or below it is 1, at y=430 it is
            // 0.5, and at y=700 it is 0.
            var alpha = Mathf.Clamp((ALPHA_COEFFICIENT - movePos.y) / TOP_Y, 0f, 1f);
            viewText.color = new Color(1f, 1f, 1f, alpha);
            var c = new Color(0f, 0f, 0f, alpha);
            outline1.effectColor = c;
            outline2.effectColor = c;

            elapsedTime += Time.deltaTime * SCROLLSPEED_COEFFICIENT* GameSceneScript.Instance.GetGameSpeed();
            // The floor keeps the Log10 argument at 0.8 or above, so the position is never
            // negative infinity; at 0.008, Log10(0.8) is about -0.097, so the text starts about
            // 116 units below initPos.
            if(elapsedTime < 0.008f)
            {
                elapsedTime = 0.008f+Time.deltaTime * SCROLLSPEED_COEFFICIENT* GameSceneScript.Instance.GetGameSpeed();
            }
            // Example: elapsedTime 0.01 gives Log10(1)=0, which is initPos.y; elapsedTime 0.1
            // gives Log10(10)=1, which is initPos.y + 1200, so the movement slows over time.
            movePos.y = initPos.y + MOVE_HEIGTH * Mathf.Log10(elapsedTime*100f);
            viewTextRectTransform.anchoredPosition = movePos;

            if (viewTextRectTransform.anchoredPosition.y > DESTROY_Y)
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// True once the text has risen more than its own height above the start, so the next entry
        /// spawned at initPos does not overlap it.
        /// </summary>
        public bool CanSpaenNewLog()
        {
            return viewTextRectTransform.anchoredPosition.y - initPos.y > viewTextRectTransform.rect.height;
        }

        public void Init(string log)
        {
            viewText.text = log;
            (transform as RectTransform).anchoredPosition = initPos;
            this.gameObject.SetActive(true);
        }
    }
}
