/*
 * Holds one player's cumulative batting, pitching and fielding counts, plus a parallel set of *Tmp
 * counters that is reset separately. It also stores perfect-game and no-hitter flags, the path
 * after graduation, the draft rank and scouting points. Properties expose the fields with no
 * validation. ClearTmpRecord zeroes the *Tmp set and both flags but keeps the totals, and Clone
 * returns an independent copy.
 */
using UnityEngine;

public class PlayerRecord
{
    // 打率・安打数etc.
    private int batterBox;
    private int countBat;
    private int countHit;
    private int countBall;
    private int countRuida;
    private int countHomeRunTotal;
    private int countStrikeOut;
    // 打点
    private int rbi;
    // 盗塁
    private int countSteal;
    // 犠打
    private int countSacrifice;

    // 失策
    private int countError;

    // 投球回数
    private int throwIning;

    // 対戦打者
    private int throwBatter;
    private int countGetStrike;
    // 被安打・失点・自責点
    private int countHitted; private int loosePoint;
    private int earnedRun;
    private int countGiveWalk;
    // ピッチングカウント
    private int countPitch;
    // 暴投
    private int countWildPitch;

    /// <summary>
    /// Ten counters reset together by ClearTmpRecord, separately from the cumulative fields above.
    /// </summary>
    private int batterBoxTmp;
    private int countBatTmp;
    private int countHitTmp;
    private int countBallTmp;
    private int countHomeRunTmp;
    private int countStrikeOutTmp;
    private int countGiveWalkTmp;
    private int countGiveHitTmp;
    private int countGiveRunnerTmp;
    private int throwIningTmp;

    private bool isPerfect;
    private bool isNohitNorun;
    // 卒業後の進路
    private FuturePath futurePathEnum;
    // 進路の大分類
    private FuturePathBase futurePathBaseEnum;
    // ドラフト順位
    private int draftRank;

    // スカウト用
    private int scoutPointBat;
    private int scoutPointPitch;
    private int scoutPointStartedYear;

    #region User Property
    public int BatterBox { get => batterBox; set => batterBox = value; }
    public int CountBat { get => countBat; set => countBat = value; }
    public int CountHit { get => countHit; set => countHit = value; }
    public int CountRuida { get => countRuida; set => countRuida = value; }
    public int CountHomeRunTotal { get => countHomeRunTotal; set => countHomeRunTotal = value; }
    public int CountStrikeOut { get => countStrikeOut; set => countStrikeOut = value; }
    public int ThrowIning { get => throwIning; set => throwIning = value; }
    public int CountGetStrike { get => countGetStrike; set => countGetStrike = value; }
    /// <summary>
    /// Hits allowed plus walks given, computed on each read; there is no setter.
    /// </summary>
    public int CountGiveHitAndBall { get => countHitted + countGiveWalk; }
    public int LoosePoint { get => loosePoint; set => loosePoint = value; }
    /// <summary>
    /// Backed by countBall, which is kept apart from countGiveWalk.
    /// </summary>
    public int Count4Ball { get => countBall; set => countBall = value; }

    public int BatterBoxTmp { get => batterBoxTmp; set => batterBoxTmp = value; }
    public int CountBatTmp { get => countBatTmp; set => countBatTmp = value; }
    public int CountHitTmp { get => countHitTmp; set => countHitTmp = value; }
    public int CountBallTmp { get => countBallTmp; set => countBallTmp = value; }
    public int CountHomeRunTmp { get => countHomeRunTmp; set => countHomeRunTmp = value; }
    public int CountStrikeOutTmp { get => countStrikeOutTmp; set => countStrikeOutTmp = value; }
    public int ThrowIningTmp { get => throwIningTmp; set => throwIningTmp = value; }

    public int CountGiveWalkTmp { get => countGiveWalkTmp; set => countGiveWalkTmp = value; }
    public int Rbi { get => rbi; set => rbi = value; }
    public int CountSteal { get => countSteal; set => countSteal = value; }
    public int CountSacrifice { get => countSacrifice; set => countSacrifice = value; }
    public int CountError { get => countError; set => countError = value; }
    public int CountHitted { get => countHitted; set => countHitted = value; }
    public int EarnedRun { get => earnedRun; set => earnedRun = value; }
    public int CountGiveWalk { get => countGiveWalk; set => countGiveWalk = value; }
    public int CountPitch { get => countPitch; set => countPitch = value; }
    public int CountWildPitch { get => countWildPitch; set => countWildPitch = value; }
    public int ThrowBatter { get => throwBatter; set => throwBatter = value; }
    public FuturePath FuturePathEnum { get => futurePathEnum; set => futurePathEnum = value; }
    public FuturePathBase FuturePathBaseEnum { get => futurePathBaseEnum; set => futurePathBaseEnum = value; }
    public int DraftRank { get => draftRank; set => draftRank = value; }
    public int CountGiveHitTmp { get => countGiveHitTmp; set => countGiveHitTmp = value; }
    public bool IsPerfect { get => isPerfect; set => isPerfect = value; }
    public bool IsNohitNorun { get => isNohitNorun; set => isNohitNorun = value; }
    public int CountGiveRunnerTmp { get => countGiveRunnerTmp; set => countGiveRunnerTmp = value; }
    public int ScoutPointBat { get => scoutPointBat; set => scoutPointBat = value; }
    public int ScoutPointPitch { get => scoutPointPitch; set => scoutPointPitch = value; }
    public int ScoutPointStartedYear { get => scoutPointStartedYear; set => scoutPointStartedYear = value; }
    #endregion

    public void ClearTmpRecord()
    {
        // Resets every *Tmp field and both flags. Cumulative totals such as countHit stay, so this
        // can run repeatedly without losing them.
        batterBoxTmp = 0;
        countBallTmp = 0;
        countBatTmp = 0;
        countGiveWalkTmp = 0;
        countGiveHitTmp = 0;
        countGiveRunnerTmp = 0;
        countHitTmp = 0;
        countHomeRunTmp = 0;
        countStrikeOutTmp = 0;
        throwIningTmp = 0;
        isNohitNorun = false;
        isPerfect = false;
    }

    public PlayerRecord Clone()
    {
        // MemberwiseClone suffices because every field is an int, bool or enum, so the copy shares
        // nothing with the original.
        return (PlayerRecord)this.MemberwiseClone();
    }



    public enum FuturePath
    {
        /// <summary>
        /// Values come in groups with gaps (1–4, 13–14, 21–26). Stored numbers map to these exact
        /// values, not to positions in the list.
        /// </summary>
        NONE = 0,
        PRO_HIGH = 1,
        PRO_LOW = 2,
        PRO_UNIVERCITY = 3,
        PRO_AMATEUR = 4,
        POWER = 13,
        COMPANY = 14,
        TEACHER = 21,
        RESEARCHER = 22,
        MASTER = 23,
        ARTIST = 24,
        SALESMAN = 25,
        PRIME = 26,
    }

    public enum FuturePathBase
    {
        /// <summary>
        /// Implicit values run 0–3 in declaration order, so reordering members changes the numbers
        /// stored.
        /// </summary>
        NONE,
        PRO,
        AMATEUR,
        RETIRE
    }
}
