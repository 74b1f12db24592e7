/*
 * Persists School records as comma-separated rows in three places: the player's own row in
 * Save/<slot>/School.csv, the working table of all schools in Tmp/School.csv, and the seed list
 * Init/schoolseed.csv. CreateSaveData writes a fixed column layout that arrayToSchool reads back
 * by index. The reader guards the later columns with length checks, so shorter rows still load.
 * The other-school table moves between a slot and Tmp by whole-file copies, so the Tmp readers see
 * a slot's schools only after LoadOtherSchools has copied them in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class SchoolDao
{
	/// <summary>
	/// Creates the slot folder when needed and overwrites School.csv with a single row.
	/// </summary>
	public void SaveSchool(string savePath, School school)
	{
		if (!Directory.Exists(Application.streamingAssetsPath + @"/Save/" + savePath))
		{
			Directory.CreateDirectory(Application.streamingAssetsPath + @"/Save/" + savePath);
		}
		File.WriteAllText(Application.streamingAssetsPath + @"/Save/" + savePath + @"/School.csv", CreateSaveData(school));
	}

	public void SaveOtherSchools(string savePath)
	{
		var tmpPath = Application.streamingAssetsPath + @"/Tmp/School.csv";
		var savePlayerPath = Application.streamingAssetsPath + @"/Save/" + savePath + @"/OtherSchool.csv";
		File.Copy(tmpPath, savePlayerPath, true);
	}

	/// <summary>
	/// Reverse of SaveOtherSchools: replaces the working table with the slot's copy.
	/// </summary>
	public void LoadOtherSchools(string savePath)
	{
		var savePlayerPath = Application.streamingAssetsPath + @"/Save/" + savePath + @"/OtherSchool.csv";
		var tmpPath = Application.streamingAssetsPath + @"/Tmp/School.csv";
		File.Copy(savePlayerPath, tmpPath, true);
	}


	/// <summary>
	/// Replaces the rows of the working table whose Id matches a given school and rewrites the
	/// whole table. Schools absent from the table are not added, and rows keep their table order.
	/// </summary>
	public void SaveUpdatedSchools(List<School> schools)
	{
		List<School> allSchools = LoadAllSchools();
		for (var i=0; i< allSchools.Count; i++) {
			var findSchool = schools.Find(s => s.Id == allSchools[i].Id);
			if (findSchool != null) {
				allSchools[i] = findSchool;
			}
		}
		SaveTmpSchools(allSchools);
	}

	public void SaveTmpSchools(List<School> schools)
	{
		if (!Directory.Exists(Application.streamingAssetsPath + @"/Tmp"))
		{
			Directory.CreateDirectory(Application.streamingAssetsPath + @"/Tmp");
		}
		string filePass = Application.streamingAssetsPath + @"/Tmp/School.csv";
		// Empties the file first so the appending writer below starts from nothing.
		File.WriteAllText(filePass, "");

		Encoding myEncoding = Encoding.GetEncoding("UTF-8");  //改行
		StreamWriter sw = new StreamWriter(filePass, true, myEncoding);
		foreach (School school in schools) {
			sw.WriteLine(CreateSaveData(school));
		}
		sw.Close();
	}

	/// <summary>
	/// Column layout read back by arrayToSchool: 0 Id, 1 Name, 2 StateId, 3 Cooporate, 4 Money, 5
	/// Popular, 6-14 uniform, 15 IsEntryFinal, 16-23 item ids, 24-31 team skills, 32-35 training
	/// and rival ids, 36 IsGraduated, 37-38 cap and brim, 39 IsEntryLocalFinal, 40
	/// WinterTrainingId, 41 private flag, 42 PopularSummer, 43 ProduceGroundStatus, 44-46 zeros.
	/// Every field ends in a comma, so Split yields one extra empty field.
	/// </summary>
	public string CreateSaveData(School school)
	{
		string saveString = "";

		//学校データ
		saveString += school.Id.ToString() + ",";
		saveString += school.Name + ",";
		saveString += school.StateId.ToString() + ",";
		saveString += school.Cooporate.ToString() + ",";
		saveString += school.Money.ToString() + ",";
		saveString += school.Popular.ToString() + ",";
		if (school.Uniform != null) {
			//ユニフォームデータ
			saveString += school.Uniform.BaseDesign.GetHashCode().ToString() + ",";
			saveString += ColorToString(school.Uniform.ColorBase) + ",";
			saveString += ColorToString(school.Uniform.Color1) + ",";
			saveString += ColorToString(school.Uniform.Color2) + ",";
			saveString += school.Uniform.ColorPattern.GetHashCode().ToString() + ",";
			saveString += school.Uniform.ColorSox.GetHashCode().ToString() + ",";
			saveString += school.Uniform.ColorUnder.GetHashCode().ToString() + ",";
			saveString += school.Uniform.Logo + ",";
			saveString += school.Uniform.ColorLogo.GetHashCode().ToString() + ",";
		}
		else {
			// Nine empty fields keep columns 6-14 in place; the loader sees field 6 empty and
			// leaves the uniform at its defaults.
			saveString += ",,,,,,,,,";
		}

		//県大会出場flg
		if (school.IsEntryFinal) {
			saveString += "1,";
		}
		else {
			saveString += "0,";
		}

		//装備
		if (school.ItemList != null) {
			// Always exactly eight slots padded with 0; items beyond the eighth are not written,
			// and the loader skips 0 entries.
			for (int i = 0; i < 8; i++) {
				if (i < school.ItemList.Count) {
					saveString += school.ItemList[i].Id.ToString() + ",";
				}
				else {
					saveString += "0,";
				}
			}
		}
		else {
			saveString += "0,0,0,0,0,0,0,0,";
		}

		//連携スキル
		if (school.TeamSkills != null) {
			// Strips None from the school's own list, so the caller sees the change; the remaining
			// skills then fill eight slots like the items.
			school.TeamSkills.RemoveAll(item => item == TeamSkill.None);
			for (int i = 0; i < 8; i++) {
				if (i < school.TeamSkills.Count) {
					saveString += school.TeamSkills[i].GetHashCode().ToString() + ",";
				}
				else {
					saveString += "0,";
				}
			}
		}
		else {
			saveString += "0,0,0,0,0,0,0,0,";
		}

		//練習メニューID
		saveString += school.SpecialTrainingId.ToString() + ",";

		//練習試合相手
		saveString += school.SpecialTrainingRivalId.ToString() + ",";

		//特訓メニュー
		saveString += school.SpecialTrainingTeamSkillId.ToString() + ",";

		//対抗戦相手
		saveString += school.CounteredRivalId.ToString() + ",";

		//卒業判定
		if (school.IsGraduated) {
			saveString += "1,";
		}
		else {
			saveString += "0,";
		}

		//ユニフォームデータ
		if (school.Uniform != null) {
			saveString += school.Uniform.ColorCap.GetHashCode().ToString() + ",";
			saveString += school.Uniform.ColorBrim.GetHashCode().ToString() + ",";
		}
		else {
			// Zeros rather than empty fields, so the loader parses both as color option 0.
			saveString += "0,0,";
		}

		//地方大会出場flg
		if (school.IsEntryLocalFinal) {
			saveString += "1,";
		}
		else {
			saveString += "0,";
		}

		//冬の練習メニューID
		saveString += school.WinterTrainingId.ToString() + ",";

		//私立フラグ
		if (school.SchoolTypeEnum == School.SchoolType.PRIVATE) {
			saveString += "1,";
		}
		else {
			saveString += "0,";
		}

		//人気(夏)
		saveString += school.PopularSummer.ToString() + ",";

		//ダグアウト有無
		saveString += school.ProduceGroundStatus.ToString() + ",";

		//拡張用に０を入れます
		saveString += "0,0,0,";

		return saveString;
	}

	private string ColorToString(Color c)
	{
		// Channels become 0-255 integers by flooring, and alpha is not kept. Example: r = 0.5
		// gives 127, which StringToColor turns back into 127/255 ≈ 0.498.
		var r = Mathf.FloorToInt(c.r * 255);
		var g = Mathf.FloorToInt(c.g * 255);
		var b = Mathf.FloorToInt(c.b * 255);
		return r.ToString() + "|" + g.ToString() + "|" + b.ToString();
	}

	private Color StringToColor(string colorString)
	{
		var color = colorString.Split('|');
		// Expects three '|'-separated integers; the three-argument Color constructor sets alpha to
		// 1.
		return new Color((Int32.Parse(color[0]) / 255f), (Int32.Parse(color[1]) / 255f), (Int32.Parse(color[2]) / 255f));
	}

	/// <summary>
	/// Returns null when the slot has no School.csv; only the first line is read.
	/// </summary>
	public School LoadMySchool(string savePath)
	{
		School school = new School();

		var filePath = Application.streamingAssetsPath + @"/Save/" + savePath +  @"/School.csv";
		if (!File.Exists(filePath)) {
			return null;
		}

		var line = File.ReadAllLines(filePath)[0];
		string[] values = line.Split(',');

		var temp = arrayToSchool(values);
		// Uniform is never null here, since arrayToSchool always assigns one, even when the
		// uniform fields are empty.
		temp.Uniform.InitTexture();
		return temp;
	}

	/// <summary>
	/// Parses column 2 of every row, but converts only the rows that match the state.
	/// </summary>
	public List<School> LoadSchools(int stateId)
	{
		List<School> list = new List<School>();

		//Tmp/Schoolから作る
		var filePath = Application.streamingAssetsPath + @"/Tmp/School.csv";
		foreach (var item in File.ReadAllLines(filePath))
		{
			string[] values = item.Split(',');
			if (stateId == int.Parse(values[2])) {
				School school = arrayToSchool(values);
				list.Add(school);
			}
		}
		return list;
	}

	public List<School> LoadAllSchools()
	{
		List<School> list = new List<School>();
		//Tmp/Schoolから作る
		var filePath = Application.streamingAssetsPath + @"/Tmp/School.csv";
		foreach (var item in File.ReadAllLines(filePath))
		{
			string[] values = item.Split(',');
			School school = arrayToSchool(values);
			list.Add(school);
		}
		return list;
	}

	//セーブデータに使う
	public School LoadSchool(int teamId)
	{
		var school = new School();
		//Tmp/Schoolから作る
		var filePath = Application.streamingAssetsPath + @"/Tmp/School.csv";
		foreach (var item in File.ReadAllLines(filePath))
		{
			string[] values = item.Split(',');
			if (teamId == int.Parse(values[0])) {
				school = arrayToSchool(values);
			}
		}
		return school;
	}

	/// <summary>
	/// Columns 0-5 are required; each later column is read only if the row is long enough,
	/// otherwise it is left at its default or set as below.
	/// </summary>
	private School arrayToSchool(string[] item) {
		School school = new School();
		school.Id = int.Parse(item[0]);
		school.Name = item[1];
		school.StateId = int.Parse(item[2]);
		school.Cooporate = int.Parse(item[3]);
		school.Money = int.Parse(item[4]);
		school.Popular = int.Parse(item[5]);

		//ユニフォーム
		school.Uniform = new Uniform();
		// An empty field 6 marks a row written without a uniform; columns 7-14 are then not read.
		if (!String.IsNullOrEmpty(item[6])) {
			school.Uniform.BaseDesign = (Uniform.Design)Enum.ToObject(typeof(Uniform.Design), int.Parse(item[6]));
			school.Uniform.ColorBase = StringToColor(item[7]);
			school.Uniform.Color1 = StringToColor(item[8]);
			school.Uniform.Color2 = StringToColor(item[9]);
			school.Uniform.ColorPattern = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(item[10]));
			school.Uniform.ColorSox = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(item[11]));
			school.Uniform.ColorUnder = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(item[12]));
			school.Uniform.Logo = (item[13]);

			//ロゴの色の設定
			if (item[14].Length == 0 || item[14].Contains("|")) {
				school.Uniform.ColorLogo = Uniform.ColorOption.Black;
			}
			else {
				school.Uniform.ColorLogo = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(item[14]));
			}
		}

		if (item.Length >= 16 && !String.IsNullOrEmpty(item[15])) {
			school.IsEntryFinal = (int.Parse(item[15]) == 1); //県大会の出場フラグ
		} else {
            school.IsEntryFinal = false; //県大会の出場フラグ
        }

		//装備情報
		var itemList = new List<Item> ();
		// Items are read only when all eight slots exist; 0 or empty means an empty slot, so the
		// list holds only the filled slots.
		if (item.Length >= 24) {
			for (int i = 16; i < 24; i++)
			{
				if (!String.IsNullOrEmpty(item[i]) && item[i] != "0") {
					var tmp = Item.CreateItem(int.Parse(item[i]));
					itemList.Add(tmp);
				}
			}
		}
		school.ItemList = itemList;

		//連携技情報
		var teamSkill = new List<TeamSkill>();
		if (item.Length >= 32) {
			for (int i = 24; i < 32; i++) {
				if (!String.IsNullOrEmpty(item[i]) && item[i] != "0") {
					TeamSkill tmp = (TeamSkill)Enum.ToObject(typeof(TeamSkill), int.Parse(item[i]));
					teamSkill.Add(tmp);
				}
			}
		}
		school.TeamSkills = teamSkill;

		//特訓メニュー
		if (item.Length >= 37)
		{
			school.SpecialTrainingId = int.Parse(item[32]);
			school.SpecialTrainingRivalId = int.Parse(item[33]);
			school.SpecialTrainingTeamSkillId = int.Parse(item[34]);
			school.CounteredRivalId = int.Parse(item[35]);

			if (item[36] == "1")
			{
				school.IsGraduated = true;
			}
		}

		//帽子とブリムの色
		if (item.Length >= 39 && !String.IsNullOrEmpty(item[37]) && !String.IsNullOrEmpty(item[38]))
		{
			school.Uniform.ColorCap = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(item[37]));
			school.Uniform.ColorBrim = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(item[38]));
		}

		if (item.Length >= 40 && item[39] == "1")
		{
			school.IsEntryLocalFinal = true;// 地方大会の出場フラグ
		}

		if (item.Length >= 41 && !String.IsNullOrEmpty(item[40]))
		{
			school.WinterTrainingId = int.Parse(item[40]);// 冬の練習メニューID
		}

		// Rows shorter than 42 fields leave SchoolTypeEnum at its default.
		if (item.Length >= 42)
		{
			if (item[41] == "1")
			{
				school.SchoolTypeEnum = School.SchoolType.PRIVATE;
			}
			else
			{
				school.SchoolTypeEnum = School.SchoolType.PUBLIC;
			}
		}

		if (item.Length >= 43 && !String.IsNullOrEmpty(item[42]))
		{
			school.PopularSummer = int.Parse(item[42]);
		}
		else
		{
			school.PopularSummer = 0;
		}

		// Status 1 or -1 decides IsProduceGround directly. Any other stored value, such as 0,
		// rolls again on each load: Random.Range(0, 3) yields 0, 1 or 2, so the ground is set with
		// probability 2/3, and always when Popular is below 7. Without column 43, the status
		// becomes 0 and IsProduceGround is untouched.
		if (item.Length >= 44 && !String.IsNullOrEmpty(item[43]))
		{
			school.ProduceGroundStatus = int.Parse(item[43]);
			//旧バージョンからの救済コード
			//この項目を持っていなかったら 人気度を確認して運命を決定させる（ダグアウトあり）
			if (school.ProduceGroundStatus == 1) {
				 school.IsProduceGround = true;
			}
			else if (school.ProduceGroundStatus == -1) {
				 school.IsProduceGround = false;
			}
			else if (UnityEngine.Random.Range(0, 3) <= 1 || school.Popular < 7) {
				school.IsProduceGround = true;
			}
			else {
				school.IsProduceGround = false;
			}
		}
		else
		{
			school.ProduceGroundStatus = 0;
		}

		return school;
	}

	/**
	 * シードを取得する
	 */
	public List<School> LoadSeedSchools(School playerSchool = null)
	{
		var list = new List<School>();

		var filePath = Application.streamingAssetsPath + @"/Init/schoolseed.csv";
		var lines = File.ReadAllLines(filePath);
		int count = 1;
		foreach (var item in lines) {
			var school = new School();
			string[] values = item.Split(',');

			if (playerSchool != null && count == playerSchool.Id) {
				count++;
				continue;
			}

			school.Id = count;
			school.Name = values[0];
			school.StateId = int.Parse(values[1]);
			if (int.Parse(values[2]) == 1) {
				school.SchoolTypeEnum = School.SchoolType.PRIVATE;
			}
			else {
				school.SchoolTypeEnum = School.SchoolType.PUBLIC;
			}
			school.Cooporate = int.Parse(values[3]);
			if (school.SchoolTypeEnum == School.SchoolType.PRIVATE) {
				school.Money = int.Parse(values[4]);
			}
			else {
				school.Money = 6; //公立の初所持金は6万円
			}
			school.Popular = int.Parse(values[5]);
			school.TmpBat = int.Parse(values[6]);
			school.TmpBattery = int.Parse(values[7]);
			school.TmpFielder = int.Parse(values[8]);
			school.TmpRun = int.Parse(values[9]);
			school.TeamSkills = new List<TeamSkill>() { };

			//--- 以下、私立なら学校データが埋まっている ---
			if (values.Length >= 21 && !String.IsNullOrEmpty(values[20])) //ブリムの色まで入っていたらOKで
			{
				school.Uniform = new Uniform();
				school.Uniform.BaseDesign = (Uniform.Design)Enum.ToObject(typeof(Uniform.Design), int.Parse(values[10]));
				school.Uniform.ColorBase = StringToColor(values[11]);
				school.Uniform.Color1 = StringToColor(values[12]);
				school.Uniform.Color2 = StringToColor(values[13]);
				school.Uniform.ColorPattern = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(values[14]));
				school.Uniform.ColorSox = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(values[15]));
				school.Uniform.ColorUnder = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(values[16]));
				school.Uniform.Logo = (values[17]);

				//ロゴの色が指定無しだった場合黒を設定
				if (values[18].Length == 0 || values[18].Contains("|"))
				{
					school.Uniform.ColorLogo = Uniform.ColorOption.Black;
				}
				else {
					school.Uniform.ColorLogo = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(values[18]));
				}

				school.Uniform.ColorCap = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(values[19])); //帽子の色
				school.Uniform.ColorBrim = (Uniform.ColorOption)Enum.ToObject(typeof(Uniform.ColorOption), int.Parse(values[20])); //ブリムの色
			}
			else {
				school.Uniform = null;
			}

			list.Add(school);
			count++;
		}
		return list;
	}
}
