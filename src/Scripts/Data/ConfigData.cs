/*
 * Holds game settings in two layers. Per-instance audio and gameplay options are reached through a
 * lazily created singleton. Static state needs no instance: the screenshot folder, the display
 * toggles, the screen UI counters and the advice flags. Both dictionaries are built on first read,
 * so their getters never return null, even after null is assigned. Advice flags go through
 * GetAdviceFlag and PutAdviceFlag, which read a missing key as false and insert the key on its
 * first write.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigData {
	/// <summary>
	/// Created by GetInstance on the first read of Instance; assigning null makes the next read
	/// create a fresh one.
	/// </summary>
	private static ConfigData instance = null;

	private static string screenshotDir = "";

	private static Dictionary<ScreenUIKey, int> screenStatus;
	private static Dictionary<AdviceKey, bool> adviceFlags;

	private static bool isShowMotivation = false;
	private static bool isShowHeartMatch = false;

	/// <summary>
	/// A new instance keeps C# defaults (0 and false) in these fields until ToDafault is called;
	/// the constructor does not call it.
	/// </summary>
	public int MasterVolume;
	public int SoundVolume;
	public int MusicVolume;
	public bool MasterOn;
	public bool SoundOn;
	public bool MusicOn;
	public bool MusicOnlyInTournament;
	public bool AutoStopGame;
	public bool AdviceOn;
	public bool TutorialOn;

	public static Dictionary<ScreenUIKey, int> ScreenStatus {
		get {
			return GetScreenStatus();
		}
		set {
			screenStatus = value;
		}
	}

	public static ConfigData Instance {
		get {
			return GetInstance();
		}
		set {
			instance = value;
		}
	}

	public static string ScreenshotDir {
		get {
			return screenshotDir;
		}
		set {
			screenshotDir = value;
		}
	}

	public static Dictionary<AdviceKey, bool> AdviceFlags {
		get {
			return GetAdviceFlags();
		}
		set {
			adviceFlags = value;
		}
	}

	public static bool IsShowMotivation {
		get {
			return isShowMotivation;
		}
		set {
			isShowMotivation = value;
		}
	}

	public static bool IsShowHeartMatch {
		get {
			return isShowHeartMatch;
		}
		set {
			isShowHeartMatch = value;
		}
	}

	/// <summary>
	/// Only instance fields are reset; the static screenshot folder, toggles and dictionaries keep
	/// their values.
	/// </summary>
	public void ToDafault() {
		MasterVolume = 50;
		MusicVolume = 40;
		SoundVolume = 50;
		MasterOn = true;
		MusicOn = true;
		SoundOn = true;
		MusicOnlyInTournament = false;
		AutoStopGame = true;
		AdviceOn = true;
		TutorialOn = true;
	}

	private static ConfigData GetInstance() {
		if (instance == null) {
			instance = new ConfigData();
		}
		return instance;
	}

	/// <summary>
	/// Starts empty with no default keys, so callers must check ContainsKey before using the
	/// indexer, which throws KeyNotFoundException for an absent key.
	/// </summary>
	private static Dictionary<ScreenUIKey, int> GetScreenStatus() {
		if (screenStatus == null) {
			screenStatus = new Dictionary<ScreenUIKey, int>();
		}

		return screenStatus;
	}

	/// <summary>
	/// A key that is not in the dictionary reads as false, the same as a stored false.
	/// </summary>
	public static bool GetAdviceFlag(AdviceKey key) {
		return GetAdviceFlags().ContainsKey(key) && GetAdviceFlags()[key];
	}

	public static void PutAdviceFlag(AdviceKey key, bool b) {
		if (GetAdviceFlags().ContainsKey(key)) {
			GetAdviceFlags()[key] = b;
		} else {
			GetAdviceFlags().Add(key, b);
		}
	}

	/// <summary>
	/// Seeds false for the 27 keys from SpecialTraining through BreakingBall. Rusty and later
	/// members are absent until PutAdviceFlag adds them, and GetAdviceFlag cannot tell that case
	/// apart from a stored false.
	/// </summary>
	private static Dictionary<AdviceKey, bool> GetAdviceFlags() {
		if (adviceFlags == null) {
			adviceFlags = new Dictionary<AdviceKey, bool>();
			adviceFlags.Add(AdviceKey.Ace, false);
			adviceFlags.Add(AdviceKey.Bant, false);
			adviceFlags.Add(AdviceKey.BatterType, false);
			adviceFlags.Add(AdviceKey.BreakingBall, false);
			adviceFlags.Add(AdviceKey.BreakingFallBall, false);
			adviceFlags.Add(AdviceKey.Character, false);
			adviceFlags.Add(AdviceKey.Cooporate, false);
			adviceFlags.Add(AdviceKey.DefenceRange, false);
			adviceFlags.Add(AdviceKey.Energy, false);
			adviceFlags.Add(AdviceKey.Equipment, false);
			adviceFlags.Add(AdviceKey.GrowInGame, false);
			adviceFlags.Add(AdviceKey.HiddenAbility, false);
			adviceFlags.Add(AdviceKey.Leader, false);
			adviceFlags.Add(AdviceKey.ManagerAbility, false);
			adviceFlags.Add(AdviceKey.Money, false);
			adviceFlags.Add(AdviceKey.MultiSelect, false);
			adviceFlags.Add(AdviceKey.PitchBatCompati, false);
			adviceFlags.Add(AdviceKey.Popular, false);
			adviceFlags.Add(AdviceKey.PublicPrivate, false);
			adviceFlags.Add(AdviceKey.SlideShoot, false);
			adviceFlags.Add(AdviceKey.SpecialGrowing, false);
			adviceFlags.Add(AdviceKey.SpecialSkill, false);
			adviceFlags.Add(AdviceKey.SpecialTraining, false);
			adviceFlags.Add(AdviceKey.TrainBreakingBall, false);
			adviceFlags.Add(AdviceKey.TrainingInfo, false);
			adviceFlags.Add(AdviceKey.TrainingInfoButton, false);
			adviceFlags.Add(AdviceKey.TrainingLevel, false);
		}

		return adviceFlags;
	}

	#region ENUM

	public enum AdviceKey {SpecialTraining = 0,SpecialGrowing, Equipment, MultiSelect, TrainingInfoButton,
		TrainingInfo, Leader, Character, Energy, Bant, BreakingFallBall, SlideShoot,HiddenAbility,SpecialSkill,
		PublicPrivate,Popular,Cooporate,Money,TrainingLevel,PitchBatCompati,GrowInGame,ManagerAbility,Ace,
		DefenceRange,TrainBreakingBall,BatterType,BreakingBall,Rusty,
		LoadTraining,IconMotivation,IconHeart,TrainingGame,BenchMember,
		ThrowJudge, GameEnergy, DefenceThrow, Slump

	}

	/// <summary>
	/// Numbering starts at 1, so TimeAddRange is 1 and ScreenShotCount is 2; no member has the
	/// value 0.
	/// </summary>
	public enum ScreenUIKey {TimeAddRange = 1, ScreenShotCount}
	#endregion
}
