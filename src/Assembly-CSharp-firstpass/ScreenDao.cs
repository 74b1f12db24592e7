/*
 * Persists the screen settings held in ConfigData to Tmp/Screen.csv as one line: time add range,
 * screenshot folder and screenshot count. LoadScreen fills only the dictionary keys that are not
 * set yet, so values already in memory win over the file. The screenshot folder is always
 * replaced.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class ScreenDao
{
	public void SaveScreen()
	{
		string filePass = Application.streamingAssetsPath + @"/Tmp/Screen.csv";
		File.WriteAllText(filePass, "");

		Encoding myEncoding = Encoding.GetEncoding("UTF-8");  //改行
		StreamWriter sw = new StreamWriter(filePass, true, myEncoding);
		var saveString = "";

		// A missing key is written as 0, which matches the loader's default.
		if (ConfigData.ScreenStatus.ContainsKey(ConfigData.ScreenUIKey.TimeAddRange))
		{
			saveString += ConfigData.ScreenStatus[ConfigData.ScreenUIKey.TimeAddRange].ToString() + ",";
		}
		else
		{
			saveString += "0,";
		}

		saveString += ConfigData.ScreenshotDir + ",";

		if (ConfigData.ScreenStatus.ContainsKey(ConfigData.ScreenUIKey.ScreenShotCount))
		{
			saveString += ConfigData.ScreenStatus[ConfigData.ScreenUIKey.ScreenShotCount].ToString() + ",";
		}
		else
		{
			saveString += "0,";
		}

		sw.WriteLine(saveString);
		sw.Close();
	}

	public void LoadScreen()
	{
		var filePath = Application.streamingAssetsPath + @"/Tmp/Screen.csv";
		if (!File.Exists(filePath))
		{
			return;
		}
		// After the first line only the screenshot folder can still change, since both keys then
		// exist.
		foreach (var item in File.ReadAllLines(filePath))
		{
			string[] values = item.Split(',');
			if (!ConfigData.ScreenStatus.ContainsKey(ConfigData.ScreenUIKey.TimeAddRange))
			{
				if (!string.IsNullOrEmpty(values[0]))
				{
					ConfigData.ScreenStatus.Add(ConfigData.ScreenUIKey.TimeAddRange, int.Parse(values[0]));
				}
				else
				{
					ConfigData.ScreenStatus.Add(ConfigData.ScreenUIKey.TimeAddRange, 0);
				}
			}

			if (values.Length >= 2 && !string.IsNullOrEmpty(values[1]))
			{
				ConfigData.ScreenshotDir = values[1];
			}
			else
			{
				ConfigData.ScreenshotDir = "";
			}

			if (!ConfigData.ScreenStatus.ContainsKey(ConfigData.ScreenUIKey.ScreenShotCount))
			{
				if (values.Length >= 3 && !string.IsNullOrEmpty(values[2]))
				{
					ConfigData.ScreenStatus.Add(ConfigData.ScreenUIKey.ScreenShotCount, int.Parse(values[2]));
				}
				else
				{
					ConfigData.ScreenStatus.Add(ConfigData.ScreenUIKey.ScreenShotCount, 0);
				}
			}
		}
	}
}
