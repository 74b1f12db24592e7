/*
 * Builds the record list screen. The mode stored in GameData picks either current players or
 * graduates, and each player becomes one line of stats separated by spaces, added as a new Text
 * object under the content transform. Column order follows the matching header string; graduates
 * get a graduation year in place of the grade and a final column from FuturePath.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 成績画面（生徒一覧・OB一覧）
/// </summary>
public class RecordSceneScript : MonoBehaviour
{
    public enum Mode
    {
        Fielder,    // 在校生
        OBFielder,  // 卒業生
    }

    private const string STUDENT_HEADER = "名前 学年 打数 安打 本塁打 打点 盗塁 打率 出塁率 長打率 OPS 投球回 奪三振 防御率";
    private const string OB_HEADER = "名前 卒業 打数 安打 本塁打 打点 盗塁 打率 出塁率 長打率 OPS 投球回 奪三振 防御率 進路";

    [SerializeField] private Text titleText;
    [SerializeField] private Text headerText;
    [SerializeField] private Transform content;

    void Start()
    {
        // Set by the screen that opened this one.
        Mode mode = GameData.RecordSceneMode;
        titleText.text = mode == Mode.Fielder ? "生徒一覧" : "OB一覧";
        headerText.text = mode == Mode.Fielder ? STUDENT_HEADER : OB_HEADER;

        int index = 0;
        foreach (string line in CreateRows(mode, LoadPlayers(mode)))
        {
            GameObject row = new GameObject("Row" + index);
            // worldPositionStays false keeps the row's local layout under content.
            row.transform.SetParent(content, false);
            // Each row is a bare object with a single Text component.
            row.AddComponent<Text>().text = line;
            index++;
        }
    }

    /// <summary>
    /// 一覧に載せる選手（在校生は今の部員、卒業生は全部員の記録から在校生以外）
    /// </summary>
    private List<Player> LoadPlayers(Mode mode)
    {
        if (mode == Mode.Fielder)
        {
            return GameData.GetMyActivePlayers();
        }
        PlayerDao dao = new PlayerDao();
        // Graduates are the saved players who are not students in the current year.
        return dao.LoadTmpMyAllPlayers().FindAll(p => !p.IsStudent(GameData.NowYear));
    }

    /// <summary>
    /// 一人一行の成績を作る
    /// </summary>
    private static List<string> CreateRows(Mode mode, List<Player> players)
    {
        List<string> rows = new List<string>();
        foreach (Player player in players)
        {
            // A new Record per player supplies the computed stat strings.
            Record record = new Record();
            record.Player = player;
            List<string> columns = new List<string>();
            columns.Add(record.PlayerName);
            if (mode == Mode.Fielder)
            {
                // Fills the 学年 column of the student header; the else branch fills the 卒業 column
                // of the OB header.
                columns.Add(player.GetGrade(GameData.NowYear) + "年");
            }
            else
            {
                columns.Add(record.GraduateYear + "年度");
            }
            columns.Add(record.CountBatting.ToString());
            columns.Add(record.CountHit.ToString());
            columns.Add(record.HomeRun.ToString());
            columns.Add(record.RBI.ToString());
            columns.Add(record.CountSteal.ToString());
            columns.Add(record.AverageBat);
            columns.Add(record.AverageRun);
            columns.Add(record.AverageSlugger);
            columns.Add(record.OPS);
            columns.Add(record.CountPitchIning.ToString());
            columns.Add(record.GetStrikeOut.ToString());
            columns.Add(record.AvarageERun);
            if (mode == Mode.OBFielder)
            {
                columns.Add(record.FuturePath);
            }
            // Uses the same single-space separator as the headers, so columns match only by
            // position.
            rows.Add(string.Join(" ", columns));
        }
        return rows;
    }

    /// <summary>
    /// 戻るボタン：元の画面へ
    /// </summary>
    public void OnBtnBack()
    {
        SceneManager.LoadScene(GameData.PreScene);
    }
}
