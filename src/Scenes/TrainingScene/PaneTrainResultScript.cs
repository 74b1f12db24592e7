/*
 * Reports what a training session changed. The beforePlayers given to CheckAndAddLogs are expected
 * to be copies taken before training, such as those from GameUtil.CreateTmpPlayerList.
 * CheckAndAddLogs finds each copied player again by Id in GameData.GetMyPlayers, diffs the
 * ABILITIES getters and adds one line of changes per player to the TrainingResultLog. SetResult
 * then rebuilds the rows from that log, so CheckAndAddLogs has to run first. Closing hides the
 * panel and then runs CloseEventListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TrainingResult
{
    /// <summary>
    /// 練習結果パネル
    /// ・練習前後の能力を比べて変化をログに加え、生徒毎に一行ずつ表示する
    /// ・閉じるとCloseEventListenerを実行する
    /// </summary>
    public class PaneTrainResultScript : MonoBehaviour
    {
        [SerializeField] private Text titleText;
        [SerializeField] private Transform content;

        /// <summary>
        /// OnBtnClose runs this after deactivating the panel. It may be left null, and then closing
        /// only hides the panel.
        /// </summary>
        public Action CloseEventListener { get; set; }

        /// <summary>
        /// 練習結果に表示する能力（表示名, 値）
        /// </summary>
        private static readonly List<KeyValuePair<string, Func<Pitcher, int>>> ABILITIES = new List<KeyValuePair<string, Func<Pitcher, int>>>
        {
            new KeyValuePair<string, Func<Pitcher, int>>("筋力", p => p.StrengthWithRusty),
            new KeyValuePair<string, Func<Pitcher, int>>("肩力", p => p.ThrowPowWithRusty),
            new KeyValuePair<string, Func<Pitcher, int>>("走力", p => p.RunSpeedWithRusty),
            new KeyValuePair<string, Func<Pitcher, int>>("体力", p => p.ToughnessWithRusty),
            new KeyValuePair<string, Func<Pitcher, int>>("ミート", p => p.GetMeet()),
            new KeyValuePair<string, Func<Pitcher, int>>("長打力", p => p.GetLongHit()),
            new KeyValuePair<string, Func<Pitcher, int>>("バント", p => p.SkillBant),
            new KeyValuePair<string, Func<Pitcher, int>>("走塁", p => p.SkillRunTotal),
            new KeyValuePair<string, Func<Pitcher, int>>("リード", p => p.GetTotalLead()),
            new KeyValuePair<string, Func<Pitcher, int>>("内野守備", p => p.SkillInField),
            new KeyValuePair<string, Func<Pitcher, int>>("外野守備", p => p.SkillOutField),
            new KeyValuePair<string, Func<Pitcher, int>>("投手守備", p => p.SkillPitchDefence),
            new KeyValuePair<string, Func<Pitcher, int>>("捕手守備", p => p.SkillCacth),
            new KeyValuePair<string, Func<Pitcher, int>>("一塁守備", p => p.Skill1B),
            new KeyValuePair<string, Func<Pitcher, int>>("二塁守備", p => p.Skill2B),
            new KeyValuePair<string, Func<Pitcher, int>>("三塁守備", p => p.Skill3B),
            new KeyValuePair<string, Func<Pitcher, int>>("遊撃守備", p => p.SkillSS),
            new KeyValuePair<string, Func<Pitcher, int>>("球速", p => p.GetBallSpeed()),
            new KeyValuePair<string, Func<Pitcher, int>>("コントロール", p => p.Control),
            new KeyValuePair<string, Func<Pitcher, int>>("牽制", p => p.SkillPickOff),
        };

        /// <summary>
        /// 練習前の生徒と今の生徒の能力を比べ、変化があればログに加える
        /// </summary>
        /// <param name="beforePlayers">練習前に写した生徒</param>
        /// <param name="log">練習結果ログ</param>
        public void CheckAndAddLogs(List<Player> beforePlayers, TrainingResultLog log)
        {
            // The loop runs over the old copies, so a player who is in GameData.GetMyPlayers but
            // was not in the copy is never compared.
            foreach (Player before in beforePlayers)
            {
                Player after = GameData.GetMyPlayers().Find(p => p.Id == before.Id);
                // A copied player who is no longer in GameData.GetMyPlayers gets no log entry.
                if (after == null)
                {
                    continue;
                }
                List<string> changes = new List<string>();
                foreach (var ability in ABILITIES)
                {
                    // Both sides are cast because every getter in ABILITIES takes a Pitcher, so
                    // each Player compared here must be a Pitcher instance. For example, control
                    // 52 before and 55 after gives a diff of 3.
                    int diff = ability.Value((Pitcher)after) - ability.Value((Pitcher)before);
                    if (diff != 0)
                    {
                        // Only a positive diff gets an explicit plus sign, because a negative one
                        // already has its minus from ToString: 3 becomes "コントロール +3" and -2
                        // becomes "コントロール -2".
                        changes.Add(ability.Key + " " + (diff > 0 ? "+" : "") + diff.ToString());
                    }
                }
                // A player whose abilities are all unchanged adds nothing, which is what lets
                // SetResult fall back to its fixed message.
                if (changes.Count > 0)
                {
                    // Changes are joined with a full-width slash and end in a newline, which
                    // CreateResultLines later strips with TrimEnd.
                    log.AddLog(after, string.Join("／", changes) + "\n");
                }
            }
        }

        /// <summary>
        /// 練習結果を表示する
        /// </summary>
        /// <param name="log">練習結果ログ</param>
        /// <param name="isSpecialTraining">特訓の結果か</param>
        public void SetResult(TrainingResultLog log, bool isSpecialTraining)
        {
            titleText.text = isSpecialTraining ? "特訓の結果" : "練習の結果";

            GameObjectUtil.ClearListChild(content);

            List<string> lines = CreateResultLines(log);
            if (lines.Count == 0)
            {
                // An empty log still produces one row with a fixed message, so the panel never
                // shows no rows.
                lines.Add("目立った変化はありませんでした。");
            }
            for (int i = 0; i < lines.Count; i++)
            {
                // Rows are built in code as bare GameObjects holding one Text each. SetParent with
                // worldPositionStays false keeps each row's local transform relative to content
                // instead of preserving its world position.
                GameObject row = new GameObject("Row" + i);
                row.transform.SetParent(content, false);
                row.AddComponent<Text>().text = lines[i];
            }
        }

        /// <summary>
        /// ログのある生徒毎に「名前（行った練習）」と変化を並べる
        /// </summary>
        private List<string> CreateResultLines(TrainingResultLog log)
        {
            List<string> lines = new List<string>();
            foreach (var entry in log.Log)
            {
                Player player = entry.Key;
                string line = player.NameFull;
                // A player with no recorded trainings shows only the name. Otherwise Distinct
                // lists each training name once, so two runs of the same training show its name a
                // single time.
                if (log.PlayerTrainings.ContainsKey(player))
                {
                    line += "（" + string.Join("・", log.PlayerTrainings[player].Select(t => t.Name).Distinct()) + "）";
                }
                // The name and the change text go on separate lines. Trailing newlines left by the
                // log text are trimmed so the row does not end in a blank line.
                line += "\n" + entry.Value.TrimEnd('\n');
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public void OnBtnClose()
        {
            // The panel is hidden before the listener runs, so the listener may show this panel
            // again or open another one.
            gameObject.SetActive(false);
            CloseEventListener?.Invoke();
        }
    }
}
