/*
 * Maintains the slot index Save/files.csv under the streaming assets folder and the slot folders
 * it names. Both import entry points build rows of name and timestamp and pass them to
 * ImportSaveFileCommon. That method filters the rows, rewrites the index first and only then
 * copies the folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveDao
{
	/// <summary>
	/// Removes the slot folder recursively; a missing folder is a no-op.
	/// </summary>
	public void RemovePlayerFiles(string savePath)
	{
		var dir = Application.streamingAssetsPath + @"/Save/" + savePath;
		if (!Directory.Exists(dir))
		{
			//存在してない場合は戻る
			return;
		}

		Directory.Delete(dir, true);
	}

	/// <summary>
	/// Each row of gamePath/files.csv names a subfolder of gamePath. Returns 0 when that index is
	/// missing.
	/// </summary>
	public int ImportSaveFiles(string gamePath)
	{
		var gameRootPath = gamePath;
		var saveFolderPath = Application.streamingAssetsPath + @"/Save";

		var fileNamesPath = gameRootPath + @"/files.csv";
		if (!File.Exists(fileNamesPath)) {
			//何もしない
			return 0;
		}

		var srcNames = LoadSaveFileNames(fileNamesPath);

		var ret = ImportSaveFileCommon(gameRootPath, saveFolderPath, srcNames, true);
		return ret;
	}

	/// <summary>
	/// Returns 0 when the path is empty, has no '/', or lacks Manager.csv. If the parent's
	/// files.csv exists but has no row for this folder, the list stays empty and nothing is copied.
	/// </summary>
	public int ImportSaveFile(string filePath)
	{
		if (filePath.Length == 0 || filePath.LastIndexOf(@"/") < 0) {
			return 0;
		}
		var checkFilePath = filePath + @"/Manager.csv";
		if (!File.Exists(checkFilePath)) {
			return 0;
		}


		var saveFolderPath = Application.streamingAssetsPath + @"/Save";
		var dirName = filePath.Substring(filePath.LastIndexOf(@"/")+1);

		var list = new List<string[]>();
		var fileNamesPath = filePath.Substring(0, filePath.LastIndexOf(@"/")) + @"/files.csv";
		if (!File.Exists(fileNamesPath)) {
			//idファイルがない場合のためにセーブファイル作る
			var fileInfo = new string[2];
			fileInfo[0] = dirName;
			fileInfo[1] = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			list.Add(fileInfo);
		}
		else {
			//もしすでにあったらそこのデータを取得する
			var srcNames = LoadSaveFileNames(fileNamesPath);
			foreach (var src in srcNames) {
				if (src[0] == dirName) {
					list.Add(src);
					break;
				}
			}
		}

		var ret = ImportSaveFileCommon(filePath, saveFolderPath, list, false);
		return ret;
	}

	/// <summary>
	/// Returns -1 if writing the index fails, before any copy; 2 if the combined count exceeds 200;
	/// 3 if some names already existed; else 1. Because the 200 check runs later, 2 overrides 3.
	/// Example: 195 existing rows and 10 incoming with 2 duplicates leave 8 new rows, and 203 &gt;
	/// 200 gives 2. All 8 are still indexed and copied.
	/// </summary>
	public int ImportSaveFileCommon(string srcPath, string destPath, List<string[]> srcNames, bool isMulti)
	{
		var result = 0;

		//フォルダ名として使えない名前は取り込み対象から外す
		srcNames.RemoveAll(n => !IsFolderName(n[0]));

		//既存ファイルをリストに追加する
		var fileNames = LoadSaveFileNames();
		foreach (var fileName in fileNames) {
			//すでに同名がある場合は取り込み対象から外す
			var nowIdx = ContainFileName(srcNames, fileName[0]);
			if (nowIdx >= 0) {
				srcNames.RemoveAt(nowIdx);
				result = 3;
			}
		}

		//200件を超えた場合
		if ((srcNames.Count + fileNames.Count) > 200) {
			result =2;
		}

		//新しいデータを追加
		fileNames.InsertRange(0, srcNames);

		//ファイル反映
		try {
			SaveSaveFileNames(fileNames);
		}
		catch (IndexOutOfRangeException) {
			return -1;
		}
		catch (IOException) {
			return -1;
		}

		//フォルダのコピー
		if (isMulti) {
			//複数件
			foreach (var fileName in srcNames) {
				var copyPath = srcPath + Path.DirectorySeparatorChar + fileName[0];
				var pastePath = destPath + Path.DirectorySeparatorChar + fileName[0];
				CopyDirectory(copyPath, pastePath);
			}
		}
		else {
			//一件
			if (srcNames.Count > 0) {
				CopyDirectory(srcPath, destPath + Path.DirectorySeparatorChar + srcNames[0][0]);
			}
		}

		if (result > 0) {
			return result;
		}

		return 1;// 成功
	}

	/// <summary>
	/// Rejects empty names, names made only of dots and spaces such as "..", names with invalid
	/// file-name characters or either slash, and rooted paths.
	/// </summary>
	private static bool IsFolderName(string name)
	{
		return !string.IsNullOrEmpty(name)
			&& name.Trim('.', ' ').Length > 0
			&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
			&& name.IndexOf('\\') < 0 && name.IndexOf('/') < 0
			&& !Path.IsPathRooted(name);
	}

	public int ContainFileName(List<string[]> srcNames, string fileName)
	{
		for (int i=0;i<srcNames.Count;i++) {
			if (srcNames[i][0] == fileName) {
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Overwrites same-named files; srcPath's attributes are copied only when destPath is newly
	/// created.
	/// </summary>
	public static void CopyDirectory(string srcPath, string destPath)
	{
		//フォルダがなかったら作る
		if (!Directory.Exists(destPath))
		{
			Directory.CreateDirectory(destPath);
			File.SetAttributes(destPath, File.GetAttributes(srcPath));
		}

		//最後に区切り文字を足す
		destPath += Path.DirectorySeparatorChar.ToString();
		//ファイルを処理
		foreach (string f in Directory.GetFiles(srcPath))
		{
			File.Copy(f, destPath + Path.GetFileName(f), true);
		}

		//ディレクトリを処理
		foreach (string d in Directory.GetDirectories(srcPath))
		{
			CopyDirectory(d, destPath + Path.GetFileName(d));
		}
	}

	public void SaveSaveFileNames(List<string[]> fileNames)
	{
		var filePath = Application.streamingAssetsPath + @"/Save/files.csv";
		File.WriteAllLines(filePath, ToStringList(fileNames));
	}

	private List<string> ToStringList(List<string[]> fileNames)
	{
		var list = new List<string>();
		foreach (var fileName in fileNames) {
			//id,日付,
			list.Add(fileName[0] + "," + fileName[1]);
		}

		return list;
	}

	public List<string[]> LoadSaveFileNames()
	{
		string filePath = Application.streamingAssetsPath + @"/Save/files.csv";
		return LoadSaveFileNames(filePath);
	}

	public List<string[]> LoadSaveFileNames(string filePath)
	{
		var list = new List<string[]>();
		foreach (var item in File.ReadAllLines(filePath)) {
			var values = item.Split(',');
			list.Add(values);
		}

		return list;
	}
}
