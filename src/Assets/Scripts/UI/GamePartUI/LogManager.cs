/*
 * Keeps a per-inning text record of play results and mirrors it as text blocks in a scroll view.
 * SetLog appends to the existing entry for the same inning and half, or creates a new entry with a
 * bold header. MoveToLast animates the scroll view toward the bottom over 3 seconds. A pointer
 * press stops that animation and forwards the press to any TouchPlayerScript found on the parent
 * of each object hit. All methods share one StringBuilder, so each use clears it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GameScene
{
    public class LogManager : MonoBehaviour, IPointerDownHandler
    {
        StringBuilder strBulder = new StringBuilder();
        [SerializeField] List<IningLog> iningLogs;
        [SerializeField] GameObject logTextHeader;
        [SerializeField] GameObject logText;
        [SerializeField] Transform logContents;
        [SerializeField] FloatLogSpawner floatLogSpawner;

        void AppendStrings(params string[] strs)
        {
            for (int i = 0; i < strs.Length; i++)
            {
                strBulder.Append(strs[i]);
            }
        }




        /// <param name="resultText">１試合結果を「'\n'で終端]された文字列</param>
        public void SetLog(int ining, bool isTop, string resultText)
        {

            // Creates the list on first use when serialization did not supply it.
            if (iningLogs == null)
            {
                iningLogs = new List<IningLog>();
            }

            for (int i = 0; i < iningLogs.Count; i++)
            {
                //現在のイニングログ記録に追加
                if (iningLogs[i].Ining == ining && iningLogs[i].IsTop == isTop)
                {
                    strBulder.Clear();
                    var lastStr = iningLogs[i].LogText;
                    // Non-header blocks do not touch strBulder, so this call can sit between Clear
                    // and AppendStrings; a header block would clear the builder.
                    CreateLogBlock(resultText, false);
                    AppendStrings(lastStr, resultText);
                    iningLogs[i].LogText = strBulder.ToString();
                    // Returns at the first match, and this method adds an entry only when none
                    // matches, so there is at most one entry per inning and half.
                    return;
                }
            }

            strBulder.Clear();
            // Example: inning 3 with isTop true builds "3回表\n".
            AppendStrings($"{ining}回", isTop ? "表" : "裏", "\n");
            var iningstr = strBulder.ToString();

            strBulder.Clear();
            AppendStrings(iningstr, resultText);

            var logStr = strBulder.ToString();

            iningLogs.Add(new IningLog()
            {
                Ining = ining,
                IsTop = isTop,
                LogText = logStr
            });

            // The header is created before the body so it appears above the body in the layout
            // order.
            CreateLogBlock(iningstr, true);
            CreateLogBlock(resultText, false);

        }

        /// <summary>
        /// ログで保持している一番大きい回を返します。
        /// </summary>
        public IningLog GetLogMaxIning()
        {
            if (iningLogs == null)
            {
                iningLogs = new List<IningLog>();
            }

            // Returns null when the list is empty. When the top and bottom halves share the
            // highest inning, the strict < keeps the one added first.
            var maxIning = -1;
            IningLog maxIningLog = null;
            for (int i = 0; i < iningLogs.Count; i++)
            {
                if (maxIning < iningLogs[i].Ining)
                {
                    maxIning = iningLogs[i].Ining;
                    maxIningLog = iningLogs[i];
                }
            }

            return maxIningLog;


        }

        void CreateLogBlock(string blockStr, bool isHeader)
        {
            if (isHeader)
            {
                var instance = Instantiate(logTextHeader, logContents);
                var text = instance.GetComponent<Text>();
                strBulder.Clear();
                // The newline is removed so the header shows as one bold line.
                AppendStrings("<b>", blockStr.Replace("\n", string.Empty), "</b>");
                text.text = strBulder.ToString();
                instance.SetActive(true);
            }
            else
            {
                var instance = Instantiate(logText, logContents);
                var text = instance.GetComponent<Text>();
                text.text = blockStr;
                instance.SetActive(true);
            }
        }

        Coroutine logScroller;
        /// <summary>
        /// Duration of the scroll animation, in seconds.
        /// </summary>
        float logScrollTime = 3f;
        public void MoveToLast()
        {
            if (logScroller != null)
            {
                this.StopCoroutine(logScroller);
                logScroller = null;
            }
            logScroller = StartCoroutine(ScrollLogCo());
        }

        IEnumerator ScrollLogCo()
        {
            // Waits one frame before reading the position, so blocks instantiated this frame are
            // included in the layout.
            yield return null;
            var s = this.GetComponent<ScrollRect>();
            var firstLogPos = s.verticalNormalizedPosition;
            var endTime = Time.time + logScrollTime;
            // The loop stops after logScrollTime seconds or if the position drops below 0.
            while (s.verticalNormalizedPosition >= 0 && Time.time <= endTime)
            {
                var t = (logScrollTime - (endTime - Time.time)) / logScrollTime;

                // t is clamped to 0.03 or above, so the first step already moves the view: at
                // t=0.03 the factor is 1 - Log10(3)/2 ≈ 0.76, at t=0.1 it is 0.5, and at t=1 it is
                // 0, which is the bottom.
                var moveToDownPos = firstLogPos * (1f - (Mathf.Log10(Mathf.Clamp(t, 0.03f, 1f) * 100f) / 2f));
                s.verticalNormalizedPosition = moveToDownPos;
                s.SetLayoutVertical();
                yield return null;
            }
            s.SetLayoutVertical();
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            // Stopping the animation here keeps it from fighting the user's touch or drag.
            if (logScroller != null)
            {
                this.StopCoroutine(logScroller);
                logScroller = null;
            }


            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].gameObject != this.gameObject)
                {
                    // The handler is looked up on the parent of each hit object, not on the object
                    // itself; this component's own object is skipped.
                    var t = results[i].gameObject.transform.parent?.GetComponent<TouchPlayerScript>();
                    if (t != null)
                    {
                        t.OnPointerDown(eventData);
                    }



                }



            }

        }
        void CreateFloatingLogBlock(string blockStr, bool isHeader)
        {
            // The spawner splits the block into lines and bolds them when isHeader is true.
            floatLogSpawner.AddQueue(blockStr, isHeader);
        }

    }
}
