/*
 * Runs the training screen's weekly checks and random club events, and keeps training assignments
 * in step between the place panes, the temporary selections and GameData. The event checks
 * (injury, slump, leaving a slump, member trouble, recovery, return to the club) change player
 * stats directly and return the people involved, several of them through the shared fields
 * eventPersonList and recoverPlayerList. CheckTraining is the gate run before time advances: hard
 * errors stop it with a message box, while soft warnings are gathered into one Yes/No box whose
 * Yes sets isIgnoreCheck and calls BtnNextClick again. Place selections go first into
 * tmpTrainingPlans and tmpTrainingLeaders, which InitTrainingData fills with null for places 0 to
 * MAX_PLACES. SetTrainingDatasFromTmp then copies them into GameData for operateDay before another
 * scene is loaded.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Core.Commands;
using DG.Tweening;
using Core;

public partial class TrainingSceneScript : MonoBehaviour
{
    /// <summary>
    /// Picks one player flagged as having an injury experience and injures them. It returns null
    /// during special or winter training, or when nobody is flagged. Afterwards every flagged
    /// player's flag is cleared, so one batch of flags yields at most one injury.
    /// </summary>
    private Player CheckInjury()
    {
        //特別練習期間中はケガをしない
        if (GameData.GetMySchool().SpecialTrainingId > 0 ||
            GameData.GetMySchool().WinterTrainingId > 0)
            return null;

        //ケガ経験者をチェック
        List<Player> players = GameData.GetMyPlayers().FindAll(p => p.IsInjuryEntry);
        if (players.Count == 0) return null;
        // Random.Range with ints excludes the upper bound, so each flagged player is equally
        // likely to be chosen.
        Player player = players[UnityEngine.Random.Range(0, players.Count)];

        //ケガの日数を決定
        player.InjurySpan = Math.Abs(UnityEngine.Random.Range(3, GameData.MAX_WEEK * 3 * 7) + UnityEngine.Random.Range(1, GameData.MAX_WEEK * 3 * 7) - GameData.MAX_WEEK * 3 * 7) + 1;
        // With N = MAX_WEEK*3*7, the two rolls give a sum from 4 to 2N-2 that peaks near N. So
        // |sum - N| is most often small and long spans are rare. For example, rolls of 10 and N-5
        // give |5|+1 = 6 days, and the span is never below 1.
        player.IsInjury = true;

        //足か腕(幅跳は足)かを決定
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            // Leg injury: a 6-day span costs 6/5+1 = 2 run speed. Because of integer division,
            // spans under 5 still cost 1.
            player.RunSpeed -= player.InjurySpan / 5 + 1;
        }
        else
        {
            // Arm injury: strength and throwing power each drop by span/10+1, so a 6-day span
            // costs 1 each and a 25-day span costs 3 each.
            player.Strength -= player.InjurySpan / 10 + 1;
            player.ThrowPow -= player.InjurySpan / 10 + 1;
        }

        //体力作りのケガ経験フラグをクリア
        foreach (Player p in players)
            p.IsInjuryEntry = false;

        // The stats above are already changed by the time the player is returned for the caller to
        // show.
        return player;
    }
    /// <summary>
    /// 試合前にケガ判定
    /// ケガ経験の有無は影響しない
    /// </summary>
    /// <returns></returns>
    private Player CheckInjuryInGame()
    {
        //特別練習期間中はケガをしない
        if (GameData.GetMySchool().SpecialTrainingId > 0 ||
            GameData.GetMySchool().WinterTrainingId > 0)
            return null;

        //体力の残りが少ない選手をチェック
        foreach (Player player in GameData.GetMyPlayers())
        {
            // The left side is the percent of toughness still left in energy, using integer
            // division. The right side is the sum of two rolls in -8..7, so it ranges from -16 to
            // 14. A player at 10% is hurt when the sum exceeds 10, and a player at 15% or more
            // never is. Players are tested in list order and the method returns at the first
            // injury, so at most one player is hurt per call.
            if (player.NowEnergy * 100 / player.Toughness < UnityEngine.Random.Range(-8, 8) + UnityEngine.Random.Range(-8, 8))
            {
                //ケガの日数を決定
                player.InjurySpan = Math.Abs(UnityEngine.Random.Range(3, GameData.MAX_WEEK * 3 * 7) + UnityEngine.Random.Range(1, GameData.MAX_WEEK * 3 * 7) - GameData.MAX_WEEK * 3 * 7) + 1;
                // The span and the stat loss use the same formulas as CheckInjury, but here no
                // injury-experience flag is needed.
                player.IsInjury = true;

                //足か腕(幅跳は足)かを決定
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    player.RunSpeed -= player.InjurySpan / 5 + 1;
                }
                else
                {
                    player.Strength -= player.InjurySpan / 10 + 1;
                    player.ThrowPow -= player.InjurySpan / 10 + 1;
                }

                return player;
            }
        }
        // Null means no one was hurt, which includes an empty squad.
        return null;
    }
    /// <summary>
    /// スランプ判定
    /// </summary>
    /// <returns></returns>
    private List<Person> CheckSlumpPlayers()
    {
        // A pending value of -1 marks a slump and -2 marks yips. This list is built before the
        // special-training check, but that check returns an empty list regardless.
        List<Player> players = GameData.GetMyPlayers().FindAll(p => p.TmpSlumpVerocity <= -1);
        List<Person> list = new List<Person>();
        //特別練習期間中はスランプイベントがおこらない
        if (GameData.GetMySchool().SpecialTrainingId > 0 ||
            GameData.GetMySchool().WinterTrainingId > 0)
            return list;

        foreach (Player player in players)
        {
            // -2 becomes yips: condition falls by 5, its trend is forced to -1, and the pending
            // value resets to 0 so the same player is not processed on the next call.
            if (player.TmpSlumpVerocity == -2)
            {
                player.IsYips = true;
                player.ConditionVelocity = -1;
                player.Condition -= 5;
                player.TmpSlumpVerocity = 0;
            }
            else if (player.TmpSlumpVerocity == -1)
            {
                // -1 becomes a batting slump, with the same condition penalty and reset.
                player.IsInSlump = true;
                player.ConditionVelocity = -1;
                player.Condition -= 5;
                player.TmpSlumpVerocity = 0;
            }
            // Every listed player is added whatever the pending value was, so values below -2 are
            // returned without any stat change.
            list.Add(player);
        }
        return list;
    }
    /// <summary>
    /// スランプ脱出判定
    /// </summary>
    /// <returns></returns>
    private List<Player> CheckEscapeSlumpPlayers()
    {
        // A pending value of 1 marks a player ready to leave a slump or yips; both states can be
        // cleared in the same call.
        List<Player> players = GameData.GetMyPlayers().FindAll(p => p.TmpSlumpVerocity == 1);
        foreach (Player player in players)
        {
            // Leaving a slump gives +1 batting skill and +2 condition. It also raises the
            // condition trend by 1 but never past 1, so -1 becomes 0 and 1 stays 1.
            if (player.IsInSlump)
            {
                player.SkillBat += 1;
                player.IsInSlump = false;
                if (player.ConditionVelocity < 1)
                {
                    player.ConditionVelocity += 1;
                }
                player.Condition += 2;
                player.TmpSlumpVerocity = 0;

            }
            // Leaving yips applies the same condition changes and adds 1 pitching skill through
            // the Pitcher cast.
            if (player.IsYips)
            {
                (player as Pitcher).SkillPitching += 1;
                player.IsYips = false;
                if (player.ConditionVelocity < 1)
                {
                    player.ConditionVelocity += 1;
                }
                player.Condition += 2;
                player.TmpSlumpVerocity = 0;
            }
        }
        // Every player with a pending value of 1 is returned. This includes those in neither
        // state, whose pending value is left at 1.
        return players;
    }
    /// <summary>
    /// 特別練習時の部員間トラブルを判定
    /// </summary>
    /// <returns></returns>
    private List<Person> CheckSpecialTrouble()
    {
        // Replaces the shared eventPersonList, so a list returned by an earlier call is no longer
        // the one held in the field.
        eventPersonList = new List<Person>();
        // Winter training adds 5 to both rolls, which makes trouble more likely.
        int learnRiseProb = 0;
        if (GameData.GetMySchool().WinterTrainingId > 0)
            learnRiseProb += 5;

        foreach (Player player in GameData.GetMyPlayers())
        {
            // Each roll is 0..100 minus 91, so -91..9, or -86..14 in winter. A player with
            // humanity 0 and motivation 40 scores 0, so they trigger when the first roll is 91 or
            // more (10 of 101 values), or 86 or more in winter.
            int r1 = UnityEngine.Random.Range(0, 101) - 91 + learnRiseProb;
            int r3 = UnityEngine.Random.Range(0, 101) - 91 + learnRiseProb;
            if (player.Humanity + (player.Motivation - 40) / 10 <= r1)
            {
                // 監督人脈加算
                int managerHumanity = GameData.GetManager().Humanity;
                
                foreach (Player otherPlayer in GameData.GetMyPlayers())
                {
                    // The partner's character must differ by exactly 2, which also rules out the
                    // player themself. The pair's combined score plus the manager's humanity must
                    // be below the sum of both rolls.
                    if (otherPlayer.Humanity + (otherPlayer.Motivation - 40) / 10 + player.Humanity + managerHumanity < r1 + r3 &&
                        Math.Abs(otherPlayer.Character - player.Character) == 2)//考え方がかなり異なる場合
                    {
                        eventPersonList.Add(player);
                        eventPersonList.Add(otherPlayer);
                        // Both players lose 5 motivation, and the first pair found ends the check,
                        // so only one trouble event happens per call.
                        player.Motivation -= 5;
                        otherPlayer.Motivation -= 5;
                        return eventPersonList;
                    }
                }
            }
        }
        return eventPersonList;
    }
    /// <summary>
    /// 部員間トラブルを判定
    /// </summary>
    /// <returns></returns>
    private List<Person> CheckTrouble()
    {
        // A fresh list is made for each check. During special or winter training, the
        // special-training rules replace the place-based ones.
        eventPersonList = new List<Person>();

        if (GameData.GetMySchool().SpecialTrainingId > 0  || GameData.GetMySchool().WinterTrainingId > 0)
            return CheckSpecialTrouble();
        
        // Only day 1 of the week's schedules is examined.
        int turn = 1;
        // 練習リーダーとのトラブル
        for (int i = 1; i <= MAX_PLACES; i++)
        {
            // Leaders are indexed by day, then by place. Places run 1..MAX_PLACES here; index 0
            // holds unassigned players.
            Person leader = GameData.TrainingLeaders[turn][i];
            if (leader != null)
            {
                foreach (Player player in GameData.GetMyPlayers())
                {
                    if (player.TrainingDic.ContainsKey(turn) && player.TrainingDic[turn] == i)
                    {
                        // A character gap of exactly 2 qualifies for trouble and also adds 2 to
                        // the resistance score. A difference of -1 or 3 qualifies with no bonus.
                        // Any other gap, including equal characters, never causes leader trouble.
                        int addus = (Math.Abs(leader.Character - player.Character) == 2) ? 2 : 0;
                        if (leader.Character - player.Character == -1 || leader.Character - player.Character == 3 || addus > 0)
                        {
                            // The roll is two values in 1..21 minus 21, so it ranges from -19 to
                            // 21. Example: leader humanity 3, player humanity 2 and a gap of 2
                            // give 6+2+2 = 10, so trouble happens only when the roll is 11 or
                            // more.
                            if (leader.Humanity * 2 + player.Humanity + addus < UnityEngine.Random.Range(1, 22) + UnityEngine.Random.Range(1, 22) - 21)
                            {
                                eventPersonList.Add(leader);
                                eventPersonList.Add(player);
                                // Only the player loses motivation, by 10. The first clash found
                                // ends the whole check and skips the member-trouble pass.
                                player.Motivation -= 10;
                                return eventPersonList;
                            }
                        }
                    }
                }
            }
        }
        //部員同士のトラブル
        foreach (Player player in GameData.GetMyPlayers())
        {
            // r1 runs -10..8 and r3 runs -10..9. A player can start trouble only if their raw
            // humanity is at most r1.
            int r1 = UnityEngine.Random.Range(0, 10) + UnityEngine.Random.Range(0, 10) - 10;
            int r3 = UnityEngine.Random.Range(0, 10) + UnityEngine.Random.Range(0, 11) - 10;

            if (player.TrainingDic.ContainsKey(turn))
            {
                int placeId = player.TrainingDic[turn];
                // 補正前人間性
                if (player.Humanity <= r1)
                {
                    // 練習リーダーの人間性値で監督の代わりをする
                    Person leader = GameData.TrainingLeaders[turn][placeId];
                    // The place leader's humanity stands in for the manager's; an empty leader
                    // slot adds 0.
                    int leaderHum = 0;
                    if (leader != null)
                        leaderHum = leader.Humanity;

                    foreach (Player otherPlayer in GameData.GetMyPlayers())
                    {
                        if (otherPlayer.TrainingDic.ContainsKey(turn) && otherPlayer.TrainingDic[turn] == placeId)
                        {
                            // The partner must train at the same place on day 1 and differ in
                            // character by exactly 2. The three humanity values together must also
                            // fall below r1 + r3. Both players then lose 5 motivation and the
                            // first pair ends the check.
                            if (otherPlayer.Humanity + player.Humanity + leaderHum < r1 + r3 &&
                                Math.Abs(otherPlayer.Character - player.Character) == 2)//考え方がかなり異なる場合
                            {
                                eventPersonList.Add(player);
                                eventPersonList.Add(otherPlayer);
                                player.Motivation -= 5;
                                otherPlayer.Motivation -= 5;
                                return eventPersonList;
                            }
                        }
                    }
                }
            }
        }
        // The list is empty when no trouble occurred.
        return eventPersonList;
    }
    /// <summary>
    /// ケガ回復判定、練習復活判定
    /// </summary>
    /// <returns></returns>
    private List<Player> CheckRecovery()
    {
        // Heals injured players whose span is 0 or below; this method only reads the span and
        // never reduces it. It reassigns the shared recoverPlayerList, which CheckReturnClub also
        // reassigns, so the field holds whichever list was built last.
        recoverPlayerList = new List<Player>();
        foreach (Player player in GameData.GetMyPlayers())
        {
            if (player.IsInjury && player.InjurySpan <= 0)
            {
                player.IsInjury = false;
                recoverPlayerList.Add(player);
            }
        }
        return recoverPlayerList;
    }
    private List<Player> CheckReturnClub()
    {
        recoverPlayerList = new List<Player>();
        foreach (Player player in GameData.GetMyPlayers())
        {
            // A suspended player returns with probability Motivation/55. Motivation 11 wins 11 of
            // 55 rolls (20%); 55 or more always returns and 0 or less never does.
            if (player.IsSabotage && UnityEngine.Random.Range(0, 55) < player.Motivation)
            {
                player.IsSabotage = false;
                recoverPlayerList.Add(player);
            }
        }
        return recoverPlayerList;
    }

    /// <summary>
    /// 時間を進める！前のチェック
    /// </summary>
    /// <returns></returns>
    private bool CheckTraining()
    {
        // Checks run in a fixed order. The first hard failure shows its own box and returns false,
        // so later checks don't run. A range of 2 also demands a valid order even when no game is
        // scheduled this week.
        int range = advanceDates.GetRange();
        string messageString = "";

        // チュートリアル中
        if (GameData.IsTutorialWaiting && GameData.TutorialPhase != 4)
        {
            GetComponent<Main>().ModalPanel.MessageBox(null, "", "チュートリアル中なので、これ以上時間を進められません。", null, null, null, NoFunction);
            return false;
        }

        //特別練習スケジュールになってなければだめ
        if (GameData.GetLotteryTournamentType(GameData.NowTurn) == 4 ||
            GameData.GetLotteryTournamentType(GameData.NowTurn) == 1 || GameData.GetLotteryTournamentType(GameData.NowTurn) == 2)
        {
            // Lottery tournament types 1, 2 and 4 require a special-training schedule to be chosen
            // before time can move.
            if (GameData.GetMySchool().SpecialTrainingId == 0)
            {
                ShowSpecialTrainingMessage();
                return false;
            }
        }

        //試合前ならオーダーが決まっているか
        if (GameData.ExistGameScheduleWeek(GameData.NowTurn) || range == 2)
        {
            // Fails when any of the nine batting positions is empty or held only by injured or
            // suspended players; the extra line points at that likely cause.
            if (!CheckPositions(GameData.GetMyPlayers()))
            {
                //無理とわかってるけど心配だから警告してあげるのがプレイヤーに親切かな
                string messageString2 = (CheckPositionInjury(GameData.GetMyPlayers())) ? "\n怪我人や休部中の人がオーダーに入っていないでしょうか。" : "";
                GetComponent<Main>().ModalPanel.MessageBox(null, "オーダー未設定", "試合を控えてオーダーが決まっていません。" + messageString2 + "\n「編成」で設定してください。", null, null, null, NoFunction);
                return false;
            }

            //ベンチ入り数が決まっているか
            if (!CheckBenchCount())
            {
                // The bench limit is 18 players, as counted by CheckBenchCount.
                GetComponent<Main>().ModalPanel.MessageBox(null, "オーダー未設定", "試合を控えてベンチ入りメンバーが決まっていません。" +
                    "\n「編成」→「ベンチ入り設定」でベンチ入り人数を" + 18 + "人以下に絞ってください。", null, null, null, NoFunction);
                return false;
            }
        }


        //試合日か大会期間中ならチェックしない
        if (GameData.IsGameDay() || GameData.HasTournamentSchedule())
        {
            // On game days or during a tournament the remaining training checks don't apply, so
            // the advance is allowed right away.
            return true;
        }
        //テストのときチェック
        if (GameData.IsTestGameTurn() && CountHealthPlayer() >= 9 &&
            GameData.ExistGameScheduleWeek(GameData.NowTurn) == false)
        {
            // In a practice-game turn with at least 9 healthy players and no game booked this
            // week, the player is prompted about the test game instead of advancing.
            ShowTestGameMessage();
            return false;
        }

        //練習メニューが入っているか
        if (GameData.GetMySchool().SpecialTrainingId == 0 && GameData.GetMySchool().WinterTrainingId == 0)
        {
            // In normal training, a place on day 1 that has players in trainingPlayers but no plan
            // blocks the advance.
            int turn = 1;
            string check = "";
            for (int i = 1; i <= MAX_PLACES; i++)
            {
                if (trainingPlayers[turn][i].Count > 0 && GameData.TrainingPlans[turn][i] == null)
                {
                    check += "エラー";
                    break;
                }
            }
            if (check.Length > 0)
            {
                GetComponent<Main>().ModalPanel.MessageBox(null, "練習未設定", "選手がいるのに練習が未設定の場所があります。", null, null, null, NoFunction);
                return false;
            }
        }
        // A captain is required in every mode that reaches this point.
        if (!GameData.ExistCaptain())
        {
            ShowNoCaptainMessage();
            return false;
        }

        // The leader checks and soft warnings below apply only to normal training.
        if (GameData.GetMySchool().SpecialTrainingId == 0 && GameData.GetMySchool().WinterTrainingId == 0)
        {
            //リーダーがダブっているかチェック
            int turn = 1;
            // Holds the leader Ids seen so far; a second place using an Id already in the list is
            // an error.
            List<int> leaderIdList = new List<int>();
            for (int i = 1; i <= MAX_PLACES; i++)
            {
                if (GameData.TrainingLeaders[turn][i] != null && leaderIdList.Contains(GameData.TrainingLeaders[turn][i].Id))
                {
                    //ダブってる
                    GetComponent<Main>().ModalPanel.MessageBox(null, "", "練習リーダーが二箇所で指導してます。", null, null, null, NoFunction);
                    return false;
                }
                else if (GameData.TrainingLeaders[turn][i] != null)
                {
                    leaderIdList.Add(GameData.TrainingLeaders[turn][i].Id);
                }
            }

            //リーダーに練習参加させているかチェック
            for (int i = 1; i <= MAX_PLACES; i++)
            {
                // Id 0 and the manager are exempt. Any other leader who is one of my players must
                // train at the place they lead. A leader not found among the players passes.
                if (GameData.TrainingLeaders[turn][i] != null && GameData.TrainingLeaders[turn][i].Id != 0 && GameData.TrainingLeaders[turn][i].Id != GameData.GetManager().Id)
                {
                    foreach (Player player in GameData.GetMyPlayers())
                    {
                        if (player.Id == GameData.TrainingLeaders[turn][i].Id)
                        {
                            if (player.TrainingDic.ContainsKey(turn) && player.TrainingDic[turn] == i)
                            {
                                break;
                            }

                            GetComponent<Main>().ModalPanel.MessageBox(null, "", player.NameFirst + "君が練習参加してないのに練習リーダーになっています。", null, null, null, NoFunction);
                            return false;
                        }
                    }
                }
            }


            //練習リーダーが空欄な場所があるかチェック
            if (!isIgnoreCheck)
            {
                // From here on, messages are soft warnings, and they are skipped once
                // isIgnoreCheck is set.
                for (int i = 1; i <= MAX_PLACES; i++)
                {
                    //空欄だったら警告を出す
                    if (GameData.TrainingPlans[turn][i] != null && GameData.TrainingLeaders[turn][i] == null)
                    {
                        // Each place with a plan but no leader adds one line.
                        string message = GetPlaceName(i);
                        messageString += message + "のリーダーがいません。\n";
                    }
                }
            }

            // 怠けるかチェック
            if (!isIgnoreCheck && GameData.GetMySchool().SpecialTrainingId == 0 && GameData.GetMySchool().WinterTrainingId == 0)
            {
                for (int paneTrainId = 1; paneTrainId <= MAX_PLACES; paneTrainId++)
                {
                    // Only the first planned place with no players is reported.
                    if (GameData.TrainingPlans[1][paneTrainId] != null && !GameData.GetMyPlayers().Exists(p => p.TrainingDic.ContainsKey(1) && p.TrainingDic[1] == paneTrainId))
                    {
                        messageString += GameDictionalies.GetPlaceStr(paneTrainId) + "で練習する生徒がいません。\n";
                        break;
                    }
                }
            }

            // 連続で怠けるかチェック
            int restDays = 0;
            // restDays gains 1 when no place on day 1 has any player; the warning needs a value
            // above 2.
            if (!isIgnoreCheck)
            {
                bool isTrain = false;
                for(int placeId=1;placeId <= MAX_PLACES;placeId++)
                {
                    if(trainingPlayers[turn][placeId].Count > 0)
                        isTrain =true;
                }
                
                if(!isTrain)
                    restDays++;

                if(restDays > 2)
                    messageString += "練習しない日が３日以上あります。\n";

            }
        }


        //練習トゥが高すぎる人がいるかチェック
        string message_Tough = "";
        // Lists healthy players whose selected fitness training is simulated to injure them.
        if(!isIgnoreCheck && GameData.GetMySchool().SpecialTrainingId == 0 && GameData.GetMySchool().WinterTrainingId == 0)
        {
            foreach (Player player in GameData.GetMyPlayers())
            {
                if (!player.IsInjury && !CheckTrainToughness(player))
                {
                    message_Tough = message_Tough == "" ? player.NameFirst + "君" : message_Tough + "や" + player.NameFirst + "君";
                }
                // Once the name list is longer than 10 characters, no further names are added.
                if (message_Tough.Length > 10)
                {
                    break;
                }
            }
            if (message_Tough.Length > 0)
                messageString += message_Tough + "の体力で今週の練習に耐えられるか心配です。";
        }

        // Any warning shows one Yes/No box and returns false. Yes goes to IgnoreTrainCheck, which
        // runs BtnNextClick again with the warnings suppressed.
        if (messageString.Length > 0)
        {
            messageString = StringUtil.OmitString(messageString, 20);
            messageString += "このまま時間を進めますか？";

            // With advice on, the first time a warning of a given kind appears, the No button
            // opens the matching advice instead of doing nothing.
            if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.Leader] && messageString.Contains("リーダーがいません"))
            {
                GetComponent<Main>().ModalPanel.MessageBox(null, "", messageString, IgnoreTrainCheck, ShowLeaderAdvice, null, null, false, "YesNo");
            }
            else if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.Energy] && (messageString.Contains("の体力は限界です") || messageString.Contains("の体力で今週の練習に耐えられるか心配です")) )
            {
                GetComponent<Main>().ModalPanel.MessageBox(null, "", messageString, IgnoreTrainCheck, ShowEnergyAdvice, null, null, false, "YesNo");
            }
            else
            {
                GetComponent<Main>().ModalPanel.MessageBox(null, "", messageString, IgnoreTrainCheck, NoFunction, null, null, false, "YesNo");
            }
            return false;
        }

        // Cleared only on a full pass, so the suppression lasts for one successful advance.
        isIgnoreCheck = false;
        return true;
    }
    /// <summary>
    /// Shows a warning through the event message pane, spoken by the support person if there is
    /// one, with two choices; AnswerWarn acts on the answer.
    /// </summary>
    private void ShowWarnTrainMessage(string warnMessage)
    {
        List<string> stringText = new List<string>();
        List<string> messangeName = new List<string>();

        messangeName.Add(GameData.Support==null ? "" : GameData.Support.NameFull);
        stringText.Add(warnMessage);

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = messangeName.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = stringText.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = AnswerWarn;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowSelectMessage(new[] { "練習開始", "考え直す" }); 
    }

    private void AnswerWarn()
    {
        // Option 0 is the first choice, 練習開始. It skips the soft warnings and advances with the
        // current range; the other choice does nothing.
        if (transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().GetSelectedOption() == 0)
        {
            isIgnoreCheck = true;
            BtnNextClick(advanceDates.GetRange());
        }
    }

    private string GetPlaceName(int id)
    {
        Place place = GameDictionalies.GetPlace(id);
        return place.Name;
    }

    //オーダーが埋まっているか判定
    public bool CheckPositions(List<Player> players)
    {
        // One slot per batting position 1..9, indexed by NowPosition-1.
        Player[] orders = new Player[9];

        foreach (Player player in players)
        {
            // Every player passed in has PositionInGame reset to 0, even when the check fails.
            player.PositionInGame = 0;
            // The first healthy, non-suspended player listed at a position takes the slot, and
            // later duplicates are ignored. Example: with two players at position 3 and the first
            // one injured, the second one fills the slot.
            if (player.NowPosition > 0 && orders[player.NowPosition - 1] == null && !player.IsInjury && !player.IsSabotage)
                orders[player.NowPosition - 1] = player;
        }
        for (int i = 0; i < 9; i++)
        {
            if (orders[i] == null)
                return false;
        }
        return true;
    }
    /// <summary>
    /// Returns true when anyone with a non-zero position is injured or suspended. CheckTraining
    /// uses it to add a hint to the order error.
    /// </summary>
    public bool CheckPositionInjury(List<Player> players)
    {
        foreach (Player player in players)
        {
            if (player.NowPosition != 0 && (player.IsInjury || player.IsSabotage))
            {
                return true;
            }
        }
        return false;
    }

    //ベンチ入り人数のチェック
    private bool CheckBenchCount()
    {
        // Anyone with NowPosition 0 or above counts, so starters and players at 0 are included and
        // negative values are left out. With 19 counted players the check fails.
        List<Player> benchPlayers = GameData.GetMyPlayers().FindAll(p => p.NowPosition >= 0);
        //ベンチ入り人数が18人より多いか
        if (benchPlayers.Count > 18)
        {
            return false;
        }
        return true;
    }

    //練習危険チェック
    private bool CheckTrainEnergyDay(Player player)
    {
        //練習時の消費を見積もって、練習トゥ10％以下にしないか
        if ((player.NowEnergy - 23) * 100 / player.ToughnessWithRusty < 10)
        {
            // The estimate assumes a day of training costs 23 energy. Example: energy 40 and
            // toughness 200 give 17*100/200 = 8, which is under 10, so the day is unsafe.
            return false;
        }
        return true;
    }
    //体力練習でケガをしそうならダメ
    private bool CheckTrainToughness(Player player)
    {
        // Looks only at day 1 and at the unsaved selection in tmpTrainingPlans; players with no
        // place or no selected plan pass.
        int key = 1;
        if(player.TrainingDic.ContainsKey(key) && tmpTrainingPlans.ContainsKey(player.TrainingDic[key]))
        {
            TrainingStrategy training = tmpTrainingPlans[player.TrainingDic[key]];
            // Only physical training is simulated for injury.
            if(training.CategoryEnum == TrainingStrategy.Category.Physical && training.CheckInjulyByStrengthSimulate(player))
            {
                return false;
            }

        }
        return true;
    }
    //練習危険チェック
    //怠けるときには休み回復記録まで回復して。平日は余裕があるので危険分を上回ればいい。
    private bool CheckTrainEnergy(Player player)
    {
        // Estimates energy after one day: training costs 7, while resting recovers half of
        // toughness, capped at toughness. Example: energy 15 while training gives 8, which is
        // under 10 and unsafe; resting with toughness 100 gives 65.
        int tmpProcessEnergy = player.NowEnergy;

        int key = 1;
        if (player.TrainingDic.ContainsKey(key))
        {
            tmpProcessEnergy -= 7;
        }
        else
        {
            tmpProcessEnergy += player.ToughnessWithRusty / 2;
            tmpProcessEnergy = Mathf.Min(tmpProcessEnergy, player.ToughnessWithRusty);
        }

        if (tmpProcessEnergy < 10)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// This is the Yes handler of the warning box: it advances again with the soft warnings
    /// skipped.
    /// </summary>
    private void IgnoreTrainCheck()
    {
        isIgnoreCheck = true;
        BtnNextClick(advanceDates.GetRange());
    }
    /// <summary>
    /// 選手を休ませる
    /// </summary>
    /// <param name="player"></param>
    /// <param name="rest"></param>
    private void RestPlayer(Player player, Rest rest, TrainingResultLog log)
    {
        // Resting goes through the same DoTraining call, with no leader.
        rest.DoTraining(player, null, log);
    }
    private void TrainPlayer(Player player, TrainingStrategy training, Person leader, TrainingResultLog log)
    {
        // A place with no plan leaves the player unchanged.
        if(training == null)
        {
            return;
        }
        training.DoTraining(player, leader, log);
    }

    //休んでいる選手用のパネル
    public void RefreshRecoverPlayerPanel()
    {

    }

    /// <summary>
    /// 前の日の練習を変更できるようにするかどうか
    /// </summary>
    private void CheckPreviousDay()
    {
        // Panes are indexed from 0 while places start at 1; every place's training dropdown is
        // enabled.
        for (int i = 0; i < MAX_PLACES; i++)
        {
            paneTrainPlaceRTfs[i].Find("SelectTraining").GetComponent<Dropdown>().enabled = true;
        }
    }
    private void DspScheduleMessage()
    {
        // Messages are chosen in priority order. First, a tournament whose next game is within 5
        // turns. Next, special training other than the Hero type, then winter training, then a
        // lottery tournament week without special training. Otherwise the pane is hidden.
        if (GameData.HasTournamentSchedule() && GameData.GetNextGameScheduleTurn() > 0 &&
            GameData.GetNextGameScheduleTurn() - GameData.NowTurn <= 5)
        {
            transform.Find("PaneMessage").Find("TextMessage").GetComponent<Text>().text = "大会期間中なので練習は行われません。";
            transform.Find("PaneMessage").gameObject.SetActive(true);
        }
        else if (GameData.GetMySchool().SpecialTrainingId > 0 && GameData.GetMySchool().SpecialTrainingId != (int)SpecialTraining.SpecialTrainingType.Hero)
        {
            transform.Find("PaneMessage").Find("TextMessage").GetComponent<Text>().text = "特訓中なので普通の練習は行われません。";
            transform.Find("PaneMessage").gameObject.SetActive(true);
        }
        else if (GameData.GetMySchool().WinterTrainingId > 0)
        {
            transform.Find("PaneMessage").Find("TextMessage").GetComponent<Text>().text = "冬の特訓期間なので普通の練習は行われません。";
            transform.Find("PaneMessage").gameObject.SetActive(true);
        }
        else if (GameData.GetLotteryTournamentType(GameData.NowTurn) > 0 && GameData.GetMySchool().SpecialTrainingId == 0)
        {
            transform.Find("PaneMessage").Find("TextMessage").GetComponent<Text>().text = "大会期間中なので普通の練習は行われません。";
            transform.Find("PaneMessage").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("PaneMessage").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 練習の準備をする
    /// </summary>
    public void InitTrainingData()
    {
        //練習メニューの初期化
        GameData.InitTrainingData();
        // Each of days 1..7 gets an empty list per place, 0..MAX_PLACES, with place 0 for
        // unassigned players.
        for (int key = 1; key <= 7; key++)
        {
            Dictionary<int, List<Player>> dic = new Dictionary<int, List<Player>>();
            for (int i = 0; i <= MAX_PLACES; i++)
            {
                List<Player> list = new List<Player>();
                dic[i] = list;
            }
            trainingPlayers[key] = dic;
        }

        // Every place key, 0 included, is present with null, so SetTrainingDatasFromTmp writes
        // nulls for places that were never selected.
        for(int i = 0; i <= MAX_PLACES; i++)
        {
            tmpTrainingPlans[i] = null;
            tmpTrainingLeaders[i] = null;
        }
    }
    /// <summary>
    /// Rebuilds trainingPlayers for all seven days from each player's TrainingDic; a player with no
    /// entry for a day lands in place 0.
    /// </summary>
    private void SetTrainingPlayers()
    {
        for (int key = 1; key <= 7; key++)
        {
            Dictionary<int, List<Player>> dic = new Dictionary<int, List<Player>>();
            for (int i = 0; i <= MAX_PLACES; i++)
            {
                List<Player> list = new List<Player>();
                foreach (var player in GameData.GetMyPlayers())
                {
                    //練習場を指定していなかったらかならずNO-Assignの場所に入る
                    if (player.TrainingDic.ContainsKey(key) && i == player.TrainingDic[key])
                        list.Add(player);
                    else if (i == 0 && !player.TrainingDic.ContainsKey(key))
                        list.Add(player);
                }
                dic.Add(i, list);
            }
            trainingPlayers[key] = dic;
        }
    }
    /// <summary>
    /// Reads the player order from each place pane's scroll content into trainingPlayers for
    /// operateDay. Unlike SetTrainingPlayers, it builds no place 0 list.
    /// </summary>
    private void SetTrainingData()
    {
        Dictionary<int, List<Player>> dic = new Dictionary<int, List<Player>>();
        for (int i = 0; i < MAX_PLACES; i++)
        {
            var scrollTrain = paneTrainPlaceRTfs[i].Find("ScrollTrain");
            var content = scrollTrain.Find("Viewport").Find("Content");
            List<Player> list = new List<Player>();

            for (int j = 0; j < content.childCount; j++)
            {
                var trainPlayer = content.GetChild(j);
                Player player = trainPlayer.GetComponent<Training.DraggableRawPlayerTr>().Player;
                list.Add(player);
            }
            dic.Add(i + 1, list);
        }
        trainingPlayers[operateDay] = dic;
    }
    public void SetTrainingData(int placeId)
    {
        int i = placeId - 1;
        var dropdown = paneTrainPlaceRTfs[i].Find("SelectTraining").GetComponent<Dropdown>();
        // Dropdown index 0 means no training. Any other index picks the same index in the script's
        // TrainingList, so that list must line up with the options.
        if (dropdown.value > 0)
        {
            var sel = paneTrainPlaceRTfs[i].Find("SelectTraining").GetComponent<Training.SelectTrainingScript>();
            tmpTrainingPlans[placeId] = sel.TrainingList[dropdown.value];
        }
        else
        {
            tmpTrainingPlans[placeId] = null;
        }
    }
    public void SetLeaderData(int placeId)
    {
        int i = placeId - 1;
        // Stores the leader, then refreshes the leader-match mark on every player icon assigned to
        // this place on operateDay.
        var leader = paneTrainPlaceRTfs[i].Find("SelectLeader").GetComponent<SelectLeaderScript>().GetSelectedLeader();
        tmpTrainingLeaders[placeId] = leader;
        foreach(GameObject obj in rawPlayers)
        {
            if(obj.GetComponent<Training.DraggableRawPlayerTr>().Player.TrainingDic.ContainsKey(operateDay) &&
               obj.GetComponent<Training.DraggableRawPlayerTr>().Player.TrainingDic[operateDay] == placeId)
            {
                obj.GetComponent<Training.DraggableRawPlayerTr>().SetLeadersMatch(leader);
            }
        }
    }
    /// <summary>
    /// Commits the temporary choices for operateDay; places with no key keep their current GameData
    /// values.
    /// </summary>
    public void SetTrainingDatasFromTmp()
    {
        for (int placeId = 1; placeId <= MAX_PLACES; placeId++)
        {
            if (tmpTrainingPlans.ContainsKey(placeId))
            {
                GameData.TrainingPlans[operateDay][placeId] = tmpTrainingPlans[placeId];
            }
            if (tmpTrainingLeaders.ContainsKey(placeId))
            {
                GameData.TrainingLeaders[operateDay][placeId] = tmpTrainingLeaders[placeId];
            }
        }
    }

    #region ボタンイベント
    /// <summary>
    /// Closes the overlays; the manager pane is closed only while it is in Info mode.
    /// </summary>
    public void OnTrainPanelClicked()
    {
        transform.Find("PaneInfo").gameObject.SetActive(false);
        if (transform.Find("PaneManager").GetComponent<PaneManagerScript>().Mode == PaneManagerScript.DialogMode.Info)
            transform.Find("PaneManager").gameObject.SetActive(false);

        transform.Find("PaneTrainingInfo").gameObject.SetActive(false);

        transform.Find("PaneSchool").gameObject.SetActive(false);
        transform.Find("PaneSchoolList").gameObject.SetActive(false);
    }
    /// <summary>
    /// 他校に練習試合を申し込むボタンのイベント
    /// 他校を選択する画面を出す
    /// </summary>
    public void OnBtnRequestGame()
    {
        OnTrainPanelClicked();

        // handObjects[0] is hidden before any check, so it stays hidden even if the request is
        // refused.
        handObjects[0].SetActive(false);

        //怪我人だらけで試合不可
        if (CountHealthPlayer() < 9)
        {
            // A game needs at least 9 healthy players.
            GetComponent<Main>().ModalPanel.MessageBox(null, "練習試合", "ケガ人だらけでメンバーが足りず、試合ができません。", null, null, null, NoFunction);
            return;
        }
        //試合をくむためには二週分ひつようになったんで
        if (GameData.ExistGameScheduleWeek(GameData.NowTurn) || GameData.ExistGameScheduleNextWeek(GameData.NowTurn))
        {
            // Booking needs both this week and next week to be free.
            GetComponent<Main>().ModalPanel.MessageBox(null, "練習試合", "来週は既に予定が入っています。", null, null, null, NoFunction);
            return;
        }

        var paneSchoolList = transform.Find("PaneSchoolList").GetComponent<PaneSchoolListScript>();
        paneSchoolList.SetSoundConfig();
        paneSchoolList.gameObject.SetActive(true);
        // Lists schools from the own school's state for picking an opponent.
        paneSchoolList.ShowSchoolList(GameData.GetMySchool().StateId, true);
        paneSchoolList.SetSubText("練習試合を申し込む学校を選んでください。");
    }
    public void OnBtnLoadTraining()
    {
        bool isShow = ConfigData.GetAdviceFlag(ConfigData.AdviceKey.LoadTraining);

        var paneFile = transform.Find("PaneFile").gameObject;
        paneFile.GetComponent<PaneFileScript>().Show();
        paneFile.GetComponent<PaneFileScript>().InitTrainLoadMode();
    }

    public void BtnArrangeClick()
    {
        // The temporary training choices are committed in the callback handed to the scene loader.
        RunningAsyncTasks.Instance.CheckAwaitLoadScene("ArrangeScene", () =>
        {
            SetTrainingDatasFromTmp();
        });
    }
    public void BtnTournamentClick()
    {
        // The starting-game flag is cleared before the tournament scene is requested.
        GameData.IsStartingTournamentGame = false;
        RunningAsyncTasks.Instance.CheckAwaitLoadScene("TournamentScene", () =>
        {
            SetTrainingDatasFromTmp();
        });
    }
    public void OnBtnHeartMatch()
    {
        // Toggles the heart icons, and shows their advice the first time they are turned on while
        // advice is enabled.
        ConfigData.IsShowHeartMatch = !ConfigData.IsShowHeartMatch;
        RefreshRawPlayerIcon();
        if (ConfigData.IsShowHeartMatch && ConfigData.Instance.AdviceOn && !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.IconHeart))
        {
            ShowHeartIconAdvice();
        }
    }
    public void OnBtnMotivation()
    {
        ConfigData.IsShowMotivation = !ConfigData.IsShowMotivation;
        RefreshRawPlayerIcon();
        if (ConfigData.IsShowMotivation && ConfigData.Instance.AdviceOn && !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.IconMotivation))
        {
            ShowMotivationIconAdvice();
        }
    }
    #endregion

    #region ツールチップ
    public void ShowToolTip(string text, Vector2 position)
    {
        // Tooltips appear only with advice on, and only up to turn 27.
        if (!ConfigData.Instance.AdviceOn)
            return;

        // 夏合宿までのみ表示
        if (GameData.NowTurn > 27)
            return;

        tooltip.transform.localPosition = position;
        tooltip.transform.Find("Text").GetComponent<Text>().text = text;
        tooltip.SetActive(true);
    }

    public void HideToolTip()
    {
        tooltip.SetActive(false);
    }
    #endregion

    public void DeselectRawPlayers()
    {
        // Finds every draggable player icon in the scene, not only those under this object, and
        // deselects each one.
        var rawplayers = FindObjectsOfType<Training.DraggableRawPlayerTr>();
        foreach (var player in rawplayers)
        {
            player.SetSelected(false, true);
        }
    }
}
