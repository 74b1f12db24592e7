/*
 * Records one play outcome for the game log and the ball's path. The first constructor adjusts the
 * fly distance by field position, scales the pitch speed for special pitches and seeds the path
 * with the first holder and location; the second constructor takes a ready location.
 * AddBallProcess and InsertBallProcess extend that path, and only AddBallProcess moves the current
 * BallLocation. GetLogExt and GetResultString turn the kind, position, batter name, pitch and
 * flags into log text, so LogPrefix, IsMissPitching and IsFinePlay must be set before LogExt is
 * read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattingResult {
	private Position ballPosition;
	private Result resultKind;
	private Result subResult;
	private Vector2 ballLocation;
	private Player targetPlayer;
	private Pitcher pitcher;
	private SpecialBall specialBall;
	private int ballSpeed;
	private bool isMissPitching = false;
	private Player outRunner;
	private Player ballHolder;
	private string ballHolderStr;
	private int ballCount;
	
	private string log;
	private int ining;
	private bool isTop;

	private bool isSacrifice;
	private bool isFinePlay;
	private bool isPickOffed;

	/// <summary>
	/// The first constructor replaces this with a fresh list; the second constructor appends to
	/// this one.
	/// </summary>
	private List<BallProcess> ballProcessList = new List<BallProcess>();
	private string logPrefix = "";

	private List<Player> touchUpRunners = new List<Player>();
	private int[] runnerTargetBases = new int[4];

	private float hitBallTime = 1;	//ミートTが0の場合にボールが飛んでいる時間

	public BattingResult(Result resultKind, Position ballPosition, Player targetPlayer, Player ballholder, Pitcher pitcher,
		SpecialBall specialBall = null, int ballSpeed = 0, int direction = -1, int flyDistance = -1, string log = "" , int ining = 0) {
		// Hits get 10 extra distance before clamping, so a 50 becomes 60 and already meets the
		// outfield single floor below.
		if (resultKind == Result.Hit && flyDistance > 0) {
			flyDistance += 10;
		}
		// Balls into the gaps and down the lines also get 10 extra. These positions match none of
		// the clamps below, so they keep the longer distance.
		if (ballPosition == Position.CenterLeft
			|| ballPosition == Position.CenterRight
			|| ballPosition == Position.RightLine
			|| ballPosition == Position.LeftLine) {
			flyDistance += 10;
		}
		if (flyDistance > 0) {
			//ヒットの場合、単打になる長さは抑える
			if (resultKind == Result.Hit && (
				ballPosition == Position.Left
				|| ballPosition == Position.Center
				|| ballPosition == Position.Right)) {
				//ゴロ打球なら幅を広めに、外野なら安打になりすぎないようにそれぞれ広いストットを
				flyDistance = Math.Max(60, Math.Min(flyDistance, 75));
			} else {
				//一二三三遊は長さを抑える
				if (ballPosition == Position.First
					|| ballPosition == Position.Third) {
					// Integer math: 80 becomes 80*3/4=60 and is then capped at 55, while 40
					// becomes 30.
					flyDistance = Math.Min(flyDistance * 3 / 4, 55);
				} else if (ballPosition == Position.Second
							|| ballPosition == Position.Short) {
					flyDistance = Math.Min(flyDistance, 60);
				} else if (ballPosition == Position.Pitcher
							|| ballPosition == Position.Catcher) {
					// 45 becomes 15, and anything from 60 up is capped at 20.
					flyDistance = Math.Min(flyDistance / 3, 20);
				}
			}
		} 

		this.resultKind = resultKind;
		this.ballPosition = ballPosition;
		ballProcessList = new List<BallProcess> ();
		// The location comes from the direction and the adjusted distance, so every clamp above
		// feeds into it.
		ballLocation = GameCalculateUtil.GetBallLocation (direction, flyDistance);
		ballHolder = ballholder;
		this.targetPlayer = targetPlayer;
		this.pitcher = pitcher;
		this.specialBall = specialBall;
		// With a special pitch the stored speed is the scaled value from GetSpecialBallSpeed, not
		// the raw ballSpeed argument.
		this.ballSpeed = specialBall == null ? ballSpeed : GetSpecialBallSpeed(ballSpeed, specialBall.SpecialBallEnum);

		if (ballholder != null) {
			// Captured once as text; later changes to the holder's NowPosition or to BallHolder do
			// not update it.
			ballHolderStr = ballHolder.NowPosition.ToString();
		}

		// With no distance given (the -1 default), the ball is placed at the holder's own fielding
		// location instead of the computed one.
		if (flyDistance == -1 && ballholder != null) {
			ballLocation = GameCalculateUtil.GetPositionLocation(ballholder.PositionInGame);
		}

		var ballProcess = new BallProcess (ballholder, ballLocation);
		ballProcessList.Add (ballProcess);

		this.log = log;
	}

	/// <summary>
	/// Scales the speed by a ratio over 140 with integer division: 140 with Fork gives 128, and 150
	/// with Curve gives 17250/140 = 123. Pitch kinds not listed use 125/140.
	/// </summary>
	private int GetSpecialBallSpeed(int speed, SpecialBall.BallEnum ballEnum) {
		switch (ballEnum) {
		case SpecialBall.BallEnum.Cutter:
		case SpecialBall.BallEnum.TwoSeam:
		case SpecialBall.BallEnum.ForkSpecial:
			return speed * 135 / 140;
		case SpecialBall.BallEnum.Split:
		case SpecialBall.BallEnum.SliderSpecial:
		case SpecialBall.BallEnum.Shoot:
		case SpecialBall.BallEnum.ShootSpecial:
			return speed * 132 / 140;
		case SpecialBall.BallEnum.Fork:
			return speed * 128 / 140;
		case SpecialBall.BallEnum.CurveSmall:
		case SpecialBall.BallEnum.KnuckleCurve:
		case SpecialBall.BallEnum.Screw:
		case SpecialBall.BallEnum.Knuckle:
			return speed * 120 / 140;
		case SpecialBall.BallEnum.Curve:
		case SpecialBall.BallEnum.CurveSpecial:
			return speed * 115 / 140;
		case SpecialBall.BallEnum.CurveSlow:
			return speed * 110 / 140;
		default:
			return speed * 125 / 140;
		}
	}

	/// <summary>
	/// Takes the location as given, with no distance clamping. Pitcher, special pitch and speed
	/// keep their defaults, and ballholder must not be null because its NowPosition is read.
	/// </summary>
	public BattingResult(Result resultKind, Position ballPosition, Player targetPlayer, Player ballholder, Vector2 ballLocation , string log = "" , int ining = 0) {
		this.resultKind = resultKind;
		this.ballPosition = ballPosition;
		this.ballLocation = ballLocation;
		ballHolder = ballholder;
		this.targetPlayer = targetPlayer;

		ballHolderStr = ballHolder.NowPosition.ToString();

		BallProcess ballProcess = new BallProcess (ballholder, ballLocation);
		ballProcessList.Add (ballProcess);

		this.log = log;
	}

	/// <summary>
	/// Maps scorebook numbers 2 to 9 to positions; 1 and any other value fall to Pitcher.
	/// </summary>
	public static Position PlayerToPosion(Player player) {
		switch(player.PositionInGame) {
		case 2:
			return Position.Catcher;
		case 3:
			return Position.First;
		case 4:
			return Position.Second;
		case 5:
			return Position.Third;
		case 6:
			return Position.Short;
		case 7:
			return Position.Left;
		case 8:
			return Position.Center;
		case 9:
			return Position.Right;
		default:
			return Position.Pitcher;
		}
	}

	/// <summary>
	/// Moves the current BallLocation as well as appending, so BallLocation follows the latest
	/// appended step.
	/// </summary>
	public void AddBallProcess(Player ballHolder, Vector2 location) {
		ballLocation = location;

		var ballProcess = new BallProcess (ballHolder, ballLocation);
		ballProcessList.Add (ballProcess);
	}

	/// <summary>
	/// Unlike AddBallProcess, this leaves BallLocation alone. The index must lie between 0 and the
	/// list count, or List.Insert throws.
	/// </summary>
	public void InsertBallProcess(int index, Player ballHolder, Vector2 location, float processTime = 0, Player throwPlayer = null) {
		var ballProcess = new BallProcess (ballHolder, location, processTime, throwPlayer);
		ballProcessList.Insert (index, ballProcess);
	}

	public Position BallPosition {
		get {
			return ballPosition;
		}
		set {
			ballPosition = value;
		}
	}

	public Result ResultKind {
		get {
			return resultKind;
		}
		set {
			resultKind = value;
		}
	}

	/// <summary>
	/// The bunt marker counts only after position 0. index then points just past its four
	/// characters, so kindStr is the log up to and including the marker.
	/// </summary>
	public string GetLogExt() {
		int index = -1;
		string kindStr = "";
		if (log.IndexOf ("バント。") > 0) {
			index = log.IndexOf ("バント。") + 4;
			kindStr = log.Substring (0, index);
		}
		if (ResultKind == Result.Hit || ResultKind == Result.Ground || ResultKind == Result.ThrowError) {
			if (BallPosition == Position.Catcher
				|| BallPosition == Position.Pitcher
				|| BallPosition == Position.First
				|| BallPosition == Position.Second
				|| BallPosition == Position.Third
				|| BallPosition == Position.Short
			) {
				// Infield balls keep the bunt prefix and splice the position and ground text in
				// front of the rest. For a log A+B where A ends with the marker, the result is A,
				// position, ground text, B. Without a marker the prefix is empty and the whole log
				// follows.
				kindStr += GetPositionString () + "ゴロ、" + log.Substring (kindStr.Length, log.Length - kindStr.Length);
			}else {
				// Here and in the later branches, the bunt prefix is discarded and
				// GetResultString's text goes before the full log.
				kindStr = GetResultString() + log;
			}
		} else if (log.IndexOf ("バント失敗して小フライ") > 0) {
			kindStr = log;
		} else {
			kindStr = GetResultString() + log;
		}
		return kindStr;
	}

	private string GetPositionString() {
		string positionStr = "";
		switch (ballPosition) {
		case Position.Catcher:
			positionStr += "キャッチャー";
			break;
		case Position.Center:
			positionStr += "センター";
			break;
		case Position.CenterLeft:
			positionStr += "左中間";
			break;
		case Position.CenterOver:
			positionStr += "センターオーバー";
			break;
		case Position.CenterRight:
			positionStr += "右中間";
			break;
		case Position.First:
			positionStr += "ファースト";
			break;
		case Position.Left:
			positionStr += "レフト";
			break;
		case Position.LeftLine:
			positionStr += "レフト線";
			break;
		case Position.Leftover:
			positionStr += "レフトオーバー";
			break;
		case Position.Pitcher:
			positionStr += "ピッチャー";
			break;
		case Position.Right:
			positionStr += "ライト";
			break;
		case Position.RightLine:
			positionStr += "ライト線";
			break;
		case Position.RightOver:
			positionStr += "ライトオーバー";
			break;
		case Position.Second:
			positionStr += "セカンド";
			break;
		case Position.Short:
			positionStr += "ショート";
			break;
		case Position.Third:
			positionStr += "サード";
			break;
		}
		return positionStr;
	}

	public Vector2 GetPositionLocation() {
		return GameCalculateUtil.GetPositionLocation (GetPositionToInt ());
	}

	/// <summary>
	/// Inverse of PlayerToPosion for the nine base positions. Gap, line and over-the-fielder
	/// variants fold into one outfielder's number: the center group gives 8, the left group 7 and
	/// the right group 9.
	/// </summary>
	public int GetPositionToInt() {
		switch (ballPosition) {
		case Position.Catcher:
			return 2;
		case Position.Center:
		case Position.CenterLeft:
		case Position.CenterOver:
		case Position.CenterRight:
			return 8;
		case Position.First:
			return 3;
		case Position.Left:
		case Position.LeftLine:
		case Position.Leftover:
			return 7;
		case Position.Pitcher:
			return 1;
		case Position.Right:
		case Position.RightOver:
		case Position.RightLine:
			return 9;
		case Position.Second:
			return 4;
		case Position.Short:
			return 6;
		case Position.Third:
			return 5;
		default:
			return 1;
		}
	}

	private string GetInfieldResultString() {
		string resultStr = targetPlayer == null ? "" : targetPlayer.NameFirst;
		if (resultKind == Result.Bant) {
			return resultStr;
		}
		switch (resultKind) {
		case Result.Ball4Self:
			resultStr += "明らかな四球。";
			break;
		case Result.Ball4:
			resultStr += "四球。";
			break;
		case Result.Bant:
			resultStr += "前バント。";
			break;
		case Result.DeadBall:
			resultStr += "デッドボール。";
			break;
		case Result.Error:
			resultStr += "エラーで出塁。";
			break;
		case Result.Fly:
			resultStr += "フライ。";
			break;
		case Result.Ground:
			resultStr += GetPositionString() + "ゴロ。";
			break;
		case Result.Hit:
			resultStr += "ヒット！";
			break;
		case Result.HomeRun:
			resultStr += "ホームラン！！";
			break;
		case Result.K:
			resultStr += "見逃し三振！";
			break;
		case Result.Liner:
			resultStr += "ライナー。";
			break;
		case Result.RunnerOther:
		case Result.RunnerSuccess:
		case Result.RunnerOut:
			resultStr = "";
			break;
		case Result.StrikeK:
			resultStr += "空振り三振！";
			break;
		case Result.BantK:
			resultStr += "スリーバント失敗。";
			break;
		case Result.ThrowError:
			resultStr = "送球エラー…！ " + resultStr + "が出塁。";
			break;
		}
		return resultStr;
	}

	/// <summary>
	/// Builds batter name, LogPrefix, pitch text, position and outcome, in that order. Player
	/// changes give an empty string, and runner results end as empty regardless of the earlier
	/// parts.
	/// </summary>
	private string GetResultString() {
		if (resultKind == Result.ChangePlayer) {
			return "";
		}
		string resultStr = targetPlayer == null ? "" : targetPlayer.NameFirst;
		resultStr += logPrefix;
		if (resultKind == Result.Ground || resultKind == Result.Hit || resultKind == Result.HomeRun) {
			// Speed is shown only for straight balls with a positive speed, so 145 becomes a 145km
			// prefix. The miss-pitch tag is added for hits and home runs but not for grounders.
			var ballKind = specialBall == null ? "ストレート" : specialBall.Name;
			if (ballKind == "ストレート" && ballSpeed > 0) {
				ballKind = ballSpeed.ToString() + "km" + ballKind;
			}
			if (isMissPitching && resultKind != Result.Ground) {
				ballKind += "（失投）";
			}
			resultStr += "、" + ballKind + "を";
		}
		// Walks, hit-by-pitch, strikeouts, failed third-strike bunts and fouls carry no position
		// text.
		if (resultKind != Result.Ball4
			&& resultKind != Result.Ball4Self
			&& resultKind != Result.DeadBall
			&& resultKind != Result.K
			&& resultKind != Result.StrikeK
			&& resultKind != Result.BantK
			&& resultKind != Result.Foul) {
			switch (ballPosition) {
			case Position.Catcher:
				resultStr += "キャッチャー";
				break;
			case Position.Center:
				resultStr += "センター";
				break;
			case Position.CenterLeft:
				resultStr += "左中間";
				break;
			case Position.CenterOver:
				resultStr += "センターオーバー";
				break;
			case Position.CenterRight:
				resultStr += "右中間";
				break;
			case Position.First:
				resultStr += "ファースト";
				break;
			case Position.Left:
				resultStr += "レフト";
				break;
			case Position.LeftLine:
				resultStr += "レフト線";
				break;
			case Position.Leftover:
				resultStr += "レフトオーバー";
				break;
			case Position.Pitcher:
				resultStr += "ピッチャー";
				break;
			case Position.Right:
				resultStr += "ライト";
				break;
			case Position.RightLine:
				resultStr += "ライト線";
				break;
			case Position.RightOver:
				resultStr += "ライトオーバー";
				break;
			case Position.Second:
				resultStr += "セカンド";
				break;
			case Position.Short:
				resultStr += "ショート";
				break;
			case Position.Third:
				resultStr += "サード";
				break;
			}
		}

		// Bunts stop after name, prefix and position, with no outcome suffix.
		if (resultKind == Result.Bant) {
			return resultStr;
		}
		switch (resultKind) {
		case Result.Ball4Self:
			resultStr += "明らかな四球。";
			break;
		case Result.Ball4:
			resultStr += "四球。";
			break;
		case Result.Bant:
			resultStr += "前バント。";
			break;
		case Result.DeadBall:
			resultStr += "デッドボール。";
			break;
		case Result.Error:
			// With IsFinePlay set, an error gets an extra lead-in before the error text.
			if (isFinePlay) {
				resultStr += "果敢にチャージするも、結果判定は";
			}
			resultStr += "エラー。";
			break;
		case Result.Fly:
			resultStr += "フライ。";
			break;
		case Result.Ground:
			resultStr += "ゴロ。";
			break;
		case Result.Hit:
			resultStr += "ヒット！";
			break;
		case Result.HomeRun:
			resultStr += "ホームラン！！";
			break;
		case Result.K:
			resultStr += "見逃し三振！";
			break;
		case Result.Liner:
			resultStr += "ライナー！";
			break;
		case Result.RunnerOther:
		case Result.RunnerSuccess:
		case Result.RunnerOut:
			resultStr = "";
			break;
		case Result.StrikeK:
			resultStr += "空振り三振！";
			break;
		case Result.BantK:
			resultStr += "スリーバント失敗。";
			break;
		case Result.ThrowError:
			resultStr += "送球エラー…！";
			break;
		}
		return resultStr;
	}

	/// <summary>
	/// Read-only here; it changes only through the constructors and AddBallProcess.
	/// </summary>
	public Vector2 BallLocation {
		get {
			return ballLocation;
		}
	}

	public Player OutRunner {
		get {
			return outRunner;
		}
		set {
			outRunner = value;
		}
	}

	public Player BallHolder {
		get {
			return ballHolder;
		}
		set {
			ballHolder = value;
		}
	}

	public string BallHolderStr {
		get {
			return ballHolderStr;
		}
		set {
			ballHolderStr = value;
		}
	}

	public string Log {
		get {
			return log;
		}
		set {
			log = value;
		}
	}

	/// <summary>
	/// Recomputed on every read from the current log, kind, position and flags.
	/// </summary>
	public string LogExt {
		get {
			return GetLogExt ();
		}
	}

	public int BallCount {
		get {
			return ballCount;
		}
		set {
			ballCount = value;
		}
	}

	public int Ining {
		get {
			return ining;
		}
		set {
			ining = value;
		}
	}

	public bool IsTop {
		get {
			return isTop;
		}
		set {
			isTop = value;
		}
	}

	/// <summary>
	/// Batter and TargetPlayer read and write the same field.
	/// </summary>
	public Player Batter {
		get {
			return targetPlayer;
		}
		set {
			targetPlayer = value;
		}
	}

	public Player TargetPlayer {
		get {
			return targetPlayer;
		}
		set {
			targetPlayer = value;
		}
	}

	public Pitcher Pitcher {
		get {
			return pitcher;
		}
		set {
			pitcher = value;
		}
	}

	public bool IsSacrifice {
		get {
			return isSacrifice;
		}
		set {
			isSacrifice = value;
		}
	}

	public List<BallProcess> BallProcessList {
		get {
			return ballProcessList;
		}
	}

	public int BallSpeed {
		get {
			return ballSpeed;
		}
		set {
			ballSpeed = value;
		}
	}

	public SpecialBall SpecialBall {
		get {
			return specialBall;
		}
		set {
			specialBall = value;
		}
	}

	public bool IsFinePlay {
		get {
			return isFinePlay;
		}
		set {
			isFinePlay = value;
		}
	}

	public float HitBallTime {
		get {
			return hitBallTime;
		}
		set {
			hitBallTime = value;
		}
	}

	public bool IsPickOffed {
		get {
			return isPickOffed;
		}
		set {
			isPickOffed = value;
		}
	}

	public List<Player> TouchUpRunners {
		get {
			return touchUpRunners;
		}
		set {
			touchUpRunners = value;
		}
	}

	public int[] RunnerTargetBases {
		get {
			return runnerTargetBases;
		}
		set {
			runnerTargetBases = value;
		}
	}

	public string LogPrefix {
		get {
			return logPrefix;
		}
		set {
			logPrefix = value;
		}
	}

	public bool IsMissPitching {
		get {
			return isMissPitching;
		}
		set {
			isMissPitching = value;
		}
	}

	public Result SubResult {
		get {
			return subResult;
		}
		set {
			subResult = value;
		}
	}

	/// <summary>
	/// One step of the ball's path: who holds the ball, where it is, and an optional time and
	/// thrower. InsertBallProcess is the caller here that passes time and thrower.
	/// </summary>
	public class BallProcess {
		public Player BallHolder;
		public Player BallThrower;
		public Vector2 BallLocation;
		public float ProcessTime;

		public BallProcess(Player ballHolder, Vector2 location, float processTime = 0, Player throwPlayer = null) {
			BallHolder = ballHolder;
			BallLocation = location;
			BallThrower = throwPlayer;
			ProcessTime = processTime;
		}
	}

	/// <summary>
	/// For the first nine members, the ordinal is one less than the scorebook number
	/// GetPositionToInt returns, from Pitcher 0 to 1 up to Right 8 to 9. Use that method rather
	/// than casting.
	/// </summary>
	public enum Position {
		Pitcher, Catcher, First, Second, Third, Short, Left, Center, Right,
		LeftLine, Leftover, CenterLeft, CenterOver, CenterRight, RightOver,
		RightLine
	}

	public enum Result {HomeRun, Hit, Fly, Liner, Ground, Bant, Ball4Self, Ball4, DeadBall, K, StrikeK, Error,
		ThrowError, RunnerOther, RunnerSuccess, RunnerOut, ChangePlayer, Foul, BantK }
}
