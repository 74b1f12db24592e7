/*
 * Serializes the global game schedule list to GameSchedule.csv inside a save-slot folder and reads
 * it back. CreateSaveData builds one comma-separated row per match, and LoadGameSchedule parses
 * the first five columns of each row into new GameSchedule objects. Loading keeps only matches
 * whose turn is not before GameData.NowTurn, so that value must already hold the current turn.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

/// <summary>
/// 試合日程情報取得用クラス
/// </summary>
public class GameScheduleDao
{
    /// <summary>
    /// 試合日程を保存する
    /// </summary>
    /// <param name="savePath">Save path.</param>
    public void SaveGameSchedule(string savePath)
    {
        // The slot folder must already exist for this write to succeed; ManagerDao.SaveManager is
        // the method that creates it.
        File.WriteAllText(Application.streamingAssetsPath + "/Save/" + savePath + "/GameSchedule.csv", CreateSaveData(GameData.GameScheduleList));
    }

    /// <summary>
    /// 保存用のデータを作成
    /// </summary>
    /// <returns>保存用の文字列</returns>
    /// <param name="gameSchedule">保存対象の試合日程情報</param>
    public string CreateSaveData(List<GameSchedule> gameSchedule)
    {
        string item = "";

        foreach (GameSchedule wk in gameSchedule)
        {
            // Each row has eight columns: turn, opponent id, tournament round, tournament game id,
            // visitor flag, and three empty trailing ones. The space after the first comma is
            // accepted on load because int.Parse allows leading white space.
            item += wk.Turn.ToString() + ", ";
            item += wk.OtherTeamId.ToString() + ",";
            item += wk.TournamentRound.ToString() + ",";
            item += wk.TournamentGameId.ToString() + ",";
            // The flag is stored as 1 or 0 so that LoadGameSchedule can compare it against 1.
            if (wk.IsVisitorGround)
            {
                item += "1,";
            }
            else
            {
                item += "0,";
            }
            item += ",,,";
            item += Environment.NewLine;
        }
        return item;
    }

    /// <summary>
    /// 試合日程情報取得
    /// </summary>
    /// <returns>試合日程情報リスト</returns>
    /// <param name="savePath">セーブファイル</param>
    public List<GameSchedule> LoadGameSchedule(string savePath)
    {
        List<GameSchedule> gameSchedules = new List<GameSchedule>();

        var items = File.ReadAllLines(Application.streamingAssetsPath + "/Save/" + savePath + "/GameSchedule.csv");
        foreach (var item in items)
        {
            var arr = item.Split(',');
            GameSchedule gs = new GameSchedule();
            // This skips matches that are already past. For example, with NowTurn 10, a row with
            // turn 9 is dropped and rows with turn 10 or later are kept.
            if (int.Parse(arr[0]) >= GameData.NowTurn)
            {
                gs.Turn = int.Parse(arr[0]);
                gs.OtherTeamId = int.Parse(arr[1]);
                gs.TournamentRound = int.Parse(arr[2]);
                gs.TournamentGameId = int.Parse(arr[3]);
                // An empty fifth column leaves IsVisitorGround as the constructor set it.
                if (!string.IsNullOrEmpty(arr[4]))
                {
                    gs.IsVisitorGround = (int.Parse(arr[4]) == 1) ? true : false;
                }
                gameSchedules.Add(gs);
            }
        }

        return gameSchedules;
    }
}
