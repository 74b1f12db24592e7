/*
 * Saves the requested schools as one row of ids and restores them as School objects from the
 * working school table.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TrainGameEntryDao
{
	public void SaveSchools(string savePath)
	{
		File.WriteAllText(Application.streamingAssetsPath + @"/Save/" + savePath + @"/RequestedSchools.csv", CreateSaveData(GameData.RequestedSchools));
	}

	public string CreateSaveData(List<School> schools)
	{
		var saveString = "";

		foreach (School school in schools)
		{
			saveString += school.Id.ToString() + ",";
		}

		return saveString;
	}

	/// <summary>
	/// Finds only schools in the player's state and drops any other ids. A line stops at its first
	/// blank field, which also absorbs the trailing comma. The state's schools are loaded even when
	/// the file is missing.
	/// </summary>
	public List<School> LoadSchools(string savePath)
	{
		SchoolDao schoolDao = new SchoolDao();
		List<School> allSchools = schoolDao.LoadSchools(GameData.GetMySchool().StateId);

		//Tmp/Schoolから選択した学校のみ作る
		var schools = new List<School>();
		var filePath = Application.streamingAssetsPath + @"/Save/" + savePath + @"/RequestedSchools.csv";
		if (!File.Exists(filePath))
		{
			return schools;//リクエスト無しの場合：空
		}

		var lines = File.ReadAllLines(filePath);
		foreach (var item in lines)
		{
			string[] values = item.Split(',');
			for (var i = 0; i < values.Length; i++)
			{
				var id = values[i];
				if (id == null || id.Trim().Length == 0)
				{
					break;
				}
				var findSchool = allSchools.Find(s => s.Id == int.Parse(id.Trim()));
				if (findSchool != null)
				{
					schools.Add(findSchool);
				}
			}
		}
		return schools;
	}
}
