/*
 * Runs the turn-by-turn logic of the training scene: it advances the calendar by one training day,
 * then picks at most one story or advice event to show. AddDayTraining chooses which kind of
 * training the day gets. CheckEvent and CheckAfterGameEvent walk a fixed priority list, and on the
 * first match they store a callback in the shared eventMessageListener field and return true; the
 * caller then invokes that callback, as CheckEventSimple does. Data for the chosen event travels
 * in the shared fields eventPersonList, recoverPlayerList, injuryPlayer and newItems. Each
 * Show...Advice method marks its advice flag as seen and loads the event pane with parallel
 * speaker and message arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System;
using System.Linq;
using StringExtensions;
using DG.Tweening;
using UnityEngine.UI;

public partial class TrainingSceneScript : MonoBehaviour {
    /// <summary>
    /// Advances one day and returns true, or returns false without touching the turn on a game day.
    /// The branch order matters: a tournament schedule outranks special training, which outranks
    /// winter training. On the first two branches no training runs and the log is not touched.
    /// Winter and normal training write into the log, so it must not be null on those paths.
    /// </summary>
    private bool AddDayTraining(TrainingResultLog log)
    {
        if (GameData.IsGameDay()) return false;
        if (GameData.HasTournamentSchedule())
        {
            // Only the turn is advanced here; no training method runs while a tournament is
            // scheduled.
            GameData.AddTurn();
            return true;
        }
        // Special training only advances the turn on its own day. Its completion is handled later
        // by the Monday branch of CheckEvent.
        if (GameData.GetMySchool().SpecialTrainingId > 0)
        {
            GameData.AddTurn();
            return true;
        }
        else if (GameData.GetMySchool().WinterTrainingId > 0)
        {
            this.DoWinterTraining(log);
            GameData.AddTurn();
            return true;
        }
        else
        {
            // Unlike the other branches, the normal path increments NowTurn directly and then
            // calls RecoverAfterTurn(false) instead of going through AddTurn.
            this.DoNormalTraining(log);
            GameData.NowTurn++;
            GameData.RecoverAfterTurn(false);
            return true;
        }
    }
    /// <summary>
    /// Runs after a game and picks at most one follow-up message, returning true when
    /// eventMessageListener has been set. It compares against the PreGame snapshots, so those must
    /// have been recorded before the game.
    /// </summary>
    bool CheckAfterGameEvent()
    {
        // Popularity triggers on any change in either direction, but cooperation triggers only on
        // an increase.
        if(GameData.GetMySchool().Popular != GameData.GetMySchool().PopularPreGame || 
           GameData.GetMySchool().Cooporate > GameData.GetMySchool().CooporatePreGame)
        {
            eventMessageListener = ShowPopularMessage;
            return true;
        }
        // The energy advice appears only once, because ShowGameEnergyAdvice sets the GameEnergy
        // flag that this test checks. It also needs advice to be on, a tournament in progress and
        // at least one tired player.
        if (ConfigData.Instance.AdviceOn && !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.GameEnergy) && CheckEnergyInGame() &&
            GameData.IsTournamentNow())
        {
            eventMessageListener = ShowGameEnergyAdvice;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Convenience path for callers coming from a game: it evaluates CheckEvent as from-game and
    /// immediately shows whichever event it chose.
    /// </summary>
    void CheckEventSimple()
    {
        if(CheckEvent(true))
        {
            if (eventMessageListener != null) eventMessageListener();
        }
    }
    /// <summary>
    /// Returns true as soon as any player has less than 67 percent of Toughness left as energy; for
    /// example, NowEnergy 60 with Toughness 100 gives 60.0, so the method returns true.
    /// </summary>
    bool CheckEnergyInGame()
    {
        foreach(Player player in GameData.GetMyPlayers())
        {
            if (player.NowEnergy * 100.0f / (float)player.Toughness < 67.0f) return true;
        }
        return false;
     }
    /// <summary>
    /// Runs the start-of-day bookkeeping, then tests the event rules in priority order. The first
    /// rule that matches sets eventMessageListener and returns true, so later events wait for
    /// another call. When nothing matches, it clears the listener and returns false.
    /// </summary>
    bool CheckEvent(bool isFromGame)
    {
        foreach (Player player in GameData.GetMyPlayers())
        {
            // InjurySpan goes down on every call for every player, before any early return,
            // including during the tutorial.
            player.InjurySpan--;
            // A special growth spurt can end once more than 7 turns have passed since
            // GrowingStartTurn. Random.Range(0, 10) == 1 gives a 1-in-10 chance per call, so the
            // spurt fades at a random point rather than at a fixed turn.
            if(player.GrowingCategory > 0 && GameData.NowTurn - player.GrowingStartTurn > 7)
            {
                if(UnityEngine.Random.Range(0, 10) == 1)
                {
                    player.GrowingCategory = 0;
                }
            }
        }
        //くじ引きターン
        if((GameData.NowMonth == 2 && GameData.NowWeek == 1) || 
           (GameData.NowMonth == 9 && GameData.NowWeek == 1))
        {
            foreach (Player player in GameData.GetMyPlayers())
            {
                // The int overload of Range excludes its maximum, so Condition becomes 40 to 59.
                // The velocity is (-1 or 0) plus (0 or 1), giving -1, 0 or 1.
                player.Condition = UnityEngine.Random.Range(40,60);
                player.ConditionVelocity = UnityEngine.Random.Range(-1, 1) + UnityEngine.Random.Range(0, 2);
            }
        }else
        {
            //※ストラテジーのゲーム時コンディションアップ処理を流用
            TrainingStrategy strategy = new ChangeCondition();
            foreach (Player player in GameData.GetMyPlayers())
            {
                // Passing null for the other arguments works for ChangeCondition as used here; the
                // strategy updates each player's condition on every non-lottery day.
                strategy.DoTraining(player, null, null);
            }
        }
        // During tutorial phases 1 to 98 no events fire, but the injury countdown and condition
        // updates above have already been applied.
        if (GameData.TutorialPhase > 0 && GameData.TutorialPhase < 99)
        {
            return false;
        }
        // These two calls run on every non-tutorial day before any event test, so schedule cleanup
        // happens even when an event is returned.
        CheckRemainTournamentSchedule();
        ClearTournamentSchedule();
        //月曜日限定イベント
        if (GameData.NowDayInWeek == 1)
        {
            // Finishing special training returns before every other Monday rule, including the
            // April resets below, so those resets wait until a Monday without special training.
            if(GameData.GetMySchool().SpecialTrainingId > 0)
            {
                eventMessageListener = CompleteSpecialTraining;
                return true;
            }
            if(GameData.NowMonth == 4 && GameData.NowWeek == 1)
            {
                // The graduation flag is cleared at the start of April before SwapOtherStudents
                // runs and before the graduate-day check below.
                GameData.GetMySchool().IsGraduated = false;
            }
            //新しい生徒を採用
            if (GameData.NowMonth == 4 && GameData.NowWeek == 1)
            {
                SwapOtherStudents();
            }
            if (GameData.IsYearStartDay())
            {
                eventMessageListener = ShowNewYearMessage;
                return true;
            }
            if (GameData.IsGraduateDay())
            {
                eventMessageListener = ShowGraduateMessage;
                return true;
            }
            if (GameData.IsTestGameTurn())
            {
                eventMessageListener = ShowTestGameMessage;
                return true;
            }
            if (GameData.NowMonth == 12 && GameData.NowWeek == 1)
            {
                eventMessageListener = ShowWinterMessage;
                return true;
            }
            if (GameData.NowMonth == 2 && GameData.NowWeek == 1)
            {
                eventMessageListener = EndWinterMessage;
                return true;
            }
            if (GameData.IsYearEndDay() && GameData.NowYear > 1)
            {
                eventMessageListener = ShowYearEndMessage;
                return true;
            }
            //宝くじイベント表示
            if(GameData.IsLotteryTurn(GameData.NowTurn))
            {
                eventMessageListener = ShowLotteryMessage;
                return true;
            }
            //部室のおくりもの
            if (GameData.NowMonth == 5 && GameData.NowWeek == 1)
            {
                // The result is kept in the newItems field so that the listener can use it after
                // this method returns; a null result means there is no gift event.
                newItems = CheckNewItem();
                if (newItems != null)
                {
                    eventMessageListener = ShowItemEventMessage;
                    return true;
                }
            }
            if(GameData.NowMonth == 11 && GameData.NowWeek == 3)
            {
                // The draft candidates are stored in eventPersonList, which the draft message
                // reads when it is shown.
                eventPersonList = CheckDraftPlayer();
                if (eventPersonList.Count > 0)
                {
                    eventMessageListener = ShowDraftEventMessage;
                    return true;
                }
            }
        }
        // Two turns after a lottery turn, the team is checked for having at least nine players who
        // are neither injured nor suspended. The check runs on any weekday, not only on Mondays.
        if (GameData.IsLotteryTurn(GameData.NowTurn - 2) && CountHealthPlayer() < 9)
        {
            eventMessageListener = DoHealthNineEvent;
            return true;
        }
        //イベント
        //1.ケガの回復チェック
        CheckRecovery();

        // CheckRecovery leaves its result in the shared recoverPlayerList field. The same field is
        // later overwritten by CheckEscapeSlumpPlayers and CheckReturnClub, so only the event
        // chosen on this call owns its contents.
        if ( recoverPlayerList != null && recoverPlayerList.Count > 0)
        {
            eventMessageListener = ShowRecoverMessage;
            return true;
        }
        //2.特殊イベント
        if (CheckMondayEvent())
        {
            return true;
        }
        //3.ケガイベント
        if (isFromGame)
        {
            // After a game, in-game injuries are checked first; if there are none, the ordinary
            // injury check below still runs.
            Player player = CheckInjuryInGame();
            if (player != null)
            {
                // The lambda captures isFromGame so the message knows its source when it runs
                // later. injuryPlayer is set right after, but before the listener is invoked by
                // the caller.
                eventMessageListener = () => ShowInjuryMessage(isFromGame);
                injuryPlayer = player;
                return true;
            }
        }
        Player injuredPlayer = CheckInjury();
        if (injuredPlayer != null)
        {
            eventMessageListener = () => ShowInjuryMessage(isFromGame);
            this.injuryPlayer = injuredPlayer;
            return true;
        }
        //復調できそうな生徒がいるか
        recoverPlayerList = CheckEscapeSlumpPlayers();
        if (recoverPlayerList.Count > 0)
        {
            eventMessageListener = ShowEscapeSlumpMessage;
            return true;
        }
        //スランプ突入・影響
        if (!GameData.IsTournamentWeek())
        {
            eventPersonList = CheckSlumpPlayers();
            if (eventPersonList.Count > 0)
            {
                eventMessageListener = ShowSlumpMessage;
                return true;
            }
        }
        //トラブル
        if (!GameData.IsTournamentWeek())
        {
            // CheckTrouble reports its participants through eventPersonList. The null test covers
            // the case where the earlier slump check did not run and the list was never assigned.
            CheckTrouble();
            if (eventPersonList != null && eventPersonList.Count > 0)
            {
                // Range(0, 2) is 0 or 1, so the pre-fight and fight messages are equally likely.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    eventMessageListener = ShowPreFightMessage;
                }
                else
                {
                    eventMessageListener = ShowFightMessage;
                }
                return true;
            }
        }
        //4.出場停止から復帰
        CheckReturnClub();
        // Return from suspension reuses recoverPlayerList; by this point the slump-escape list was
        // empty, so any entries come from CheckReturnClub.
        if (recoverPlayerList != null && recoverPlayerList.Count > 0)
        {
            eventMessageListener = ShowReturnClubMessage;
            return true;
        }
        if(ConfigData.Instance.AdviceOn)
        {
            //5.アドバイス
            //複数選択アドバイス
            if (!ConfigData.AdviceFlags[ConfigData.AdviceKey.MultiSelect])
            {
                eventMessageListener = ShowMultiSelectAdvice;
                return true;
            }
            if (!ConfigData.AdviceFlags[ConfigData.AdviceKey.TrainingInfoButton])
            {
                eventMessageListener = ShowTrainingInfoButtonAdvice;
                return true;
            }
            if (!ConfigData.AdviceFlags[ConfigData.AdviceKey.SpecialGrowing] && GetSpecialGrowingPlayer() != null)
            {
                eventMessageListener = ShowSpecialGrowingAdvice;
                return true;
            }
        }
        // Clearing the listener keeps a stale callback from an earlier call from being invoked
        // when no event was chosen.
        eventMessageListener = null;

        return false;
    }

    /// <summary>
    /// Calls DoHealthNineEvent only when fewer than nine players are healthy and a game is
    /// scheduled this week or next.
    /// </summary>
    private void CheckHealthNineEvent()
    {
        if (CountHealthPlayer() < 9)
        {
            if(GameData.ExistGameScheduleWeek(GameData.NowTurn) || GameData.ExistGameScheduleNextWeek(GameData.NowTurn))
            {
                DoHealthNineEvent();
            }
        }
    }
    /// <summary>
    /// With rescue players, they are appended to the roster, announced and followed by
    /// ResetAllStudent. Without any, every game scheduled in the current month is deleted and the
    /// cancellation message is shown.
    /// </summary>
    private void DoHealthNineEvent()
    {
        var players = CheckSaviors();
        if (players != null && players.Count > 0)
        {
            GameData.GetMyPlayers().AddRange(players);
            ShowSaviorMessage(players);
            ResetAllStudent();
        }
        else
        {
            GameData.DeleteGameScheduleMonth(GameData.NowTurn);
            ShowDisableGameMessage();
        }
    }
    /// <summary>
    /// Follow-up check that does not roll for rescue players again: if the team still has fewer
    /// than nine healthy players, this month's games are cancelled straight away.
    /// </summary>
    private void ReCheckHealthNine()
    {
        if (CountHealthPlayer() < 9)
        {
            GameData.DeleteGameScheduleMonth(GameData.NowTurn);
            ShowDisableGameMessageAgain();
        }
    }
    /// <summary>
    /// Half the time the list comes back empty at once. Otherwise count is 0, 1 or 2, with odds
    /// 1/4, 1/2 and 1/4. The list is therefore empty with probability 1/2 + 1/8 = 5/8, and
    /// DataCreater is called only when count is above zero.
    /// </summary>
    System.Collections.Generic.List<Player> CheckSaviors()
    {
        var players = new System.Collections.Generic.List<Player>();
        if (UnityEngine.Random.Range(0, 2) == 0) return players;
        int count = UnityEngine.Random.Range(0,2) + UnityEngine.Random.Range(0,2);
        if(count > 0)
        {
            players = DataCreater.CreatePlayers(GameData.GetMySchool(), count);
        }
        return players;
    }
    /// <summary>
    /// Counts players who are neither injured nor suspended; this count drives every nine-player
    /// rule in this class.
    /// </summary>
    int CountHealthPlayer()
    {
        int count = 0;
        foreach(Player player in GameData.GetMyPlayers())
        {
            if (!player.IsInjury && !player.IsSabotage) count++;
        }
        return count;
    }
    /// <summary>
    /// Clears the listener first so a false result never leaves an older callback behind. A style
    /// change already under way (batter type, arm angle or batting side) is completed before any
    /// new one is rolled, and only the first such player in roster order is handled.
    /// </summary>
    bool CheckMondayEvent()
    {
        eventMessageListener = null;
        foreach (Player player in GameData.GetMyPlayers())
        {
            if(player.ChallangingBatterType != Player.BatterType.None || ((Pitcher)player).ChallangingArmAngleId != 0 ||
               player.ChallangingBatHand > 0)
            {
                eventPersonList = new List<Person>();
                eventPersonList.Add(player);
                eventMessageListener = CompleteChangeStyle;
                return true;
            }
        }
        // A new style change is considered 1 time in 4, and CheckChangeStyleEvent adds its own
        // coin flip, so a scan happens on 1/8 of the calls that reach here.
        if(UnityEngine.Random.Range(0, 4) == 1)
        {
            return CheckChangeStyleEvent();
        }
        return false;
    }
    /// <summary>
    /// Returns the first player in roster order with an active growth category, or null.
    /// ShowSpecialGrowingAdvice depends on this returning the same player the advice check found.
    /// </summary>
    Player GetSpecialGrowingPlayer()
    {
        foreach (Player player in GameData.GetMyPlayers())
        {
            if (player.GrowingCategory > 0) return player;
        }
        return null;
    }
    Player GetSlumpPlayer()
    {
        foreach (Player player in GameData.GetMyPlayers())
        {
            if (player.IsInSlump || player.IsYips)
            {
                return player;
            }
        }
        return null;
    }
    void ShowMultiSelectAdvice()
    {
        // Each advice method sets its flag before showing anything, so the advice is treated as
        // seen even if the pane is closed early.
        ConfigData.AdviceFlags[ConfigData.AdviceKey.MultiSelect] = true;
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();
        // Messengers and Messages are parallel arrays: each message needs one speaker entry at the
        // same index, which is why every Add of a message is paired with an Add to messenger.
        messenger.Add(GameData.Support);

        var message1 = "練習画面では、マウスの範囲選択やCTRLを押しながら生徒を選ぶことで、複数選択もできます。";
        paneMessages.Add(message1);

        // MessageIndex is reset to 0 so the pane starts at the first message, even though it may
        // still hold an earlier event's index.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messenger.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = paneMessages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }
    void ShowLoadTrainingAdvice()
    {
        // This advice uses PutAdviceFlag, while MultiSelect and TrainingInfoButton write to
        // AdviceFlags directly; each flag must be read back the same way CheckEvent reads it.
        ConfigData.PutAdviceFlag(ConfigData.AdviceKey.LoadTraining, true);
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();
        messenger.Add(GameData.Support);

        string message1 = "【練習ロード】で過去のセーブデータから「練習スケジュールだけ」ロードする事ができます。";
        paneMessages.Add(message1);
        messenger.Add(GameData.Support);
        paneMessages.Add("例えば、大会中に練習スケジュールを変更して、大会後にまた以前のスケジュールで練習させたい時などに有効です。");
        messenger.Add(GameData.Support);
        paneMessages.Add("ただし、他の学校や未来日のセーブデータは使えません。");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messenger.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = paneMessages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }
    void ShowTrainingInfoButtonAdvice()
    {
        ConfigData.AdviceFlags[ConfigData.AdviceKey.TrainingInfoButton] = true;
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();
        messenger.Add(GameData.Support);
        string message1 = "練習セレクトボックスの隣の虫眼鏡（i）マークから練習情報が見られます。練習の効果や難易度、選んだ練習に必要なリーダー能力などが確認できます。";
        paneMessages.Add(message1);
        messenger.Add(GameData.Support);
        paneMessages.Add("練習リーダーを選択済みなら、リーダーの情報も見られますよ。");
        messenger.Add(GameData.Support);
        paneMessages.Add("こういったアドバイスが必要なければ、右上メニューから「設定」でオフにすることができます。");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messenger.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = paneMessages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        // The pointer hand at index 7 is shown together with the pane and hidden again by the end
        // callback, so it disappears when the last message is dismissed.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = () => handObjects[7].SetActive(false);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
        handObjects[7].SetActive(true);
    }
    void ShowRustyAdvice()
    {
        ConfigData.PutAdviceFlag(ConfigData.AdviceKey.Rusty, true);
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();
        messenger.Add(GameData.Support);

        string message1 = "休憩を取ると能力が一時的に落ちますが、その後練習すると練習内容に関わらず、急速に回復します。大体、２日休んだ分は１日で取り返せます。 ";
        paneMessages.Add(message1);
        messenger.Add(GameData.Support);
        paneMessages.Add("ただし、この急回復の対象は身体能力（体力・筋力・肩・走力）だけで、例えば打撃技術が落ちたら打撃練習で回復させるしかありません。");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messenger.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = paneMessages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }
    void ShowTrainingGameAdvice()
    {
        ConfigData.PutAdviceFlag(ConfigData.AdviceKey.TrainingGame, true);
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();
        messenger.Add(GameData.Support);

        string message1 = "そろそろレギュラーメンバーには実戦経験を積ませた方がいいですね。よその高校に練習試合申し込みをしてはいかがでしょうか";
        paneMessages.Add(message1);

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messenger.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = paneMessages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
        // The pointer hand at index 0 is moved to a fixed position before being shown; the end
        // callback is NoFunction, so closing the pane does not hide it.
        handObjects[0].transform.localPosition = new Vector2(734.0f, 235.0f);
        handObjects[0].SetActive(true);
    }
    void ShowSpecialGrowingAdvice()
    {
        ConfigData.AdviceFlags[ConfigData.AdviceKey.SpecialGrowing] = true;
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();
        // The player is looked up again here; CheckEvent only schedules this advice after
        // GetSpecialGrowingPlayer returned a non-null player.
        var player = GetSpecialGrowingPlayer();

        messenger.Add(GameData.Support);

        // GrowingCategory is stored as an int and converted to the TrainingStrategy.Category enum
        // so CategoryToString can produce the name used in the message.
        var categoryName = TrainingStrategy.CategoryToString((TrainingStrategy.Category) Enum.ToObject(typeof( TrainingStrategy.Category), player.GrowingCategory));
        var message1 = player.NameFirst + "君の" + categoryName + "が急激に伸びています。急成長中の生徒がいたら、集中して同じ種類の練習をさせるのもいいですね。";
        paneMessages.Add(message1);

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messenger.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = paneMessages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

        // The player dialog opens alongside the advice so the fast-growing player can be inspected
        // while the message is read.
        PanePlayerDialogs.Instance.ShowDialog(player, true, PanePlayerDialogMode.FIELDER, null, true);
    }
    void ShowSpecialTrainingAdvice()
    {
        ConfigData.AdviceFlags[ConfigData.AdviceKey.SpecialTraining] = true;
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();
        
        messenger.Add(GameData.Support);
        paneMessages.Add("なお、ライバル校対策やチームスキルの効果は、今の最上級生が卒業するとなくなります。");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messenger.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = paneMessages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }
    void ShowLeaderAdvice()
    {
        ConfigData.AdviceFlags[ConfigData.AdviceKey.Leader] = true;

        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();

        messenger.Add(GameData.Support);
        paneMessages.Add("練習リーダーがいれば大抵の場合練習効果が高くなります。でも例外もあります。");
        messenger.Add(GameData.Support);
        paneMessages.Add("例えば、守備練習をする際、リーダーの守備技術が練習メンバーのそれより低い場合です。その場合はリーダーなしの方が練習効果は高まります。");
        messenger.Add(GameData.Support);
        paneMessages.Add("しかし、リーダーの人間性が高ければ練習メンバー同士のトラブルも減り、やる気が持続するので、やはりリーダーがいてよい事の方が多いですね。");
        messenger.Add(GameData.Support);
        paneMessages.Add("また、リーダーと練習メンバーの性格的な相性もありますが、それを説明すると長くなるのでヘルプで確認してください。");
        messenger.Add(GameData.Support);
        paneMessages.Add("こういったゲーム中のアドバイスが必要なければ、右上メニューから「設定」でオフにすることができます。");

        // Caching the pane component gives the same result as the repeated Find calls in the
        // methods above, with one lookup.
        var pEMS = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        pEMS.MessageIndex = 0;
        pEMS.Messengers = messenger.ToArray();
        pEMS.Messages = paneMessages.ToArray();
        pEMS.MessageBackEvent = null;
        pEMS.MessageEndEvent = NoFunction;
        pEMS.ShowMessage(true);

    }
    void ShowGameEnergyAdvice()
    {
        ConfigData.PutAdviceFlag(ConfigData.AdviceKey.GameEnergy, true);
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();

        messenger.Add(GameData.Support);
        paneMessages.Add("大会では、勝ち進むほど日程が詰まっていき、体力の回復が間に合わなくなります。");
        messenger.Add(GameData.Support);
        paneMessages.Add("疲労している生徒はなかなかパフォーマンスが発揮できず、足も遅くなったりするので気を付けてください。");

        var pEMS = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        pEMS.MessageIndex = 0;
        pEMS.Messengers = messenger.ToArray();
        pEMS.Messages = paneMessages.ToArray();
        pEMS.MessageBackEvent = null;
        pEMS.MessageEndEvent = NoFunction;
        pEMS.ShowMessage(true);
    }
    void ShowEnergyAdvice()
    {
        ConfigData.AdviceFlags[ConfigData.AdviceKey.Energy] = true;
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();

        messenger.Add(GameData.Support);
        paneMessages.Add("生徒の体力に気を付けてください。このゲームでケガをする要因は幾つかあり、その一つは「体力のない生徒に高レベルの身体的練習（筋トレLv3など）をさせた場合」です。");
        messenger.Add(GameData.Support);
        paneMessages.Add("他に「技術と体力のない生徒に高レベルの技術練習をさせた場合」「試合中体力が減っている生徒に無理をさせた場合」もケガにつながります。");
        messenger.Add(GameData.Support);
        paneMessages.Add("体力の最大値はランニングの他ダッシュやテニスボールノックなどの練習で上がっていくので、最大体力の少ない生徒は、最初に地道にランニングさせるのが定石です。");
        messenger.Add(GameData.Support);
        paneMessages.Add("目安として、最大体力が80くらいまで上がれば、安心して練習できるでしょう。（練習でのケガに関係するのは最大体力であり、現在体力ではありません）");

        var pEMS = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        pEMS.MessageIndex = 0;
        pEMS.Messengers = messenger.ToArray();
        pEMS.Messages = paneMessages.ToArray();
        pEMS.MessageBackEvent = null;
        pEMS.MessageEndEvent = NoFunction;
        pEMS.ShowMessage(true);
    }
    void ShowMotivationIconAdvice()
    {
        ConfigData.PutAdviceFlag(ConfigData.AdviceKey.IconMotivation, true);
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();

        messenger.Add(GameData.Support);
        paneMessages.Add("このボタンを押すことで、生徒の現在のやる気を簡単に確認できます。\n炎のアイコンが大きいほどやる気があります。");

        var pEMS = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        pEMS.MessageIndex = 0;
        pEMS.Messengers = messenger.ToArray();
        pEMS.Messages = paneMessages.ToArray();
        pEMS.MessageBackEvent = null;
        pEMS.MessageEndEvent = NoFunction;
        pEMS.ShowMessage(true);

    }
    void ShowHeartIconAdvice()
    {
        ConfigData.PutAdviceFlag(ConfigData.AdviceKey.IconHeart, true);
        System.Collections.Generic.List<string> paneMessages = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<Person> messenger = new System.Collections.Generic.List<Person>();

        messenger.Add(GameData.Support);
        paneMessages.Add("このボタンを押すことで、練習リーダーと生徒の相性を確認できます。\n赤いハートが出ているときは相性がよく、青いハートでは相性がよくありません。");
        messenger.Add(GameData.Support);
        paneMessages.Add("練習リーダーの人間性が高ければ、多少相性が悪くても生徒をまとめあげる事はできるのですが。");

        var pEMS = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        pEMS.MessageIndex = 0;
        pEMS.Messengers = messenger.ToArray();
        pEMS.Messages = paneMessages.ToArray();
        pEMS.MessageBackEvent = null;
        pEMS.MessageEndEvent = NoFunction;
        pEMS.ShowMessage(true);

    }
    /// <summary>
    /// Builds at most one new style-change challenge and returns true when one was set. Half the
    /// time no player is scanned at all. The chosen player goes into eventPersonList and
    /// ShowChangeStyleMessage becomes the listener.
    /// </summary>
    bool CheckChangeStyleEvent()
    {
        eventPersonList = new List<Person>();
        List<Player> changePlayerList = new List<Player>();

        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            foreach (Player player in GameData.GetMyPlayers())
            {
                ((Pitcher) player).IsTrainingShadowPitching = false;
                // Only players with no batter-type or arm-angle challenge under way can start a
                // new one.
                if (player.ChallangingBatterType == Player.BatterType.None && ((Pitcher)player).ChallangingArmAngleId == 0)
                {
                    // The score starts at Idea - 3, gets +2 for Character 2 or +1 for Character 3,
                    // and then +6 for shadow pitching or +4 for swing. For example, Idea 5,
                    // Character 2 and shadow pitching give 10, which beats Range(0, 31) with a
                    // chance of 10/31.
                    int challenge = player.Idea - 3;
                    if (player.Character == 2)
                    {
                        challenge += 2;
                    }
                    else if (player.Character == 3)
                    {
                        challenge += 1;
                    }
                    int strategyIndex = 1;
                    // Only slot 1 of the player's training schedule is inspected. A player with no
                    // entry in that slot never reaches the roll, whatever the score.
                    if (player.TrainingDic.ContainsKey(strategyIndex))
                    {
                        int stgNumber = player.TrainingDic[strategyIndex];
                        if (GameData.TrainingPlans[strategyIndex][stgNumber] is ShadowPitching)
                        {
                            challenge += 6;
                            ((Pitcher)player).IsTrainingShadowPitching = true;
                        }
                        else if (GameData.TrainingPlans[strategyIndex][stgNumber] is Swing)
                        {
                            challenge += 4;
                            ((Player)player).IsTrainingSwing = true;
                        }
                        if (challenge > UnityEngine.Random.Range(0, 31))
                        {
                            changePlayerList.Add(player);
                        }
                    }
                }
            }
        }
        if (changePlayerList.Count > 0)
        {
            // The challenger is picked uniformly from all players who passed their roll.
            Pitcher changePlayer = (Pitcher)changePlayerList[UnityEngine.Random.Range(0, changePlayerList.Count)];
            // angleBase only affects the batting-side roll below: swing training raises it from 3
            // to 5, so a side change becomes less likely.
            int angleBase = 3;
            if (changePlayer.IsTrainingSwing)
            {
                angleBase = 5;
            }
            // Position 1 switches arm angle 4 times in 5, and shadow pitching always does. The new
            // angle id is 1 to 4 because the max of the int Range is excluded.
            if ((changePlayer.TrainingPosition == 1 && UnityEngine.Random.Range(0, 5) != 0) || changePlayer.IsTrainingShadowPitching)
            {
                changePlayer.ChallangingArmAngleId = UnityEngine.Random.Range(1, 5);
            }
            else
            {
                // A batting-side change happens with probability 1/(BatHand + angleBase). For
                // example, BatHand 2 and angleBase 3 give 1/5; the rest of the time the batter
                // type changes instead.
                if (UnityEngine.Random.Range(0, changePlayer.BatHand + angleBase) == 0)
                {
                    // BatHand 2 goes to 11 or 10 with even odds. BatHand 1 goes to 10 one time in
                    // 3 and to 12 otherwise. Any other value goes to 11 two times in 3 and to 12
                    // otherwise.
                    if (changePlayer.BatHand == 2)
                    {
                        if (UnityEngine.Random.Range(0, 2) == 1)
                        {
                            changePlayer.ChallangingBatHand = 11;
                        }
                        else
                        {
                            changePlayer.ChallangingBatHand = 10;
                        }
                    }
                    else if (changePlayer.BatHand == 1)
                    {
                        if (UnityEngine.Random.Range(0, 3) == 0)
                        {
                            changePlayer.ChallangingBatHand = 10;
                        }
                        else
                        {
                            changePlayer.ChallangingBatHand = 12;
                        }
                    }
                    else
                    {
                        if (UnityEngine.Random.Range(0, 3) <= 1)
                        {
                            changePlayer.ChallangingBatHand = 11;
                        }
                        else
                        {
                            changePlayer.ChallangingBatHand = 12;
                        }
                    }
                }
                else
                {
                    // The batter type moves one step around the cycle 1-2-3 in a random direction.
                    // GetHashCode on an enum returns its underlying value, so type 3 steps forward
                    // to 1 and type 1 steps back to 3.
                    if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        int nextBatterTypeId = ((changePlayer.GetBatterType().GetHashCode() == 3) ? 1 : (changePlayer.GetBatterType().GetHashCode() + 1));
                        changePlayer.ChallangingBatterType = (Player.BatterType)Enum.ToObject(typeof(Player.BatterType), nextBatterTypeId);
                    }
                    else
                    {
                        int previousBatterTypeId = ((changePlayer.GetBatterType().GetHashCode() == 1) ? 3 : (changePlayer.GetBatterType().GetHashCode() - 1));
                        changePlayer.ChallangingBatterType = (Player.BatterType)Enum.ToObject(typeof(Player.BatterType), previousBatterTypeId);
                    }
                }
            }
            eventPersonList.Add(changePlayer);
            eventMessageListener = ShowChangeStyleMessage;
            return true;
        }
        // Clears the listener so a false result never leaves a callback set by an earlier event.
        eventMessageListener = null;
        return false;
    }
}
