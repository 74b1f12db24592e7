/*
 * Shows a single image for a play result or for the end of the game. ViewCommon swaps the sprite,
 * resizes the image to the sprite's native size, and restarts a coroutine that keeps the image
 * opaque for 2 seconds and then fades it over 1 second. HideCommon makes the image invisible and
 * lets clicks pass through. ShowResultImage maps a batting result to a sprite. ViewWin and
 * ViewLose make the image catch raycasts, wait one second, show the image without fading, and then
 * invoke the stored callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameScene
{
    public class GameActionView : MonoBehaviour
    {
        [SerializeField] Image actionImage = null;
        [SerializeField] Sprite winSprite = null;
        [SerializeField] Sprite loseSprite = null;
        [SerializeField] Sprite buntSprite = null;
        [SerializeField] Sprite deadballSprite = null;
        [SerializeField] Sprite errorSprite = null;
        [SerializeField] Sprite fourballSprite = null;
        [SerializeField] Sprite hitSprite = null;
        [SerializeField] Sprite homerunSprite = null;
        [SerializeField] Sprite outSprite = null;
        [SerializeField] Sprite stolenbaseSprite = null;
        [SerializeField] Sprite strikeoutSprite = null;

        /// <summary>
        /// Set by ViewWin or ViewLose and called by ViewLateCo after the image is shown; a second
        /// call before the delay ends replaces the first callback.
        /// </summary>
        System.Action winLoseCallback;
        const float FADEOUTING_NONTRANSPARENT_TIME = 2f;
        const float FADEOUTING_TIME = 1f;
        Coroutine fadeoutCo;

        public void ViewCommon(Sprite sprite, bool isFade=true)
        {
            // Restores full opacity, because an earlier fade or HideCommon may have left the
            // colour clear.
            actionImage.color = Color.white;
            actionImage.sprite = sprite;
            actionImage.SetNativeSize();

            // Stopping the running fade keeps an older coroutine from fading the newly shown
            // sprite too early.
            if(fadeoutCo!=null){
                this.StopCoroutine(fadeoutCo);
                fadeoutCo=null;
            }
            if (isFade){
                fadeoutCo = this.StartCoroutine(ViewResultFadeouting());
            }
        }

        public void HideCommon()
        {
            actionImage.color = Color.clear;
            actionImage.raycastTarget = false;
        }

        public void ViewWin(System.Action callback)
        {
            // The image now blocks input behind it; only HideCommon turns this back off.
            actionImage.raycastTarget = true;
            winLoseCallback = callback;
            StartCoroutine(ViewLateCo(winSprite));
        }

        public void ViewLose(System.Action callback)
        {
            actionImage.raycastTarget = true;
            winLoseCallback = callback;
            StartCoroutine(ViewLateCo(loseSprite));
        }

        /// <summary>
        /// This coroutine is not kept in fadeoutCo, so a later ViewCommon call does not stop it; it
        /// shows the sprite with no fade, so the image stays visible.
        /// </summary>
        IEnumerator ViewLateCo(Sprite sprite)
        {
            yield return new WaitForSeconds(1f);
            ViewCommon(sprite, false);
            winLoseCallback();
        }

        IEnumerator ViewResultFadeouting()
        {
            yield return new WaitForSeconds(FADEOUTING_NONTRANSPARENT_TIME);
            var maxTime = Time.time + FADEOUTING_TIME;
            while (Time.time < maxTime)
            {
                // This is the fraction of fade time left. Example: with 0.25 seconds remaining out
                // of 1, the alpha is 0.25.
                var timeLimit = (maxTime - Time.time) / FADEOUTING_TIME;
                actionImage.color = new Color(1, 1, 1, timeLimit);
                yield return null;
            }
            // The last loop frame leaves the alpha slightly above zero, so the colour is set to
            // clear explicitly.
            actionImage.color = Color.clear;
        }

        public void ShowResultImage(BattingResult.Result result)
        {
            switch (result)
            {
                case BattingResult.Result.HomeRun:
                    ViewCommon(homerunSprite);
                    break;
                case BattingResult.Result.Hit:
                    ViewCommon(hitSprite);
                    break;
                case BattingResult.Result.Fly:
                case BattingResult.Result.Liner:
                case BattingResult.Result.Ground:
                    ViewCommon(outSprite);
                    break;
                case BattingResult.Result.Bant:
                    ViewCommon(buntSprite);
                    break;
                case BattingResult.Result.Ball4:
                case BattingResult.Result.Ball4Self:
                    ViewCommon(fourballSprite);
                    break;
                case BattingResult.Result.DeadBall:
                    ViewCommon(deadballSprite);
                    break;
                case BattingResult.Result.BantK:
                case BattingResult.Result.StrikeK:
                    ViewCommon(strikeoutSprite);
                    break;
                case BattingResult.Result.K:
                    ViewCommon(strikeoutSprite);
                    break;
                case BattingResult.Result.Error:
                    ViewCommon(errorSprite);
                    break;
                case BattingResult.Result.ThrowError:
                    ViewCommon(errorSprite);
                    break;
                case BattingResult.Result.RunnerSuccess:
                    ViewCommon(stolenbaseSprite);
                    break;
                case BattingResult.Result.RunnerOut:
                    ViewCommon(outSprite);
                    break;
                // RunnerOther, and any value not listed, leaves the current image unchanged.
                case BattingResult.Result.RunnerOther:
                    break;
            }
        }



    }
}
