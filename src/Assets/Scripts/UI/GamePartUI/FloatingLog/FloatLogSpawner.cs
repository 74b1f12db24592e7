/*
 * Buffers log lines in two parallel queues, one for text and one for the header flag. It releases
 * one entry per frame, and only when nothing has been spawned yet, the last entry was destroyed,
 * or the last entry has risen clear of its own height. AddQueue splits multi-line input into one
 * entry per line and wraps header lines in bold tags.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace GameScene
{
    public class FloatLogSpawner : MonoBehaviour
    {
        [SerializeField] FloatLog flowingTextHeader;
        [SerializeField] FloatLog flowingText;
        FloatLog lastSpawnLog;
        [SerializeField] private Transform floatLogContents;
        Queue<string> logQuere = new Queue<string>();
        Queue<bool> logQuereIsHeader = new Queue<bool>();
        StringBuilder strbuilder = new StringBuilder();
        void Update()
        {
            // A destroyed FloatLog compares equal to null under Unity's overloaded ==, so spawning
            // resumes after the last entry removes itself.
            if (lastSpawnLog == null || lastSpawnLog.CanSpaenNewLog())
            {
                SpawnLog();
            }
        }
        void SpawnLog()
        {
            // AddQueue always enqueues into both queues together, so checking one count covers
            // both and keeps the text and flag in step.
            if (logQuere.Count == 0) return;
            var log = logQuere.Dequeue();
            var isHeader = logQuereIsHeader.Dequeue();
            FloatLog logInstance = null;
            if (!isHeader)
            {
                logInstance = Instantiate<FloatLog>(flowingText, floatLogContents);
            }
            else
            {
                logInstance = Instantiate<FloatLog>(flowingTextHeader, floatLogContents);
            }

            logInstance.Init(log);
            lastSpawnLog = logInstance;
        }


        public void AddQueue(string str, bool isHeader)
        {
            // A trailing '\n' produces an empty last element, which is queued as its own empty
            // entry.
            var strs = str.Split('\n');
            for (int i = 0; i < strs.Length; i++)
            {
                logQuereIsHeader.Enqueue(isHeader);
                if (isHeader)
                {
                    // The shared builder is reset for each line so bold tags from the previous
                    // line do not carry over.
                    strbuilder.Clear();
                    strbuilder.Append("<b>");
                    strbuilder.Append(strs[i]);
                    strbuilder.Append("</b>");
                    strs[i] = strbuilder.ToString();
                }
                logQuere.Enqueue(strs[i]);
            }
        }
    }
}
