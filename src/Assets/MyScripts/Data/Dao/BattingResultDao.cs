/*
 * Formats one batting result as a comma-joined text line. The columns are: the batting school, the
 * inning, the pitcher's name and two pitcher ratings, the batter's name and two batter ratings,
 * then the ball position, result kind and log.
 */
using UnityEngine;

/// <summary>
/// 試合結果を外部の集計データに流し込むためのDao
/// </summary>
public class BattingResultDao
{
    private const string CSV_DELIMITER = ",";

    /// <summary>
    /// 試合結果を保存
    /// </summary>
    /// <param name="savePath">保存パス</param>
    /// <param name="result">結果データ</param>
    public void SaveResult(string savePath, BattingResult result, Pitcher pitcher, Player batter)
    {
    }

    /// <summary>
    /// 試合結果を受け取るデータ用に試合結果を成形する。
    /// </summary>
    /// <param name="result"></param>
    /// <param name="pitcher"></param>
    /// <param name="batter"></param>
    /// <returns>csvファイル用のテキスト</returns>
    public string CreateSaveData(BattingResult result, Pitcher pitcher, Player batter)
    {
        // Values are joined as they are, with no quoting, so a reader must expect exactly this
        // column order.
        string saveText = "";
        // The first column is the batter's school name plus a suffix meaning "attack", which marks
        // which side was batting.
        saveText += batter.SchoolBelong.Name + "の攻撃";
        saveText += CSV_DELIMITER + result.Ining;
        saveText += CSV_DELIMITER + pitcher.NameFull;
        saveText += CSV_DELIMITER + pitcher.GetBallSpeed();
        saveText += CSV_DELIMITER + pitcher.GetControl();
        saveText += CSV_DELIMITER + batter.NameFull;
        saveText += CSV_DELIMITER + batter.GetMeet();
        saveText += CSV_DELIMITER + batter.GetLongHit();
        saveText += CSV_DELIMITER + result.BallPosition;
        saveText += CSV_DELIMITER + result.ResultKind;
        saveText += CSV_DELIMITER + result.Log;
        return saveText;
    }
}
