/*
 * Simulates a single plate appearance and returns a BattingResult describing the outcome.
 * DoBatting first runs walk checks, then a contact roll that compares pitcher strength with the
 * batter. A negative margin leads to a hit or weak contact. Otherwise it resolves a quick batted
 * ball or hands off to DoBattingFinal, which decides among walk, contact, strikeout and weak
 * contact. DoBant follows a parallel path for bunts and can fall through to Do3Bant or
 * DoBattingFinal. Batted balls get a direction (about 0 to 22) and a strength; the helper methods
 * map these to a fielder and a result. The defenceRev field is reset per at-bat inside
 * GetBattingRev and read by the fielding and catcher formulas.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Instance state is limited to the home-run thresholds and the per-at-bat defensive bonus. Every
/// roll uses UnityEngine.Random.Range with int arguments, which excludes its upper bound, so
/// Range(1,161) yields 1..160.
/// </summary>
public class BattingControler {
    
    /// <summary>
    /// Defensive bonus for the current at-bat: 20 when the batter's school Id equals the pitcher's
    /// school CounteredRivalId, otherwise 0. GetBattingRev writes it, and DoBatting then clears it
    /// again. It is read by CheckOutFielderCatch, the infield catch roll in GetHitResult,
    /// GetCatcherSpecialBallEffect and GetCatcherFinishEffect, so its value depends on which entry
    /// method last ran GetBattingRev.
    /// </summary>
    private int defenceRev = 0;
    
    /// <summary>
    /// Minimum ToFlyDistance for a home run in each zone. Index 0 applies to directions below 8
    /// (RightOver), index 1 to directions 8..13 (CenterOver) and index 2 to directions 14 and up
    /// (Leftover). Example: longhit 413 at angle 2 gives 413*2/5+15 = 180, which clears 180 at the
    /// sides but not 200 in center.
    /// </summary>
    private int[] parkFactor = new int[]{180, 200, 180};
    
    /// <summary>
    /// Returns and replaces the array itself, so callers share it. GetHitResult reads indexes 0, 1
    /// and 2, so any array assigned here needs at least three elements.
    /// </summary>
    public int[] ParkFactor {
        get {
            return this.parkFactor;
        }
        set {
            this.parkFactor = value;
        }
    }
    
    /// <summary>
    /// Full at-bat for a swinging batter. The order is: two walk checks, then a contact roll. On a
    /// batter win, the result is a hit or weak contact. On a pitcher win, 2 in 5 at-bats end in a
    /// quick batted ball; the rest either end in a hit-and-run miss or foul, or go to
    /// DoBattingFinal. isSituationNone acts as a care level: 2 switches to the FinishBall pattern,
    /// and 4 is treated as 1 for the contact math but triggers extra log text. defendPlayers index
    /// 0 must be a Pitcher.
    /// </summary>
    public BattingResult DoBatting(
        Pitcher pitcher, Catcher catcher, Player batter, Player[] defendPlayers, 
        bool isOperatedHitAndRun=false, bool isExistRunner=false, int isSituationNone=1, bool isSettingTime=false) {
        // isFinish is false, so the slow-ball check for CounterSlow looks at the CountBall
        // pattern. The call also writes defenceRev.
        int batterRev = this.GetBattingRev(pitcher, batter, false);
        // Clears the rival bonus that GetBattingRev may have just set. The rest of this method,
        // including the fielding rolls reached through GetHitResult and GetEasyResult, therefore
        // sees defenceRev as 0. DoBattingFinal sets it again with its own GetBattingRev call.
        this.defenceRev = 0;
        // The pitch pattern is created against the batter's school before any roll.
        // GetSpecialBallEffect and GetCatcherFinishEffect read pitcher.BallPattern and only build
        // one themselves when it is null.
        pitcher.CreateBallPattern(batter.SchoolBelong);

        BattingResult result = null;
        
        // -- 四球判定
        if (pitcher.GetControlWithCondition(Pitcher.BallType.CountBall) + 128 - isSituationNone * 5 
            < UnityEngine.Random.Range(1,161) && !isOperatedHitAndRun) {
            // Reached when CountBall control + 128 − care×5 is below a 1..160 roll, and never
            // during a hit-and-run. Example: control 20 and care 1 give 143, so rolls 144..160
            // walk the batter, 17 of 160. The catcher (index 1) is the fielder, and -1 for
            // direction and distance marks that no ball was put in play.
            result = new BattingResult(
                        BattingResult.Result.Ball4,
                        BattingResult.Position.Catcher,
                        batter,
                        defendPlayers[1],
                        (Pitcher)defendPlayers[0],
                        pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                pitcher.GetBallSpeedWithCondition()-4,
                -1,
                -1,
                "",
                0
            );
            // Pitch count for this walk is 4 or 5.
            result.BallCount = UnityEngine.Random.Range(4, 6);
            return result;
        }
        
        // The second walk check needs both parts to hold. First, control + 62 − care×5 must be
        // below a 1..99 roll. Second, the pitcher's control, special-ball, catcher and battery
        // effects plus 265 must lose to Eye + batterRev + a 1..300 roll. Example: control 30 with
        // care 1 gives 87, so only rolls 88..99 reach the second comparison.
        if (pitcher.GetControlWithCondition(Pitcher.BallType.CountBall) + 62 - isSituationNone * 5 
            < UnityEngine.Random.Range(1,100) 
            && pitcher.GetControlWithCondition(Pitcher.BallType.CountBall) 
             + this.GetSpecialBallEffect(pitcher, Pitcher.BallType.CountBall, catcher, batter)
             + this.GetCatcherCountEffect(catcher)
             + BattingControler.GetBatteryMatchEffect(pitcher, catcher)
             + 265
            < batter.Eye + batterRev + UnityEngine.Random.Range(1,301)
            && !isOperatedHitAndRun) {
            // Same Ball4 shape as the first check, with catcher and pitcher taken from indexes 1
            // and 0.
            result = new BattingResult(BattingResult.Result.Ball4,
                    BattingResult.Position.Catcher,
                    batter,
                    defendPlayers[1],
                    (Pitcher)defendPlayers[0],
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-4,
                    -1,
                    -1,
                    "",
                    0);
            // Range(5,6) can only return 5.
            result.BallCount = UnityEngine.Random.Range(5, 6);
            return result;
        }
        
        // -- 簡易判定
        Pitcher.BallType finalResultKind = Pitcher.BallType.CountBall;
        // Care level 2 evaluates the contact roll with the FinishBall pattern instead of
        // CountBall.
        if (isSituationNone == 2) {
            finalResultKind = Pitcher.BallType.FinishBall;
        }
        
        // Care level 4 is folded into 1 here, so it adds no extra control or changes the
        // caseCountX range.
        int vsBunt = isSituationNone == 4 ? 1 : isSituationNone;
        
        // bantPlus becomes 1 when control + vsBunt×6 minus a 1..50 roll is not positive, meaning
        // the pitch is off target. It then costs the pitcher 20 in simpleResult and flags
        // IsMissPitching on a hit. Example: control 30 and vsBunt 1 give 36, so rolls 36..50 set
        // it, 15 in 50.
        int bantPlus = (pitcher.GetControlWithCondition(finalResultKind) + vsBunt * 6) - UnityEngine.Random.Range(1, 51) > 0 ? 0 : 1;
        // caseCountX is 0..6 at care 1 and -1..3 otherwise. It is subtracted from simpleResult and
        // passed to GetHitResult as the reduction of the shown ball speed.
        int caseCountX = vsBunt == 1 ? UnityEngine.Random.Range(0, 7) : UnityEngine.Random.Range(-1, 4);
        
        // Pitcher side minus batter side; a negative value means the batter wins contact. Example:
        // speed 140, special effect 20, arm effect 5, no Spin or HideBall, battery 5, caseCountX 3
        // and bantPlus 0 give 140+20+5+5−3+30 = 197. A batter with meet 50 (→90) and rev 0 then
        // wins when the 0..303 roll exceeds 107.
        int simpleResult = pitcher.GetBallSpeedWithCondition() + 
            this.GetSpecialBallEffect(pitcher, finalResultKind, catcher, batter) +
            this.GetArmAngleEffect(pitcher, batter, finalResultKind) + 
            pitcher.GetSpecialSkillValue(Player.Skill.Spin) * 5 + 
            pitcher.GetSpecialSkillValue(Player.Skill.HideBall) * 5 + 
            BattingControler.GetBatteryMatchEffect(pitcher, catcher) - caseCountX - bantPlus*20 + 30 -
            (batter.GetMeetWithCondition() * 18/10 + batterRev + UnityEngine.Random.Range(0,304));
            
            // Batter won contact; the size of the loss decides whether the pitcher can still force
            // weak contact.
            if (simpleResult < 0) {
                // && binds tighter than ||, so weak contact happens in two cases. One is when
                // Grounder level×5 exceeds the margin. The other is when a grounder pitch exists
                // in this pattern and the margin is −1..−9. Example: Grounder 2 gives 10, which
                // covers margins −1 to −9. Any larger loss becomes a real hit attempt.
                if (pitcher.GetSpecialSkillValue(Player.Skill.Grounder) * 5 > -simpleResult || pitcher.HasGrounderBall(finalResultKind) && simpleResult > -10) {
                    // isAndRun is passed as false, so GetEasyResult only narrows the direction if
                    // a runner is on base and the batter has a direction skill. BallCount 1..4 is
                    // set afterwards because the result is built without one.
                    result = this.GetEasyResult(batter, defendPlayers, pitcher, finalResultKind, false, isExistRunner);
                    result.BallCount = UnityEngine.Random.Range(1, 5);
                    return result;
                } else {
                    // This call passes the real hit-and-run flag and uses caseCountX as the speed
                    // reduction. isFinal is false.
                    result = this.GetHitResult(batter, defendPlayers, isOperatedHitAndRun, isExistRunner, caseCountX, false);
                    result.BallCount = UnityEngine.Random.Range(1, 5);
                    // A hit off an off-target pitch is marked as a mistake pitch.
                    if (bantPlus > 0) {
                        result.IsMissPitching = true;
                    }
                    return result;
                }
            }
            
            // Pitcher won contact. Rolls 3 and 4 out of 0..4 (2 in 5) give an immediate weak ball;
            // rolls 0..2 continue to the hit-and-run handling or the final phase.
            if (UnityEngine.Random.Range(0,5) > 2) {
                result = this.GetEasyResult(batter, defendPlayers, pitcher, finalResultKind, false, isExistRunner);
                result.BallCount = UnityEngine.Random.Range(1, 5);
                return result;
            } else {
                // エンドラン解除。
                if (isOperatedHitAndRun == true) {
                    // During a hit-and-run, a 0..4 roll below 1 + care misses the ball. Example:
                    // care 1 misses 2 in 5, care 2 misses 3 in 5, and care 4 always misses.
                    if (UnityEngine.Random.Range(0,5) < 1 + isSituationNone) {
                        // RunnerOther carries no pitch and speed 0. The catcher object is the
                        // fielder, so the caller can resolve the runner's play from it.
                        result = new BattingResult(BattingResult.Result.RunnerOther,
                            BattingResult.Position.Catcher,
                            batter,
                            catcher,
                            (Pitcher)defendPlayers[0],
                            null,
                            0,
                            -1,
                            -1,
                            "",
                            0
                        );
                        result.Log = "エンドラン空振り！";
                        if (isSituationNone == 4) {
                            // At care 4, extra text is placed in front of the log message.
                            result.Log = "バッテリーに一球外され" + result.Log;
                        }
                        // Pitch count 1..3.
                        result.BallCount = UnityEngine.Random.Range(1, 4);
                        return result;
                    } else if (isSettingTime) {
                        // When the hit-and-run swing was not missed and isSettingTime is set, the
                        // result is a foul instead of going on to the final phase.
                        result = new BattingResult(BattingResult.Result.Foul,
                            BattingResult.Position.Catcher,
                            batter,
                            catcher,
                            (Pitcher)defendPlayers[0],
                            null,
                            0,
                            -1,
                            -1,
                            "",
                            0
                        );
                        result.Log = "エンドラン仕掛けるもファウル！";
                        result.BallCount = UnityEngine.Random.Range(1, 4);
                        return result;
                    }
                }
                
                // All remaining cases reach here, including a hit-and-run that neither missed nor
                // was stopped by isSettingTime. isSituationNone becomes careLevel, and isBant
                // takes its default of false.
                return this.DoBattingFinal(pitcher, catcher, batter, defendPlayers, isExistRunner, isSituationNone, isOperatedHitAndRun);
            }
    }
    
    /// <summary>
    /// バッティング対戦についての補正を計算します。
    /// </summary>
    private int GetBattingRev(Pitcher pitcher, Player batter, bool isFinish) {
        // Returns the batter's bonus and, as a side effect, sets defenceRev. Bonuses only add up;
        // there is no cap. For example, rival status plus the full left-arm team and personal
        // bonus can exceed 40.
        int batterRev = 0;
        // Reset first so a bonus from an earlier batter or call never carries over.
        this.defenceRev = 0;
        
        // - バッター有利
        
            if (pitcher.SchoolBelong.Id == batter.SchoolBelong.CounteredRivalId) {
                // The batter gains 20 when the pitcher's school is the batter's school's
                // CounteredRivalId.
                batterRev += 20;
            }
        
        // - ピッチャー有利
        
            if (batter.SchoolBelong.Id == pitcher.SchoolBelong.CounteredRivalId) {
                // The mirror case goes to the defence instead of reducing the batter's value.
                this.defenceRev += 20;
            }
            
            // ThrowHand 1 case. The team skill alone is worth 15. A batter who also has the
            // personal skill gets 10 from the team skill plus 5 per personal level. Example: team
            // skill and personal level 2 give 15 − 5 + 10 = 20.
            if (pitcher.ThrowHand == 1) {     
                if (batter.SchoolBelong.TeamSkills.Contains(TeamSkill.CounterLeftArm)) {
                    batterRev += 15;
                    if (batter.GetSpecialSkillValue(Player.Skill.CounterLeftArm) > 0) {
                        batterRev -= 5;
                    }
                }
               batterRev += 5 * batter.GetSpecialSkillValue(Player.Skill.CounterLeftArm);
            }
            
            // Same pattern for ThrowHand 0, but only when the arm angle is Side or Under; an
            // overhand pitcher with ThrowHand 0 gives no bonus here.
            if (pitcher.ThrowHand == 0) {
                if (pitcher.ArmAngleEnum == Pitcher.ArmAngle.Side || pitcher.ArmAngleEnum == Pitcher.ArmAngle.Under) {
                    if (batter.SchoolBelong.TeamSkills.Contains(TeamSkill.CounterRightSide)) {
                        batterRev += 15;
                        if (batter.GetSpecialSkillValue(Player.Skill.CounterRightSide) > 0) {
                            batterRev -= 5;
                        }
                    }
                    batterRev += 5 * batter.GetSpecialSkillValue(Player.Skill.CounterRightSide);
                }
            }
            
            // The CounterSpeed bonus only applies when the conditioned speed is above 145.
            if (pitcher.GetBallSpeedWithCondition() > 145) {
                batterRev += 5 * batter.GetSpecialSkillValue(Player.Skill.CounterSpeed);
            }
            // isFinish picks which pattern is checked for a slow ball: FinishBall when true,
            // CountBall when false.
            if (isFinish && pitcher.HasSlowBall(Pitcher.BallType.FinishBall) || !isFinish && pitcher.HasSlowBall(Pitcher.BallType.CountBall)) {
                batterRev += 5 * batter.GetSpecialSkillValue(Player.Skill.CounterSlow);
            }
            
            return batterRev;
    }
    
    /// <summary>
    /// Final decision for an at-bat: walk, then contact, then strikeout, then weak contact. It is
    /// reached from DoBatting and from DoBant. The bunt path passes isSqueeze as isBant, which
    /// skips the StrikeK branch so strikeouts come back as K. careLevel plays the same role as
    /// isSituationNone in DoBatting. Only a single walk check runs here, and it has no first-stage
    /// gate.
    /// </summary>
    public BattingResult DoBattingFinal(Pitcher pitcher, Catcher catcher, Player batter, Player[] defendPlayers, bool existRunner, int careLevel, bool isOperatedHitAndRun, bool isBant=false) {
        // isFinish is true, so CounterSlow looks at the FinishBall pattern. defenceRev is set
        // fresh here and not cleared.
        int batterRev = this.GetBattingRev(pitcher, batter, true);
        
        // -- 結果判定
        BattingResult result;
        // 四球判定
        if (pitcher.GetControlWithCondition(Pitcher.BallType.FinishBall) + pitcher.GetBallSpeedWithCondition()
            + this.GetSpecialBallEffect(pitcher, Pitcher.BallType.FinishBall, catcher, batter)
            + this.GetCatcherFinishEffect(catcher, pitcher)
            + this.GetCatcherCountEffect(catcher)
            + BattingControler.GetBatteryMatchEffect(pitcher, catcher)
            + 130 - careLevel * 5
            < batter.Eye * 2 + batterRev + UnityEngine.Random.Range(1,301)
            && !isOperatedHitAndRun) {
            // Reached when FinishBall control + speed + special + catcher finish + catch + battery
            // + 130 − care×5 is below Eye×2 + batterRev + a 1..300 roll, and never during a
            // hit-and-run. Because speed is included here, a fast pitcher gives up far fewer walks
            // than in DoBatting's checks.
            result = new BattingResult(BattingResult.Result.Ball4,
                    BattingResult.Position.Catcher,
                    batter,
                    defendPlayers[1],
                    (Pitcher)defendPlayers[0],
                        pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                        pitcher.GetBallSpeedWithCondition()-2,
                        -1,
                        -1,
                        "",
                        0
                );
            // Sum of two 3..5 rolls, so 6..10 pitches.
            result.BallCount = UnityEngine.Random.Range(3,6) + UnityEngine.Random.Range(3,6);
            return result;
        }
        
        // 簡易判定
        Pitcher.BallType simpleKind = Pitcher.BallType.FinishBall;
        // Care level 0 switches the contact roll to CountBall; any other level uses FinishBall.
        if (careLevel == 0) {
            simpleKind = Pitcher.BallType.CountBall;
        }
        
        int vsBunt = careLevel == 4 ? 1 : careLevel;
        // The roll here is 1..51 rather than 1..50, and caseCountX below is always -1..3
        // regardless of care.
        int bantPlus = pitcher.GetControlWithCondition(simpleKind) + vsBunt * 6 - UnityEngine.Random.Range(1,52) > 0 ? 0 : 1;
        int caseCountX = UnityEngine.Random.Range(-1,4);
        
        // Same structure as the contact roll in DoBatting, with four differences. Meet is weighted
        // 2.5 instead of 1.8. Pinch adds 5 per level. HideBall is replaced by the catcher finish
        // effect. The random term is 0..219. Example: pitcher side 197 as before and meet 50
        // (→125) leave 72 − roll, so rolls 73..219 win for the batter.
        int simpleResult = pitcher.GetBallSpeedWithCondition() + 
            this.GetSpecialBallEffect(pitcher, simpleKind, catcher, batter) +
            this.GetArmAngleEffect(pitcher, batter, simpleKind) + 
            pitcher.GetSpecialSkillValue(Player.Skill.Spin)  * 5+ 
            this.GetCatcherFinishEffect(catcher, pitcher) + 
            BattingControler.GetBatteryMatchEffect(pitcher, catcher) - caseCountX - bantPlus*20 + 30 -
            (batter.GetMeetWithCondition()*25/10 + batterRev + 
             batter.GetSpecialSkillValue(Player.Skill.Pinch)*5 +
             UnityEngine.Random.Range(0,220));
            if (simpleResult < 0) {
                // The grounder rescue checks the CountBall pattern here even when simpleKind is
                // FinishBall.
                if (pitcher.GetSpecialSkillValue(Player.Skill.Grounder) * 5 > -simpleResult || pitcher.HasGrounderBall(Pitcher.BallType.CountBall) && simpleResult > -10) {
                    // isAndRun is passed as true, so GetEasyResult draws the direction from two
                    // 0..(8−skill) rolls. This puts the ball in the lower half of the field.
                    result = this.GetEasyResult(batter, defendPlayers, pitcher, simpleKind, true, existRunner);
                    
                    result.BallCount = UnityEngine.Random.Range(3,6);
                    return result;
                } else {
                    result = this.GetHitResult(batter, defendPlayers, false, existRunner, caseCountX, true);
                    // Pitch count for a final-phase hit is 3..9.
                    result.BallCount = UnityEngine.Random.Range(3,10);
                    if (bantPlus > 0) {
                        result.IsMissPitching = true;
                    }
                    if (result.ResultKind == BattingResult.Result.Hit || result.ResultKind == BattingResult.Result.Ground) {
                        // Only Hit and Ground outcomes get the extra prefix; errors, flies and
                        // liners keep their own prefix.
                        result.LogPrefix = "追い込まれながらも" + result.LogPrefix;
                    } 
                    return result;
                }
            }
            
            
        // Strikeout margin. Example: speed 140, caseCountX 1, special 20, no Spin or HideBall,
        // meet 50 give 140−1−108+20+40−50 = 41. A 0..199 roll then leaves a positive value for
        // rolls 0..40. Reaching above 50 needs a margin of more than 50 before the roll.
        int kResult = pitcher.GetBallSpeedWithCondition() - caseCountX - 108 + 
            this.GetSpecialBallEffect(pitcher, simpleKind, catcher, batter) + 40 + 
            pitcher.GetSpecialSkillValue(Player.Skill.Spin) * 9 + 
            pitcher.GetSpecialSkillValue(Player.Skill.HideBall) * 6 -
            batter.GetMeetWithCondition() -
            UnityEngine.Random.Range(0, 200);
            
        // The condition reads as kResult > 50, or a hit-and-run with any positive kResult. A bunt
        // caller skips this branch and drops to the K check below.
        if (kResult > 50 || isOperatedHitAndRun && kResult > 0) {
            // エンドラン解除
            if (!isBant) {
                BattingResult result2 = new BattingResult(
                    BattingResult.Result.StrikeK,
                    BattingResult.Position.Catcher,
                    batter,
                    defendPlayers[1],
                    (Pitcher)defendPlayers[0],
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition() - caseCountX,
                    -1,
                    -1,
                    "",
                    0
                );
                // Sum of 2..4 and 1..3, so 3..7 pitches.
                result2.BallCount = UnityEngine.Random.Range(2,5) + UnityEngine.Random.Range(1,4);
                
                if (isOperatedHitAndRun) {
                    // Log text is appended only when a hit-and-run was on.
                    result2.Log += "空振り三振！";
                }
                return result2;
            }
        }
        
        // A positive margin that did not qualify for StrikeK, or any positive margin on the bunt
        // path, ends as K.
        if (kResult > 0) {

            return new BattingResult(BattingResult.Result.K, 
                    BattingResult.Position.Catcher,
                    batter,
                    defendPlayers[1],
                    (Pitcher)defendPlayers[0],
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-caseCountX,
                    -1,
                    -1,
                    "",
                    0
                ) {
                    BallCount = UnityEngine.Random.Range(2,5) + UnityEngine.Random.Range(1,4)
                };
        } else {
            // A non-positive margin is weak contact, with isAndRun false, so the direction is
            // drawn normally.
            result = this.GetEasyResult(batter, defendPlayers, pitcher, simpleKind, false, existRunner);
            result.BallCount = UnityEngine.Random.Range(2,5) + UnityEngine.Random.Range(1,4);
            return result;
        }
    }

    /// <summary>
    /// バントの場合に割り当てられます
    /// </summary>
    public BattingResult DoBant(Pitcher pitcher, Catcher catcher, Player batter, Player[] defendPlayers, bool isSqueeze, bool isSafty, 
        bool existRunner, int careLevel, bool isNormal) {
        
        // The pattern is built with a null school, so bunts do not use the batter's school when
        // choosing pitches.
        pitcher.CreateBallPattern(null);
        
        // -- 四球判定
        BattingResult result = null;
        // Same first walk check as in DoBatting, skipped for a squeeze instead of a hit-and-run.
        // There is no second-stage walk check on the bunt path.
        if (pitcher.GetControlWithCondition(Pitcher.BallType.CountBall) + 128 - careLevel * 5 
            < UnityEngine.Random.Range(1,161) && !isSqueeze) {
            result = new BattingResult(BattingResult.Result.Ball4,
                    BattingResult.Position.Catcher,
                    batter,
                    defendPlayers[1],
                    (Pitcher)defendPlayers[0],
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-4,
                    -1,
                    -1,
                    "",
                    0
            );
            // Pitch count 4 or 5.
            result.BallCount = UnityEngine.Random.Range(4,6);
            return result;
        }

        // -- 簡易判定
        int safetyPlus = 0;
        if (isSafty) {
            // Lowering the batter side by 15 raises simpleResult, so a safety bunt succeeds less
            // often.
            safetyPlus = -15;
        }
        int vsBunt = careLevel;
        // Care level 4 becomes 10 on rolls 2..4 (3 in 5) and 1 otherwise. Each point adds 4
        // against the bunter, so the high case adds 40.
        if(careLevel == 4) {
            if (UnityEngine.Random.Range(0,5) > 1) {
                vsBunt = 10;
            } else {
                vsBunt = 1;
            }
        }
        
        Pitcher.BallType bunt = Pitcher.BallType.CountBall;
        // Care levels 3 and 4 use the FinishBall pattern for the special-ball term.
        if (careLevel > 2) {
            bunt = Pitcher.BallType.FinishBall;
        }
        
        // A negative value is a successful bunt. The special-ball effect is halved. Example: speed
        // 130, special 20→10, no Spin, −4, vsBunt 1 (+4) and a 3 from the 0..7 roll give 137.
        // SkillBant 20 adds 40 + 75, so the bunt works when the 0..100 roll exceeds 22.
        int simpleResult = pitcher.GetBallSpeedWithCondition() + 
            this.GetSpecialBallEffect(pitcher, bunt, catcher, batter) / 2 + 
            pitcher.GetSpecialSkillValue(Player.Skill.Spin) * 5 - 4 + vsBunt * 4 - 
            UnityEngine.Random.Range(0,8) -
            (batter.SkillBant * 2 + 75 + safetyPlus + UnityEngine.Random.Range(0,101));

        if (simpleResult < 0) {
            // A successful bunt is placed by GetBantResult using the CountBall pitch.
            return this.GetBantResult(batter, defendPlayers, pitcher, Pitcher.BallType.CountBall, isSafty);
        }
        // A narrow failure of 0..19 gives a pop-up chance. The pitcher fields it when
        // DefenceInGamePosition beats a 0..49 roll, then the catcher gets the same test. Otherwise
        // the bunt is placed with 20 extra distance.
        if (simpleResult < 20) {
            if (defendPlayers[0].DefenceInGamePosition > UnityEngine.Random.Range(0,50)) {
                result = new BattingResult(BattingResult.Result.Fly,
                        BattingResult.Position.Pitcher,
                        batter,
                        pitcher,
                        pitcher,
                        pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                        pitcher.GetBallSpeedWithCondition()-2,
                        -1,
                        -1,
                        "",
                        0
                );
                result.Log = "バント失敗して小フライ…";
                result.BallCount = UnityEngine.Random.Range(1,4);
                // HitBallTime is fixed at 1 for these pop-ups.
                result.HitBallTime = 1;
                return result;
            }
            if (defendPlayers[1].DefenceInGamePosition > UnityEngine.Random.Range(0,50)) {
                result = new BattingResult(BattingResult.Result.Fly,
                        BattingResult.Position.Catcher,
                        batter,
                        catcher,
                        pitcher,
                        pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                        pitcher.GetBallSpeedWithCondition()-2,
                        -1,
                        -1,
                        "",
                        0
                );
                result.Log = "バント失敗して小フライ…";
                result.BallCount = UnityEngine.Random.Range(1,4);
                result.HitBallTime = 1;
                return result;
            }
            // longHitRev 20 pushes the bunted ball farther out, which gives fielders more room to
            // reach it.
            return this.GetBantResult(batter, defendPlayers, pitcher, Pitcher.BallType.CountBall, isSafty, 20);
        }
        
        // エンドラン解除
        if (isSqueeze && careLevel > UnityEngine.Random.Range(0,5)) {
                result = new BattingResult(BattingResult.Result.RunnerOther,
                    BattingResult.Position.Catcher,
                    batter,
                    catcher,
                    pitcher,
                        pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                        pitcher.GetBallSpeedWithCondition()-2,
                    -1,
                    -1,
                    "",
                    0
                );
            result.Log = "バント失敗！";
            if (careLevel == 4) {
                result.Log = "バッテリーに外されて" + result.Log;
            }
            result.BallCount = UnityEngine.Random.Range(1,4);
            return result;
        } else if (isNormal) {
            // With isNormal set, a failed bunt is a foul instead of a third-strike bunt or a
            // swing.
            result = new BattingResult(BattingResult.Result.Foul,
                    BattingResult.Position.Catcher,
                    batter,
                    catcher,
                    pitcher,
                        pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                        pitcher.GetBallSpeedWithCondition()-2,
                    -1,
                    -1,
                    "",
                    0
                );
            result.Log = "バント失敗！";
            result.BallCount = UnityEngine.Random.Range(1,4);
            return result;
        }
        
        // A third-strike bunt is attempted when SkillBant − SkillBat beats a −10..−1 roll.
        // Example: bunt 30 and bat 35 give −5, which beats rolls −10..−6, 5 in 10. Any batter
        // whose bunt skill is at least his batting skill always attempts it.
        if (batter.SkillBant - batter.SkillBat > UnityEngine.Random.Range(-10,0)) {
            return this.Do3Bant(pitcher, catcher, batter, defendPlayers, isSqueeze);
        }
        
        // Otherwise the batter swings away. The hit-and-run flag is off, and isSqueeze is passed
        // as isBant so a squeeze cannot end in StrikeK.
        BattingResult finalResult = this.DoBattingFinal(pitcher, catcher, batter, defendPlayers, existRunner, careLevel, false, isSqueeze);
        // The suffix goes after any prefix that DoBattingFinal already set.
        finalResult.LogPrefix = finalResult.LogPrefix + "バント失敗後";
        
        return finalResult;
    }
    
    /// <summary>
    /// Third-strike bunt attempt. There is no walk check; the outcome is a placed bunt, a pop-up, a
    /// StrikeK or a BantK. The formula drops the care and Spin terms and uses a base of 55 instead
    /// of 75, so it is harder for the batter than DoBant. Example: speed 130 with special 20→10 and
    /// a 3 from the 0..7 roll gives 137. SkillBant 20 then needs a 0..99 roll above 42.
    /// </summary>
    public BattingResult Do3Bant(Pitcher pitcher, Catcher catcher, Player batter, Player[] defendPlayers, bool isSqueeze) {
        // -- 簡易判定
        int simpleResult = pitcher.GetBallSpeedWithCondition() + 
            this.GetSpecialBallEffect(pitcher, Pitcher.BallType.FinishBall, catcher, batter) / 2 -
            UnityEngine.Random.Range(0,8) -
            (batter.SkillBant * 2 + 55 + 
             UnityEngine.Random.Range(0,100));
        
        // A negative value is a successful bunt, placed from the FinishBall pitch, with extra text
        // after the existing prefix.
        if (simpleResult < 0) {
            BattingResult result = this.GetBantResult(batter, defendPlayers, pitcher, Pitcher.BallType.FinishBall, false);
            result.LogPrefix = result.LogPrefix + "スリーバント";
            return result;
        }
        // The failure window is 0..29, wider than DoBant's 20. The pop-up rolls are 0..199 instead
        // of 0..49, so pop-ups are rarer.
        if (simpleResult < 30) {
            if (defendPlayers[0].DefenceInGamePosition > UnityEngine.Random.Range(0, 200)) {
                return new BattingResult(BattingResult.Result.Fly,
                        BattingResult.Position.Pitcher,
                        batter,
                        pitcher,
                        pitcher,
                        pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                        pitcher.GetBallSpeedWithCondition()-2,
                        -1,
                        -1,
                        "バント小フライ。",
                        0
                ) {
                    BallCount = UnityEngine.Random.Range(3,6),
                    LogPrefix = "スリーバントするも失敗…"
                };
            }
            if (defendPlayers[1].DefenceInGamePosition > UnityEngine.Random.Range(0, 200)) {
                return new BattingResult(BattingResult.Result.Fly,
                        BattingResult.Position.Catcher,
                        batter,
                        catcher,
                        pitcher,
                        pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                        pitcher.GetBallSpeedWithCondition()-2,
                        -1,
                        -1,
                        "バント小フライ。",
                        0
                ) {
                    LogPrefix = "スリーバントするも失敗…",
                    BallCount = UnityEngine.Random.Range(3,6)
                };
            }
            // Same extended-distance placement as in DoBant when neither fielder makes the pop-up
            // play.
            BattingResult result = this.GetBantResult(batter, defendPlayers, pitcher, Pitcher.BallType.FinishBall, false, 20);
            result.LogPrefix = result.LogPrefix + "スリーバント";
            return result;
        }
        
        // A clear failure ends in StrikeK on a 0 roll (1 in 5) and BantK otherwise.
        if (UnityEngine.Random.Range(0, 5) == 0) {
            BattingResult result = new BattingResult(
                BattingResult.Result.StrikeK,
                BattingResult.Position.Catcher,
                batter,
                defendPlayers[1],
                pitcher,
                pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                pitcher.GetBallSpeedWithCondition()-2,
                -1,
                -1,
                "",
                0
            );
            result.BallCount = UnityEngine.Random.Range(3,6);
                
            result.LogPrefix += 
                "スリーバント試みるも";
            
            if (isSqueeze) {
                // On a squeeze, log text is appended to the swinging-strikeout result.
                result.Log += "スリーバント…空振り！";
            }
            return result;
        } else {
            return new BattingResult(BattingResult.Result.BantK,
                    BattingResult.Position.Catcher,
                    batter,
                    defendPlayers[1],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-2,
                    -1,
                    -1,
                    "",
                    0
            ) {
                BallCount = UnityEngine.Random.Range(3,6)
            };
        }
    }

    /// <summary>
    /// ヒットになった時の結果を取得します。
    /// </summary>
    private BattingResult GetHitResult(Player batter, Player[] defendPlayers, bool isAndRun, bool existRunner, int ballSpeedMinus, bool isFinal=false) {
        // BatHand 2 is resolved against the pitcher: ThrowHand 0 gives 1, and any other value
        // gives 0. GetEasyResult reaches the same mapping with 1 − ThrowHand.
        int batHand = batter.BatHand;
        if (batHand == 2) {
            if (defendPlayers[0].ThrowHand == 0) {
                batHand = 1;
            } else {
                batHand = 0;
            }
        }
        
        // The sum of two 0..11 rolls gives 0..22 with a peak at 11. Low values pair with the
        // right-side fielders and high values with the left.
        int direction = UnityEngine.Random.Range(0,(int)12) + UnityEngine.Random.Range(0,(int)12);
        // With a hit-and-run, or a runner on base plus the AdvanceBase skill, or a runner plus
        // RightHitting with batHand 0, the direction is pulled low. It becomes two 0..(7−skill)
        // rolls. Example: skill 0 gives 0..14, and skill 2 gives 0..10.
        if (isAndRun || existRunner && batter.SpecialSkills.ContainsKey(Player.Skill.AdvanceBase) 
            || existRunner && batHand == 0 && batter.SpecialSkills.ContainsKey(Player.Skill.RightHitting)) {
            // RightHitting only counts when batHand is 0; the larger of the two skill levels is
            // used.
            int advanceBase = batHand == 0 ? batter.GetSpecialSkillValue(Player.Skill.RightHitting) : 0;
            advanceBase = Math.Max(batter.GetSpecialSkillValue(Player.Skill.AdvanceBase), advanceBase);
            
            
            direction = 
                UnityEngine.Random.Range(0,(int)(8 - advanceBase)) + 
                UnityEngine.Random.Range(0,(int)(8 - advanceBase));
           
        } else if (batHand == 0) {
            // batHand 0 caps the direction at 21. Other hands shift it down by 3, floored at 0, so
            // those batters land more balls on the low side.
            direction = Math.Min(direction, 21);
        } else {
            direction = Math.Max(direction - 3, 0);
        }
        // Angle 0..3. Angles 0 and 1 go through the infield checks, and 2 and 3 through the
        // outfield checks. An outfield catch at 3 is a Fly, otherwise a Liner.
        int angle = UnityEngine.Random.Range(0,4);
        int longhit = batter.GetLongHitWithTiredEffect(true);
        
        // Balls to the side opposite batHand are scaled by 0.7 + 0.1×RightHitting. Example:
        // longhit 100 becomes 70 with no skill, and stays 100 at level 3.
        if (batHand == 0 && direction < 11 || batHand == 1 && direction >= 11) {
            longhit = Mathf.FloorToInt(longhit * (0.1f * batter.GetSpecialSkillValue(Player.Skill.RightHitting)+0.7f));
        }
        
        // A batter type matching the angle gets ×1.2: Average at 0 or 1, MiddleHitter at 1 or 2,
        // Slugger at 2 or 3.
        if (angle == 0 && batter.GetBatterType() == Player.BatterType.Average) {
            longhit = Mathf.FloorToInt(longhit * 1.2f);
        } else if (angle == 1 && (batter.GetBatterType() == Player.BatterType.Average ||
                batter.GetBatterType() == Player.BatterType.MiddleHitter)) {
            longhit = Mathf.FloorToInt(longhit * 1.2f);
        } else if (angle == 2 && (batter.GetBatterType() == Player.BatterType.Slugger ||
                batter.GetBatterType() == Player.BatterType.MiddleHitter)) {
            longhit = Mathf.FloorToInt(longhit * 1.2f);
        } else if (angle == 3 && batter.GetBatterType() == Player.BatterType.Slugger) {
            longhit = Mathf.FloorToInt(longhit * 1.2f);
        }
        
        // Adds 25 and a −120..99 roll, then floors at 60. Example: 100 becomes 5..224 and is
        // clamped to 60..224.
        longhit += 25 + UnityEngine.Random.Range(-120, 100);
        longhit = Math.Max(longhit, 60);
        
        // The later calls on pitcher assume index 0 holds a Pitcher; the as-cast returns null
        // otherwise.
        Pitcher pitcher = defendPlayers[0] as Pitcher;
        BattingResult result;
        // Home-run checks run per zone against parkFactor. Example: longhit 413 at angle 3 gives
        // 180×1.2 = 216, which clears the center threshold of 200. The same ball at angle 1 gives
        // 144 and clears none.
        if (direction < 8
            && BattingControler.ToFlyDistance(longhit, angle) >= this.parkFactor[0]) {
            result = new BattingResult(BattingResult.Result.HomeRun,
                BattingResult.Position.RightOver,
                batter,
                defendPlayers[8],
                pitcher,
                pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                direction,
                BattingControler.ToFlyDistance(longhit, angle),
                "",
                0
            );
            // HitBallTime is angle/2, so 0..1.5 for home runs.
            result.HitBallTime = angle / 2f;
            return result;
        } 
        if (direction >= 8 && direction < 14
            && BattingControler.ToFlyDistance(longhit, angle) >= this.parkFactor[1]) {
            result = new BattingResult(BattingResult.Result.HomeRun,
                BattingResult.Position.CenterOver,
                batter,
                defendPlayers[7],
                pitcher,
                pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                direction,
                BattingControler.ToFlyDistance(longhit, angle),
                "",
                0
            );
            result.HitBallTime = angle / 2f;
            return result;
        }
        if (direction >= 14
            && BattingControler.ToFlyDistance(longhit, angle) >= this.parkFactor[2]) {
            result = new BattingResult(BattingResult.Result.HomeRun,
                BattingResult.Position.Leftover,
                batter,
                defendPlayers[6],
                pitcher,
                pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                direction,
                BattingControler.ToFlyDistance(longhit, angle),
                "",
                0
            );
            result.HitBallTime = angle / 2f;
            return result;
        }
        
        // Scratch result whose only job here is to carry IsFinePlay out of GetCatchablePlayers.
        // Its kind and players are never returned.
        BattingResult tmpBattingResult = new BattingResult(BattingResult.Result.Fly,
            BattingResult.Position.Catcher,
            defendPlayers[1],
            defendPlayers[2],
            Vector2.zero,
            "",
            0
        );
        
        // The list keeps insertion order, so index 0 is the first fielder the checks found.
        // Infield order is pitcher, index 2, index 4, index 3, index 5; outfield order is index 7,
        // index 8, index 6.
        List<Player> catchablePlayers = this.GetCatchablePlayers(defendPlayers, direction, angle, longhit, batHand, isAndRun, tmpBattingResult);
        if (catchablePlayers.Count == 0) {
            // Nobody can reach the ball, so it is a hit with the center fielder object (index 7)
            // as ball holder.
            return this.GetHitResult(direction, angle, longhit, batter, defendPlayers[7], pitcher, ballSpeedMinus);
        }
        Player error = null;
        // An outfielder first gets CheckOutFielderCatch, and a failure is an Error. PositionInGame
        // 9, 8 and 7 map to Right, Center and Left.
        if (catchablePlayers[0].PositionInGame == 9) {
            if (!this.CheckOutFielderCatch(catchablePlayers[0], tmpBattingResult.IsFinePlay)) {
                return new BattingResult(BattingResult.Result.Error,
                    BattingResult.Position.Right,
                    batter,
                    catchablePlayers[0],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            }
            if (angle == 3) {
                return new BattingResult(BattingResult.Result.Fly,
                    BattingResult.Position.Right,
                    batter,
                    catchablePlayers[0],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                ) {
                    IsFinePlay = tmpBattingResult.IsFinePlay,
                        HitBallTime = (angle+1) / 4f
                };
            } else {
                return new BattingResult(BattingResult.Result.Liner,
                    BattingResult.Position.Right,
                    batter,
                    catchablePlayers[0],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                ) {
                    IsFinePlay = tmpBattingResult.IsFinePlay,
                        HitBallTime = (angle+1) / 4f
                };
            }
        } else if (catchablePlayers[0].PositionInGame == 8) {
            if (!this.CheckOutFielderCatch(catchablePlayers[0], tmpBattingResult.IsFinePlay)) {
                return new BattingResult(BattingResult.Result.Error,
                    BattingResult.Position.Center,
                    batter,
                    catchablePlayers[0],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            }
            if (angle == 3) {
                return new BattingResult(BattingResult.Result.Fly,
                    BattingResult.Position.Center,
                    batter,
                    catchablePlayers[0],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                ) {
                    IsFinePlay = tmpBattingResult.IsFinePlay,
                        HitBallTime = (angle+1) / 4f
                };
            } else {
                return new BattingResult(BattingResult.Result.Liner,
                    BattingResult.Position.Center,
                    batter,
                    catchablePlayers[0],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                ) {
                    IsFinePlay = tmpBattingResult.IsFinePlay,
                        HitBallTime = (angle+1) / 4f
                };
            }
        } else if (catchablePlayers[0].PositionInGame == 7) {
            if (!this.CheckOutFielderCatch(catchablePlayers[0], tmpBattingResult.IsFinePlay)) {
                return new BattingResult(BattingResult.Result.Error,
                    BattingResult.Position.Left,
                    batter,
                    catchablePlayers[0],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            }
            if (angle == 3) {
                return new BattingResult(BattingResult.Result.Fly,
                    BattingResult.Position.Left,
                    batter,
                    catchablePlayers[0],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                ) {
                    IsFinePlay = tmpBattingResult.IsFinePlay,
                        HitBallTime = (angle+1) / 4f
                };
            } else {
                return new BattingResult(BattingResult.Result.Liner,
                    BattingResult.Position.Left,
                    batter,
                    catchablePlayers[0],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                ) {
                    IsFinePlay = tmpBattingResult.IsFinePlay,
                        HitBallTime = (angle+1) / 4f
                };
            }
        } else if (catchablePlayers[0].PositionInGame == 1) {
            // The pitcher needs two checks to pass. First, DefenceInGamePosition + 0..99 must
            // reach longhit×(2−angle); at angle 0 the ball counts double. Second,
            // DefenceInGamePosition − 10 must beat a 0..50 roll. Example: defence 50 and longhit
            // 80 at angle 1 need a roll of 30+ (70 in 100), then 40 against 0..50 (40 in 51). At
            // angle 0 the first check would need 160 and can never pass.
            if (catchablePlayers[0].DefenceInGamePosition + UnityEngine.Random.Range(0,100) >= longhit * (2-angle)
            && catchablePlayers[0].DefenceInGamePosition - 10 > UnityEngine.Random.Range(0, 51)) {
                BattingResult pitcherResult;
                if (angle == 1) {
                    pitcherResult = new BattingResult(BattingResult.Result.Liner,
                            BattingResult.Position.Pitcher,
                            batter,
                            catchablePlayers[0],
                            pitcher,
                            pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                            pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                            direction,
                            BattingControler.ToFlyDistance(longhit, angle),
                            "",
                            0
                    );
                } else {
                    pitcherResult = new BattingResult(BattingResult.Result.Ground,
                            BattingResult.Position.Pitcher,
                            batter,
                            catchablePlayers[0],
                            pitcher,
                            pitcher.GetSelectBall(Pitcher.BallType.FinishBall),
                            pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                            direction,
                            BattingControler.ToFlyDistance(longhit, angle),
                            "",
                            0
                    );
                }                
                
                // Carries the fine-play flag; a Ground or Liner here can still be marked as a
                // diving play.
                pitcherResult.IsFinePlay = tmpBattingResult.IsFinePlay;
                return pitcherResult;
            }
        }
        else if (catchablePlayers[0].DefenceInGamePosition + 45 >= longhit + UnityEngine.Random.Range(0,50)) {
            // Reached for an infielder other than the pitcher whose DefenceInGamePosition + 45
            // reaches longhit + a 0..49 roll. The clean-catch roll is DefenceInGamePosition +
            // defenceRev + 416 against 0..500. Example: defence 50 and rev 0 give 466, so rolls
            // 466..500 (35 of 501) become a fumble.
            if (catchablePlayers[0].DefenceInGamePosition + defenceRev + 416 > UnityEngine.Random.Range(0,501)) {
                BattingResult normalResult = new BattingResult(BattingResult.Result.Ground,
                    BattingResult.PlayerToPosion(catchablePlayers[0]),
                    batter,
                    catchablePlayers[0],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
                
                // Angle 1 turns the out into a Liner; angle 0 stays a Ground.
                if (angle == 1) {
                    normalResult.ResultKind = BattingResult.Result.Liner;
                }
                normalResult.IsFinePlay = tmpBattingResult.IsFinePlay;
                return normalResult;
            } else {
                // The fumble is only recorded; the second fielder may still make the play before
                // it is reported as an Error.
                error = catchablePlayers[0];
            }
        }
        
        // A second fielder can field the ball when DefenceInGamePosition + 90 beats longhit +
        // 0..100 and DefenceInGamePosition + 15 beats 0..100. This also covers a pitcher who
        // failed above, because that branch never sets error.
        if (catchablePlayers.Count > 1 && catchablePlayers[1].DefenceInGamePosition + 90 > longhit + UnityEngine.Random.Range(0,101) && 
                catchablePlayers[1].DefenceInGamePosition + 15 > UnityEngine.Random.Range(0,101)) {
            BattingResult subpResult = new BattingResult(BattingResult.Result.Ground,
                BattingResult.PlayerToPosion(catchablePlayers[1]),
                batter,
                catchablePlayers[1],
                pitcher,
                pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                direction,
                BattingControler.ToFlyDistance(longhit, angle),
                "",
                0
            );
            if (angle == 1) {
                subpResult.ResultKind = BattingResult.Result.Liner;
            }
            
            subpResult.IsFinePlay = tmpBattingResult.IsFinePlay;
            return subpResult;
        } else {
            if (error != null) {
                // The Error result uses -1 for direction and distance, unlike the outfield errors,
                // which keep the real values.
                return new BattingResult(BattingResult.Result.Error,
                    BattingResult.PlayerToPosion(error),
                    batter,
                    error,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    -1,
                    -1,
                    "",
                    0
                );
            }
            // The ball gets through; the first fielder in the list becomes the ball holder for the
            // hit.
            return this.GetHitResult(direction, angle, longhit, batter, catchablePlayers[0], pitcher, ballSpeedMinus);
        }
    }
    
    /// <summary>
    /// Outfield catch roll against 0..400. A fine play fails when DefenceInGamePosition +
    /// defenceRev + 350 is below the roll. Example: defence 40 gives 390, failing on 391..400 (10
    /// of 401). A routine play uses 375, and a roll of 0 always fails, so the chance of a drop
    /// never reaches zero.
    /// </summary>
    private bool CheckOutFielderCatch(Player player, bool isFinePlay) {
        if (isFinePlay) {
            if (player.DefenceInGamePosition + defenceRev + 350 < UnityEngine.Random.Range(0,401)) {
                return false;
            }
        } else {
            int randomValue = UnityEngine.Random.Range(0,401);
            if (player.DefenceInGamePosition + defenceRev + 375 < randomValue || randomValue == 0) {
                return false;
            }
        }
        return true;
    }
    
    private BattingResult GetHitResult(int direction, int angle, int longhit, Player batter, 
            Player ballHolder, Pitcher pitcher, int ballSpeedMinus) {
         // Any ground ball or liner (angle below 2), or any ball under 70, is a plain single-zone
         // hit: Right below 8, Center 8..13, Left 14 and up.
         if (angle < 2 || longhit < 70) {
            if (direction < 8) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.Right,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else if (direction < 14) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.Center,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.Left,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            }
        } else if (longhit < 140) {
            // Balls of 70..139 in the air are split into seven zones. The boundaries are 3, 6, 9,
            // 13, 16 and 19, from RightLine to LeftLine. Example: direction 7 goes to CenterRight,
            // and 10 goes to Center.
            if (direction < 3) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.RightLine,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else if (direction < 6) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.Right,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else if (direction < 9) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.CenterRight,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else if (direction < 13) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.Center,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else if (direction < 16) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.CenterLeft,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else if (direction < 19) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.Left,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.LeftLine,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            }
        } else {
            // Balls of 140 or more that missed the home-run distance go over the fielders, using
            // the same three zones as the first case.
            if (direction < 8) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.RightOver,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else if (direction < 14) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.CenterOver,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.Leftover,
                    batter,
                    ballHolder,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-ballSpeedMinus,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            }
        }
    }
    
    /// <summary>
    /// Collects every fielder who can reach the ball. When a fielder is only reached through the
    /// range formula, rather than by standing near the ball, it sets IsFinePlay on
    /// tmpBattingResult. Balls at angle 2 of 210+, or at angle 3 of 180+, add nobody and therefore
    /// become hits.
    /// </summary>
    private List<Player> GetCatchablePlayers(Player[] defendPlayers, int direction, int angle, int longhit, 
            int tmpBatHand, bool isAndRun, BattingResult tmpBattingResult) {
        
        List<Player> players = new List<Player>();
        
        if (angle < 2) {
            // —— 内野
            if (direction >= 10 && direction < 12) {
                // The pitcher only covers directions 10 and 11.
                players.Add(defendPlayers[0]);
            }
            // Index 2 takes directions 0..2. At 3 it needs SkillInField above longhit/4 − 2, which
            // is a fine play. Example: longhit 100 needs skill above 23.
            if (direction < 3) {
                players.Add(defendPlayers[2]);
            } else if (direction == 3 
                && defendPlayers[2].SkillInField > longhit / 4 - 2) {
                tmpBattingResult.IsFinePlay = true;
                players.Add(defendPlayers[2]);
            }
            // Mirror of the previous check for index 4: it takes 19..22, and 18 with the same
            // skill test.
            if (direction > 18) {
                players.Add((Player)defendPlayers[4]);
            } else if (direction == 18 
                && defendPlayers[4].SkillInField > longhit / 4 - 2) {
                tmpBattingResult.IsFinePlay = true;
                players.Add((Player)defendPlayers[4]);
            }
            // Index 3 covers directions 3..10. It catches directly within ±1 of its base
            // direction, which is 5 for batHand 0 and 7 otherwise, plus 2 during a hit-and-run.
            // Otherwise RunSpeedWithRusty + SkillInField + 60 must beat distance × longhit.
            // Example: base 5, direction 8 and longhit 100 need more than 300.
            if (direction >= 3 && direction < 11) {
                int andRunPlus = isAndRun ? 2 : 0;

                if (direction >= (this.GetBasePositionDirection(4, tmpBatHand) + andRunPlus) - 1
                    && direction <= (this.GetBasePositionDirection(4, tmpBatHand) + andRunPlus) + 1) {
                    players.Add((Player)defendPlayers[3]);
                } else if (defendPlayers[3].RunSpeedWithRusty + defendPlayers[3].SkillInField + 60 
                    > Mathf.Abs(direction - this.GetBasePositionDirection(4, tmpBatHand) + andRunPlus) * longhit) {
                    tmpBattingResult.IsFinePlay = true;
                    players.Add((Player)defendPlayers[3]);
                }
            }
            // Index 5 covers directions 11..18. Its direct band is base − 1 to base, where base is
            // 16 for batHand 0 and 14 otherwise. Example: batHand 0 covers 15 and 16 directly.
            if (direction >= 11 && direction < 19) {
                if (direction >= this.GetBasePositionDirection(6, tmpBatHand) - 1
                    && direction <= this.GetBasePositionDirection(6, tmpBatHand)) {
                    players.Add((Player)defendPlayers[5]);
                } else if (defendPlayers[5].RunSpeedWithRusty + defendPlayers[5].SkillInField + 60 
                    > Mathf.Abs(direction - this.GetBasePositionDirection(6, tmpBatHand)) * longhit) {
                    tmpBattingResult.IsFinePlay = true;
                    players.Add((Player)defendPlayers[5]);
                }
            }
        } 
        // -- 外野
        else if (angle == 2
            && longhit < 210 || angle == 3 && longhit < 180) {
            // Index 7 is only considered for directions 6..12, first by standing position and then
            // by range.
            if (direction >= 6 && direction < 13) {
                if (this.checkOutFieldBasePosition(this.GetBasePositionDirection(8, tmpBatHand), 
                                                   direction, angle, longhit)) {
                    players.Add(defendPlayers[7]);
                } else if (this.CheckOutFieldDefenceRange(defendPlayers[7], this.GetBasePositionDirection(8, tmpBatHand),
                                                          direction, angle, longhit)) {
                    tmpBattingResult.IsFinePlay = true;
                    players.Add(defendPlayers[7]);
                }
            }
            // Index 8 is considered for directions 0..5.
            if (direction < 6) {
                if (this.checkOutFieldBasePosition(this.GetBasePositionDirection(9, tmpBatHand), 
                                                   direction, angle, longhit)) {
                    players.Add(defendPlayers[8]);
                } else if (this.CheckOutFieldDefenceRange(defendPlayers[8], this.GetBasePositionDirection(9, tmpBatHand),
                                                          direction, angle, longhit)) {
                    tmpBattingResult.IsFinePlay = true;
                    players.Add(defendPlayers[8]);
                }
            }
            // Index 6 has no direction gate; only the position and range tests limit it, and the
            // range test grows with the distance from its base direction.
            if (this.checkOutFieldBasePosition(this.GetBasePositionDirection(7, tmpBatHand), 
                                                   direction, angle, longhit)) {
                players.Add(defendPlayers[6]);
            } else if (this.CheckOutFieldDefenceRange(defendPlayers[6], this.GetBasePositionDirection(7, tmpBatHand),
                                                          direction, angle, longhit)) {
                tmpBattingResult.IsFinePlay = true;
                players.Add(defendPlayers[6]);
            }
        }
        
        return players;
    }
    
    /// <summary>
    /// Standing direction of each fielder on the 0..22 scale, shifted by batHand. Example: position
    /// 8 stands at 12 for batHand 0 and at 9 otherwise. Any position not listed returns 10.5.
    /// </summary>
    private float GetBasePositionDirection(int position, int batHand) {
        switch (position) {
            case 3:
                return 1;
            case 4:
                if (batHand == 0) {
                    return 10 / 2.0f;
                } else {
                    return 14 / 2.0f;
                }
            case 5:
                return 20f;
            case 6:
                if (batHand == 0) {
                    return 32 / 2.0f;
                } else {
                    return 28 / 2.0f;
                }
            case 7:
                if (batHand == 0) {
                    return 37 / 2.0f;
                } else {
                    return 31 / 2.0f;
                }
            case 8:
                if (batHand == 0) {
                    return 12;
                } else {
                    return 9;
                }
            case 9:
                if (batHand == 0) {
                    return 5 / 2.0f;
                } else {
                    return 11 / 2.0f;
                }
            default:
                return 21 / 2.0f;
        }
    }
    
    /// <summary>
    /// Direct catch when the ball is within one direction unit of the fielder. The depth must also
    /// be 70..139 at angle 2, or 60..119 at other angles.
    /// </summary>
    private bool checkOutFieldBasePosition(float baseDirection, int direction, int angle, int longhit) {
        if (angle == 2) {
            return Mathf.Abs(direction - baseDirection) <= 1 
                    && longhit >= 70 && longhit < 140;
        } else {
            return Mathf.Abs(direction - baseDirection) <= 1
                && longhit >= 60 && longhit < 120;
        }
    }
    
    /// <summary>
    /// Range catch using the straight-line distance in a plane where one direction unit counts as
    /// 10 and depth is measured from 105 (angle 2) or 90. Example: angle 2, direction 14, base 12
    /// and longhit 130 give √(20²+25²) ≈ 32.0. SkillOutField + RunSpeedWithRusty must then exceed
    /// about 64.
    /// </summary>
    private bool CheckOutFieldDefenceRange(Player defendPlayer, float baseDirection, int direction, int angle, int longhit)
    {
        if (angle == 2) {
            double A = Math.Sqrt(
                Math.Pow(Mathf.Abs((direction - baseDirection)*10), 2)
                + Math.Pow(Mathf.Abs(longhit - 105), 2)
            );
            return defendPlayer.SkillOutField + defendPlayer.RunSpeedWithRusty > A * 2;
        } else {
            double A = Math.Sqrt(
                Math.Pow(Mathf.Abs((direction - baseDirection)*10), 2)
                + Math.Pow(Mathf.Abs(longhit - 90), 2)
            );
            // At other angles the fielder's sum is scaled by 1.2 and the distance by 1.8. Example:
            // the same 32.0 distance needs a sum above 48.
            return (defendPlayer.SkillOutField + defendPlayer.RunSpeedWithRusty) * 1.2f > A * 1.8f;
        }
    }

    /// <summary>
    /// 簡単なリザルトを取得します。
    /// </summary>
    private BattingResult GetEasyResult(Player batter, Player[] defendPlayers, Pitcher pitcher, 
        Pitcher.BallType ballType, bool isAndRun, bool existRunner) {
        // Weak-contact result. The direction is uniform, unlike the peaked direction in
        // GetHitResult. GetDefencePlayerEasy picks the fielder, and the other GetEasyResult
        // overload turns the choice into an out, an error or a hit.
        int batHand = batter.BatHand;
        if (batHand == 2) {
            // BatHand 2 bats opposite the pitcher's ThrowHand: 0 gives 1 and 1 gives 0.
            batHand = 1 - pitcher.ThrowHand;
        }
        
        // The uniform range is 0..22.
        int direction = UnityEngine.Random.Range(0,(int)(11*2)+1);
        if (isAndRun || existRunner && batter.SpecialSkills.ContainsKey(Player.Skill.AdvanceBase) 
            || existRunner && batHand == 0 && batter.SpecialSkills.ContainsKey(Player.Skill.RightHitting)) {
            // Unlike GetHitResult, RightHitting counts here for any batHand. Each roll is
            // 0..(8−skill), so the direction is 0..16 with no skill.
            int advanceBase = Math.Max(batter.GetSpecialSkillValue(Player.Skill.AdvanceBase),batter.GetSpecialSkillValue(Player.Skill.RightHitting));
            direction = 
                UnityEngine.Random.Range(0,(int)(9 - advanceBase)) + 
                UnityEngine.Random.Range(0,(int)(9 - advanceBase));
 
        } 
        // A 0..5 roll capped at 4, so angle 4 comes up 2 times in 6.
        int angle = Math.Min(4, UnityEngine.Random.Range(0,(int)6));
        
        // A grounder pitch lowers angle 2 or 3 by one half the time. Spin then raises any angle by
        // one half the time, which allows an angle of 5.
        if (pitcher.HasGrounderBall(ballType) && UnityEngine.Random.Range(0,2) == 0 && angle > 1 && angle < 4) {
            angle--;
        }
        if (pitcher.GetSpecialSkillValue(Player.Skill.Spin) > 0 && UnityEngine.Random.Range(0,2) == 0) {
            angle++;
        }
        
        // Direction 0 is a short fly near the line. A low angle goes to index 2 with a fixed
        // HitBallTime of 1.3, and a higher angle goes to index 8.
        if (direction == 0) {
            if (angle < 2) {
                return new BattingResult(BattingResult.Result.Fly,
                    BattingResult.Position.First,
                    batter,
                    defendPlayers[2],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-3,
                    -1,
                    -1,
                    "",
                    0
                ) {
                    HitBallTime = 1.3f
                };
            } else {
                return new BattingResult(BattingResult.Result.Fly,
                    BattingResult.Position.Right,
                    batter,
                    defendPlayers[8],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-3,
                    -1,
                    -1,
                    "",
                    0
                ) {
                    HitBallTime = (angle+1) / 4f
                };
            }
        } else if (direction == 23) {
            if (angle < 2) {
                return new BattingResult(BattingResult.Result.Fly,
                    BattingResult.Position.Third,
                    batter,
                    defendPlayers[4],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-3,
                    -1,
                    -1,
                    "",
                    0
                ) {
                    HitBallTime = 1.3f
                };
            } else {
                return new BattingResult(BattingResult.Result.Fly,
                    BattingResult.Position.Left,
                    batter,
                    defendPlayers[6],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-3,
                    -1,
                    -1,
                    "",
                    0
                ) {
                    HitBallTime = (angle+1) / 4f
                };
            }
        }
        
        // Strength is 0..(long hit + 29). Angles above 3 shrink it by 2/angle. Example: 80 at
        // angle 4 becomes 40, and 80 at angle 5 becomes 32.
        int longhit = UnityEngine.Random.Range(0,(int)(batter.GetLongHitWithTiredEffect(false)+30));
        if (angle > 3) {
            longhit = longhit * 2 / angle;
        }
        
        Player defence = this.GetDefencePlayerEasy(defendPlayers, direction, angle, longhit);
        
        // A null fielder from GetDefencePlayerEasy becomes a hit in the overload.
        BattingResult result = this.GetEasyResult(defence, direction, longhit, angle, batter, batHand, defendPlayers);
       
        return result;
    }

    /// <summary>
    /// Bunt placement. A safety bunt uses directions 11 + SkillBant/6 to 21. Example: SkillBant 30
    /// gives 16..21. Other bunts use 1 to 15 − SkillBant/3, so 1..14 for SkillBant 30. Angle is
    /// always 0.
    /// </summary>
    private BattingResult GetBantResult(Player batter, Player[] defendPlayers, Pitcher pitcher, Pitcher.BallType ballType, bool isSafety, int longHitRev=0) {
        int direction = 0;
        if (isSafety) {
            direction = UnityEngine.Random.Range(11 + batter.SkillBant / 6, 22);
        } else {
            direction = UnityEngine.Random.Range(1, 16 - batter.SkillBant / 3);
        }
        int angle = 0;
        
        // A better bunter deadens the ball more. Example: SkillBant 40 gives 20 − 30 = −10, so
        // longhit is −10..18 plus longHitRev, which can be negative.
        int longhit = UnityEngine.Random.Range(0, 20) + UnityEngine.Random.Range(0, 10) + longHitRev + (20 - batter.SkillBant * 3 / 4);
        
        Player defence = this.GetDefencePlayerEasy(defendPlayers, direction, angle, longhit);
        int batHand = batter.BatHand;
        if (batHand == 2) {
            batHand = 1 - pitcher.ThrowHand;
        }
        
        BattingResult result = this.GetEasyResult(defence, direction, longhit, angle, batter, batHand, defendPlayers);
       
        if (result.ResultKind == BattingResult.Result.Ground) {
            // A ground ball from a bunt is relabelled Bant; errors, hits and flies keep their
            // kind.
            result.ResultKind = BattingResult.Result.Bant;
        }
        
        return result;
    }
    
    private BattingResult GetEasyResult(Player defence, int direction, int longhit, int angle, Player batter, int tmpBatHand, Player[] defendPlayers)
    {
        // Returns Hit, Error, Fly or Ground for the chosen fielder. A null fielder gives a hit:
        // Right below 8, Left above 14, otherwise Center, which includes direction 14.
        Pitcher pitcher = defendPlayers[0] as Pitcher;
        if (defence == null) {
            if (direction < 8) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.Right,
                    batter,
                    defendPlayers[8],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-3,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else if (direction > 14) {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.Left,
                    batter,
                    defendPlayers[6],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-3,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            } else {
                return new BattingResult(BattingResult.Result.Hit,
                    BattingResult.Position.Center,
                    batter,
                    defendPlayers[7],
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-3,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                );
            }
        } else {
            // Infielders use twice their DefenceInGamePosition, while outfielders use it plus 120.
            // An error occurs when this value + 1820 is below a 0..2000 roll. Example: infield
            // defence 50 gives 1920, an error on 80 of 2001 rolls. Outfield defence 50 gives 1990,
            // an error on 10 rolls.
            int range = defence.PositionInGame < 7 ? defence.DefenceInGamePosition * 2 : defence.DefenceInGamePosition + 120;
            if (range + 1820 < UnityEngine.Random.Range(0,2001)) {
                return new BattingResult(BattingResult.Result.Error,
                    BattingResult.PlayerToPosion(defence),
                    batter,
                    defence,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-3,
                    -1,
                    -1,
                    "",
                    0
                );
            } 
            // Outfielders always record a Fly, regardless of angle.
            if (defence.PositionInGame >= 7) {
                return new BattingResult(BattingResult.Result.Fly,
                    BattingResult.PlayerToPosion(defence),
                    batter,
                    defence,
                    pitcher,
                    pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                    pitcher.GetBallSpeedWithCondition()-3,
                    direction,
                    BattingControler.ToFlyDistance(longhit, angle),
                    "",
                    0
                ) {
                    HitBallTime = (angle+1) / 4f
                };
            }
            
            BattingResult result = new BattingResult(BattingResult.Result.Ground,
                BattingResult.PlayerToPosion(defence),
                batter,
                defence,
                pitcher,
                pitcher.GetSelectBall(Pitcher.BallType.CountBall),
                pitcher.GetBallSpeedWithCondition()-3,
                direction,
                BattingControler.ToFlyDistance(longhit, angle),
                "",
                0
            );
            
            // An infielder's ball at angle 2 or higher is a pop fly rather than a grounder.
            if (angle >= 2) {
                result.ResultKind = BattingResult.Result.Fly;
                result.HitBallTime = (angle+1) / 4f;
            }
            
            return result;
        }
    }
    
    /// <summary>
    /// Picks the fielder by checking rules in order; the first match wins. Null means nobody
    /// reaches the ball. First come the special cases: a very short angle-0 ball at 11 or 12 goes
    /// to the catcher, and an angle-2 ball at 10..12 goes to the pitcher. Then come ground balls,
    /// short pop-ups and deep balls.
    /// </summary>
    private Player GetDefencePlayerEasy(Player[] defendPlayers, int direction, int angle, int longhit) {
        if (angle == 0 && (direction == 11 || direction == 12)) {
            if (longhit < 15) {
                return (Player)defendPlayers[1];
            }
        } else if (angle == 2 && direction >= 10 && direction <= 12) {
            return (Player)defendPlayers[0];
        }
       
        
        // Ground balls and liners: 10..13 go to the pitcher, then short angle-0 balls at 7..16.
        // The sides come next, by direction and whether longhit is under 40. Because of the order,
        // only 5..9 and 14..16 reach the split checks.
        if (angle < 2) {
            if (direction >= 10 && direction < 14) {
                return (Player)defendPlayers[0];
            }
            if (angle == 0 && direction >= 7 && direction < 17 
                && longhit < 30) {
                return (Player)defendPlayers[0];
            }
            if (direction < 5) {
                return (Player)defendPlayers[2];
            }
            if (direction >= 17) {
                return (Player)defendPlayers[4];
            }
            if (direction >= 5 && direction < 12) {
                if (longhit < 40) {
                    return (Player)defendPlayers[2];
                } else {
                    return (Player)defendPlayers[3];
                }
            }
            if (direction >= 12 && direction < 17) {
                if (longhit < 40) {
                    return (Player)defendPlayers[4];
                } else {
                    return (Player)defendPlayers[5];
                }
            }
        } else if (angle >= 2 && longhit < 90) {
            // Short balls in the air. Integer longhit/angle under 7 goes to the catcher; at angle
            // 3 that means longhit under 21. The rest go to the infielders by direction.
            if (angle >= 3 && longhit / angle < 7) {
                return (Player)defendPlayers[1];
            }
            if (direction < 5) {
                return (Player)defendPlayers[2];
            }
            if (direction >= 5 && direction < 12) {
                return (Player)defendPlayers[3];
            }
            if (direction >= 12 && direction < 17) {
                return (Player)defendPlayers[5];
            }
            if (direction >= 17) {
                return (Player)defendPlayers[4];
            }
        } else {
            // Deep balls. centerrin is a 15..38 roll that acts as both a skill threshold and a
            // direction bound. Gap balls at 8 or 15 with longhit 80..99 go to the first of three
            // fielders whose skill reaches it. Longer gap balls lower the bar by 5 and check only
            // two fielders.
            int centerrin = UnityEngine.Random.Range(15,39);
            if (direction == 8 && longhit >= 80 && longhit < 100) {
                if (defendPlayers[7].SkillOutField >= centerrin) {
                    return defendPlayers[7];
                } else if (defendPlayers[8].SkillOutField >= centerrin) {
                    return defendPlayers[8];
                } else if (defendPlayers[3].Skill2B >= centerrin) {
                    return defendPlayers[3];
                } else {
                    return null;
                }
            } else if (direction == 15 && longhit >= 80 && longhit < 100) {
                if (defendPlayers[7].SkillOutField >= centerrin) {
                    return defendPlayers[7];
                } else if (defendPlayers[6].SkillOutField >= centerrin) {
                    return defendPlayers[6];
                } else if (defendPlayers[5].Skill2B >= centerrin) {
                    return defendPlayers[5];
                } else {
                    return null;
                }
            }
            if (direction == 8 && longhit >= 80) {
                if (defendPlayers[7].SkillOutField >= centerrin - 5) {
                    return defendPlayers[7];
                }
                else if (defendPlayers[8].SkillOutField >= centerrin - 5) {
                    return defendPlayers[8];
                } else {
                    return null;
                }
            } else if (direction == 15 && longhit >= 80) {
                if (defendPlayers[7].SkillOutField >= centerrin - 5) {
                    return defendPlayers[7];
                }
                else if (defendPlayers[6].SkillOutField >= centerrin - 5) {
                    return defendPlayers[6];
                } else {
                    return null;
                }
            } else if (direction >= 8 && direction <= centerrin - 5) {
                return (Player)defendPlayers[7];
            }
            if (direction < 8) {
                return (Player)defendPlayers[8];
            }
            if (direction >= 16) {
                return (Player)defendPlayers[7];
            }
        }
        return null;
    }
    
    /// <summary>
    /// Bonus to the pitcher's contact side, based on arm angle and handedness. A shoot or slide
    /// pitch in the current pattern raises the value. Under gives the largest values, then Side,
    /// then all other arm angles. Example: Under, ThrowHand 0, BatHand 0 with a shoot pitch gives
    /// 20. BatHand is used raw here, so a value of 2 falls into the "not 0" and "not 1" branches.
    /// </summary>
    private int GetArmAngleEffect(Pitcher pitcher, Player batter, Pitcher.BallType caseCount) {
        bool shootBall = pitcher.HasShootBall(caseCount);
        bool slideBall = pitcher.HasSlideBall(caseCount);
        
        switch (pitcher.ArmAngleEnum) {
            case Pitcher.ArmAngle.Under:
                if (pitcher.ThrowHand == 0 && batter.BatHand == 0) {
                    if (!shootBall) {
                        return 12;
                    } else {
                        return 20;
                    }
                } else if (pitcher.ThrowHand != 0 && batter.BatHand == 1) {
                    if (!shootBall) {
                        return 14;
                    } else {
                        return 24;
                    }
                } else if (pitcher.ThrowHand != 0 && batter.BatHand != 1) {
                    if (!slideBall) {
                        return 4;
                    } else {
                        return 12;
                    }
                } else {
                    if (!slideBall) {
                        return 2;
                    } else {
                        return 8;
                    }
                }
                
            case Pitcher.ArmAngle.Side:
                if (pitcher.ThrowHand == 0 && batter.BatHand == 0) {
                    if (!shootBall) {
                        return 5;
                    } else {
                        return 15;
                    }
                } else if (pitcher.ThrowHand != 0 && batter.BatHand == 1) {
                    if (!shootBall) {
                        return 12;
                    } else {
                        return 18;
                    }
                } else if (pitcher.ThrowHand != 0 && batter.BatHand != 1) {
                    if (!slideBall) {
                        return 0;
                    } else {
                        return 10;
                    }
                } else {
                    if (!slideBall) {
                        return 0;
                    } else {
                        return 5;
                    }
                }
            
            default:
                if (pitcher.ThrowHand == 0 && batter.BatHand != 0) {
                    if (!slideBall) {
                        return -3;
                    } else {
                        return 3;
                    }
                } else if (pitcher.ThrowHand != 0 && batter.BatHand != 1) {
                    if (!slideBall) {
                        return 2;
                    } else {
                        return 8;
                    }
                } else if (pitcher.ThrowHand != 0 && batter.BatHand == 1) {
                    if (!shootBall) {
                        return 8;
                    } else {
                        return 16;
                    }
                } else {
                    if (!shootBall) {
                        return -2;
                    } else {
                        return 2;
                    }
                }
        }
    }
    
    /// <summary>
    /// True when the list holds a different pitch of the same category as the given one. The same
    /// pitch appearing again does not count.
    /// </summary>
    private bool ExistSameKindBall(SpecialBall ball, List<SpecialBall> ballList) {
        foreach(SpecialBall tmpBall in ballList) {
            if (ball.SpecialBallEnum != tmpBall.SpecialBallEnum
                && ball.CategoryEnum == tmpBall.CategoryEnum) {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Pitch-mix strength for one ball type. Each pitch adds (level × (powerValue/2 + 0.5) + 1) ×
    /// weight × weight2, where powerValue/2 uses integer division. The result is floor(4 × (total −
    /// 6 + combo) × catcher multiplier).
    /// </summary>
    private int GetSpecialBallEffect(Pitcher pitcher, Pitcher.BallType caseCount, Catcher catcher, Player batter) {
        Dictionary<Pitcher.BallType, List<SpecialBall>> ballPattern = pitcher.BallPattern;
        if (ballPattern == null) {
            // This fallback only runs when no pattern exists yet. It uses the batter's school.
            ballPattern = pitcher.CreateBallPattern(batter.SchoolBelong);
        }
        pitcher.GetBallSpeedWithCondition();
        pitcher.GetBallSpeed();
        float power = 0f;
        float weight = 1f;
        List<SpecialBall.Category> categoryList = new List<SpecialBall.Category>();
        foreach (SpecialBall ball in ballPattern[caseCount])
        {
            float weight2 = 1f;
            if (categoryList.Contains(ball.CategoryEnum))
            {
                // A second pitch in a category already seen contributes only 40%.
                weight2 = 0.4f;
            }
            else
            {
                categoryList.Add(ball.CategoryEnum);
            }
            int powerValue = ball.Power;
            if (
                (
                    ball.CategoryEnum == SpecialBall.Category.Breaking
                    && batter.SchoolBelong.TeamSkills.Contains(TeamSkill.CounterBreakingBall)
                ) || (
                    ball.CategoryEnum == SpecialBall.Category.Slider
                    && batter.SchoolBelong.TeamSkills.Contains(TeamSkill.CounterBreakingBall))
            ) {
                // CounterBreakingBall takes 1 off Breaking and Slider pitches. The next check
                // takes 3 off Fall pitches under CounterFallBall and Inside pitches under
                // CounterMovingBall. The value is floored at 0.
                powerValue--;
            }
            if (
               (
                    ball.CategoryEnum == SpecialBall.Category.Fall
                    && batter.SchoolBelong.TeamSkills.Contains(TeamSkill.CounterFallBall)
                ) || (
                    ball.CategoryEnum == SpecialBall.Category.Inside
                    && batter.SchoolBelong.TeamSkills.Contains(TeamSkill.CounterMovingBall))
            ) {
                powerValue -= 3;
            }
            powerValue = Math.Max(powerValue, 0);
            // Example: a Strate at level 3 with power 1 gives 3×0.5+1 = 2.5. A Slider at level 2
            // with power 3 that follows it gives 2×1.5+1 = 4, still at weight 1. The total is 6.5
            // − 6 = 0.5, below 2, so there is no catcher multiplier and the result is floor(2) =
            // 2.
            power += (((
                (float)pitcher.GetSpecialBallLevelIncludeStrate(ball) * ((powerValue / 2) + 0.5f)
            ) + 1f) * weight) * weight2;
            if (ball.SpecialBallEnum != SpecialBall.BallEnum.Strate)
            {
                // Each non-Strate pitch reduces the weight of all later pitches by 0.6, so the
                // order of the list matters.
                weight *= 0.6f;
            }
        }
        power -= 6f;
        float weight3 = 1f;
        // The catcher multiplier is only applied when the mix is strong (above 2 before combos).
        // The combo is added after that check, so the combo itself is also multiplied.
        if (power > 2f)
        {
            weight3 = this.GetCatcherSpecialBallEffect(catcher);
        }
        power += this.GetComboEffect(pitcher, ballPattern[caseCount]);
        return Mathf.FloorToInt((power * 4f) * weight3);
    }
    
    /// <summary>
    /// 1 + (total lead + defenceRev)/100. Example: lead 30 with no rival bonus gives 1.3.
    /// </summary>
    private float GetCatcherSpecialBallEffect(Catcher catcher) {
        return 1 + (catcher.GetTotalLead() + this.defenceRev) / 100f;
    }

    /// <summary>
    /// The catch skill is used as-is as a flat bonus in the walk checks.
    /// </summary>
    private int GetCatcherCountEffect(Catcher catcher) {
        return catcher.SkillCacth;
    }
    
    /// <summary>
    /// Compares the Character values as if they sat on a cycle of four. A catcher one step ahead
    /// (difference 1 or −3) gives +5. Equal values or one step behind give 0. Any other difference,
    /// such as 2 or −2, gives −5. Example: pitcher 0 with catcher 1 gives 5, and with catcher 2
    /// gives −5.
    /// </summary>
    public static int GetBatteryMatchEffect(Pitcher pitcher, Catcher catcher) {
        if (catcher.Character == pitcher.Character) {
            return 0;
        }
        if (catcher.Character - pitcher.Character == 1 || catcher.Character - pitcher.Character == -3) {
            return 5;
        }
        if (catcher.Character - pitcher.Character == -1 || catcher.Character - pitcher.Character == 3) {
            return 0;
        }
        
        return -5;
    }
    
    private int GetCatcherFinishEffect(Catcher catcher, Pitcher pitcher) {
        Dictionary<Pitcher.BallType, List<SpecialBall>> ballPattern = pitcher.BallPattern;
        if (ballPattern == null) {
            ballPattern = pitcher.CreateBallPattern(null);
        }
        // (lead + defenceRev)/2 uses integer division before scaling by (finish pitch count − 1)/2
        // and control/30. Example: lead 40, 3 finish pitches and control 30 give 20 × 1 × 1 = 20.
        // A single finish pitch always gives 0.
        return Mathf.FloorToInt((catcher.GetTotalLead() + this.defenceRev) / 2 
             * (float)(ballPattern[Pitcher.BallType.FinishBall].Count - 1) 
             / 2f * pitcher.GetControlWithCondition(Pitcher.BallType.FinishBall)/30f);
    }
    
    /// <summary>
    /// Bonus for pitch combinations. The first pass only notes whether Inside and Slider pitches
    /// exist. The second pass adds each bonus at most once, guarded by the flags.
    /// </summary>
    public float GetComboEffect(Pitcher pitcher, List<SpecialBall> ballPattern) {
        float value = 0f;
        bool slideMark = false;
        bool slideChance = false;
        bool fuheisa = false;
        bool fall = false;
        bool fallChance = false;
        foreach (SpecialBall ball in ballPattern) {
            if (ball.CategoryEnum == SpecialBall.Category.Inside) {
                slideMark = true;
            } else if (ball.CategoryEnum == SpecialBall.Category.Slider) {
                slideChance = true;
            }
        }
        foreach (SpecialBall ball in ballPattern) {
            switch (ball.CategoryEnum) {
                case SpecialBall.Category.Breaking:
                    // Breaking adds 2.8 once when speed is above 134.
                    if (!fuheisa && pitcher.GetBallSpeedWithCondition() > 134) {
                        value += 2.8f;
                        fuheisa = true;
                    }
                    break;
                case SpecialBall.Category.Fall:
                    if (!fall && pitcher.GetBallSpeedWithCondition() > 137) {
                        // Fall adds 0.4 + speed/50 once when speed is above 137. Example: speed
                        // 140 adds 3.2.
                        value += 0.4f + pitcher.GetBallSpeedWithCondition() / 50.0f;
                        fall = true;
                    }
                    break;
                case SpecialBall.Category.Inside:
                    // Inside and Slider share one flag, so having both adds 3.2 a single time.
                    if (!fallChance && slideChance) {
                        value += 3.2f;
                        fallChance = true;
                    }
                    break;
                case SpecialBall.Category.Slider:
                    if (!fallChance && slideMark) {
                        value += 3.2f;
                        fallChance = true;
                    }
                    break;
            }
            // A Circle pitch earns the same once-only speed bonus as a Fall pitch and shares its
            // flag, so the two never stack.
            if (!fall && ball.SpecialBallEnum == SpecialBall.BallEnum.Circle && pitcher.GetBallSpeedWithCondition() > 137) {
                value += 0.4f + pitcher.GetBallSpeedWithCondition() / 50.0f;
                fall = true;
            }
        }
        return value;
    }
    
    /// <summary>
    /// Converts hit strength to the distance compared against parkFactor: longhit×2/5 + 15, times
    /// 1.2 at angle 3 and times 0.8 at angles 1 and 4. Example: longhit 200 gives 95, which becomes
    /// 114 at angle 3 and 76 at angle 1.
    /// </summary>
    public static int ToFlyDistance(int longhit, int angle) {
        int value = longhit * 2 / 5 + 15;
        if (angle == 3) {
            return (int)(value * 1.2f);
        }
        
        if (angle == 4 || angle == 1) {
            return (int)(value * 0.8f);
        }
        
        return value;
    }
}
