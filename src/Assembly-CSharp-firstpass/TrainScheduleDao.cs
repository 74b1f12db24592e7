/*
 * Saves and restores the training schedule, a list of dictionaries with the keys day, paneId,
 * planId and leaderId, as one CSV row per entry in the slot's TrainSchedule.csv.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TrainScheduleDao {
	public void SaveTrainSchedule(string savePath, List<Dictionary<string, int>> tmpTrainSchedule) {
		if (!Directory.Exists(Application.streamingAssetsPath + @"/Save/" + savePath)) {
			Directory.CreateDirectory(Application.streamingAssetsPath + @"/Save/" + savePath);
		}
		File.WriteAllText(Application.streamingAssetsPath + @"/Save/" + savePath + @"/TrainSchedule.csv", CreateSaveData(tmpTrainSchedule));
	}

	/// <summary>
	/// Column 2 is always written as 0, and the dictionary's place value is not read. Each entry
	/// must hold the four keys, or the indexer throws. Fields after the second carry a leading
	/// space, which int.Parse accepts on load.
	/// </summary>
	public string CreateSaveData(List<Dictionary<string, int>> tmpTrainSchedule)
	{
		var saveString = "";
		foreach (var trainDic in tmpTrainSchedule) {
				saveString += trainDic["day"].ToString() + ",";
				saveString += trainDic["paneId"].ToString() + ", ";
				saveString += "0, "; //placeを恒久的に0にする
				saveString += trainDic["planId"].ToString() + ", ";
				saveString += trainDic["leaderId"].ToString() + ", ";
				saveString += ",,," + System.Environment.NewLine;
		}
		return saveString;
	}

	public List<Dictionary<string, int>> LoadTrainSchedule(string savePath) {
		var schedule = new List<Dictionary<string, int>>();

		//Saveから作る
		var filePath = Application.streamingAssetsPath + @"/Save/" + savePath + @"/TrainSchedule.csv";
		var lines = File.ReadAllLines(filePath);

		foreach (var item in lines) {
			string[] values = item.Split(',');
			var train = new Dictionary<string, int>();
			// Columns 0, 1, 3 and 4 must be integers, so a row with fewer than five fields, such
			// as a blank line, throws.
			train["day"] = int.Parse(values[0]);
			train["paneId"] = int.Parse(values[1]);
			train["placeId"] = 0; //placeIdを恒久的に0にする
			train["planId"] = int.Parse(values[3]);
			train["leaderId"] = int.Parse(values[4]);
			schedule.Add(train);
		}
		return schedule;
	}
}
