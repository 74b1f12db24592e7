/*
 * Simulates a two-sided baseball game one plate appearance at a time and records every event as a
 * BattingResult. DoGameLoop runs innings through DoIning, which calls DoOneBatting until three
 * outs. DoOneBatting chains pitcher changes, intentional walks, pickoffs, wild pitches, steals,
 * the batting call, throws and base running, and BreakOneBatting then logs the outcome and
 * advances the order. When the controlled side may act, the loop returns an InterruptStatus, and
 * RestartGame applies the chosen Operation and resumes. Runs, out counts, batter indexes, the
 * Score list and pitcher counters are shared fields, so InitScores and the four lineup arrays must
 * be set before StartGame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Lineup arrays are paired per half-inning: topOrders bats against topFielders and bottomOrders
/// against bottomFielders, so one school's batters sit in topOrders while its fielders sit in
/// bottomFielders. Fielder slot i holds the player whose PositionInGame is i + 1, and slot 0 is
/// cast to Pitcher and slot 1 to Catcher throughout.
/// </summary>
public class GameControler
{
    /// <summary>
    /// Replaced by StartGame and StartOtherGame; StartGame sets its three ParkFactor entries before
    /// any batting call.
    /// </summary>
    private BattingControler battingControler = new BattingControler();
    /// <summary>
    /// Event log in play order. Pitcher changes, pickoffs, wild pitches, steals and finished plate
    /// appearances are appended here, and GetConditionSkillEffectBatter reads its last entry.
    /// </summary>
    private List<BattingResult> battingResultList = new List<BattingResult>();
    /// <summary>
    /// StartGame replaces this instance, while DoPickoff, CheckWildPitch and DoSteal each build
    /// their own instance per call.
    /// </summary>
    private BattingResultDao _resdao = new BattingResultDao();

    /// <summary>
    /// Indexes 0 to 8 into topOrders and bottomOrders; every increment wraps 9 back to 0.
    /// </summary>
    private int nowBatterTop = 0;
    private int nowBatterBottom = 0;
    /// <summary>
    /// Game totals. Most scoring paths also add 1 to scores[0] or scores[1].Points at index _ining
    /// - 1, but DoSuddenDeath and StartOtherGame change only these totals.
    /// </summary>
    private int pointTop = 0;
    private int pointBottom = 0;
    private int ballCountTop = 0;
    private int ballCountBottom = 0;

    /// <summary>
    /// Each array holds nine entries; the batting arrays are indexed by nowBatterTop or
    /// nowBatterBottom, and the fielding arrays by position minus one.
    /// </summary>
    private Player[] topOrders = new Player[9];
    private Player[] topFielders = new Player[9];
    private Player[] bottomOrders = new Player[9];
    private Player[] bottomFielders = new Player[9];

    /// <summary>
    /// Half-innings since the last reset. EndIning raises both counters at the end of every half,
    /// whichever side fielded. DoChangePitcher clears the counter of the side that changed, and
    /// ChangePlayer and RestartGame(Next) clear the my-side counters.
    /// </summary>
    private int myPitcherIning = 0;
    private int otherPitcherIning = 0;
    /// <summary>
    /// Runners allowed since the last reset. CountUpRunner credits the fielding side after walks,
    /// dead balls, hits, errors and home runs. The my-side counters apply whenever isFirstAttack
    /// differs from the current half.
    /// </summary>
    private int myPitcherMakeRunner = 0;
    private int otherPitcherMakeRunner = 0;
    /// <summary>
    /// Set by the first defence interrupt of any kind in DoIning and not cleared here, so the
    /// interrupt on the first allowed runner can fire only before that.
    /// </summary>
    private bool isFirstDefenceBreaked = false;

    /// <summary>
    /// True when the roster from GameData.GetMyPlayers bats in the top halves. It decides which
    /// pool DoChangePitcher uses, which InterruptStatus is returned, and which arrays the
    /// substitution methods edit.
    /// </summary>
    private bool isFirstAttack = false;
    /// <summary>
    /// Bench pool searched by DoChangePitcher when the opposing side is fielding.
    /// </summary>
    private List<Player> otherPlayers;

    public List<Player> OtherPlayers
    {
        get { return otherPlayers; }
        set { otherPlayers = value; }
    }

    public Player[] TopOrders
    {
        get { return topOrders; }
        set { topOrders = value; }
    }

    public Player[] TopFielders
    {
        get { return topFielders; }
        set { topFielders = value; }
    }

    public Player[] BottomOrders
    {
        get { return bottomOrders; }
        set { bottomOrders = value; }
    }

    public Player[] BottomFielders
    {
        get { return bottomFielders; }
        set { bottomFielders = value; }
    }

    public bool IsFirstAttack
    {
        get { return isFirstAttack; }
        set { isFirstAttack = value; }
    }

    public List<BattingResult> BattingResultList
    {
        get { return battingResultList; }
        set { battingResultList = value; }
    }

    /// <summary>
    /// Only the count of sourceScores matters: one blank Score is created per entry. Later code
    /// indexes scores[0] for the top side and scores[1] for the bottom side, so at least two
    /// entries are needed before a game starts.
    /// </summary>
    public void InitScores(List<Score> sourceScores)
    {
        scores = new List<Score>();
        foreach (Score s in sourceScores)
        {
            scores.Add(new Score());
        }
    }

    /// <summary>
    /// Copies inning, turn flag, points and point strings into the target entries that already
    /// exist, matched by index.
    /// </summary>
    public void SyncScores(List<Score> targetScores)
    {
        for (int i = 0; i < scores.Count; i++)
        {
            if (targetScores.Count > i)
            {
                targetScores[i].Ining = scores[i].Ining;
                targetScores[i].IsTurnStarted = scores[i].IsTurnStarted;
                // The loop is bounded by the source Points length, so each target Points and
                // PointString array must be at least that long.
                for(int j = 0; j < scores[i].Points.Length; j++)
                {
                    targetScores[i].Points[j] = scores[i].Points[j];
                    targetScores[i].PointString[j] = scores[i].PointString[j];
                }
            }
            else
            {
                // Entries beyond the current length of targetScores are appended from scores[i]
                // itself.
                targetScores.Add(scores[i]);
            }
        }
    }

    /// <summary>
    /// Returned to the caller after each simulation run: EndGame when play has finished,
    /// OffenceInterrupt or DefenceInterrupt when the controlled side is batting or fielding.
    /// </summary>
    public enum InterruptStatus
    {
        EndGame,
        OffenceInterrupt,
        DefenceInterrupt,
        OperationResult
    }

    /// <summary>
    /// Choices the caller passes to RestartGame. IsOffenceOperation treats only Hitting, Steal,
    /// Bant, BantAndRun, SaftyBant, HitAndRun and Walk as batting-side orders; for the rest,
    /// DoOneBatting makes its own bunt, hit-and-run and steal decisions.
    /// </summary>
    public enum Operation
    {
        Hitting,
        Steal,
        Bant,
        BantAndRun,
        SaftyBant,
        HitAndRun,
        OnePitch,
        OnePitchBold,
        OnePitchCare,
        Walk,
        ChangeBatter,
        ChangeRunner,
        ChangePlayer,
        Next,
        Skip3Ining,
        CompleteGame,
        CareSqueeze,
        None
    }

    /// <summary>
    /// 1-based; Points and PointString are indexed with _ining - 1. EndIning raises it only after a
    /// bottom half.
    /// </summary>
    private int _ining = 1;
    public int Ining
    {
        get { return _ining; }
        set { _ining = value; }
    }

    private bool _isTop = false;
    public bool IsTop
    {
        get { return _isTop; }
        set { _isTop = value; }
    }

    public int NowBatterTop
    {
        get { return nowBatterTop; }
        set { nowBatterTop = value; }
    }

    public int NowBatterBottom
    {
        get { return nowBatterBottom; }
        set { nowBatterBottom = value; }
    }

    /// <summary>
    /// Outs in the current half as they stood before the running plate appearance. DoOneBatting
    /// works on a local copy, and its caller stores the returned value.
    /// </summary>
    private int _outCount = 0;
    public int OutCount
    {
        get { return _outCount; }
        set { _outCount = value; }
    }

    /// <summary>
    /// A second out tally that also rises on dead balls, errors and throwing errors. While it is
    /// below 3, runs allowed are also added to the pitcher's EarnedRun, so runs after it reaches 3
    /// count only as LoosePoint.
    /// </summary>
    private int _outCountReal = 0;

    public int PointTop
    {
        get { return pointTop; }
        set { pointTop = value; }
    }

    public int PointBottom
    {
        get { return pointBottom; }
        set { pointBottom = value; }
    }

    private List<Score> scores;
    /// <summary>
    /// Set whenever a tie is settled by the DoSuddenDeath loop.
    /// </summary>
    private bool doneSuddenDeath = false;

    public bool DoneSuddenDeath
    {
        get { return doneSuddenDeath; }
        set { doneSuddenDeath = value; }
    }

    /// <summary>
    /// Set after a Foul, or after RunnerOther on a squeeze or hit-and-run. The next plate
    /// appearance then continues through DoBattingFinal or Do3Bant instead of a fresh call. It is
    /// cleared when the order advances, when that call consumes it, or on a third out in the
    /// running-play branch.
    /// </summary>
    private bool _operationErrored = false;
    /// <summary>
    /// True after a wild pitch moved the runners. Both wild-pitch checks are skipped until a plate
    /// appearance reaches a batting result and clears it.
    /// </summary>
    private bool _isRunnerNext = false;

    /// <summary>
    /// mode is passed to DoIning as isFirstPitching. With 0, the out count is zeroed at each half
    /// and no interrupt is checked, so the game is simulated to the end; with 1, DoIning may stop
    /// for the controlled side. Both fielder arrays must hold a Pitcher in slot 0.
    /// </summary>
    public InterruptStatus StartGame(int mode)
    {
        _resdao = new BattingResultDao();
        battingControler = new BattingControler();

        // The three ParkFactor entries depend on whether a tournament is running and the player's
        // school has entered the final; the values go straight to BattingControler.
        if (GameData.IsTournamentNow() && GameData.GetMySchool().IsEntryFinal)
        {
            battingControler.ParkFactor[0] = 110;
            battingControler.ParkFactor[1] = 120;
            battingControler.ParkFactor[2] = 100;
        }
        else
        {
            battingControler.ParkFactor[0] = 95;
            battingControler.ParkFactor[1] = 110;
            battingControler.ParkFactor[2] = 95;
        }
        // Clears and then records LastPositionInGame for the player's own roster, so players not
        // on the field start from 0.
        _ining = 1;
        SetInitLastPositions();
        SetLastPositions();

        ((Pitcher)(topFielders[0])).IsStarter = true;
        ((Pitcher)(bottomFielders[0])).IsStarter = true;

        ((Pitcher)(topFielders[0])).IsRelieved = true;
        ((Pitcher)(bottomFielders[0])).IsRelieved = true;

        ((Pitcher)(topFielders[0])).IsGetFirstOut = true;
        ((Pitcher)(bottomFielders[0])).IsGetFirstOut = true;


        // Starter condition: Random.Range with ints returns -25 to -1, and the StartUp skill
        // scales it down. Example: Condition 60, StartUp 1 and roll -10 give floor(-6.7) = -7, so
        // TmpCondition is 60 + 5 - 7 = 58; with StartUp 0 the same roll gives 55.
        topFielders[0].TmpCondition = topFielders[0].Condition + 5 + Mathf.FloorToInt(Random.Range(-25, 0) * (1f - topFielders[0].GetSpecialSkillValue(Player.Skill.StartUp) * 0.33f));
        bottomFielders[0].TmpCondition = bottomFielders[0].Condition + 5 + Mathf.FloorToInt(Random.Range(-25, 0) * (1f - bottomFielders[0].GetSpecialSkillValue(Player.Skill.StartUp) * 0.33f));
        // The game starts in the top half through DoGameLoop's isTop default.
        return this.DoGameLoop(mode: mode);
    }

    /// <summary>
    /// Resumes after an interrupt. Batting orders run one plate appearance of the current half;
    /// substitutions, already applied by the Change methods, run one with Operation.None. Next,
    /// Skip3Ining and CompleteGame hand control back to DoGameLoop. After a single plate
    /// appearance, the half-inning, game-end and sudden-death checks are done here, because DoIning
    /// is not involved.
    /// </summary>
    public InterruptStatus RestartGame(Operation operation)
    {
        SetLastPositions();
        Player[] offencePlayers;
        Player[] defencePlayers;
        if(this._isTop)
        {
            offencePlayers = topOrders;
            defencePlayers = topFielders;
        }
        else
        {
            offencePlayers = bottomOrders;
            defencePlayers = bottomFielders;
        }
        // Out count before the plate appearance, compared afterwards to detect the pitcher's first
        // out.
        int outCount = this._outCount;
        switch(operation)
        {
            case Operation.Hitting:
            case Operation.Steal:
            case Operation.Bant:
            case Operation.BantAndRun:
            case Operation.SaftyBant:
            case Operation.HitAndRun:
            case Operation.OnePitch:
            case Operation.OnePitchBold:
            case Operation.OnePitchCare:
            case Operation.Walk:
            case Operation.CareSqueeze:
                // The out count returned by DoOneBatting is stored at once, before the first-out
                // check below reads it.
                this._outCount = this.DoOneBatting(this._ining, this._isTop, offencePlayers, defencePlayers, this._outCount, _resdao, operation);
                break;
            case Operation.ChangeBatter:
            case Operation.ChangeRunner:
            case Operation.ChangePlayer:
                // The substitution is already done before this call, so the next plate appearance
                // runs with the AI's own choices.
                this._outCount = this.DoOneBatting(this._ining, this._isTop, offencePlayers, defencePlayers, this._outCount, _resdao, Operation.None);
                break;
            case Operation.Next:
                // When the controlled side is fielding, its pitcher counters restart, so
                // CheckPitcherCondition's early-innings pass applies again.
                if (this.IsFirstAttack != this.IsTop)
                {
                    this.myPitcherIning = 0;
                    this.myPitcherMakeRunner = 0;
                }

                // mode 1 keeps interrupts on and resumes the current half. DoGameLoop hands Next
                // to each DoIning it calls, so the first plate appearance of each of those halves
                // skips the interrupt checks and play moves on by at least one batter.
                return DoGameLoop(_isTop, mode: 1, operation: operation);
            case Operation.Skip3Ining:
            case Operation.CompleteGame:
                // mode 0 disables interrupts and makes DoIning zero the out count on entry; the
                // game then runs until DoGameLoop returns EndGame.
                return DoGameLoop(_isTop, mode: 0, operation: operation);
        }
        

        // A pitcher's first out after DoChangePitcher cleared IsGetFirstOut gives a one-time +9
        // TmpCondition; DoIning applies the same rule.
        if(!((Pitcher)(defencePlayers[0])).IsGetFirstOut && this._outCount > outCount)
        {
            ((Pitcher)(defencePlayers[0])).IsGetFirstOut = true;
            ((Pitcher)(defencePlayers[0])).TmpCondition += 9;
        }

        scores[0].Ining = this._ining;
        scores[1].Ining = this._ining;

        // EndIning flips _isTop and, after a bottom half, advances _ining, so the checks below see
        // the next inning number.
        bool isBottomInningEnd = false;
        if (this._isTop)
        {
            if (this._outCount >= 3)
            {
                this.EndIning(topOrders);
            }
        }
        else
        {
            if (this._outCount >= 3)
            {
                this.EndIning(bottomOrders);
                isBottomInningEnd = true;
            }
            else
            {
                // In the middle of a bottom half, the home side can win before the third out.
                if(CheckGoobyGame())
                {
                    return InterruptStatus.EndGame;
                }
            }
        }

        // Example: the bottom of the 9th ends 4 to 3. _ining is now 10, so CheckEndGame's _ining >
        // 9 rule ends the game.
        if(CheckEndGame(isBottomInningEnd))
        {
            return InterruptStatus.EndGame;
        }
        // After the bottom of the 12th (_ining is then 13), a tie is settled by alternating
        // DoSuddenDeath rounds until the totals differ.
        if(isBottomInningEnd && this._ining >= 13 && this.pointTop == this.pointBottom)
        {
            this.doneSuddenDeath = true;
            while(this.pointTop == this.pointBottom)
            {
                DoSuddenDeath(true, topOrders, topFielders);
                DoSuddenDeath(false, bottomOrders, bottomFielders);
            }
            return InterruptStatus.EndGame;
        }

        // The controlled side bats when _isTop equals isFirstAttack.
        if(_isTop == isFirstAttack)
        {
            return InterruptStatus.OffenceInterrupt;
        }
        else
        {
            return InterruptStatus.DefenceInterrupt;
        }
    }

    /// <summary>
    /// Plays half-innings until the 12th is done or an end rule stops the loop. isTop false skips
    /// the top half of the first pass so that a bottom half can be resumed; EndIning flips _isTop
    /// afterwards, so later passes play both halves. A false DoIning result means an interrupt and
    /// is returned at once, with the status for whoever controls that half.
    /// </summary>
    private InterruptStatus DoGameLoop(bool isTop = true, int mode = 0, Operation operation = Operation.None)
    {
        this._isTop = isTop;
        // _ining has already been advanced by EndIning when it is tested here, so at most 12 full
        // innings are played.
        while(this._ining <= 12)
        {
            
            this.scores[0].Ining = this._ining;
            this.scores[1].Ining = this._ining;
            if (this._isTop)
            {
                if(!this.DoIning(true, topOrders, topFielders, isFirstPitching: mode, operation: operation))
                {
                    if(isFirstAttack)
                    {
                        return InterruptStatus.OffenceInterrupt;
                    }
                    else
                    {
                        return InterruptStatus.DefenceInterrupt;
                    }
                }
                // After a top half, a large enough bottom lead ends the game without the bottom
                // half, and that slot is marked.
                if (this.CheckCold(false))
                {
                    // Example: 0 runs in that slot gives "X", and 2 runs gives "2X".
                    this.scores[1].PointString[this._ining - 1] = 
                        scores[1].Points[this._ining - 1] == 0 ? "X" : scores[1].Points[this._ining - 1].ToString() + "X";
                    break;
                }
                // From the 9th inning on, a bottom lead after the top half also means the bottom
                // half is not played.
                if(this._ining >= 9 && this.pointTop < this.pointBottom)
                {
                    this.scores[1].PointString[this._ining - 1] =
                        scores[1].Points[this._ining - 1] == 0 ? "X" : scores[1].Points[this._ining - 1].ToString() + "X";
                    break;
                }
            }
            // When resumed with isTop false, only this half runs in the first pass.
            if(!this.DoIning(false, bottomOrders, bottomFielders, isFirstPitching: mode, operation: operation))
            {
                if (isFirstAttack)
                {
                    return InterruptStatus.DefenceInterrupt;
                }
                else
                {
                    return InterruptStatus.OffenceInterrupt;
                }
            }
            else
            {
                // EndIning has already advanced _ining, so CheckCold(true) compares the next
                // inning number; a 10-run gap after the bottom of the 5th passes the _ining >= 6
                // rule.
                if(this.CheckCold(true))
                {
                    break;
                }
                else if(this.pointTop != this.pointBottom && this._ining > 9)
                {
                    break;
                }
            }
        }
        // The game can only be tied here if the loop ran through all 12 innings, because every
        // break above requires a score difference.
        if(this.pointTop == this.pointBottom)
        {
            this.doneSuddenDeath = true;
            while(this.pointTop == this.pointBottom)
            {
                DoSuddenDeath(true, topOrders, topFielders);
                DoSuddenDeath(false, bottomOrders, bottomFielders);
                
            }
        }
        return InterruptStatus.EndGame;
    }

    /// <summary>
    /// The bottom-end branch accepts either side's lead and tests the inning number after EndIning
    /// advanced it. The other branch, used after a top half, counts only a bottom lead, with
    /// thresholds one inning lower. Example: after the bottom of the 7th (_ining 8) a 7-run lead
    /// for either side returns true; after the top of the 7th, a 7-run bottom lead does.
    /// </summary>
    private bool CheckCold(bool isBottomInningEnd)
    {
        if(isBottomInningEnd)
        {
            // Thresholds sit one inning above the top-half branch because _ining has already
            // advanced.
            if( (Mathf.Abs(this.pointTop - this.pointBottom) >= 10 && this._ining >= 6)
                || (Mathf.Abs(this.pointTop - this.pointBottom) >= 7 && this._ining >= 8)
                || (Mathf.Abs(this.pointTop - this.pointBottom) >= 20 && this._ining >= 4))
            {
                return true;
            }
        }
        else
        {
            if( (this.pointBottom - this.pointTop >= 10 && this._ining >= 5)
                || (this.pointBottom - this.pointTop >= 7 && this._ining >= 7)
                || (this.pointBottom - this.pointTop >= 20 && this._ining >= 3))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checked after each plate appearance. Only the bottom side can end the game this way: as soon
    /// as it leads by 10 from the 5th, by 7 from the 7th, or by any margin from the 9th.
    /// CheckCold's 20-run rule is not part of this check.
    /// </summary>
    private bool CheckGoobyGame()
    {
        if (this._isTop)
            return false;
        // Example: in the bottom of the 7th, a lead of 8 to 1 meets the second rule, and that slot
        // gets the X mark.
        if ((pointBottom - pointTop >= 10 && _ining >= 5) || (pointBottom - pointTop >= 7 && this._ining >= 7))
        {
            this.scores[1].PointString[this._ining - 1] =
                scores[1].Points[this._ining - 1] == 0 ? "X" : scores[1].Points[this._ining - 1].ToString() + "X";
            return true;
        }
        if (this.pointTop < this.pointBottom && this._ining >= 9)
        {
            this.scores[1].PointString[this._ining - 1] =
                scores[1].Points[this._ining - 1] == 0 ? "X" : scores[1].Points[this._ining - 1].ToString() + "X";
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called by RestartGame after a single plate appearance; isBottomIningEnd is true only if that
    /// appearance ended a bottom half.
    /// </summary>
    private bool CheckEndGame(bool isBottomIningEnd)
    {
        // After a top half has ended, _isTop is already false, so a bottom lead that passes
        // CheckCold marks the bottom slot and ends the game. If the half is still running, _isTop
        // is true and play continues.
        if (CheckCold(isBottomIningEnd))
        {
            if (isBottomIningEnd)
                return true;
            else if(this.pointTop < this.pointBottom && !this._isTop)
            {
                this.scores[1].PointString[this._ining - 1] =
                        scores[1].Points[this._ining - 1] == 0 ? "X" : scores[1].Points[this._ining - 1].ToString() + "X";
                return true;
            }
        }
        // After a bottom half _ining has been advanced, so > 9 means the 9th or a later inning is
        // complete.
        if(isBottomIningEnd)
        {
            if(this.pointTop != this.pointBottom && this._ining > 9)
            {
                return true;
            }
        }
        else
        {
            // When the top of the 9th or later ends with the bottom side ahead, the bottom half is
            // not played.
            if(this.pointTop < this.pointBottom && this._ining >= 9 && !this.IsTop)
            {
                this.scores[1].PointString[this._ining - 1] =
                        scores[1].Points[this._ining - 1] == 0 ? "X" : scores[1].Points[this._ining - 1].ToString() + "X";
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Quick result without innings: each lineup bats once against its paired fielders through
    /// DoOtherGame. A tie goes to the larger TotalRun, then to a coin flip, so a winner is always
    /// decided. Returns true when the top side wins.
    /// </summary>
    public bool StartOtherGame()
    {
        this.battingControler = new BattingControler();

        this.pointTop = this.DoOtherGame(true, topOrders, topFielders);
        this.pointBottom = this.DoOtherGame(false, bottomOrders, bottomFielders);
        // topRun is taken from topFielders, and a larger value gives the extra run to pointTop.
        if(this.PointTop == this.PointBottom)
        {
            int topRun = this.TotalRun(this.TopFielders);
            int bottomRun = this.TotalRun(this.bottomFielders);
            if(topRun > bottomRun)
            {
                this.pointTop++;
            }
            else if(topRun < bottomRun)
            {
                this.pointBottom++;
            }
        }
        // Random.Range(0, 2) returns 0 or 1, an even split.
        if(this.PointTop == this.PointBottom)
        {
            if(Random.Range(0, 2) == 0)
            {
                this.pointTop++;
            }
            else
            {
                this.pointBottom++;
            }
        }
        return this.pointTop > this.PointBottom;
    }

    /// <summary>
    /// Example: SkillRunTotal 10 and RunSpeedWithRusty 50 add 10 * 3 + 50 = 80 for that player.
    /// </summary>
    private int TotalRun(Player[] offencePlayers)
    {
        int runTotal = 0;
        foreach(Player psr in offencePlayers)
        {
            runTotal += (psr.SkillRunTotal * 3 + psr.RunSpeedWithRusty);
        }
        return runTotal;
    }

    /// <summary>
    /// Nine independent at-bats with no base runners tracked; each result converts straight into
    /// runs. Example: a walk, a hit to Right and a HomeRun give 1 + 2 + 4 = 7.
    /// </summary>
    private int DoOtherGame(bool isTop, Player[] offencePlayers, Player[] defencePlayers)
    {
        int point = 0;
        foreach(Player p in offencePlayers)
        {
            BattingResult result = battingControler.DoBatting((Pitcher)defencePlayers[0], (Catcher)defencePlayers[1], p, defencePlayers, isOperatedHitAndRun: false, isExistRunner: false, isSituationNone: 1, isSettingTime: false);
            // Walks, dead balls and both kinds of error count as one run each.
            if (result.ResultKind == BattingResult.Result.Ball4 || result.ResultKind == BattingResult.Result.DeadBall
                    || result.ResultKind == BattingResult.Result.Error || result.ResultKind == BattingResult.Result.Ball4Self
                    || result.ResultKind == BattingResult.Result.ThrowError)
            {
                point++;
            }
            else if(result.ResultKind == BattingResult.Result.HomeRun)
            {
                point += 4;
            }
            else if(result.ResultKind == BattingResult.Result.Hit)
            {
                // Line and Left/Center/Right hits are worth 2, RightOver and Leftover 3, and any
                // other hit position 1.
                switch (result.BallPosition)
                {
                    case BattingResult.Position.LeftLine:
                    case BattingResult.Position.RightLine:
                    case BattingResult.Position.Left:
                    case BattingResult.Position.Center:
                    case BattingResult.Position.Right:
                        point += 2;
                        break;
                    case BattingResult.Position.RightOver:
                    case BattingResult.Position.Leftover:
                        point += 3;
                        break;
                    default:
                        point++;
                        break;
                }
            }

        }
        return point;
    }

    /// <summary>
    /// Each call is one half of a sudden-death round. The side bats from its current order index
    /// until two batters fail to reach base; reaching base adds 1 run and a HomeRun adds 3.
    /// Example: walk, out, hit, out adds 2 runs. The Score list is not updated.
    /// </summary>
    private void DoSuddenDeath(bool isTop, Player[] offencePlayers, Player[] defencePlayers)
    {
        int batCount = 0;
        // Only non-scoring results count toward the two failures.
        while (batCount < 2)
        {
            Player batter;
            if (isTop)
            {
                batter = offencePlayers[this.nowBatterTop];
            }
            else
            {
                batter = offencePlayers[this.nowBatterBottom];
            }
            BattingResult result = battingControler.DoBatting((Pitcher)defencePlayers[0], (Catcher)defencePlayers[1], batter, defencePlayers, isOperatedHitAndRun: false, isExistRunner: false, isSituationNone: 1, isSettingTime: false);
            result.Ining = this._ining;
            
            // Reaching base scores at once; no runner is placed on a base.
            if (result.ResultKind == BattingResult.Result.Ball4 || result.ResultKind == BattingResult.Result.DeadBall
                    || result.ResultKind == BattingResult.Result.Ball4Self || result.ResultKind == BattingResult.Result.Error
                    || result.ResultKind == BattingResult.Result.Hit
                    || result.ResultKind == BattingResult.Result.ThrowError)
            {
                if(isTop)
                {
                    this.pointTop++;
                }
                else
                {
                    this.pointBottom++;
                }
            }
            else if(result.ResultKind == BattingResult.Result.HomeRun)
            {
                if(isTop)
                {
                    this.pointTop += 3;
                }
                else
                {
                    this.pointBottom += 3;
                }
            }
            else
            {
                batCount++;
            }

            // The order index advances for every batter, scoring or not, and wraps at 9.
            if(isTop)
            {
                this.nowBatterTop++;
                this.nowBatterTop = this.nowBatterTop >= 9 ? 0 : this.nowBatterTop;
            }
            else
            {
                this.nowBatterBottom++;
                this.nowBatterBottom = this.nowBatterBottom >= 9 ? 0 : this.nowBatterBottom;
            }
        }
    }

    /// <summary>
    /// Picks whom the fielder throws at on a ground ball or bunt: the batter by default, or a
    /// runner further along. A runner is targeted when his time to the next base, (84 - startRev) /
    /// RunSpeed, is at least dist / ThrowPowWithRusty + 0.45. Changes to startRev persist from one
    /// runner to the next in array order.
    /// </summary>
    private Player GetTargetRunner(Player batter, Player[] offencePlayers, Player defencePlayer, Vector2 ballLocation, int startRev, bool isAndRun)
    {
        Player targetPlayer = batter;
        foreach(Player p in offencePlayers)
        {
            // Every offence player, on base or not, starts out allowed to advance; only the
            // holding case below clears this.
            p.IsTryNextBase = true;
            if (targetPlayer.NowRunnerBase < p.NowRunnerBase)
            {
                // A runner on 2nd is never the target when the ball went to PositionInGame 3 or 4,
                // nor when it went to 5 and stopped within 30 of the origin.
                if(!((p.NowRunnerBase == 2) && (defencePlayer.PositionInGame == 3 || defencePlayer.PositionInGame == 4)))
                {
                    if (!(p.NowRunnerBase == 2 && defencePlayer.PositionInGame == 5 && ballLocation.magnitude < 30))
                    {
                        // Forced runners lose 10 of head start and unforced ones gain 20; with two
                        // outs, a further 15 is added.
                        if(this.IsForcePlay(p, offencePlayers))
                        {
                            startRev -= 10;
                        }
                        else
                        {
                            startRev += 20;
                        }
                        if(this._outCount == 2)
                        {
                            startRev += 15;
                        }
                        float dist = Vector2.Distance(ballLocation, GameCalculateUtil.GetBaseLocation(p.NowRunnerBase + 1));
                        // Example: startRev 20 and RunSpeed 64 give 64 / 64 = 1.0; dist 40 and
                        // ThrowPowWithRusty 80 give 0.5 + 0.45 = 0.95, so this runner becomes the
                        // target.
                        if((84f - startRev) / p.RunSpeed >= dist / defencePlayer.ThrowPowWithRusty + 0.45f)
                        {
                            // A runner past 1st on a play that is not an and-run stays put
                            // instead, when RunSpeedWithRusty / 3 + SkillRunTotal + startRev is
                            // below 50 and the base behind him is empty. DoRun then leaves him
                            // where he is.
                            if (!isAndRun && p.NowRunnerBase > 1 && p.RunSpeedWithRusty / 3 + p.SkillRunTotal + startRev < 50
                               && !this.ExistRunner(p.NowRunnerBase - 1, offencePlayers))
                            {
                                p.IsTryNextBase = false;
                            }
                            else
                            {
                                targetPlayer = p;
                            }
                        }
                    }
                }
            }
        }
        return targetPlayer;
    }

    /// <summary>
    /// Maps a base number to a float: 2, 0 and 4 give 12, 3 gives 23, and anything else gives 1.
    /// </summary>
    private float GetBaseDirection(int targetBase)
    {
        float degree = 1f;
        switch (targetBase)
        {
            case 2:
                degree = 12f;
                break;
            case 3:
                degree = 23;
                break;
            case 0:
            case 4:
                degree = 12;
                break;
        }
        return degree;
    }

    /// <summary>
    /// Maps a base number to an int: 2 gives 100, 0 and 4 give 0, and 3 or any other value gives
    /// 80.
    /// </summary>
    private int GetBaseToHomeDistance(int targetBase)
    {
        int distance = 80;
        switch (targetBase)
        {
            case 2:
                distance = 100;
                break;
            case 3:
                distance = 80;
                break;
            case 0:
            case 4:
                distance = 0;
                break;
        }
        return distance;
    }

    /// <summary>
    /// Plays one half-inning for the given side. Returns true when the half finishes, false when it
    /// stops for the controlled side. With isFirstPitching 1, the interrupt rules are tested before
    /// each plate appearance that has no pending operation.
    /// </summary>
    private bool DoIning(bool isTop, Player[] offencePlayers, Player[] defencePlayers, int isFirstPitching = 0, Operation operation = Operation.None)
    {
        this._isTop = isTop;
        this.scores[0].Ining = this._ining;
        this.scores[1].Ining = this._ining;
        this.scores[0].IsTurnStarted = true;
        // The bottom side's turn flag is set only once a bottom half starts.
        this.scores[1].IsTurnStarted = !this._isTop;

        // Only mode 0 zeroes the outs, so a half resumed with mode 1 keeps the outs already made.
        if(isFirstPitching == 0)
        {
            this._outCount = 0;
            this._outCountReal = 0;
        }
        while (this._outCount < 3)
        {
            // Offence interrupt: the controlled side is batting, the score is within 5 and a
            // runner is on base.
            if (isFirstPitching == 1 && isTop == isFirstAttack && operation == Operation.None)
            {
                if (System.Math.Abs(this.pointTop - this.pointBottom) <= 5 && this.ExistRunner(offencePlayers))
                {
                    return false;
                }
            }
            else if (isFirstPitching == 1 && isTop != isFirstAttack && operation == Operation.None)
            {
                if ((this._ining >= 6 && System.Math.Abs(this.pointTop - this.pointBottom) <= 3 && this.ExistRunner(offencePlayers))
                    || (!this.CheckPitcherCondition((Pitcher)defencePlayers[0]) || (this.myPitcherMakeRunner == 1 && !this.isFirstDefenceBreaked)))
                {
                    this.isFirstDefenceBreaked = true;
                    return false;
                }
            }
            // Saved to detect the pitcher's first out, as in RestartGame.
            int prevOutCount = this._outCount;
            this._outCount = this.DoOneBatting(this._ining, isTop, offencePlayers, defencePlayers, this._outCount, this._resdao, operation: operation);

            if(!((Pitcher)(defencePlayers[0])).IsGetFirstOut && this._outCount > prevOutCount)
            {
                ((Pitcher)(defencePlayers[0])).IsGetFirstOut = true;
                ((Pitcher)(defencePlayers[0])).TmpCondition += 9;
            }

            // When the game ends on a bottom-side lead, the half is still closed with EndIning, so
            // _ining advances and DoGameLoop's own end checks then stop the loop.
            if (this.CheckGoobyGame())
            {
                EndIning(offencePlayers);
                return true;
            }
            operation = Operation.None; // 一度操作を実行したら他は通常にシフト
        }
        // Reached after three outs; EndIning returns true.
        return this.EndIning(offencePlayers);
    }

    /// <summary>
    /// Closes a half-inning. Order matters: _ining rises before _isTop flips and only when the half
    /// that ended was the bottom, and resetStatusEndIning then reads the new _ining.
    /// </summary>
    private bool EndIning(Player[] offencePlayers)
    {
        this._outCount = 0;
        this._outCountReal = 0;
        if (!this._isTop)
        {
            this._ining++;
        }
        this._isTop = !this._isTop;
        this.resetStatusEndIning(offencePlayers);
        this.myPitcherIning++;
        this.otherPitcherIning++;
        return true;
    }

    /// <summary>
    /// Clears all runners of the side that just batted and redraws TmpCondition for its
    /// PositionInGame 1 player. startRev stays at 30 for everyone else, and every redraw is below
    /// 30, so the startRev &lt; 30 test means a pitcher was redrawn.
    /// </summary>
    private void resetStatusEndIning(Player[] offencePlayers)
    {
        foreach (Player r in offencePlayers)
        {
            r.NowRunnerBase = 0;
            
            int startRev = 30;
            // In the 9th the draw is -30 to 8. In other innings it is -20 to 18 and IsIningEated
            // is set. While _ining is still 1, nothing is redrawn.
            if (r.PositionInGame == 1 && this._ining == 9)
            {
                startRev = Random.Range(-20, 0) + Random.Range(-10, 10);
            }
            else if (r.PositionInGame == 1 && this._ining > 1)
            {
                startRev = Random.Range(-10, 10) + Random.Range(-10, 10);
                ((Pitcher)r).IsIningEated = true;
            }
            if (startRev < 30)
            {
                if(r.GetSpecialSkillValue(Player.Skill.Stable) > 0)
                {
                    // Stable scales the draw. Example: a draw of -10 with Stable 1 gives +5 +
                    // floor(-7) = -2; with Stable -1 it gives -5 + floor(-13) = -18; without the
                    // skill the draw is added as is.
                    r.TmpCondition = r.Condition + 5 + Mathf.FloorToInt(startRev * (1f - r.GetSpecialSkillValue(Player.Skill.Stable) * 0.3f));
                }
                else if(r.GetSpecialSkillValue(Player.Skill.Stable) < 0)
                {
                    r.TmpCondition = r.Condition - 5 + Mathf.FloorToInt(startRev * (1f - r.GetSpecialSkillValue(Player.Skill.Stable) * 0.3f));
                }
                else
                {
                    r.TmpCondition = r.Condition + startRev;
                }
            }
        }
    }

    /// <summary>
    /// Runs before every plate appearance, so a hold set by GetTargetRunner lasts only for the play
    /// that set it.
    /// </summary>
    private void resetStatus(Player[] offencePlayers)
    {
        foreach (Player r in offencePlayers)
        {
            r.IsTryNextBase = true;
        }
    }

    /// <summary>
    /// True only for Hitting, Steal, Bant, BantAndRun, SaftyBant, HitAndRun and Walk.
    /// </summary>
    private bool IsOffenceOperation(Operation operation)
    {
        if (operation == Operation.ChangeBatter || operation == Operation.ChangeRunner || operation == Operation.ChangePlayer
            || operation == Operation.Skip3Ining || operation == Operation.CompleteGame || operation == Operation.OnePitch ||
            operation == Operation.OnePitchBold || operation == Operation.OnePitchCare || operation == Operation.None
            || operation == Operation.CareSqueeze || operation == Operation.Next)
            return false;
        return true;
    }

    /// <summary>
    /// Plays one plate appearance and returns the new out count. this._outCount still holds the
    /// count from before the play, and the caller stores the result. Steps run in a fixed order:
    /// situation, pitcher change, intentional walk, pickoff, wild pitch, steal, second wild pitch,
    /// then the batting call, throws and running. Early exits go through BreakOneBatting, and the
    /// batter keeps his turn unless advanceBatSeq is true.
    /// </summary>
    private int DoOneBatting(int ining, bool isTop, Player[] offencePlayers, Player[] defencePlayers, int outCount, BattingResultDao resdao, Operation operation)
    {
        // situationNone goes to the BattingControler calls. It stays 1 unless a close-game roll or
        // a defensive order below sets it to 0, 2 or 4.
        int situationNone = 1;
        // Within 3 runs: with one out, a runner on 3rd and 1st or 2nd empty, a 50% roll sets 4.
        // With two outs, a runner on 2nd or 3rd and 1st empty, a 50% roll sets 2.
        if (System.Math.Abs(pointTop - pointBottom) <= 3)
        {
            if (outCount == 1 && ExistRunner(3, offencePlayers))
            {
                if (!ExistRunner(1, offencePlayers) || !ExistRunner(2, offencePlayers))
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        situationNone = 4;
                    }
                }
            }
            if (outCount == 2)
            {
                if (ExistRunner(2, offencePlayers) || ExistRunner(3, offencePlayers))
                {
                    if (!ExistRunner(1, offencePlayers))
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            situationNone = 2;
                        }
                    }
                }
            }
        }
        // Defensive orders override the rolled value.
        if (operation == Operation.OnePitchBold)
        {
            situationNone = 0;
        }
        else if (operation == Operation.OnePitchCare)
        {
            situationNone = 2;
        }
        else if(operation == Operation.CareSqueeze)
        {
            situationNone = 4;
        }
        // Every offence player is eligible to advance again before this play.
        this.resetStatus(offencePlayers);

        // Pitcher changes are considered from the 2nd inning on, or in the 1st once the batting
        // side has more than 2 runs.
        if (ining > 1 || (isTop && this.pointTop > 2) || (!isTop && this.pointBottom > 2))
        {
            Pitcher changedPitcher = null;
            // When the controlled side is fielding, the replacement comes from
            // GameData.GetMyPlayers; otherwise it comes from otherPlayers.
            if (this.isFirstAttack != isTop)
            {
                changedPitcher = this.DoChangePitcher(defencePlayers, GameData.GetMyPlayers(), true);
            }
            else
            {
                changedPitcher = this.DoChangePitcher(defencePlayers, this.otherPlayers, false);
            }
            // A change is logged and saved as its own entry before the pitch, with
            // offencePlayers[0] passed as the batter to SaveResult.
            if (changedPitcher != null)
            {
                BattingResult changeResult = new BattingResult(BattingResult.Result.ChangePlayer, BattingResult.Position.Pitcher,
                    changedPitcher, null, changedPitcher);
                changeResult.Ining = this._ining;
                changeResult.IsTop = this._isTop;
                changeResult.Log = "ピッチャー" + changedPitcher.NameFull + "に交替。\n";
                this.battingResultList.Add(changeResult);
                resdao.SaveResult("test", changeResult, (Pitcher)defencePlayers[0], offencePlayers[0]);
            }
        }
        // Defensive orders skip the AI's intentional walk. Once the check picks Walk,
        // IsOffenceOperation returns true, so the AI bunt and hit-and-run decisions below are
        // skipped as well.
        if (operation == Operation.None || operation == Operation.Next || this.IsOffenceOperation(operation))
        {
            if (this.CheckDecideWalk(defencePlayers[0] as Pitcher, offencePlayers))
            {
                operation = Operation.Walk;
            }
        }

        // The batter is read by order index. Pickoffs, wild pitches and fouls leave the index
        // unchanged, so he comes up again.
        Player bestBatter = isTop ? offencePlayers[nowBatterTop] : offencePlayers[nowBatterBottom];

        // Stealable runners are the lead runner, plus a runner on 1st when someone else leads. The
        // chosen stealer is compared with the lead runner to raise the pickoff chance.
        Player[] stealableRunners = this.GetStealableRunner(offencePlayers);
        Player[] stealingRunners = new Player[2];

        if (operation != Operation.Walk)
        {
            stealingRunners = this.GetStealingRunner(offencePlayers, (Pitcher)defencePlayers[0], (Catcher)defencePlayers[1], operation);

            // Also true when both slots are empty; DoPickoff then returns 0 because no runner is
            // there.
            bool existRunnerThrown = stealableRunners[0] == stealingRunners[0];
            // 牽制
            int pickOffResult = this.DoPickoff(defencePlayers[0], stealableRunners, offencePlayers, defencePlayers, isTop, isStealing: existRunnerThrown);
            // Pickoff result 1 is an out and 2 is a wild throw. Either one ends the plate
            // appearance with the same batter still up.
            if (pickOffResult == 1)
            {
                outCount++;
                _outCountReal++;
            }
            // A pickoff out can be the third out; in that case the batter has still not batted.
            if (pickOffResult != 0 || outCount >= 3)
            {
                this.BreakOneBatting(null, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, false, false, false);
                return outCount;
            }
        }
        // Wild pitches can happen at two points: on a count ball before the steal and on a
        // finishing ball after it. Once one moves the runners, _isRunnerNext blocks the other
        // until a batting result is reached.
        if (!this._isRunnerNext && operation != Operation.Walk && this.CheckWildPitch(defencePlayers[0] as Pitcher, defencePlayers[1] as Catcher, offencePlayers,
            Pitcher.BallType.CountBall))
        {
            this._isRunnerNext = true;
            this.BreakOneBatting(null, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, false, false, false);
            return outCount;
        }
        // 盗塁
        if (operation != Operation.Walk)
        {
            // DoSteal returns 0 when nobody runs, 1 when the steal stands and 2 when the runner is
            // out.
            int stealResult = this.DoSteal(stealingRunners, offencePlayers, defencePlayers, isTop);
            if (stealResult == 2)
            {
                outCount++;
                _outCountReal++;
            }
            if (stealResult != 0 || outCount >= 3)
            {
                this.BreakOneBatting(null, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, false, false, false);
                return outCount;
            }
        }
        // Second wild-pitch chance, on the finishing ball, after the steal.
        if (!this._isRunnerNext && operation != Operation.Walk && this.CheckWildPitch(defencePlayers[0] as Pitcher, defencePlayers[1] as Catcher, offencePlayers,
            Pitcher.BallType.FinishBall))
        {
            this._isRunnerNext = true;
            this.BreakOneBatting(null, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, false, false, false);
            return outCount;
        }
        BattingResult result;

        // Lead from the batting side's view; the pitcher effect gets the negated value.
        int pointGap = isTop ? this.pointTop - this.pointBottom : this.pointBottom - this.pointTop;
        // The Concentrate bonus is added only while IsBatterBoxed is false; BreakOneBatting
        // subtracts it when the order advances.
        if (!bestBatter.IsBatterBoxed)
        {
            bestBatter.TmpCondition += bestBatter.GetSpecialSkillValue(Player.Skill.Concentrate) * 10;
            bestBatter.IsBatterBoxed = true;
        }

        // The situational skill bonuses last only for this appearance. BreakOneBatting restores
        // the saved values, which also undoes any other TmpCondition change to these two players
        // made before that call.
        bestBatter.TmpConditionSaved = bestBatter.TmpCondition;
        defencePlayers[0].TmpConditionSaved = defencePlayers[0].TmpCondition;
        bestBatter.TmpCondition += this.GetConditionSkillEffectBatter(bestBatter, offencePlayers, pointGap, ining);
        defencePlayers[0].TmpCondition += this.GetConditionSkillEffectPitcher(defencePlayers[0], offencePlayers, -pointGap, ining);

        // Set by DecideBant when no batting order was given, otherwise straight from the order;
        // HitAndRun and Walk leave it at 0.
        int isBant = 0;
        if (!this.IsOffenceOperation(operation))
        {
            isBant = this.DecideBant(bestBatter, offencePlayers, defencePlayers, outCount, pointGap);
        }
        else
        {
            if (operation == Operation.Bant)
                isBant = 1;
            else if (operation == Operation.BantAndRun)
                isBant = 2;
            else if (operation == Operation.SaftyBant)
                isBant = 3;
            else
            {
                isBant = 0;
            }
        }
        bool isHitAndRun = false;
        if (!this.IsOffenceOperation(operation))
        {
            isHitAndRun = this.DecideHitAndRun(bestBatter, offencePlayers, outCount, pointGap);
        }
        else if (operation == Operation.HitAndRun)
        {
            isHitAndRun = true;
        }
        else
        {
            isHitAndRun = false;
        }
        bool isBatK = false;
        // A lead of more than 88 runs for the batting side produces a strikeout without calling
        // BattingControler.
        if (pointGap > 88)
        {
            result = new BattingResult(BattingResult.Result.K, BattingResult.Position.Catcher, bestBatter, defencePlayers[1], (Pitcher)defencePlayers[0]);
        }
        else if (operation == Operation.Walk)
        {
            result = new BattingResult(BattingResult.Result.Ball4, BattingResult.Position.Catcher, bestBatter, defencePlayers[1], (Pitcher)defencePlayers[0]);
            result.LogPrefix = "（敬遠）";
        }
        // HitAndRun条件でスタート
        else if (isHitAndRun)
        {
            // After an errored operation, the same batter continues through DoBattingFinal (or
            // Do3Bant below), and the flag is consumed.
            if(this._operationErrored)
            {
                this._operationErrored = false;
                result = this.battingControler.DoBattingFinal((Pitcher)defencePlayers[0], (Catcher)defencePlayers[1], bestBatter, defencePlayers, this.ExistRunner(offencePlayers), situationNone, isOperatedHitAndRun: true, isBant: false);
            }
            else
            {
                result = this.battingControler.DoBatting((Pitcher)defencePlayers[0], (Catcher)defencePlayers[1], bestBatter, defencePlayers, isHitAndRun, this.ExistRunner(offencePlayers), situationNone, operation == Operation.HitAndRun);
            }
        }
        else if (isBant == 0)
        {
            if(this._operationErrored)
            {
                this._operationErrored = false;
                result = this.battingControler.DoBattingFinal((Pitcher)defencePlayers[0], (Catcher)defencePlayers[1], bestBatter, defencePlayers, this.ExistRunner(offencePlayers), situationNone, isOperatedHitAndRun: false, isBant: false);
            }
            else
            {
                result = this.battingControler.DoBatting((Pitcher)defencePlayers[0], (Catcher)defencePlayers[1], bestBatter, defencePlayers, isOperatedHitAndRun: false, this.ExistRunner(offencePlayers), situationNone, isSettingTime: false);
            }
        }
        else
        {
            // 3Bant
            if(this._operationErrored)
            {
                this._operationErrored = false;
                result = this.battingControler.Do3Bant((Pitcher)defencePlayers[0], (Catcher)defencePlayers[1], bestBatter, defencePlayers, isSqueeze: isBant == 2);
            }
            else
            {
                result = this.battingControler.DoBant((Pitcher)defencePlayers[0], (Catcher)defencePlayers[1], bestBatter, defencePlayers,
                    isSqueeze: isBant == 2, isSafty: isBant == 3, this.ExistRunner(offencePlayers), situationNone, isNormal: operation == Operation.Bant || operation == Operation.BantAndRun);
            }
        }
        // Strikeouts are counted at once here; isBatK sends them past the running logic straight
        // to BreakOneBatting.
        if (result.ResultKind == BattingResult.Result.K || result.ResultKind == BattingResult.Result.StrikeK
            || result.ResultKind == BattingResult.Result.BantK)
        {
            outCount++;
            _outCountReal++;
            isBatK = true;
        }
        result.Ining = this._ining;
        if (isTop)
            ballCountTop -= result.BallCount;
        else
            ballCountBottom -= result.BallCount;

        // Integer division: 7 pitches cost the pitcher 3 energy and each other fielder 1; fewer
        // than 4 pitches cost the fielders nothing here.
        defencePlayers[0].NowEnergy -= result.BallCount / 2;
        for (int i = 1; i < defencePlayers.Length; i++)
        {
            defencePlayers[i].NowEnergy -= result.BallCount / 4;
        }
        // A foul leaves the batter up, because advanceBatSeq is false, and marks the next call to
        // continue his count.
        if (result.ResultKind == BattingResult.Result.Foul)
        {
            this._operationErrored = true;
            this.BreakOneBatting(result, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, false, true, false);
            return outCount;
        }
        // A strikeout for the third out ends the half at once, even on an and-run play.
        if(isBatK && outCount >= 3)
        {
            this._isRunnerNext = false;
            this.BreakOneBatting(result, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, true, true, true);
            return outCount;
        }
        // On a squeeze or hit-and-run, a RunnerOther or StrikeK result leaves the runners running,
        // so the top two runners are resolved as a steal.
        if (result.ResultKind == BattingResult.Result.RunnerOther || result.ResultKind == BattingResult.Result.StrikeK)
        {
            if ( isBant == 2 || isHitAndRun)
            {
                if (result.ResultKind == BattingResult.Result.RunnerOther)
                {
                    this._operationErrored = true;
                }
                Player[] runners = this.GetTop2Runner(offencePlayers);
                if(runners[0] != null)
                {
                    // Passes the local outCount and the batting log, with isPlan false.
                    int stealResult = this.DoSteal(runners, offencePlayers, defencePlayers, isTop, false, result.Log, outCount);
                    if (stealResult == 2)
                    {
                        outCount++;
                        _outCountReal++;
                    }

                    // DoSteal returns 1 or 2 whenever runners[0] is set, so this ends the
                    // appearance every time a runner ran; the batter moves on only after a
                    // StrikeK. The code below this block's steal runs only with the bases empty.
                    if (stealResult != 0 || outCount >= 3)
                    {
                        this._isRunnerNext = false;
                        if(outCount >= 3)
                        {
                            this._operationErrored = false;
                        }
                        this.BreakOneBatting(result, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, result.ResultKind == BattingResult.Result.StrikeK, false, false);
                        return outCount;
                    }
                }
                if(outCount >= 3)
                {
                    this._isRunnerNext = false;
                    this.BreakOneBatting(result, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, true, true, true);
                    return outCount;
                }
                if(isBatK)
                {
                    this.BreakOneBatting(result, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, true, true, true);
                    return outCount;
                }
                // With nobody on base the count goes on: the at-bat is finished through
                // DoBattingFinal, and its pitches are charged again; here every fielder loses at
                // least 1 energy.
                result = this.battingControler.DoBattingFinal((Pitcher)defencePlayers[0], (Catcher)defencePlayers[1], bestBatter, defencePlayers, this.ExistRunner(offencePlayers), situationNone, isOperatedHitAndRun: false, isBant: false);

                if (isTop)
                    ballCountTop -= result.BallCount;
                else
                    ballCountBottom -= result.BallCount;

                defencePlayers[0].NowEnergy -= result.BallCount / 2;
                for (int i = 1; i < defencePlayers.Length; i++)
                {
                    defencePlayers[i].NowEnergy -= Math.Max(1, result.BallCount / 4);
                }
            }
        }
        // A batting result now exists, so wild pitches are allowed again on the next appearance.
        this._isRunnerNext = false;
        if (isBatK)
        {
            this.BreakOneBatting(result, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, true, true, true);
            return outCount;
        }
        Player retTouchUpPlayer = null;
        bool isRunningHitAndRun = false;
        // Fly, liner and strikeout outs record the fielder's position in BallHolderStr, joined
        // with "-" to any existing entry.
        if (result.ResultKind == BattingResult.Result.Fly || result.ResultKind == BattingResult.Result.K ||
            result.ResultKind == BattingResult.Result.Liner || result.ResultKind == BattingResult.Result.StrikeK)
        {
            outCount++;
            this._outCountReal++;
            // Example: an empty string with a holder at PositionInGame 8 gives "8", and an
            // existing "6" gives "6-8".
            result.BallHolderStr = string.IsNullOrEmpty(result.BallHolderStr) ? result.BallHolder.PositionInGame.ToString() : result.BallHolderStr + "-" + result.BallHolder.PositionInGame.ToString();
        }
        else if (result.ResultKind == BattingResult.Result.Ground || result.ResultKind == BattingResult.Result.Bant)
        {
            if(result.ResultKind == BattingResult.Result.Bant)
            {
                if(isBant == 3)
                {
                    result.Log += bestBatter.NameFirst + "はセーフティバント。";
                }
                else
                {
                    result.Log += bestBatter.NameFirst + "はバント。";
                }
            }
            if (isHitAndRun)
                result.Log += "エンドランがかかっていた。";
            // Null for line, over and gap positions, which GetDefencePlayer does not map.
            Player defencePlayer = this.GetDefencePlayer(result, defencePlayers);
            // isHaveFocus is the runners' head start for GetTargetRunner: +10 against a school
            // matching CounteredRivalId, +20 on a squeeze or hit-and-run, +10 on a bunt (+5 on a
            // safety bunt), and (40 - distance) / 2 for a ball stopping 10 to 30 from the origin,
            // so 20 away adds 10. GetTargetRunner receives this total plus 10.
            int isHaveFocus = 0;
            if (offencePlayers[0].SchoolBelong.CounteredRivalId == defencePlayers[0].SchoolBelong.Id)
            {
                isHaveFocus += 10;
            }
            bool isAndRun = isBant == 2 || isHitAndRun;
            if (isAndRun)
            {
                isHaveFocus += 20;
            }
            if (isBant > 0)
            {
                isHaveFocus += 10;
                if (isBant == 3)
                {
                    isHaveFocus -= 5;
                }
            }
            if (result.BallLocation.magnitude < 30)
            {
                if (result.BallLocation.magnitude <= 10)
                {
                    // 超至近距離や+1点勝ち越しは普通に走る
                }
                else
                {
                    isHaveFocus += Mathf.RoundToInt((40 - result.BallLocation.magnitude) / 2);
                }
            }
            // The first throw goes to the chosen runner's next base.
            Player runner = this.GetTargetRunner(bestBatter, offencePlayers, defencePlayer, result.BallLocation, isHaveFocus + 10, isAndRun);
            retTouchUpPlayer = runner;
            int targetBase = runner.NowRunnerBase + 1;
            string ballHolderStr = result.BallHolder.PositionInGame.ToString();
            string log = result.Log;
            BattingResult oldResult = result;
            // If the throw goes to the batter, his head start is rebuilt: 5 when GetTmpBatHand is
            // 1, else -10; +5 for a bunt stopping 5 to 30 away; and (40 - distance) / 2 for a ball
            // 10 to 25 away.
            if (runner.NowRunnerBase == 0)
            {
                if (this.GetTmpBatHand(bestBatter, defencePlayers[0]) == 1)
                {
                    isHaveFocus = 5;
                }
                else
                {
                    isHaveFocus = -10;
                }
                if (result.ResultKind == BattingResult.Result.Bant)
                {
                    if (result.BallLocation.magnitude < 30)
                    {
                        if (result.BallLocation.magnitude <= 5)
                        {
                            // 超至近距離や+1点勝ち越しは普通に走る
                        }
                        else
                        {
                            isHaveFocus += 5;
                        }
                    }
                }
                if (result.BallLocation.magnitude < 25)
                {
                    if (result.BallLocation.magnitude <= 10)
                    {
                        // 超至近距離や+1点勝ち越しは普通に走る
                    }
                    else
                    {
                        isHaveFocus += Mathf.RoundToInt((40 - result.BallLocation.magnitude) / 2);
                    }
                }
            }
            else
            {
                // For a base runner, the start adds SkillRunTotal minus half the pitcher's
                // SkillPickOff, plus 5, on top of the earlier total.
                isHaveFocus += (runner.SkillRunTotal - ((Pitcher)defencePlayers[0]).SkillPickOff / 2) + 5;
            }
            // A forced runner loses 10. An unforced target gains 20 and sets isRunningHitAndRun,
            // which later gives the batter a large head start in the double-play check.
            if (this.IsForcePlay(runner, offencePlayers))
            {
                isHaveFocus -= 10;
            }
            else
            {
                isHaveFocus += 20;
                isRunningHitAndRun = true;
            }
            // The throw result replaces the batting result; the following lines copy back the
            // pitcher, log, inning, ball speed and special ball from the original.
            result = this.GetThrowResult(defencePlayer, runner, result.BallLocation, isHaveFocus, defencePlayers, bestBatter);
            result.Pitcher = (Pitcher)defencePlayers[0];
            result.BallHolderStr = ballHolderStr; // リレー走者を残してしまうので戻す
            result.Ining = this._ining;
            result.Log = log;
            result.BallSpeed = oldResult.BallSpeed;
            result.SpecialBall = oldResult.SpecialBall;
            result.Log += targetBase == 4 ? "本塁に送球…" : targetBase + "塁に送球…";
            // A Ground kind from GetThrowResult means the target was put out, and GetThrowResult
            // has already cleared his base.
            if (result.ResultKind == BattingResult.Result.Ground)
            {
                result.Log += "アウト！";
                outCount++;
                _outCountReal++;
                defencePlayer.TmpCondition += 2;

                result.BallHolderStr = string.IsNullOrEmpty(result.BallHolderStr) ? result.BallHolder.PositionInGame.ToString() : result.BallHolderStr + "-" + result.BallHolder.PositionInGame.ToString();
                // Counted as a sacrifice when the batter was the out on a bunt with runners still
                // on base.
                if(runner.Id == bestBatter.Id && isBant > 0 && this.ExistRunner(offencePlayers))
                {
                    result.IsSacrifice = true;
                }
            }
            else if(result.ResultKind == BattingResult.Result.ThrowError)
            {
                result.Log += "送球エラー！";
                defencePlayer.PlayerRecord.CountError++;

                if (runner.Id == bestBatter.Id && isBant > 0 && this.ExistRunner(offencePlayers))
                {
                    result.IsSacrifice = true;
                }
            }
            else
            {
                result.Log += "セーフ！";
            }
            
        }
        // 一応念のためダブルプレーになってないか確認
        Player touchUpPlayer = null;
        // Double-play check, with fewer than three outs, after an out on a runner other than the
        // batter: the ball holder throws to 1st for the batter. The first ball process's time is
        // passed as catchTime, so the second throw starts after it.
        if (outCount <= 2)
        {
            if(result.ResultKind == BattingResult.Result.Ground)
            {
                if(retTouchUpPlayer != null)
                {
                    if(retTouchUpPlayer.Id != bestBatter.Id)
                    {
                        float processTime = result.BallProcessList[0].ProcessTime;
                        // Batter head start: -20, +20 when the ball stopped 5 to 25 away, +64 to
                        // 163 after a throw at an unforced runner, then +10 when GetTmpBatHand is
                        // 1, or -5 otherwise. Example: a ball 15 away with bat hand 1 gives -20 +
                        // 20 + 10 = 10.
                        int startRev = -20;
                        if (result.BallLocation.magnitude > 5 && result.BallLocation.magnitude <= 25)
                        {
                            startRev += 20;
                        }
                        if (isRunningHitAndRun)
                        {
                            startRev += Random.Range(64, 164);
                        }
                        if (this.GetTmpBatHand(bestBatter, defencePlayers[0]) == 1)
                        {
                            startRev += 10;
                        }
                        else
                        {
                            startRev -= 5;
                        }
                        Player oldBallHolder = result.BallHolder;
                        // The batter has NowRunnerBase 0, so GetThrowResult throws to 1st;
                        // result2's ball holder and location are appended as a new ball process.
                        BattingResult result2 = this.GetThrowResult(result.BallHolder, bestBatter, result.BallLocation, startRev, defencePlayers, bestBatter, processTime);
                        result.Pitcher = (Pitcher)defencePlayers[0];
                        result.BallHolder = result2.BallHolder;
                        BattingResult.BallProcess bp = new BattingResult.BallProcess(result2.BallHolder, result2.BallLocation, 0, oldBallHolder);
                        result.BallProcessList.Add(bp);
                        if(result.BallHolder != null)
                            result.BallHolderStr = string.IsNullOrEmpty(result.BallHolderStr) ? result.BallHolder.PositionInGame.ToString() : result.BallHolderStr + "-" + result.BallHolder.PositionInGame.ToString();
                        // Ground means the batter was put out too; the out runner is kept so the
                        // batter is not placed on 1st later.
                        if (result2.ResultKind == BattingResult.Result.Ground)
                        {
                            if(result2.OutRunner != null)
                            {
                                touchUpPlayer = result2.OutRunner;
                            }
                            outCount++;
                            this._outCountReal++;
                            oldBallHolder.TmpCondition++;
                            result.Log += result.BallHolderStr + "のダブルプレイ！";
                        }
                    }
                }
            }
        }
        // With fewer than three outs and the ball held by a PositionInGame below 7, a runner who
        // strayed on a fly or liner can be doubled off. Example: DefenceInGamePosition 40 gives
        // 160 > Random.Range(0, 200), an 80% chance.
        if (outCount <= 2)
        {
            if (result.BallHolder != null)
            {
                if (result.BallHolder.PositionInGame < 7)
                {
                    // GetMissingRunner returns null except on flies and liners.
                    Player missing = this.GetMissingRunner(offencePlayers, result.ResultKind, isBant == 2 || isHitAndRun);
                    if (missing != null)
                    {
                        int missingBase = missing.NowRunnerBase;
                        if(result.BallHolder.DefenceInGamePosition + 120 > Random.Range(0, 200))
                        {
                            result.Log += result.BallHolderStr + "が" + missingBase + "塁ランナーを刺した！";
                            outCount++;
                            this._outCountReal++;
                            missing.NowRunnerBase = 0;

                        }
                    }
                }
            }
        }
        
        if(result.ResultKind == BattingResult.Result.K || result.ResultKind == BattingResult.Result.StrikeK)
        {
            defencePlayers[0].TmpCondition += 3;
        }

        // A third out here returns before the run switch below, so no runner advances or scores on
        // this play.
        if (outCount >= 3)
        {
            this.BreakOneBatting(result, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, true, true, true);
            resdao.SaveResult("test", result, (Pitcher)defencePlayers[0], bestBatter);
            return outCount;
        }
        // beforePointer and pointBefore feed the run log; IsTop reads the same field as _isTop.
        int beforePointer = this.IsTop ? this.pointTop : this.pointBottom;
        int pointBefore = this.pointTop + this.pointBottom;
        switch (result.ResultKind)
        {
            case BattingResult.Result.Ball4Self:
            case BattingResult.Result.Ball4:
            case BattingResult.Result.DeadBall:
                // DoWalk moves only forced runners and scores a runner forced home; the next
                // switch places the batter on 1st.
                int loosePoint = this.DoWalk(offencePlayers, isTop);

                defencePlayers[0].PlayerRecord.LoosePoint += loosePoint;
                if (this._outCountReal < 3)
                {
                    defencePlayers[0].PlayerRecord.EarnedRun += loosePoint;
                }

                bestBatter.PlayerRecord.Rbi += loosePoint;
                this.CountUpRunner();
                break;
            case BattingResult.Result.Hit:
            case BattingResult.Result.Error:
            case BattingResult.Result.ThrowError:
                // DoRun returns false when a runner was thrown out, which costs one out.
                if(!this.DoRun(offencePlayers, result, isTop, defencePlayers, isHitAndRun))
                {
                    outCount++;
                    this._outCountReal++;
                }
                this.CountUpRunner();
                break;
            case BattingResult.Result.HomeRun:
                this.DoRun(offencePlayers, result, isTop, defencePlayers, false);
                this.CountUpRunner();
                break;
            case BattingResult.Result.Fly: // タッチアップ
            case BattingResult.Result.Ground: // 進塁打
                // The runner already put out on this play is taken off before DoRun advances the
                // others.
                if(result.OutRunner != null)
                {
                    result.OutRunner.NowRunnerBase = 0;
                }
                if(!this.DoRun(offencePlayers, result, isTop, defencePlayers, false))
                {
                    outCount++;
                    this._outCountReal++;
                }
                break;
        }
        // Places the batter after the runners have moved.
        switch (result.ResultKind)
        {
            case BattingResult.Result.Ball4:
                bestBatter.NowRunnerBase = 1;
                break;
            case BattingResult.Result.DeadBall:
            case BattingResult.Result.Error:
                bestBatter.NowRunnerBase = 1;
                bestBatter.NowEnergy -= 2;
                // Dead balls, errors and throwing errors also raise _outCountReal, which affects
                // only the EarnedRun split.
                this._outCountReal++;
                break;
            case BattingResult.Result.ThrowError:
                bestBatter.NowRunnerBase = 2;
                bestBatter.NowEnergy -= 2;
                this._outCountReal++;
                break;
            case BattingResult.Result.Hit:

                // runnerIndex 0 gives the batter-runner the full extra-base test. A return of 0
                // means he was tagged out; 4 is an inside-the-park home run, which RunToPoint
                // scores below.
                bestBatter.NowRunnerBase = this.GetHitBase(result, bestBatter, false, 0, offencePlayers, defencePlayers);
                bestBatter.NowEnergy -= 2;
                bestBatter.TmpCondition += 2;
                if (bestBatter.NowRunnerBase == 0)
                {
                    outCount++;
                    _outCountReal++;
                    result.Log += "バッターランナータッチアウト！";
                }
                else if (bestBatter.NowRunnerBase == 4)
                {
                    result.Log += "ランニングホームラン！";
                }
                break;
            case BattingResult.Result.HomeRun:
                bestBatter.NowRunnerBase = 4;
                bestBatter.TmpCondition += 3;
                break;
            // When someone else was forced out, the batter reaches 1st unless the double play
            // above put him out.
            case BattingResult.Result.Ground:
                if(result.OutRunner != null)
                {
                    if(result.OutRunner.Id != bestBatter.Id)
                    {
                        if (touchUpPlayer == null || touchUpPlayer.Id != bestBatter.Id)
                        {
                            bestBatter.NowRunnerBase = 1;
                        }
                    }
                }
                break;
        }

        // Collects any runner now at 4 or beyond, mainly the batter on a running home run, and
        // credits the RBI to whoever is at the current order index.
        int addedLooseRun = this.RunToPoint(isTop, offencePlayers);
        defencePlayers[0].PlayerRecord.LoosePoint += addedLooseRun;
        if (this._outCountReal < 3)
        {
            defencePlayers[0].PlayerRecord.EarnedRun += addedLooseRun;
        }

        // Same index that BreakOneBatting advances afterwards.
        int targetBestBatterIndex = isTop ? nowBatterTop : nowBatterBottom;
        offencePlayers[targetBestBatterIndex].PlayerRecord.Rbi += addedLooseRun;

        int afterPointer = IsTop ? this.pointTop : this.pointBottom;
        // The first run of the game logs the total; later runs log only the increase.
        if (afterPointer > beforePointer)
        {
            if(pointBefore == 0)
                result.Log += afterPointer + "点先制！";
            else
                result.Log += (afterPointer - beforePointer) + "点追加！";
        }

        // タッチプレーでせっかくのランナーがやられたとか
        if (this.ajustDuplicateRunner(offencePlayers))
        {
            // ajustDuplicateRunner moves runners off shared bases and reports an out when one
            // cannot be moved back.
            outCount++;
            _outCountReal++;
            result.Log += "塁上にランナーが重なってアウト！";
        }
        // Logs the result, restores conditions and advances the order. The restore comes before
        // the fine-play change below, so that change persists.
        this.BreakOneBatting(result, defencePlayers[0], bestBatter, outCount, isTop, offencePlayers, true, true, true);
        resdao.SaveResult("test", result, (Pitcher)defencePlayers[0], bestBatter);

        // After a fine play, a pitcher far below his Condition recovers part of the way. Example:
        // Condition 70 and TmpCondition 45 (a gap of 25) draw 46 to 59; a gap of 10 to 19 draws up
        // to Condition - 2.
        if(result.IsFinePlay)
        {
            if(defencePlayers[0].Condition - defencePlayers[0].TmpCondition >= 20)
            {
                defencePlayers[0].TmpCondition = Random.Range(defencePlayers[0].TmpCondition + 1, defencePlayers[0].Condition - 10);
            }
            else if(defencePlayers[0].Condition - defencePlayers[0].TmpCondition >= 10)
            {
                defencePlayers[0].TmpCondition = Random.Range(defencePlayers[0].TmpCondition + 1, defencePlayers[0].Condition - 1);
            }
        }
        return outCount;
    }

    /// <summary>
    /// Finishes a plate appearance or an interrupting event. With a result and addResultLog set,
    /// the out and runner summary is appended and the result is stamped and added to
    /// battingResultList. Saved conditions are always restored; advanceBatSeq moves the order on
    /// and clears the per-batter state.
    /// </summary>
    private void BreakOneBatting(BattingResult result, Player pitcher, Player nowBatter, int outCount, bool isTop, Player[] offencePlayers,
        bool advanceBatSeq, bool addResultLog, bool addOutCountLog)
    {
        if (result != null & addResultLog)
        {
            if (addOutCountLog)
            {
                if (outCount < 3)
                {
                    result.Log += "\n\n";
                    result.Log += outCount == 0 ? "ノー" : outCount.ToString();
                    result.Log += "アウトランナー" + this.GetRunnerCaseString(offencePlayers);
                }
                else
                {
                    result.Log += "\n3アウト";
                }
            }
            // A count that continues after a failed operation is noted in the log.
            if(outCount < 3 && this._operationErrored)
            {
                result.Log += "バッター追い込まれた。";
            }
            result.Ining = this._ining;
            result.IsTop = this._isTop;
            this.battingResultList.Add(result);
        }
        
        // Undoes the situational bonuses added in DoOneBatting, along with any TmpCondition change
        // to these two players since they were saved.
        nowBatter.TmpCondition = nowBatter.TmpConditionSaved;
        pitcher.TmpCondition = pitcher.TmpConditionSaved;
        if (advanceBatSeq)
        {
            this._operationErrored = false;
            nowBatter.TmpCondition -= nowBatter.GetSpecialSkillValue(Player.Skill.Concentrate) * 10;

            // Leaving a runner on 2nd or 3rd at the third out costs the batter 2. Runners are
            // still on base here, because EndIning clears them later.
            if(outCount == 3)
            {
                if(ExistRunner(2, offencePlayers) || ExistRunner(3, offencePlayers))
                {
                    nowBatter.TmpCondition -= 2;
                }
            }

            // Wraps 8 to 0, so the ninth batter is followed by the first.
            if (isTop)
            {
                nowBatterTop++;
                nowBatterTop = nowBatterTop >= 9 ? 0 : nowBatterTop;
            }
            else
            {
                nowBatterBottom++;
                nowBatterBottom = nowBatterBottom >= 9 ? 0 : nowBatterBottom;
            }
        }
    }

    /// <summary>
    /// AI intentional walk: only with a runner on 2nd or 3rd, 1st open and the score within 2. The
    /// current batter's Meet + LongHit / 3 + inning + outs * 5 + 8 is compared with the next
    /// batter's Meet + LongHit / 3, plus a 0 to 19 roll, a pitcher term and 5 per run of gap.
    /// Example: in the 7th with one out, a 60/60 batter scores 100 and a 50/30 batter with pitcher
    /// total 220 scores 82 + roll, so the walk happens on 18 of 20 rolls.
    /// </summary>
    private bool CheckDecideWalk(Pitcher pitcher, Player[] offencePlayers)
    {
        if (!this.ExistRunner(2, offencePlayers) && !this.ExistRunner(3, offencePlayers))
            return false;
        if (this.ExistRunner(1, offencePlayers))
            return false;
        Player battePlayer = this._isTop ? offencePlayers[this.nowBatterTop] : offencePlayers[this.nowBatterBottom];
        int nextBatterIndex = 0;
        if (this._isTop)
        {
            nextBatterIndex = nowBatterTop == 8 ? 0 : nowBatterTop + 1;
        }
        else
        {
            nextBatterIndex = nowBatterBottom == 8 ? 0 : nowBatterBottom + 1;
        }
        Player nextBatter = offencePlayers[nextBatterIndex];
        if (System.Math.Abs(this.pointTop - this.pointBottom) <= 2 && battePlayer.GetMeet() + battePlayer.GetLongHit() / 3 + this._ining + this._outCount * 5 + 8 >
           nextBatter.GetMeet() + nextBatter.GetLongHit() / 3 + Random.Range(0, 20) + (pitcher.GetBallSpeed() + pitcher.SkillPitching + pitcher.SpecialBallTotal) / 10 +
           System.Math.Abs(this.pointTop - this.pointBottom) * 5)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Credits the runner allowed to the fielding side, using the same test as DoOneBatting's
    /// choice of pitcher pool.
    /// </summary>
    private void CountUpRunner()
    {
        if(this.isFirstAttack != this._isTop)
        {
            this.myPitcherMakeRunner++;
        }
        else
        {
            this.otherPitcherMakeRunner++;
        }
    }

    /// <summary>
    /// Scans 3rd, then 2nd. On each base the first runner found keeps it and any later one moves
    /// back. A second runner on 3rd drops to 2nd and is checked again in the next pass; a second
    /// runner on 2nd drops to 1st, or is out if 1st is taken. First base is not scanned.
    /// </summary>
    private bool ajustDuplicateRunner(Player[] offencePlayers)
    {
        bool touchOut = false;
        
        for (int i = 3; i >= 2; i--)
        {
            bool existThis = false;
            foreach (Player p in offencePlayers)
            {
                if (p.NowRunnerBase == i)
                {
                    if (existThis == true)
                    {
                        if (p.NowRunnerBase == 2)
                        {
                            if (this.ExistRunner(1, offencePlayers))
                            {
                                p.NowRunnerBase = 0;
                                touchOut = true;
                            }
                            else
                            {
                                p.NowRunnerBase = 1;
                            }
                        }
                        else
                        {
                            p.NowRunnerBase--;
                        }
                    }
                    existThis = true;
                }
            }
        }
        return touchOut;
    }
    
    /// <summary>
    /// Sums the batter's situational skill bonuses for one appearance. Example: trailing by 7 in
    /// the 5th with Behind 1 adds 17 three times minus 12, which is 39.
    /// </summary>
    private int GetConditionSkillEffectBatter(Player batter, Player[] offencePlayers, int pointGap, int ining)
    {
        int val = 0;
        if(this.ExistRunner(2, offencePlayers) || this.ExistRunner(3, offencePlayers))
        {
            val += batter.GetSpecialSkillValue(Player.Skill.Chance) * 15;
        }
        for(int i = 1; i <= 3 ;i++)
        {
            if(this.ExistRunner(i, offencePlayers))
            {
                // Added once per occupied base, so bases loaded triple it.
                val += batter.GetSpecialSkillValue(Player.Skill.RunsBattedIn) * 15;
            }
        }
        if(pointGap < 0 && ining >= 5)
        {
            val += batter.GetSpecialSkillValue(Player.Skill.Behind) * 17;

            if(pointGap < -3)
            {
                val -= 2;
                val += batter.GetSpecialSkillValue(Player.Skill.Behind) * 17;
            }
            if (pointGap < -6)
            {
                val -= 10;
                val += batter.GetSpecialSkillValue(Player.Skill.Behind) * 17;
            }
        }
        if(System.Math.Abs(pointGap) <= 1 && ining >= 5)
        {
            val += batter.GetSpecialSkillValue(Player.Skill.CloseGame) * 19;
        }
        Player beforeBatter = this.GetBeforeBatter(batter, offencePlayers);
        // Only the most recent entry of battingResultList is examined for Succession.
        if(this.battingResultList.Count > 0 && this.battingResultList[this.battingResultList.Count - 1].Batter == beforeBatter)
        {
            if(this.battingResultList[this.battingResultList.Count - 1].ResultKind == BattingResult.Result.Hit ||
                this.battingResultList[this.battingResultList.Count - 1].ResultKind == BattingResult.Result.HomeRun)
            {
                val += batter.GetSpecialSkillValue(Player.Skill.Succession) * 15;
            }
        }

        return val;
    }

    /// <summary>
    /// Looks the batter up by reference; slot 0 wraps to slot 8, and a batter missing from the
    /// array gives null.
    /// </summary>
    private Player GetBeforeBatter(Player batter, Player[] offencePlayers)
    {
        for(int i = 0; i < offencePlayers.Length; i++)
        {
            if(offencePlayers[i] == batter)
            {
                if(i == 0)
                {
                    return offencePlayers[8];
                }
                else
                {
                    return offencePlayers[i - 1];
                }
                
            }
        }
        return null;
    }
    
    /// <summary>
    /// Pitcher counterpart: Pinch adds 5 for each of 2nd and 3rd occupied; SetPosition adds 5 with
    /// any runner on; Behind adds 17 from the 5th when trailing (twice, with -8, when trailing by
    /// more than 4); CloseGame adds 19 within one run.
    /// </summary>
    private int GetConditionSkillEffectPitcher(Player pitcher, Player[] offencePlayers, int pointGap, int ining)
    {
        int val = 0;
        if (this.ExistRunner(2, offencePlayers))
        {
            val += pitcher.GetSpecialSkillValue(Player.Skill.Pinch) * 5;
        }
        if (this.ExistRunner(3, offencePlayers))
        {
            val += pitcher.GetSpecialSkillValue(Player.Skill.Pinch) * 5;
        }
        if (this.ExistRunner(offencePlayers))
        {
            val += pitcher.GetSpecialSkillValue(Player.Skill.SetPosition) * 5;
        }
        if (pointGap < 0 && ining >= 5)
        {
            val += pitcher.GetSpecialSkillValue(Player.Skill.Behind) * 17;
            if (pointGap < -4)
            {
                val -= 8;
                val += pitcher.GetSpecialSkillValue(Player.Skill.Behind) * 17;
            }
        }
        if (System.Math.Abs(pointGap) <= 1 && ining >= 5)
        {
            val += pitcher.GetSpecialSkillValue(Player.Skill.CloseGame) * 19;
        }

        return val;
    }

    /// <summary>
    /// AI hit-and-run: only with fewer than two outs and a lone runner on 1st. Meet - LongHit / 6
    /// plus adjustments must beat a 0 to 80 roll. Example: Meet 50 and LongHit 60 give 40, so 40 of
    /// 81 rolls pass. Trailing by one run costs 15, and a lead above 10 costs 5 per run.
    /// </summary>
    private bool DecideHitAndRun(Player batter, Player[] offencePlayers, int outCount, int pointGap, Manager manager = null)
    {
        int defenceRev = 0;
        if (outCount == 2)
        {
            return false;
        }
        if (!ExistRunner(1, offencePlayers))
        {
            return false;
        }
        if (ExistRunner(2, offencePlayers) || ExistRunner(3, offencePlayers))
        {
            return false;
        }
        if (pointGap == -1)
        {
            defenceRev -= 15;
        }
        if (pointGap > 10)
        {
            defenceRev -= pointGap * 5;
        }

        // Random.Range(0, 81) yields 0 to 80.
        if (batter.GetMeet() - batter.GetLongHit() / 6 + defenceRev > Random.Range(0, 81))
        {
            return true;
        }
        return false;
    }

    // 0でなし 1通常 2スクイズ 3セーフティ
    private int DecideBant(Player batter, Player[] offencePlayers, Player[] defencePlayers, int outCount, int pointGap, Manager manager = null)
    {
        // isNormalRev starts at twice the inning and is shifted by outs, runners and score below.
        int isNormalRev = 0;
        isNormalRev += (this._ining) * 2;
        // The safety bunt is tried first, even with two outs or empty bases. It needs no runner on
        // 2nd or 3rd and the batter's RunSpeedWithRusty above twice the ThrowPow of fielder slot
        // 4.
        if (!ExistRunner(2, offencePlayers) && !ExistRunner(3, offencePlayers))
        {
            if(batter.RunSpeedWithRusty > defencePlayers[4].ThrowPow * 2)
            {
                if(batter.SkillBant * 3 -  batter.SkillBat - batter.GetLongHit() / 3 > Random.Range(0, 60))
                {
                    return 3;
                }
            }
        }
        if (outCount == 2)
        {
            return 0;
        }
        if (!ExistRunner(1, offencePlayers) && !ExistRunner(2, offencePlayers) && !ExistRunner(3, offencePlayers))
        {
            return 0;
        }
        int consider = 0;
        if (ExistRunner(1, offencePlayers) && ExistRunner(2, offencePlayers))
        {
            consider++;
        }
        // No bunt when the deficit exceeds the innings left (counting this one, capped at the
        // 9th), plus 1 with runners on 1st and 2nd. Example: in the 8th with runners on 1st and
        // 2nd, 9 - 8 + 1 + 1 = 3, so down by 3 bunting stays possible and down by 4 it does not.
        int nowIning = (this._ining >= 9 ? 9 : this._ining);
        if (9 - nowIning + 1 + consider < -pointGap)
        {
            return 0;
        }
        bool isNoIsolatedBase = false;

        // Only zero or one out reaches here. With one out: bases loaded -30, runner on 3rd 0,
        // runner on 2nd -60, runner only on 1st -20. With no outs: bases loaded -50 and no normal
        // bunt, runner on 3rd -10, otherwise +20.
        if (outCount == 1)
        {
            if (ExistRunner(1, offencePlayers) && ExistRunner(2, offencePlayers) &&
                    ExistRunner(3, offencePlayers))
            {
                isNormalRev -= 30;
            }
            else if (ExistRunner(3, offencePlayers))
            {
                isNormalRev += 0;
            }
            else if (ExistRunner(2, offencePlayers))
            {
                isNormalRev -= 60;
            }
            else
            {
                isNormalRev -= 20;
            }
        }
        else
        {
            if (ExistRunner(1, offencePlayers) && ExistRunner(2, offencePlayers) &&
                    ExistRunner(3, offencePlayers))
            {
                isNormalRev -= 50;
                isNoIsolatedBase = true;
            }
            else if (ExistRunner(3, offencePlayers))
            {
                isNormalRev -= 10;
            }
            else
            {
                isNormalRev += 20;
            }
        }
        // Close games add (3 - gap) * 6, so trailing by 3 adds 36 and leading by 3 adds 0. Wider
        // gaps subtract 5 per run of lead, or add 5 per run behind.
        if(System.Math.Abs(pointGap) <= 3)
        {
            isNormalRev += (3 - pointGap) * 6;
        }
        else
        {
            isNormalRev -= pointGap * 5;
        }

        // Code 2 is rolled first against 0 to 100, then code 1, with halved skills, against 0 to
        // 50. Example: 7th inning, no outs, runner on 1st, tied, SkillBant 40, LongHit 40: rev is
        // 14 + 20 + 18 = 52, and 40 - 10 + 26 + 52 = 108 beats every roll, so 2 is returned.
        if (batter.SkillBant - batter.GetLongHit() / 4 + 26 + isNormalRev > Random.Range(0, 101))
        {
            return 2;
        }
        else if (!isNoIsolatedBase && batter.SkillBant / 2 - batter.GetLongHit() / 8 + 26 + isNormalRev > Random.Range(0, 51))
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Pickoff attempt on the lead stealable runner. Returns 0 for no attempt or no effect, 1 for
    /// an out and 2 for a wild throw; any non-zero result is logged and saved as its own entry.
    /// </summary>
    private int DoPickoff(Player throwPlayer, Player[] runners, Player[] offencePlayers, Player[] defencePlayers, bool isTop,
        bool isStealing)
    {
        Player runner = runners[0];
        if(runner == null)
        {
            return 0;
        }
        int batRev = isStealing ? 8 : 0;
        // An attempt happens when SkillPickOff + 2 is at least a 0 to 49 roll. Example:
        // SkillPickOff 18 attempts on 21 of 50 rolls.
        if( ((Pitcher)throwPlayer).SkillPickOff + 2 < Random.Range(0, 50))
        {
            return 0;
        }
        BattingResultDao resdao = new BattingResultDao();
        Player catchPlayer;
        // The receiving fielder recorded in the entry: slot 2 at 1st, slot 3 at 2nd, slot 4
        // otherwise.
        switch(runner.NowRunnerBase)
        {
            case 1:
                catchPlayer = defencePlayers[2];
                break;
            case 2:
                catchPlayer = defencePlayers[3];
                break;
            default:
                catchPlayer = defencePlayers[4];
                break;
        }
        BattingResult br = new BattingResult(BattingResult.Result.RunnerOther, BattingResult.Position.Pitcher, runner,
            catchPlayer, GameCalculateUtil.GetBaseLocation(runner.NowRunnerBase));
        br.Ining = this._ining;
        int pickOffResult = this.GetPickOffResult(throwPlayer, runner, defencePlayers, batRev);
        if(pickOffResult == 2)
        {
            // On a wild throw, the runner takes the next base only when it is empty. The runner on
            // 1st in runners[1] also moves up if 2nd is now free. A runner moving up from 3rd
            // scores below.
            if(!this.ExistRunner(runner.NowRunnerBase + 1, offencePlayers))
            {
                // 悪送球。次塁が空いている場合は1つ進む
                runner.NowRunnerBase += 1;
                br.RunnerTargetBases[runner.NowRunnerBase - 1] = runner.NowRunnerBase;
                if(runners[1] != null)
                {
                    if(runners[1].NowRunnerBase == 1 && !this.ExistRunner(2, offencePlayers))
                    {
                        runners[1].NowRunnerBase += 1;
                        br.RunnerTargetBases[runners[1].NowRunnerBase - 1] = runners[1].NowRunnerBase;
                    }
                }
            }
            br.Log = "牽制悪送球。";
            br.SubResult = BattingResult.Result.ThrowError;
        }
        else if(pickOffResult == 1)
        {
            runner.NowRunnerBase = 0;
            br.Log = "牽制死！";
        }
        // A run scored here is added to LoosePoint but not to EarnedRun.
        if(runner.NowRunnerBase >= 4)
        {
            runner.NowRunnerBase = 0;
            if(isTop)
            {
                this.pointTop++;
                this.scores[0].Points[this._ining - 1] += 1;
            }
            else
            {
                this.pointBottom++;
                this.scores[1].Points[this._ining - 1] += 1;
            }
            defencePlayers[0].PlayerRecord.LoosePoint++;
            br.Log += "一点追加！";
        }
        // The log shows the out count after the pickoff, because the caller has not yet updated
        // _outCount.
        if(pickOffResult > 0)
        {
            int outCount = pickOffResult == 1 ? (this._outCount + 1) : this._outCount;
            if(outCount < 3)
            {
                br.Log += "\n\n";
                br.Log += outCount == 0 ? "ノー" : outCount.ToString();
                br.Log += "アウトランナー" + this.GetRunnerCaseString(offencePlayers) + "\n";
            }
            else
            {
                br.Log += "\n3アウト\n";
            }
            br.Ining = this._ining;
            br.IsTop = this._isTop;
            this.battingResultList.Add(br);
            resdao.SaveResult("test", br, (Pitcher)throwPlayer, runner);
        }

        return pickOffResult;
    }

    /// <summary>
    /// Checks for a wild pitch at the current point of the appearance, for the lead runner only. A
    /// wild pitch is counted for the pitcher whenever one is thrown, but it is logged, and true is
    /// returned, only when the lead runner advanced.
    /// </summary>
    private bool CheckWildPitch(Pitcher pitcher, Catcher catcher, Player[] offencePlayers, Pitcher.BallType ballType)
    {
        Player runner = this.GetTopRunner(offencePlayers);
        if (runner == null)
        {
            return false;
        }
        BattingResultDao resdao = new BattingResultDao();
        BattingResult br = new BattingResult(BattingResult.Result.RunnerOther, BattingResult.Position.Catcher, runner,
            catcher, pitcher);
        br.Ining = this._ining;
        bool isWildPitch = false;
        // Count ball: control with condition must be at or below a -200 to 40 roll, and the
        // catcher's SkillCacth at or below a 0 to 40 roll. Example: control 30 and SkillCacth 20
        // pass on 11 of 241 and 21 of 41 rolls.
        if (ballType == Pitcher.BallType.CountBall && pitcher.GetControlWithCondition(Pitcher.BallType.CountBall) <= Random.Range(-200, 41)
            && catcher.SkillCacth <= Random.Range(0, 41))
        {
            isWildPitch = true;
        }
        string wildWalkBallName = "";
        if (ballType == Pitcher.BallType.FinishBall)
        {
            SpecialBall sp = pitcher.GetSelectBall(Pitcher.BallType.FinishBall);
            if (sp != null && sp.SpecialBallEnum != SpecialBall.BallEnum.Strate)
            {
                // A finishing breaking ball goes wild when Power + 5 minus its level beats a 0 to
                // 49 roll and the catcher fails against 0 to 45. A straight finishing ball uses
                // control + 20 - speed / 6 against a -200 to 40 roll.
                if (sp.Power + 5 - pitcher.GetSpecialBallLevelIncludeStrate(sp) > Random.Range(0, 50)
                    && catcher.SkillCacth <= Random.Range(0, 46))
                {
                    wildWalkBallName = sp.Name + "を";
                    isWildPitch = true;
                }
            }
            else
            {
                if (pitcher.GetControl() + 20 - pitcher.GetBallSpeed() / 6 <= Random.Range(-200, 41)
                    && catcher.SkillCacth <= Random.Range(0, 41))
                {
                    wildWalkBallName = "ストレートを";
                    isWildPitch = true;
                }
            }
        }
        bool succeedWildPitch = false;
        if (isWildPitch)
        {
            pitcher.PlayerRecord.CountWildPitch++;
            // Advance chance is (RunSpeedWithRusty + SkillRunTotal) out of 160 from 3rd, and out
            // of 80 from 1st or 2nd. Example: a total of 80 always advances from 1st or 2nd, and
            // half the time from 3rd.
            if ((runner.NowRunnerBase == 3 && Random.Range(0, 160) < runner.RunSpeedWithRusty + runner.SkillRunTotal) ||
                    runner.NowRunnerBase < 3 && Random.Range(0, 80) < runner.RunSpeedWithRusty + runner.SkillRunTotal)
            {
                succeedWildPitch = true;
                runner.NowRunnerBase++;
            }
            br.Log = wildWalkBallName + "ワイルドピッチ！";
            br.SubResult = BattingResult.Result.ThrowError;
            if (runner.NowRunnerBase >= 4)
            {
                runner.NowRunnerBase = 0;
                if (this._isTop)
                {
                    this.pointTop++;
                    this.scores[0].Points[this._ining - 1] += 1;
                }
                else
                {
                    this.pointBottom++;
                    this.scores[1].Points[this._ining - 1] += 1;
                }
                pitcher.PlayerRecord.LoosePoint++;
                br.Log += "一点追加！";
            }
            // When the lead runner advances, every other runner on base also moves up one base.
            foreach (Player p in offencePlayers)
            {
                if(runner.Id != p.Id)
                {
                    if(succeedWildPitch && p.NowRunnerBase > 0)
                    {
                        p.NowRunnerBase++;
                    }
                }
            }
            if (succeedWildPitch)
            {
                br.Log += "\n\n";
                br.Log += this._outCount == 0 ? "ノー" : this._outCount.ToString();
                br.Log += "アウトランナー" + this.GetRunnerCaseString(offencePlayers) + "\n";
                br.Ining = this._ining;
                br.IsTop = this._isTop;
                this.battingResultList.Add(br);
                resdao.SaveResult("test", br, pitcher, runner);
            }
        }
        

        return succeedWildPitch;
    }

    /// <summary>
    /// Resolves a steal by runners[0] as a catcher's throw; runners[1], when set, moves up one base
    /// whatever happens to runners[0]. isPlan separates a called steal from runners already running
    /// on a hit-and-run or squeeze. outCount -1 means use _outCount. Returns 0 with no runner, 1 if
    /// he is safe or advances on an error, and 2 if he is out.
    /// </summary>
    private int DoSteal(Player[] runners, Player[] offencePlayers, Player[] defencePlayers, bool isTop, bool isPlan = true, string log = "",
        int outCount = -1)
    {
        if(outCount == -1)
        {
            outCount = this._outCount;
        }
        int success = 0;
        BattingResultDao resdao = new BattingResultDao();
        if(runners[0] == null)
        {
            return success;
        }
        Player runner = runners[0];
        success = 1;
        runner.NowEnergy -= 2;
        // Head start for GetThrowResult: SkillRunTotal + 15 minus half the pitcher's SkillPickOff,
        // plus 10 against a school matching CounteredRivalId. Example: SkillRunTotal 25 and
        // SkillPickOff 20 give 30.
        int pickOff = ((Pitcher)defencePlayers[0]).SkillPickOff / 2;
        int stealSpeed = runner.SkillRunTotal + 15 - pickOff;
        if (runner.SchoolBelong.CounteredRivalId == defencePlayers[0].SchoolBelong.Id)
        {
            stealSpeed += 10;
        }
        int beforeBase = runner.NowRunnerBase;
        // Fielder slot 1 throws from position location 2 to the runner's next base.
        BattingResult br = this.GetThrowResult(defencePlayers[1], runner, GameCalculateUtil.GetPositionLocation(2), stealSpeed, defencePlayers, runner);
        br.RunnerTargetBases[beforeBase] = beforeBase + 1;
        br.Pitcher = (Pitcher)defencePlayers[0];

        // Ground from GetThrowResult becomes RunnerOut, and Hit becomes RunnerSuccess.
        if(br.ResultKind == BattingResult.Result.Ground)
        {
            br.ResultKind = BattingResult.Result.RunnerOut;
        }
        if (br.ResultKind == BattingResult.Result.Hit)
        {
            br.ResultKind = BattingResult.Result.RunnerSuccess;
        }
        br.Ining = this._ining;
        br.Log = log;
        if (isPlan)
        {
            br.Log += "ランナー走った！";
        }
        else
        {
            br.Log += "ランナーはスタートを切っている。";
        }

        if(br.ResultKind == BattingResult.Result.RunnerOut && runner.NowRunnerBase == 3)
        {
            runner.NowRunnerBase = 0;
            success = 2;
            br.Log += "ホームタッチアウト！";
        }
        else if (br.ResultKind == BattingResult.Result.ThrowError)
        {
            br.ResultKind = BattingResult.Result.RunnerSuccess;
            int toBase = runner.NowRunnerBase + 1;
            if (!ExistRunner(runner.NowRunnerBase + 2, offencePlayers))
            {
                runner.NowRunnerBase += 2;
                br.RunnerTargetBases[beforeBase] = beforeBase + 2;
            }
            else
            {
                runner.NowRunnerBase++;
            }
            br.Log += GameDictionalies.GetBaseStr(toBase) + "への送球エラー。";
            br.SubResult = BattingResult.Result.ThrowError;
            defencePlayers[1].PlayerRecord.CountError++;
        }
        else if (br.ResultKind == BattingResult.Result.RunnerOut && runner.Id == runners[0].Id)
        {
            runner.NowRunnerBase = 0;
            success = 2;
            br.Log += "タッチアウト！";
        }
        else
        {
            // A safe steal advances the runner and counts a steal; during a tournament it also
            // adds 2 ScoutPointBat.
            runner.NowRunnerBase++;
            runner.PlayerRecord.CountSteal++;
            if(GameData.IsTournamentNow())
            {
                runner.PlayerRecord.ScoutPointBat += 2;
            }
            if (isPlan)
            {
                br.Log += "盗塁成功！";
            }
            else
            {
                br.Log += "結果的に盗塁成功。";
            }
        }
        if(runner.NowRunnerBase >= 4)
        {
            runner.NowRunnerBase = 0;
            if(isTop)
            {
                this.pointTop++;
                this.scores[0].Points[this._ining - 1] += 1;
            }
            else
            {
                this.pointBottom++;
                this.scores[1].Points[this._ining - 1] += 1;
            }
            
            defencePlayers[0].PlayerRecord.LoosePoint++;
            if (this._outCountReal < 3)
            {
                defencePlayers[0].PlayerRecord.EarnedRun++;
            }
            br.Log += "一点追加！";
        }
        // The trailing runner advances and is credited with a steal even when the lead runner is
        // out.
        if (success > 0)
        {
            if(runners[1] != null)
            {
                Player secondRunner = runners[1];
                secondRunner.NowEnergy -= 2;
                secondRunner.NowRunnerBase++;
                secondRunner.PlayerRecord.CountSteal++;
                br.RunnerTargetBases[secondRunner.NowRunnerBase - 1] = secondRunner.NowRunnerBase;
            }
        }
        // This local outCount is used only for the log; the caller adds the out to its own count.
        if(success == 2)
        {
            outCount++;
        }
        if(outCount < 3)
        {
            br.Log += "\n\n";
            br.Log += outCount == 0 ? "ノー" : outCount.ToString();
            br.Log += "アウトランナー" + this.GetRunnerCaseString(offencePlayers) + "\n";
            if(this._operationErrored)
            {
                br.Log += "バッター追い込まれた。\n";
            }
        }
        else
        {
            br.Log +="\n3アウト\n";
        }

        br.Ining = this._ining;
        br.IsTop = this._isTop;
        this.battingResultList.Add(br);
        resdao.SaveResult("test", br, (Pitcher)defencePlayers[0], runner);
        
        return success;
    }

    /// <summary>
    /// Throws the fielder's ball at a tagging runner with no head start. The throw's last ball
    /// process and the runner are added to the original result. Returns false if the runner was put
    /// out; GetThrowResult has then already cleared his base.
    /// </summary>
    private bool DoTouchUp(Player runner, Player throwFielder, BattingResult orgResult, Player[] defencePlayers)
    {
        BattingResult br2 = this.GetThrowResult(throwFielder, runner,
                                    orgResult.BallLocation, 0, defencePlayers, runner);
        orgResult.BallProcessList.Add(br2.BallProcessList[br2.BallProcessList.Count - 1]);
        orgResult.TouchUpRunners.Add(runner);
        
        br2.Pitcher = (Pitcher)defencePlayers[0];
        if (br2.ResultKind == BattingResult.Result.Ground)
        {
            br2.ResultKind = BattingResult.Result.RunnerOut;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the base a runner reaches on a hit, with 0 meaning he was thrown out, and records it
    /// in RunnerTargetBases. targetBase is the base reached safely, and a deciding throw tests
    /// whether he also takes targetBase + 1. runnerIndex 0 is the first runner handled on the play;
    /// later runners skip the real fielder's throw outcome.
    /// </summary>
    private int GetHitBase(BattingResult result, Player runner, bool isAndRun, int runnerIndex, Player[] offencePlayers,
        Player[] defencePlayers)
    {
        int targetBase = runner.NowRunnerBase + 1;
        Player middlePlayer = null;
        Player finalPlayer = defencePlayers[3];
        int isHaveFocus = 0;
        if (isAndRun)
        {
            isHaveFocus = 40;
        }
        // Running against a school matching CounteredRivalId adds 15.
        if(runner.SchoolBelong.CounteredRivalId == result.BallHolder.SchoolBelong.Id)
        {
            isHaveFocus += 15;
        }
        // Cases are keyed on the runner's current base, with 0 for the batter.
        switch (runner.NowRunnerBase)
        {
            case 1:// 1塁走者
                // From 1st: deep and line hits make 3rd safe, with a relay through slot 5 (slot 3
                // on the right side). Outfield singles make 2nd safe, with +40 to Right and +20 to
                // Center. Infield hits end at 2nd.
                if(result.BallPosition == BattingResult.Position.CenterRight || result.BallPosition == BattingResult.Position.RightLine
                    || result.BallPosition == BattingResult.Position.RightOver || result.BallPosition == BattingResult.Position.CenterLeft
                    || result.BallPosition == BattingResult.Position.CenterOver || result.BallPosition == BattingResult.Position.LeftLine
                    || result.BallPosition == BattingResult.Position.Leftover)
                {
                    if(result.BallPosition == BattingResult.Position.RightLine || result.BallPosition == BattingResult.Position.RightOver)
                    {
                        middlePlayer = defencePlayers[3];
                        finalPlayer = defencePlayers[5];
                    }
                    else
                    {
                        middlePlayer = defencePlayers[5];
                    }
                    targetBase = runner.NowRunnerBase + 2;
                }
                else if(result.BallPosition == BattingResult.Position.Right)
                {
                    isHaveFocus += 40;
                    targetBase = runner.NowRunnerBase + 1;
                }
                else if(result.BallPosition == BattingResult.Position.Center)
                {
                    isHaveFocus += 20;
                    targetBase = runner.NowRunnerBase + 1;
                }
                else if(result.BallPosition == BattingResult.Position.Left)
                {
                    targetBase = runner.NowRunnerBase + 1;
                }
                else
                {
                    result.RunnerTargetBases[runner.NowRunnerBase] = 2;
                    return 2;
                }
                // With two outs and the ball out of the infield, the runner from 1st gains 40
                // more.
                if(this._outCount == 2 && !this.IsInfield(result.BallPosition))
                {
                    isHaveFocus += 40;
                }
                break;
            case 2: // 2塁走者
                // From 2nd: deep and line hits score outright. Outfield singles make 3rd safe and
                // test home, with +70 on two outs, otherwise +30 to Right or Center and +10 to
                // Left. Infield hits stop at 3rd.
                if (result.BallPosition == BattingResult.Position.CenterRight || result.BallPosition == BattingResult.Position.RightLine
                    || result.BallPosition == BattingResult.Position.RightOver || result.BallPosition == BattingResult.Position.CenterLeft
                    || result.BallPosition == BattingResult.Position.CenterOver || result.BallPosition == BattingResult.Position.LeftLine
                    || result.BallPosition == BattingResult.Position.Leftover)
                {
                    result.Log += "\n2塁ランナーホームイン！";
                    result.RunnerTargetBases[runner.NowRunnerBase] = 4;
                    return 4;
                }
                else if(result.BallPosition == BattingResult.Position.Right || result.BallPosition == BattingResult.Position.Center
                    || result.BallPosition == BattingResult.Position.Left)
                {
                    if (this._outCount == 2)
                    {
                        isHaveFocus += 70;
                    }
                    else if(result.BallPosition == BattingResult.Position.Right || result.BallPosition == BattingResult.Position.Center)
                    {
                        isHaveFocus += 30;
                    }
                    else
                    {
                        isHaveFocus += 10;
                    }
                    targetBase = 3;
                }
                else
                {
                    result.RunnerTargetBases[runner.NowRunnerBase] = 3;
                    return 3;
                }
                break;
            case 3: // 3塁ランナー
                // A runner from 3rd always scores on a hit.
                result.Log += "\n3塁ランナーホームイン！";
                result.RunnerTargetBases[runner.NowRunnerBase] = 4;
                return 4;
            default:// バッター走者
                // Batter-runner: the head start restarts at 0, dropping any and-run and rival
                // bonuses. Line and deep hits make 2nd safe and test 3rd, with 10 to 50 extra;
                // everything else is a single.
                isHaveFocus = 0;
                if(result.BallPosition == BattingResult.Position.RightLine || result.BallPosition == BattingResult.Position.RightOver)
                {
                    isHaveFocus += 50;
                    middlePlayer = defencePlayers[3];
                    finalPlayer = defencePlayers[5];
                    targetBase = 2;
                }
                else if(result.BallPosition == BattingResult.Position.CenterRight)
                {
                    isHaveFocus += 50;
                    middlePlayer = defencePlayers[5];
                    targetBase = 2;
                }
                else if(result.BallPosition == BattingResult.Position.CenterOver || result.BallPosition == BattingResult.Position.LeftLine
                    || result.BallPosition == BattingResult.Position.Leftover)
                {
                    isHaveFocus += 20;
                    middlePlayer = defencePlayers[5];
                    targetBase = 2;
                }
                else if(result.BallPosition == BattingResult.Position.CenterLeft)
                {
                    isHaveFocus += 10;
                    middlePlayer = defencePlayers[5];
                    targetBase = 2;
                }
                else
                {
                    result.RunnerTargetBases[0] = 1;
                    return 1;
                }
                break;
        }
        // Every path reaching this point has targetBase 2 or 3, so the receiver becomes slot 4 or
        // slot 1, replacing any earlier finalPlayer choice.
        if(targetBase == 3)
        {
            finalPlayer = defencePlayers[1];
        }
        else if(targetBase == 2)
        {
            finalPlayer = defencePlayers[4];
        }
        // The first throw test uses a new Player with the ThrowPow of a random slot from 6 to 8
        // minus 5, RunSpeed 70 and SkillOutField 20, placed at the ball holder's position.
        Player dummy = new Player();
        dummy.ThrowPow = defencePlayers[Random.Range(6, 9)].ThrowPow - 5;
        dummy.RunSpeed = 70;
        dummy.SkillOutField = 20;
        dummy.PositionInGame = result.BallHolder.PositionInGame;
        dummy.Rusty = 0;
        Player firstCatcher = result.BallHolder;
        float processTime = 0;
        Vector2 firstLocation = result.BallLocation;
        // With a relay, the ball goes to a point 51% of the way from the ball to the next base,
        // shifted by (-2, -2). processTime adds the holder's run to the ball, the throw to the
        // relay and 2 / (relay DefenceInGamePosition + 2) for the handoff, and the relay becomes
        // the thrower.
        if (middlePlayer != null)
        {
 
            Vector2 middleTarget = (Vector2.Lerp(result.BallLocation, GameCalculateUtil.GetBaseLocation(targetBase + 1), 0.51f)) + new Vector2(-2, -2);
            processTime = (GameCalculateUtil.GetPositionLocation(firstCatcher.PositionInGame) - firstLocation).magnitude /
                (firstCatcher.RunSpeedWithRusty + firstCatcher.DefenceInGamePosition - 30) ;
            float firstReceiveTime = Vector2.Distance(firstLocation, middleTarget) / (firstCatcher.DefenceInGamePosition + firstCatcher.ThrowPowWithRusty);
            processTime = (2f / (middlePlayer.DefenceInGamePosition + 2f)) + processTime + firstReceiveTime;
            firstCatcher = middlePlayer;
            firstLocation = middleTarget;
            // Ball processes are added only while the list has at most one entry, so only the
            // first runner handled on a play adds them.
            if(result.BallProcessList.Count <= 1)
            {
                
                BattingResult.BallProcess bp = new BattingResult.BallProcess(result.BallHolder, middleTarget, 35f / (result.BallHolder.ThrowPowWithRusty + 30f), result.BallHolder);
                result.BallProcessList.Add(bp);
                BattingResult.BallProcess bp2 = new BattingResult.BallProcess(middlePlayer, GameCalculateUtil.GetBaseLocation(targetBase + 1), 30f / (middlePlayer.ThrowPowWithRusty + 25f), middlePlayer);
                result.BallProcessList.Add(bp2);
            }
        }
        else
        {
            if(result.BallProcessList.Count <= 1)
            {
                BattingResult.BallProcess bp = new BattingResult.BallProcess(result.BallHolder, GameCalculateUtil.GetBaseLocation(targetBase + 1), 0, null);
                result.BallProcessList.Add(bp);
            }
        }
        
        // Both tests aim at targetBase + 1 with a head start of isHaveFocus * 2 / 5 - 10 and a
        // random loss of 0.03 to 0.3 (isHaveFocus 40 gives 6). CheckThrow returns 0 when the throw
        // beats the runner, 1 when he is safe and 2 for a throw error.
        int catchResult = this.CheckThrow(dummy, runner, finalPlayer, null, result.BallLocation, targetBase + 1, 
            isHaveFocus * 2 / 5 - 10, catchTime: 0, UnityEngine.Random.Range(0.03f, 0.3f));
        int catchResult2 = this.CheckThrow(firstCatcher, runner, finalPlayer, null, firstLocation, targetBase + 1, 
            isHaveFocus * 2 / 5 - 10, catchTime: processTime, UnityEngine.Random.Range(0.03f, 0.3f));
        // Runners after the first count as safe on the second test, but stop at targetBase when
        // the next base is taken, unless that base is home.
        if (runnerIndex > 0)
        {
            catchResult2 = 1;
            if (this.ExistRunner(targetBase + 1, offencePlayers) && targetBase != 3)
            {
                result.RunnerTargetBases[runner.NowRunnerBase] = targetBase;
                return targetBase;
            }
        }
        // A 0 on the first test keeps the runner at targetBase. Otherwise the real throw decides:
        // an error gives two extra bases on a coin flip and a safe result gives one. Every other
        // case, including the losing half of that coin flip, is a tag-out.
        if (catchResult == 0)
        {
            result.RunnerTargetBases[runner.NowRunnerBase] = targetBase;
            return targetBase;
        }
        else
        {
            if (catchResult2 == 2 && UnityEngine.Random.Range(0, 2) == 0)
            {
                result.Log += "\n送球が手間取り";
                targetBase += 2;
            }
            else if(catchResult2 == 1)
            {
                targetBase++;
            }
            else
            {
                // A tag-out rewrites the last ball process so that it ends at the base where he
                // was thrown out.
                result.Log += "\n積極的走塁が裏目になって";
                result.RunnerTargetBases[runner.NowRunnerBase] = targetBase + 1;
                if(result.BallProcessList.Count > 0)
                {
                    BattingResult.BallProcess bp;
                    if (middlePlayer != null)
                    {
                        bp = new BattingResult.BallProcess(middlePlayer, GameCalculateUtil.GetBaseLocation(targetBase + 1), 30f / (result.BallHolder.ThrowPowWithRusty + 25f), firstCatcher);
                    }
                    else
                    {
                        bp = new BattingResult.BallProcess(result.BallHolder, GameCalculateUtil.GetBaseLocation(targetBase + 1), 1, firstCatcher);
                    }
                        
                    result.BallProcessList[result.BallProcessList.Count - 1] = bp;
                }
                return 0;
            }
        }
        // ランナーホームイン
        if(targetBase == 4)
        {
            string runnerName;
            if(runner.NowRunnerBase != 0)
            {
                runnerName = runner.NowRunnerBase + "塁";
            }
            else
            {
                runnerName = "バッター";
            }
            result.Log += "\n" + runnerName + "ランナーホームイン！";
        }
        result.RunnerTargetBases[runner.NowRunnerBase] = targetBase;
        return targetBase;
    }
    
    /// <summary>
    /// Affects only the player's own roster from GameData.
    /// </summary>
    private void SetInitLastPositions()
    {
        foreach (Player p in GameData.GetMyPlayers())
        {
            p.LastPositionInGame = 0;
        }
    }

    /// <summary>
    /// Players not on the field keep their previous LastPositionInGame.
    /// </summary>
    public void SetLastPositions()
    {
        foreach (Player p in GameData.GetMyPlayers())
        {
            if (p.PositionInGame > 0)
            {
                p.LastPositionInGame = p.PositionInGame;
            }
        }
    }

    /// <summary>
    /// Pitcher, Catcher and the four infield positions count as infield.
    /// </summary>
    private bool IsInfield(BattingResult.Position position)
    {
        if(position == BattingResult.Position.Pitcher || position == BattingResult.Position.Catcher ||
            position == BattingResult.Position.First || position == BattingResult.Position.Second ||
            position == BattingResult.Position.Third || position == BattingResult.Position.Short)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// BatHand 2 takes the value opposite the pitcher's ThrowHand: ThrowHand 0 gives 1, and 1 gives
    /// 0.
    /// </summary>
    public int GetTmpBatHand(Player batter, Player pitcher)
    {
        if(batter.BatHand != 2)
        {
            return batter.BatHand;
        }
        else
        {
            return 1 - pitcher.ThrowHand;
        }
    }

    /// <summary>
    /// Maps the nine fielding positions to slots 0 to 8; any other BallPosition returns null.
    /// </summary>
    private Player GetDefencePlayer(BattingResult result, Player[] defencePlayers)
    {
        Player defencePlayer = null;
        if (result.BallPosition == BattingResult.Position.Pitcher)
        {
            defencePlayer = defencePlayers[0];
        }
        else if (result.BallPosition == BattingResult.Position.Catcher)
        {
            defencePlayer = defencePlayers[1];
        }
        else if (result.BallPosition == BattingResult.Position.First)
        {
            defencePlayer = defencePlayers[2];
        }
        else if (result.BallPosition == BattingResult.Position.Second)
        {
            defencePlayer = defencePlayers[3];
        }
        else if (result.BallPosition == BattingResult.Position.Third)
        {
            defencePlayer = defencePlayers[4];
        }
        else if (result.BallPosition == BattingResult.Position.Short)
        {
            defencePlayer = defencePlayers[5];
        }
        else if (result.BallPosition == BattingResult.Position.Left)
        {
            defencePlayer = defencePlayers[6];
        }
        else if (result.BallPosition == BattingResult.Position.Center)
        {
            defencePlayer = defencePlayers[7];
        }
        else if (result.BallPosition == BattingResult.Position.Right)
        {
            defencePlayer = defencePlayers[8];
        }
        return defencePlayer;
    }

    /// <summary>
    /// Advances runners from 3rd down to 1st for one batting result, then scores runners at 4 or
    /// beyond and credits the RBI. Only runners with IsTryNextBase set are moved. Returns false if
    /// a runner was put out.
    /// </summary>
    private bool DoRun(Player[] offencePlayers, BattingResult result, bool isTop, Player[] defencePlayers, bool isAndRun)
    {
        Player defencePlayer = this.GetDefencePlayer(result, defencePlayers);
        bool isSafe = true;
        bool isTouchedUp = false;
        int runIndex = 0;
        for (int i = 3; i > 0; i--)
        {
            // After a runner is out, the loop stops when this._outCount, still the count from
            // before this appearance, is 2 or more.
            if(!isSafe && this._outCount >= 2)
            {
                break;
            }
            Player runner = null;
            // One runner per base: the first match in array order.
            foreach (Player p in offencePlayers)
            {
                if (p.NowRunnerBase == i && p.IsTryNextBase)
                {
                    runner = p;
                    break;
                }
            }

            if (runner != null)
            {
                switch (result.ResultKind)
                {
                    case BattingResult.Result.Ground:
                    case BattingResult.Result.Ball4Self:
                    case BattingResult.Result.Ball4:
                    case BattingResult.Result.DeadBall:
                    case BattingResult.Result.Error:
                        runner.NowRunnerBase += 1;
                        runner.NowEnergy -= 2;
                        break;
                    case BattingResult.Result.ThrowError:
                        // Throwing error: one base if the fielder's SkillInField beats a 0 to 39
                        // roll, otherwise two; with no mapped fielder, always two.
                        if(defencePlayer != null && defencePlayer.SkillInField > UnityEngine.Random.Range(0, 40))
                        {
                            runner.NowRunnerBase += 1;
                        }
                        else
                        {
                            runner.NowRunnerBase += 2;
                        }
                        runner.NowEnergy -= 2;
                        break;
                    case BattingResult.Result.Hit:
                        if (isAndRun)
                            result.Log += "エンドランがかかっていた。";
                        int orgbase = runner.NowRunnerBase;
                        int tmpbase = this.GetHitBase(result, runner, isAndRun, runIndex, offencePlayers, defencePlayers);
                        
                        runner.NowRunnerBase = tmpbase;
                        runner.NowEnergy -= 2;
                        if (runner.NowRunnerBase == 0)
                        {
                            result.Log += orgbase + "塁ランナータッチアウト！\n";
                            isSafe = false;
                        }
                        break;
                    case BattingResult.Result.HomeRun:
                        // Adding 4 puts every runner at 5 or beyond, which RunToPoint then scores.
                        runner.NowRunnerBase += 4;
                        break;
                    // Tag-ups happen only on flies to Left, Center or Right. From 3rd, a runner
                    // goes when RunSpeed plus the distance to his next base exceeds 130. From 2nd
                    // he goes under the same rule, or after the runner ahead tagged, but only with
                    // 3rd empty. Example: RunSpeed 60 and distance 75 give 135.
                    case BattingResult.Result.Fly:
                        if (result.BallPosition == BattingResult.Position.Left || result.BallPosition == BattingResult.Position.Center
                            || result.BallPosition == BattingResult.Position.Right)
                        {
                            float distance = Vector2.Distance(result.BallLocation, GameCalculateUtil.GetBaseLocation(runner.NowRunnerBase + 1));
                            if ((runner.NowRunnerBase == 3 && runner.RunSpeed + distance > 130) ||
                                    runner.NowRunnerBase == 2 && (runner.RunSpeed + distance > 130 || isTouchedUp) && !this.ExistRunner(3, offencePlayers))
                            {
                                // A runner tagging after another runner does not draw a throw of
                                // his own.
                                if (isTouchedUp || this.DoTouchUp(runner, defencePlayer, result, defencePlayers))
                                {
                                    runner.NowRunnerBase++;
                                    if (runner.NowRunnerBase == 4)
                                    {
                                        result.Log += runner.NameFirst + "がタッチアップで生還！";
                                        result.IsSacrifice = true;
                                    }
                                    else
                                    {
                                        result.Log += runner.NameFirst + "がタッチアップで進塁。";
                                    }
                                }
                                else
                                {
                                    isSafe = false;
                                    result.Log += defencePlayer.NameFirst + "がタッチアップのランナーを刺した！";
                                }
                                isTouchedUp = true;
                                runner.NowEnergy -= 2;
                            }

                        }
                        break;
                }
                runIndex++;

            }
        }
        // The RBI goes to whoever is at the current order index.
        int addedLooseRun = this.RunToPoint(isTop, offencePlayers);
        defencePlayers[0].PlayerRecord.LoosePoint += addedLooseRun;
        if (this._outCountReal < 3)
        {
            defencePlayers[0].PlayerRecord.EarnedRun += addedLooseRun;
        }

        int targetpos = isTop ? nowBatterTop : nowBatterBottom;
        offencePlayers[targetpos].PlayerRecord.Rbi += addedLooseRun;
        return isSafe;
    }

    /// <summary>
    /// Clears every runner at 4 or beyond and scores each one in the totals and in the current
    /// inning slot; returns the number of runs.
    /// </summary>
    private int RunToPoint(bool isTop, Player[] offencePlayers)
    {
        int pointCount = 0;
        foreach (Player p in offencePlayers)
        {

            if (p.NowRunnerBase >= 4)
            {
                p.NowRunnerBase = 0;
                if (isTop)
                {
                    this.pointTop++;
                    this.scores[0].Points[this._ining - 1] += 1;
                }
                else
                {
                    this.pointBottom++;
                    this.scores[1].Points[this._ining - 1] += 1;
                }
                pointCount++;
            }
        }
        return pointCount;
    }

    /// <summary>
    /// Slot 0 gets the most advanced runner; slot 1 gets a runner on 1st only when someone else
    /// leads.
    /// </summary>
    private Player[] GetStealableRunner(Player[] offencePlayers)
    {
        Player[] returnRunners = new Player[2];
        for (int i = 3; i >= 1; i--)
        {
            foreach (Player p in offencePlayers)
            {
                if (p.NowRunnerBase == i)
                {
                    if (returnRunners[0] == null)
                    {
                        returnRunners[0] = p;
                    }
                    else
                    {
                        if (p.NowRunnerBase == 1)
                            returnRunners[1] = p;
                    }
                }
            }
        }
        return returnRunners;
    }

    /// <summary>
    /// Picks steal runners from those on 1st or 2nd whose next base is empty. Without a batting
    /// order, RunSpeedWithRusty / 1.5 + SkillRunTotal + 10 (20 less from 2nd) must beat catcher
    /// ThrowPow / 1.5 + SkillCacth / 2 + pitcher SkillPickOff / 2 + a 0 to 14 roll; a Steal order
    /// always sends him. The last qualifying player in array order wins. Example: 70 against 65 +
    /// roll runs on 5 of 15 rolls.
    /// </summary>
    private Player[] GetStealingRunner(Player[] offencePlayers, Pitcher pitcher, Catcher catcher, Operation operation)
    {
        Player[] returnRunners = new Player[2];
        foreach (Player p in offencePlayers)
        {
            // Runners on 3rd never steal here.
            if (p.NowRunnerBase != 0 && p.NowRunnerBase != 3 && !this.ExistRunner(p.NowRunnerBase + 1, offencePlayers))
            {
                if (p.NowRunnerBase == 1 || p.NowRunnerBase == 2)
                {
                    int revider = 0;
                    if (p.NowRunnerBase == 2)
                    {
                        revider -= 20;
                    }
                    if (!this.IsOffenceOperation(operation) &&
                        p.RunSpeedWithRusty / 1.5 + p.SkillRunTotal + 10 + revider > catcher.ThrowPow / 1.5 + catcher.SkillCacth / 2 + pitcher.SkillPickOff / 2
                        + Random.Range(0, 15))
                    {
                        returnRunners[0] = p;
                    }
                    if(operation == Operation.Steal)
                    {
                        returnRunners[0] = p;
                    }
                }
            }
        }
        // A steal from 2nd takes the runner on 1st along.
        if (returnRunners[0] != null)
        {
            if (returnRunners[0].NowRunnerBase == 2)
            {
                foreach (Player p in offencePlayers)
                {
                    if (p.NowRunnerBase == 1)
                    {
                        returnRunners[1] = p;
                        break;
                    }
                }
            }
        }
        return returnRunners;
    }
     
    /// <summary>
    /// On flies and liners, returns a runner who strayed off his base: any runner on an and-run
    /// play, otherwise one whose SkillRunTotal + 20 is below a 0 to 59 roll. The last such runner
    /// in array order is returned.
    /// </summary>
    private Player GetMissingRunner(Player[] offencePlayers, BattingResult.Result resultKind, bool isAndRun)
    {
        Player returnRunner = null;
        if(resultKind != BattingResult.Result.Liner && resultKind != BattingResult.Result.Fly)
        {
            return null;
        }
        foreach (Player p in offencePlayers)
        {
            if (p.NowRunnerBase != 0)
            {
                if (isAndRun || p.SkillRunTotal + 20 < Random.Range(0, 60))
                {
                    returnRunner = p;
                }
            }
        }
        return returnRunner;
    }

    /// <summary>
    /// Builds the list of occupied bases, such as "1-3", followed by a suffix. The only list 5 or
    /// more characters long is "1-2-3", which has its own text, and empty bases have another.
    /// </summary>
    private string GetRunnerCaseString(Player[] offencePlayers)
    {
        string runnerString = "";
        for (int i = 1; i <= 3; i++)
        {
            if (this.ExistRunner(i, offencePlayers))
            {
                runnerString += runnerString.Length == 0 ? i.ToString() : "-" + i;
            }
        }
        if (runnerString.Length == 0)
        {
            runnerString = "なし。";
        }
        else if (runnerString.Length >= 5)
        {
            runnerString = "満塁。";
        }
        else
        {
            runnerString += "塁。";
        }
        return runnerString;
    }

    /// <summary>
    /// Top two runners by base, highest first. Example: with array order 1st, 3rd, 2nd, the
    /// 1st-base runner takes slot 0, the 3rd-base runner pushes him to slot 1, and then the
    /// 2nd-base runner replaces him in slot 1 as the higher trailing base.
    /// </summary>
    private Player[] GetTop2Runner(Player[] offencePlayers)
    {
        Player[] runners = new Player[2];
        foreach (Player p in offencePlayers)
        {
            if (p.NowRunnerBase != 0)
            {
                if(runners[0] == null)
                {
                    runners[0] = p;
                }
                else if(runners[0].NowRunnerBase < p.NowRunnerBase)
                {
                    runners[1] = runners[0];
                    runners[0] = p;
                }
                if(runners[0].NowRunnerBase > p.NowRunnerBase)
                {
                    if (runners[1] == null || runners[1].NowRunnerBase < p.NowRunnerBase)
                    {
                        runners[1] = p;
                    }
                }
            }
        }
        return runners;
    }

    /// <summary>
    /// Most advanced runner, or null when the bases are empty.
    /// </summary>
    private Player GetTopRunner(Player[] offencePlayers)
    {
        Player topRunner = null;
        foreach (Player p in offencePlayers)
        {
            if (p.NowRunnerBase != 0)
            {
                if(topRunner == null || topRunner.NowRunnerBase < p.NowRunnerBase)
                {
                    topRunner = p;
                }
            }
        }
        return topRunner;
    }

    /// <summary>
    /// True when any of 1st, 2nd or 3rd is occupied.
    /// </summary>
    public bool ExistRunner(Player[] offencePlayers)
    {
        return ExistRunner(1, offencePlayers) || ExistRunner(2, offencePlayers) || ExistRunner(3, offencePlayers);
    }

    private bool ExistRunner(int baseInt, Player[] offencePlayers)
    {
        foreach (Player p in offencePlayers)
        {
            if (p.NowRunnerBase == baseInt)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the runner is not forced: from 2nd when 1st is empty, and from 3rd when 1st or 2nd
    /// is empty. Batters and runners on 1st return false, so they count as forced.
    /// </summary>
    private bool IsBackBaseEmpty(Player runner, bool[] condition)
    {
        if (runner.NowRunnerBase <= 1)
        {
            return false;
        }
        if (runner.NowRunnerBase == 3)
        {
            return !condition[0] || !condition[1];
        }
        return !condition[0];
    }

    /// <summary>
    /// Index 0 to 2 is true when 1st to 3rd is occupied; batters and scored runners are ignored.
    /// </summary>
    private bool[] CreateBaseRunnerCondition(Player[] offencePlayers)
    {
        bool[] condition = new bool[3];
        foreach (Player p in offencePlayers)
        {
            if (p.NowRunnerBase > 0 && p.NowRunnerBase < 4)
            {
                condition[p.NowRunnerBase - 1] = true;
            }
        }
        return condition;

    }

    /// <summary>
    /// The occupancy snapshot is taken before anyone moves, so only forced runners advance.
    /// Example: with runners on 1st and 3rd, 1st moves to 2nd and 3rd stays; with the bases loaded,
    /// all move and one run scores.
    /// </summary>
    private int DoWalk(Player[] offencePlayers, bool isTop)
    {
        int loosePoint = 0;
        bool[] condition = this.CreateBaseRunnerCondition(offencePlayers);
        foreach (Player r in offencePlayers)
        {
            if (r.NowRunnerBase != 0)
            {
                if (!this.IsBackBaseEmpty(r, condition))
                {
                    r.NowRunnerBase++;
                }
            }
        }
        foreach (Player r in offencePlayers)
        {
            if (r.NowRunnerBase >= 4)
            {
                r.NowRunnerBase = 0;
                if (isTop)
                {
                    this.pointTop++;
                    this.scores[0].Points[this._ining - 1] += 1;
                }
                else
                {
                    this.pointBottom++;
                    this.scores[1].Points[this._ining - 1] += 1;
                }
                loosePoint++;
            }
        }
        return loosePoint;
    }
        
    /// <summary>
    /// Returns false when the pitcher should be relieved. With under one counted half and under two
    /// runners allowed, it passes. From the 7th inning with no outs, energy below 35% of
    /// ToughnessWithRusty fails; otherwise more than 20% passes.
    /// </summary>
    private bool CheckPitcherCondition(Pitcher pitcher)
    {
        if (myPitcherIning < 1 && myPitcherMakeRunner < 2)
        {
            return true;
        }
        if (this._ining >= 7 && this._outCount == 0 && ((float)pitcher.NowEnergy / (float)pitcher.ToughnessWithRusty) * 100 < 35)
        {
            return false;
        }
        return ((float)pitcher.NowEnergy / (float)pitcher.ToughnessWithRusty) * 100 > 20;
    }

    /// <summary>
    /// Returns the new pitcher, already placed in slot 0 and in the batting order, or null when no
    /// change is made. Nobody is changed while energy stays above tiredRate percent. A pitcher with
    /// more than 5 energy also stays until his side's inning and runner counters pass their limits.
    /// </summary>
    private Pitcher DoChangePitcher(Player[] defencePlayers, List<Player> allPlayers, bool isMyPlayer)
    {
        Pitcher pitcher = ((Pitcher)defencePlayers[0]);
        // tiredRate is 20 for the player's side, 40 for an opposing starter and 60 for an opposing
        // reliever. Example: energy 30 of 100 keeps a controlled-side pitcher, but lets an
        // opposing starter be considered.
        int tiredRate = 20;
        if (isMyPlayer == false)
        {
            if (pitcher.IsStarter)
            {
                tiredRate = 40;
            }
            else
            {
                tiredRate = 60;
            }
        }
        if (pitcher.NowEnergy * 100 / pitcher.ToughnessWithRusty > tiredRate)
        {
            return null;
        }
        // With more than 5 energy left, an opposing starter stays until at least 4 halves and more
        // than 6 runners, and a reliever until 2 halves and more than 3. The player's side stays
        // until 6 halves and 10 runners.
        if (pitcher.NowEnergy > 5)
        {
            if (isMyPlayer == false && pitcher.IsStarter)
            {
                if (otherPitcherIning < 4 || otherPitcherMakeRunner <= 6)
                {
                    return null;
                }
            }
            if (isMyPlayer == false && pitcher.IsStarter == false)
            {
                if (otherPitcherIning < 2 || otherPitcherMakeRunner <= 3)
                {
                    return null;
                }
            }
            if (isMyPlayer == true)
            {
                if (myPitcherIning < 6 || myPitcherMakeRunner < 10)
                {
                    return null;
                }
            }
        }
        // Eligible candidates are still in the game (not -1), not injured, not IsSabotage and at
        // 20% energy or more, and each is cast to Pitcher. While the current choice has 5 energy
        // or less, any eligible candidate replaces him; otherwise a candidate must score higher on
        // control * 3 / 2 + speed + SpecialBallTotal.
        foreach (Player p in allPlayers)
        {
            if (p.PositionInGame != -1 && !p.IsInjury && !p.IsSabotage && (float)p.NowEnergy / (float)p.ToughnessWithRusty * 100 >= 20)
            {
                Pitcher candidate = (Pitcher)p;
                if (pitcher.NowEnergy <= 5)
                {
                    pitcher = (Pitcher)p;
                }
                else if (candidate.GetControlWithCondition(Pitcher.BallType.CountBall) * 3 / 2 + candidate.GetBallSpeedWithCondition() + candidate.SpecialBallTotal >
                    pitcher.GetControlWithCondition(Pitcher.BallType.CountBall) * 3 / 2 + pitcher.GetBallSpeedWithCondition() + pitcher.SpecialBallTotal)
                {
                    pitcher = candidate;
                }
            }
        }
        // The current pitcher can win his own comparison, which means no change.
        if (pitcher.Id == defencePlayers[0].Id)
        {
            return null;
        }
        // A fielder already on the field swaps slots with the old pitcher. A bench player takes
        // the old pitcher's order slot, and the old pitcher is removed with -1. During a top half
        // the fielding side bats in bottomOrders, hence the crosswise update.
        if (pitcher.PositionInGame > 0)
        {
            defencePlayers[pitcher.PositionInGame - 1] = defencePlayers[0];
            defencePlayers[pitcher.PositionInGame - 1].PositionInGame = pitcher.PositionInGame;
            defencePlayers[0] = pitcher;
            defencePlayers[0].PositionInGame = 1;
        }
        else
        {
            pitcher.PositionInGame = 1;
            pitcher.OrderInGame = defencePlayers[0].OrderInGame;
            defencePlayers[0].PositionInGame = -1;
            defencePlayers[0].OrderInGame = -1;
            defencePlayers[0] = pitcher;
            if (this._isTop)
            {
                this.bottomOrders[pitcher.OrderInGame - 1] = pitcher;
            }
            else
            {
                this.topOrders[pitcher.OrderInGame - 1] = pitcher;
            }
        }
        if (isMyPlayer)
        {
            this.myPitcherIning = 0;
            this.myPitcherMakeRunner = 0;
        }
        else
        {
            this.otherPitcherIning = 0;
            this.otherPitcherMakeRunner = 0;
        }


        // On a first appearance the condition draw is -14 to +2 plus Concentrate, and
        // IsGetFirstOut is cleared so that his first out later gives +9. A returning pitcher draws
        // -10 to +8.
        if (!pitcher.IsRelieved)
        {
            pitcher.IsGetFirstOut = false;
            pitcher.IsRelieved = true;
            pitcher.TmpCondition = pitcher.Condition + Random.Range(-7, 2) + Random.Range(-7, 2) + pitcher.GetSpecialSkillValue(Player.Skill.Concentrate) * 10;
        }
        else
        {
            pitcher.TmpCondition = pitcher.Condition + Random.Range(-5, 5) + Random.Range(-5, 5); 
        }

        pitcher.IsRelieved = true;

        // Entering the game costs 5 energy.
        pitcher.NowEnergy -= 5;
        return pitcher;
    }

    /// <summary>
    /// Returns 2 for a wild pickoff throw, 1 for an out and 0 otherwise. The thrower's skill is
    /// SkillPickOff for PositionInGame 1, else SkillCacth.
    /// </summary>
    private int GetPickOffResult(Player throwFielder, Player runner, Player[] defencePlayers, int corr)
    {
        Player catchPlayer;
        int runnerBase = runner.NowRunnerBase;
        switch (runnerBase)
        {
            case 1:
                catchPlayer = defencePlayers[2];
                break;
            case 2:
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    catchPlayer = defencePlayers[5];
                }
                else
                {
                    catchPlayer = defencePlayers[3];
                }
                break;
            case 3:
                catchPlayer = defencePlayers[4];
                break;
        }
        // Distance term: 83 by default, 105 for PositionInGame 2 throwing to 2nd, 75 for a pitcher
        // with ThrowHand 0 throwing to 3rd, and 75 or 90 for ThrowHand 1 throwing to 1st or 2nd.
        double targetDist = 83;
        if (throwFielder.PositionInGame == 2 && runnerBase == 2)
        {
            targetDist = 105;
        }
        if (throwFielder.PositionInGame == 1 && throwFielder.ThrowHand == 0 && runnerBase == 3)
        {
            targetDist = 75;
        }
        if (throwFielder.PositionInGame == 1 && throwFielder.ThrowHand == 1)
        {
            if (runnerBase == 1)
            {
                targetDist = 75;
            }
            else if(runnerBase == 2)
            {
                targetDist = 90;
            }
        }
        int source = throwFielder.PositionInGame == 1 ? ((Pitcher)throwFielder).SkillPickOff : throwFielder.SkillCacth;
        // The throw goes wild when skill + 3 + a 0 to 300 roll is below 40. Example: skill 10 goes
        // wild on 27 of 301 rolls.
        if(source + 3 + UnityEngine.Random.Range(0, 301) < 40)
        {
            return 2;
        }
        // Out when skill + ThrowPowWithRusty / 3 + roll + corr beats SkillRunTotal + targetDist /
        // 2 + 290. Example: skill 40, ThrowPowWithRusty 90 and corr 8 give 78 + roll; a runner
        // with 10 at distance 83 needs more than 341.5, so rolls 264 to 300 (37 of 301) pick him
        // off.
        if (source + throwFielder.ThrowPowWithRusty / 3 + UnityEngine.Random.Range(0, 301) + corr > runner.SkillRunTotal + (targetDist / 2.0) + 290)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Batters and runners on 1st always count as forced; others only when IsBackBaseEmpty is
    /// false.
    /// </summary>
    private bool IsForcePlay(Player runner, Player[] offencePlayers)
    {
        bool[] condition = this.CreateBaseRunnerCondition(offencePlayers);
        
        return !this.IsBackBaseEmpty(runner, condition);
    }

    /// <summary>
    /// Resolves one throw at a runner's next base and returns a BattingResult: Ground means out
    /// (the runner's base is set to 0), Hit means safe and ThrowError means a throwing error. The
    /// receiver depends on the base and on who throws.
    /// </summary>
    private BattingResult GetThrowResult(Player throwFielder, Player runner, Vector2 ballLocation,
        int startRev, Player[] defencePlayers, Player logTargetPlayer, float catchTime = 0)
    {
        int catcherBase = runner.NowRunnerBase + 1;
        Player catchPlayer = null;
        // Receivers: 1st is covered by slot 0 when the first baseman throws, else slot 2; 2nd by
        // slot 5 when PositionInGame 4 or lower throws, else slot 3; 3rd by slot 5 when the third
        // baseman throws, else slot 4; home by slot 1.
        switch (catcherBase)
        {
            case 1:
                if(throwFielder.PositionInGame == 3)
                {
                    catchPlayer = defencePlayers[0];
                }
                else
                {
                    catchPlayer = defencePlayers[2];
                }
                break;
            case 2:
                if(throwFielder.PositionInGame <= 4)
                {
                    catchPlayer = defencePlayers[5];
                }
                else
                {
                    catchPlayer = defencePlayers[3];
                }
                break;
            case 3:
                if(throwFielder.PositionInGame == 5)
                {
                    catchPlayer = defencePlayers[5];
                }
                else
                {
                    catchPlayer = defencePlayers[4];
                }
                break;
            default:
                catchPlayer = defencePlayers[1];
                break;
        }
        // Backup fielder for the error entry: slot 8 behind PositionInGame 3, slot 7 behind 4 or
        // 6, slot 6 behind 5, and slot 1 otherwise.
        Player relayPlayer;
        if (catchPlayer.PositionInGame == 3)
        {
            relayPlayer = defencePlayers[8];
        }
        else if (catchPlayer.PositionInGame == 4 || catchPlayer.PositionInGame == 6)
        {
            relayPlayer = defencePlayers[7];
        }
        else if(catchPlayer.PositionInGame == 5)
        {
            relayPlayer = defencePlayers[6];
        }
        else
        {
            relayPlayer = defencePlayers[1];
        }
        // throwTime uses DefenceInGamePosition + ThrowPowWithRusty as speed and is used only for
        // the out's ball process; CheckThrow computes its own timing.
        float dist = Vector2.Distance(ballLocation, GameCalculateUtil.GetBaseLocation(catcherBase));
        float throwTime = dist / (throwFielder.DefenceInGamePosition + throwFielder.ThrowPowWithRusty);
        float lossTime = this.RandomLossTime();
        int result = CheckThrow(throwFielder, runner, catchPlayer, null, ballLocation, catcherBase, startRev,
                    catchTime, lossTime);
        BattingResult br;
        // On a throw error, a first or third baseman within 12 of the base records the out himself
        // instead.
        if (result == 2)
        {
            switch (throwFielder.PositionInGame)
            {
                case 1:
                    br = new BattingResult(BattingResult.Result.ThrowError, BattingResult.Position.Pitcher,
                    logTargetPlayer, relayPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    br.InsertBallProcess(0, relayPlayer, ballLocation, 0, throwFielder);
                    break;
                case 2:
                    br = new BattingResult(BattingResult.Result.ThrowError, BattingResult.Position.Catcher,
                    logTargetPlayer, relayPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    br.InsertBallProcess(0, relayPlayer, ballLocation, 0, throwFielder);
                    break;
                case 3:
                    if (dist <= 12)
                    {
                        br = new BattingResult(BattingResult.Result.Ground, BattingResult.Position.First,
                        logTargetPlayer, throwFielder, (Pitcher)defencePlayers[0]);
                        br.OutRunner = runner;
                        br.BallHolder = throwFielder;
                        runner.NowRunnerBase = 0;
                    }
                    else
                    {
                        br = new BattingResult(BattingResult.Result.ThrowError, BattingResult.Position.First,
                        logTargetPlayer, relayPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                        br.InsertBallProcess(0, relayPlayer, ballLocation, 0, throwFielder);
                    }
                    break;
                case 4:
                    br = new BattingResult(BattingResult.Result.ThrowError, BattingResult.Position.Second,
                    logTargetPlayer, relayPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    br.InsertBallProcess(0, relayPlayer, ballLocation, 0, throwFielder);
                    break;
                case 5:
                    if (dist <= 12)
                    {
                        br = new BattingResult(BattingResult.Result.Ground, BattingResult.Position.Third,
                        logTargetPlayer, throwFielder, (Pitcher)defencePlayers[0]);
                        br.OutRunner = runner;
                        br.BallHolder = throwFielder;
                        runner.NowRunnerBase = 0;
                    }
                    else
                    {
                        br = new BattingResult(BattingResult.Result.ThrowError, BattingResult.Position.Third,
                        logTargetPlayer, relayPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                        br.InsertBallProcess(0, relayPlayer, ballLocation, 0, throwFielder);
                    }
                    break;
                case 6:
                    br = new BattingResult(BattingResult.Result.ThrowError, BattingResult.Position.Short,
                    logTargetPlayer, relayPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    br.InsertBallProcess(0, relayPlayer, ballLocation, 0, throwFielder);
                    break;
                default:
                    br = new BattingResult(BattingResult.Result.ThrowError, BattingResult.Position.Short,
                    logTargetPlayer, relayPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    break;
            }
            br.HitBallTime = 0.8f + lossTime * 2;
            return br;
        }
        else if (result == 0)
        {
            switch (throwFielder.PositionInGame)
            {
                case 1:
                    br = new BattingResult(BattingResult.Result.Ground, BattingResult.Position.Pitcher,
                    logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    break;
                case 2:
                    br = new BattingResult(BattingResult.Result.Ground, BattingResult.Position.Catcher,
                    logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    break;
                case 3:
                    br = new BattingResult(BattingResult.Result.Ground, BattingResult.Position.First,
                    logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    break;
                case 4:
                    br = new BattingResult(BattingResult.Result.Ground, BattingResult.Position.Second,
                    logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    break;
                case 5:
                    br = new BattingResult(BattingResult.Result.Ground, BattingResult.Position.Third,
                    logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    break;
                case 6:
                    br = new BattingResult(BattingResult.Result.Ground, BattingResult.Position.Short,
                    logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    break;
                default:
                    br = new BattingResult(BattingResult.Result.Ground, BattingResult.Position.Short,
                    logTargetPlayer, null, (Pitcher)defencePlayers[0]);
                    break;
            }
            br.InsertBallProcess(0, catchPlayer, ballLocation, catchTime + throwTime, throwFielder);
            br.OutRunner = runner;
            br.BallHolder = catchPlayer;
            runner.NowRunnerBase = 0;
            br.HitBallTime = 0.8f + lossTime * 2;
            return br;
        }
        else
        {
            // Safe, except that a first baseman within 12 of the base still records the out.
            switch (throwFielder.PositionInGame)
            {
                case 2:
                    br = new BattingResult(BattingResult.Result.Hit, BattingResult.Position.Catcher
                    , logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    br.InsertBallProcess(0, catchPlayer, ballLocation, 0, throwFielder);
                    break;
                case 3:
                    if (dist <= 12)
                    {
                        br = new BattingResult(BattingResult.Result.Ground, BattingResult.Position.First,
                        logTargetPlayer, throwFielder, (Pitcher)defencePlayers[0]);
                        br.OutRunner = runner;
                        runner.NowRunnerBase = 0;
                    }
                    else
                    {
                        br = new BattingResult(BattingResult.Result.Hit, BattingResult.Position.First,
                        logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                        br.InsertBallProcess(0, catchPlayer, ballLocation, 0, throwFielder);
                    }
                    break;
                case 4:
                    br = new BattingResult(BattingResult.Result.Hit, BattingResult.Position.Second,
                    logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    br.InsertBallProcess(0, catchPlayer, ballLocation, 0, throwFielder);
                    break;
                case 5:
                    br = new BattingResult(BattingResult.Result.Hit, BattingResult.Position.Third,
                    logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    br.InsertBallProcess(0, catchPlayer, ballLocation, 0, throwFielder);
                    break;
                case 6:
                    br = new BattingResult(BattingResult.Result.Hit, BattingResult.Position.Short,
                    logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    br.InsertBallProcess(0, catchPlayer, ballLocation, 0, throwFielder);
                    break;
                default:
                    br = new BattingResult(BattingResult.Result.Hit, BattingResult.Position.Pitcher,
                    logTargetPlayer, catchPlayer, GameCalculateUtil.GetBaseLocation(catcherBase));
                    br.InsertBallProcess(0, catchPlayer, ballLocation, 0, throwFielder);
                    break;
            }
            br.HitBallTime = 0.8f + lossTime * 2;
            return br;
        }
    }

    /// <summary>
    /// Returns 2 for a throw error, 0 when the throw beats the runner and 1 when he is safe.
    /// Example: startRev 0 and RunSpeedWithRusty 70 give 84 / 70 - 0.15 = 1.05; a catch time of 0.5
    /// plus a throw of 40 / 100 = 0.4 totals 0.9, so the runner is out.
    /// </summary>
    private int CheckThrow(Player throwFielder, Player runner, Player catchPlayer, Player relayPlayer, Vector2 ballLocation,
        int targetBase, int startRev, float catchTime = 0, float lossTime = 0)
    {
        // A catcher may cut the random loss to a tenth, with a chance of DefenceInGamePosition out
        // of 80.
        if(throwFielder.PositionInGame == 2 && throwFielder.DefenceInGamePosition > UnityEngine.Random.Range(0, 80))
        {
            lossTime /= 10;
        }
        float throwLength = (GameCalculateUtil.GetPositionLocation(throwFielder.PositionInGame) - ballLocation).magnitude;
        // catchTime 0 means it is computed here: the distance from the thrower's position to the
        // ball, over RunSpeedWithRusty + DefenceInGamePosition - 30, plus the loss.
        if (catchTime == 0)
            catchTime = throwLength / (throwFielder.RunSpeedWithRusty + throwFielder.DefenceInGamePosition - 30) + lossTime;
        float distance = Vector2.Distance(ballLocation, GameCalculateUtil.GetBaseLocation(targetBase));
        float throwTime = distance / (throwFielder.DefenceInGamePosition + throwFielder.ThrowPowWithRusty);
        // A larger startRev shortens the runner's time; 84 is the same base term used in
        // GetTargetRunner.
        float runnerTime = (84 - startRev) / runner.RunSpeedWithRusty - 0.15f;
        // The error check comes first. Example: DefenceInGamePosition 50, receiver SkillInField 40
        // and distance 60 give 80 + 40 + 673 - 60 = 733, so rolls 734 to 769 (36 of 770) are
        // errors.
        if(throwFielder.DefenceInGamePosition * 1.6 + catchPlayer.SkillInField + 673 - distance < UnityEngine.Random.Range(0, 770))
        {
            return 2;
        }
        if(catchTime + throwTime < runnerTime)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Two 0 to 19 rolls: |a + b - 14| / 60 ranges from 0 to 24 / 60 = 0.4 and is smallest when the
    /// sum is near 14.
    /// </summary>
    private float RandomLossTime()
    {
        return (Math.Abs(UnityEngine.Random.Range(0, 20) + UnityEngine.Random.Range(0, 20) - 14)) / 60f;
    }

    public Player GetTopBatter()
    {
        return this.topOrders[0];
    }
    
    /// <summary>
    /// Current batter of the half being played.
    /// </summary>
    public Player GetNowBatter()
    {
        if(this._isTop)
        {
            return topOrders[nowBatterTop];
        }
        else
        {
            return bottomOrders[nowBatterBottom];
        }
    }

    /// <summary>
    /// Before the game, swaps two players' batting order slots and updates the player's side:
    /// topOrders and bottomFielders when IsFirstAttack, else bottomOrders and topFielders. A player
    /// left with order 0 loses IsOrdered and IsPositioned.
    /// </summary>
    public void ChangePlayerPreGame(Player inPlayer, Player outPlayer)
    {
        int inPos = inPlayer.PositionInGame;
        int inOrder = inPlayer.OrderInGame;
        inPlayer.OrderInGame = outPlayer.OrderInGame;
        outPlayer.OrderInGame = inOrder;
        // Positions swap only when one of the two has PositionInGame 0; otherwise each keeps his
        // own.
        if (inPlayer.PositionInGame == 0 || outPlayer.PositionInGame == 0)
        {
            inPlayer.PositionInGame = outPlayer.PositionInGame;
            outPlayer.PositionInGame = inPos;
        }
        if (this.IsFirstAttack)
        {
            if (inPlayer.OrderInGame > 0)
            {
                this.topOrders[inPlayer.OrderInGame - 1] = inPlayer;
                inPlayer.IsOrdered = true;
                inPlayer.IsPositioned = true;
            }
            else
            {
                inPlayer.IsOrdered = false;
                inPlayer.IsPositioned = false;
            }
            if (outPlayer.OrderInGame > 0)
            {
                this.topOrders[outPlayer.OrderInGame - 1] = outPlayer;
                outPlayer.IsOrdered = true;
                outPlayer.IsPositioned = true;
            }
            else
            {
                outPlayer.IsOrdered = false;
                outPlayer.IsPositioned = false;
            }
            if (inPlayer.PositionInGame > 0)
            {
                this.bottomFielders[inPlayer.PositionInGame - 1] = inPlayer;
            }
            if (outPlayer.PositionInGame > 0)
            {
                this.bottomFielders[outPlayer.PositionInGame - 1] = outPlayer;
            }
        }
        else
        {
            if (inPlayer.OrderInGame > 0)
            {
                this.bottomOrders[inPlayer.OrderInGame - 1] = inPlayer;
                inPlayer.IsPositioned = true;
                inPlayer.IsOrdered = true;
            }
            else
            {
                inPlayer.IsPositioned = false;
                inPlayer.IsOrdered = false;
            }
            if (outPlayer.OrderInGame > 0)
            {
                this.bottomOrders[outPlayer.OrderInGame - 1] = outPlayer;
                outPlayer.IsOrdered = true;
                outPlayer.IsPositioned = true;
            }
            else
            {
                outPlayer.IsOrdered = false;
                outPlayer.IsPositioned = false;
            }
            if (inPlayer.PositionInGame > 0)
            {
                this.topFielders[inPlayer.PositionInGame - 1] = inPlayer;
            }
            if (outPlayer.PositionInGame > 0)
            {
                this.topFielders[outPlayer.PositionInGame - 1] = outPlayer;
            }
        }
    }

    /// <summary>
    /// Mid-game substitution on the player's side: the new player takes the old one's position,
    /// order slot and base, and the old one is removed with -1. The outgoing player's order slot
    /// must be above 0, since it is used as an index.
    /// </summary>
    public void ChangePlayer(Player inPlayer, Player outPlayer)
    {
        inPlayer.PositionInGame = outPlayer.PositionInGame;
        inPlayer.OrderInGame = outPlayer.OrderInGame;
        outPlayer.PositionInGame = -1;
        outPlayer.OrderInGame = -1;

        // The base is carried over, so a pinch runner takes the runner's place.
        inPlayer.NowRunnerBase = outPlayer.NowRunnerBase;
        outPlayer.NowRunnerBase = 0;

        // The my-side pitcher counters reset on any substitution, not only a pitcher change.
        this.myPitcherIning = 0;
        this.myPitcherMakeRunner = 0;
        if (IsFirstAttack)
        {
            this.topOrders[inPlayer.OrderInGame - 1] = inPlayer;
            for (int i = 0; i < 9; i++)
            {
                if (this.bottomFielders[i].Id == outPlayer.Id)
                {
                    this.bottomFielders[i] = inPlayer;
                }
            }
        }
        else
        {
            this.bottomOrders[inPlayer.OrderInGame - 1] = inPlayer;
            for (int i = 0; i < 9; i++)
            {
                if (this.topFielders[i].Id == outPlayer.Id)
                {
                    this.topFielders[i] = inPlayer;
                }
            }
        }
        inPlayer.IsOrdered = true;
        inPlayer.IsPositioned = true;
        outPlayer.IsOrdered = false;
        outPlayer.IsPositioned = false;

        // A new pitcher draws -20 to +8, plus Concentrate on a first appearance, and the change is
        // logged but not saved.
        if (inPlayer.PositionInGame == 1)
        {
            if (!((Pitcher)inPlayer).IsRelieved)
            {
                ((Pitcher)inPlayer).IsRelieved = true;
                inPlayer.TmpCondition = inPlayer.Condition + UnityEngine.Random.Range(-10, 5) + UnityEngine.Random.Range(-10, 5) + inPlayer.GetSpecialSkillValue(Player.Skill.Concentrate) * 10;
            }
            else
            {
                inPlayer.TmpCondition = inPlayer.Condition + UnityEngine.Random.Range(-10, 5) + UnityEngine.Random.Range(-10, 5);
            }
            BattingResult br = new BattingResult(BattingResult.Result.ChangePlayer, BattingResult.Position.Pitcher
                , inPlayer, null, (Pitcher)inPlayer);
            br.Ining = this._ining;
            br.IsTop = this._isTop;
            br.Log = "ピッチャー" + inPlayer.NameFull + "に交替。\n";
            this.battingResultList.Add(br);
        }


    }

    /// <summary>
    /// Same as ChangePlayer; the new runner also takes the old runner's base.
    /// </summary>
    public void ChangeRunner(Player newRunner, Player nowRunner)
    {
        ChangePlayer(newRunner, nowRunner);
    }

    /// <summary>
    /// Pinch hitter for the player's side at its current order index. The replaced player leaves
    /// the order; the fielder slot is matched by nowBatter's Id, while the order slot uses the
    /// current index.
    /// </summary>
    public void ChangeBatter(Player newPlayer, Player nowBatter)
    {
        if (IsFirstAttack)
        {
            newPlayer.PositionInGame = topOrders[nowBatterTop].PositionInGame;
            newPlayer.OrderInGame = topOrders[nowBatterTop].OrderInGame;
            topOrders[nowBatterTop].PositionInGame = -1;
            topOrders[nowBatterTop].OrderInGame = -1;
            topOrders[nowBatterTop] = newPlayer;
            for (int i = 0; i < 9; i++)
            {
                if (bottomFielders[i].Id == nowBatter.Id)
                {
                    bottomFielders[i] = newPlayer;
                }
            }
        }
        else
        {
            newPlayer.PositionInGame = bottomOrders[nowBatterBottom].PositionInGame;
            newPlayer.OrderInGame = bottomOrders[nowBatterBottom].OrderInGame;
            bottomOrders[nowBatterBottom].PositionInGame = -1;
            bottomOrders[nowBatterBottom].OrderInGame = -1;
            bottomOrders[nowBatterBottom] = newPlayer;
            for (int i = 0; i < 9; i++)
            {
                if (topFielders[i].Id == nowBatter.Id)
                {
                    topFielders[i] = newPlayer;
                }
            }
        }
        newPlayer.IsOrdered = true;
        newPlayer.IsPositioned = true;
        nowBatter.IsOrdered = false;
        nowBatter.IsPositioned = false;
    }

    /// <summary>
    /// Builds a nine-slot order from each fielder's NowOrder (1 to 9, or 0 for none). With isAuto,
    /// empty slots are filled in array order by players whose IsOrdered is false, which SetFielders
    /// resets beforehand.
    /// </summary>
    public Player[] SetOrders(Player[] fielders, bool isAuto = true)
    {
        Player[] tmpOrders = new Player[9];
        foreach (Player p in fielders)
        {
            if (p.NowOrder != 0)
            {
                tmpOrders[p.NowOrder - 1] = p;
            }
        }
        // Slots filled from NowOrder are marked ordered with OrderInGame equal to NowOrder; if two
        // players share a NowOrder, the later one in the array holds the slot.
        for (int i = 0; i < 9; i++)
        {
            if (tmpOrders[i] != null)
            {
                tmpOrders[i].IsOrdered = true;
                tmpOrders[i].OrderInGame = tmpOrders[i].NowOrder;
            }
        }

        if (!isAuto)
        {
            return tmpOrders;
        }

        // Each empty slot takes the first unordered player; with too few players, the slot stays
        // null.
        for (int i = 0; i < 9; i++)
        {
            if (tmpOrders[i] == null)
            {
                foreach (Player p in fielders)
                {
                    if (!p.IsOrdered)
                    {
                        tmpOrders[i] = p;
                        p.NowOrder = i + 1;
                        p.OrderInGame = p.NowOrder;
                        p.IsOrdered = true;
                        break;
                    }
                }
            }
        }
        return tmpOrders;
    }

    /// <summary>
    /// Builds the nine fielder slots from NowPosition. With isAuto, DataCreater first picks an ace
    /// when nobody has NowPosition 1 and then sets key batters. Empty positions are later filled in
    /// list order by unplaced players, including those whose NowPosition is 0 or less.
    /// </summary>
    public Player[] SetFielders(List<Player> players, bool isAuto = true)
    {
        Player[] tmpFielders = new Player[9];
        if (isAuto)
        {
            bool existStarter = false;
            foreach (Player p in players)
            {
                if (p.NowPosition == 1)
                {
                    existStarter = true;
                }
            }
            if (existStarter == false)
            {
                DataCreater.DecideAce(players);
            }
            DataCreater.DecideKeyBatter(players, 1);
            DataCreater.DecideKeyBatter(players, 4);
        }
        // Every listed player's in-game fields are reset before placement, so earlier placements
        // do not carry over.
        foreach (Player p in players)
        {
            p.PositionInGame = 0;
            p.NowRunnerBase = 0;
            p.OrderInGame = 0;
            p.IsPositioned = false;
            p.IsOrdered = false;
            // A NowPosition of 0 or below is copied as is and takes no slot.
            if (p.NowPosition <= 0)
            {
                p.PositionInGame = p.NowPosition;
            }
            else if (tmpFielders[p.NowPosition - 1] == null)
            {
                p.PositionInGame = p.NowPosition;
                tmpFielders[p.NowPosition - 1] = p;
            } 
        }
        for (int i = 0; i < 9; i++)
        {
            if (tmpFielders[i] != null)
            {
                tmpFielders[i].IsPositioned = true;
            }
        }


        if (!isAuto)
        {
            return tmpFielders;
        }

        // Players filled in here get NowPosition rewritten to the slot's position.
        for (int i = 0; i < 9; i++)
        {
            if (tmpFielders[i] == null)
            {
                foreach (Player p in players)
                {
                    if (!p.IsPositioned)
                    {
                        tmpFielders[i] = p;
                        p.NowPosition = i + 1;
                        p.PositionInGame = p.NowPosition;
                        p.IsPositioned = true;
                        break;
                    }
                }
            }
        }
        return tmpFielders;
    }
}
