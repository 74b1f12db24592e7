/*
 * Stores the bracket, a map from round number to that round's games, as one CSV row per game in
 * the slot's Tournament.csv. Schools are written by id and resolved on load against the given
 * school list. Parent links are written as game ids and rewired after all rows are read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TournamentDao
{
	public void SaveTournament(string savePath, Dictionary<int, List<TournamentGame>> tournamentTable)
	{
		if (!Directory.Exists(Application.streamingAssetsPath + @"/Save/" + savePath))
		{
			Directory.CreateDirectory(Application.streamingAssetsPath + @"/Save/" + savePath);
		}
		File.WriteAllText(Application.streamingAssetsPath + @"/Save/" + savePath + @"/Tournament.csv", CreateSaveData(tournamentTable));
	}

	/// <summary>
	/// Columns: game id, round, top and bottom team ids, top and bottom points, state id, parent id
	/// or empty, seed flag, then three empty fields. Each round's rows are written together, which
	/// the loader's grouping needs.
	/// </summary>
	public string CreateSaveData(Dictionary<int, List<TournamentGame>> tournamentTable)
	{
		var saveString = "";
		foreach (var key in tournamentTable.Keys)
		{
			var keyData = tournamentTable[key];
			foreach (var game in keyData)
			{
				saveString += game.Id.ToString() + ",";
				saveString += key.ToString() + ",";
				saveString += game.TeamTop.Id.ToString() + ",";
				saveString += game.TeamBottom.Id.ToString() + ",";
				saveString += game.PointTop.ToString() + ",";
				saveString += game.PointBottom.ToString() + ",";
				saveString += game.StateId.ToString() + ",";
				var parentId = game.ParentGame == null ? "" : game.ParentGame.Id.ToString();
				saveString += parentId + ",";
				if (game.IsSheed)
				{
					saveString += "1,";
				}
				else
				{
					saveString += "0,";
				}
				saveString += ",,," + Environment.NewLine;
			}
		}
		return saveString;
	}

	public Dictionary<int, List<TournamentGame>> LoadTournament(string savePath, List<School> allSchoolList)
	{
		var table = new Dictionary<int, List<TournamentGame>>();

		//Saveから作る
		var filePath = Application.streamingAssetsPath + @"/Save/" + savePath + @"/Tournament.csv";
		var lines = File.ReadAllLines(filePath);

		var keyList = new List<TournamentGame>();
		int key = 1;

		var gamesById = new Dictionary<int, TournamentGame>();
		var parentLinks = new List<KeyValuePair<TournamentGame, int>>();
		foreach (var item in lines)
		{
			string[] values = item.Split(',');
			// A change in column 1 closes the current round. Rounds must be contiguous, because
			// Dictionary.Add throws on a repeated key. If the first row is not round 1, an empty
			// list is stored under key 1.
			if (key != int.Parse(values[1]))
			{
				// 1回戦-n回戦のデータを保存
				table.Add(key, keyList);
				key = int.Parse(values[1]);
				keyList = new List<TournamentGame>();
			}
			var game = new TournamentGame();
			game.Id = int.Parse(values[0]); ;
			game.TeamTop = GetSchool(int.Parse(values[2]), allSchoolList);
			game.TeamBottom = GetSchool(int.Parse(values[3]), allSchoolList);
			game.PointTop = int.Parse(values[4]);
			game.PointBottom = int.Parse(values[5]);
			game.StateId = int.Parse(values[6]);
			if (!String.IsNullOrEmpty(values[7]))
			{
				parentLinks.Add(new KeyValuePair<TournamentGame, int>(game, int.Parse(values[7])));
			}

			if (values[8] == "1")
			{
				game.IsSheed = true;
			}
			else
			{
				game.IsSheed = false;
			}
			keyList.Add(game);
			gamesById[game.Id] = game;
		}
		// Runs as a second pass because a parent may appear in a later row; an unknown parent id
		// leaves ParentGame null.
		foreach (var link in parentLinks)
		{
			TournamentGame parent;
			if (gamesById.TryGetValue(link.Value, out parent))
			{
				link.Key.ParentGame = parent;
			}
		}
		// The last round is added here, since the loop stores a round only when the next one
		// begins.
		if (keyList.Count > 0) {
			Debug.Log("nowRound:" + key + "　をキーとして" + keyList.Count + "試合をセット");
			table.Add(key, keyList);
		}
		TournamentManager.IsTournamentEnd = false;
		return table;
	}

	private School GetSchool(int id, List<School> allSchoolList)
	{
		foreach (School school in allSchoolList)
		{
			if (school.Id == id)
			{
				return school;
			}
		}
		return null;
	}
}
