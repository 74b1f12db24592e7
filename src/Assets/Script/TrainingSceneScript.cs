/*
 * Runs the training scene's event steps: adding a newly acquired facility item, running training
 * passes, granting special skills, special counter-training results, and season messages for
 * popularity, the new school year and graduation. Almost every step builds two lists in step, the
 * speakers and their lines, and loads them into the PaneEventMessage child before calling
 * ShowMessage. Its MessageEndEvent, and sometimes its MessageBackEvent, names the next method, so
 * one dialog chains into another, such as the three-step offer to drop a redundant pitch. The
 * shared game state is read and changed through GameData, and ConfigData supplies the advice
 * flags.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using Training;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public partial class TrainingSceneScript : MonoBehaviour {

    /// <summary>
    /// 練習道具ゲット！
    /// </summary>
    private void GetNewItem() {
        // Defaults to the first offered item, so a single offer needs no choice; newItems must
        // hold at least one element.
        Item item = newItems[0];
        if (newItems.Length >= 2) {
            // With two or more offers, the option chosen in the event pane picks the item, so the
            // pane's selection must already be made when this runs.
            int index =
                transform.Find("PaneEventMessage")
                    .GetComponent<PaneEventMessageScript>()
                    .GetSelectedOption();
            item = newItems[index];
        }

        // The item is added before the messages below are built, so the hasItem checks further
        // down already see it.
        GameData.GetMySchool().ItemList.Add(item);
        // The three ground items change which training places exist, so places are reset, the
        // place rect and both scrollers are re-initialised, and DecreasePlaces then trims the
        // places for the new item.
        if (item.Id == (int)ItemCategory.OUTGROUND
            || item.Id == (int)ItemCategory.PARKGROUND
            || item.Id == (int)ItemCategory.INDOOR_GRAND) {
            ResetPlaces();
            trainingPlaceRect.Init();
            trainingPlaceScrollerLeft.Init();
            trainingPlaceScrollerRight.Init();
            DecreasePlaces(item);
        } else if (item.Id == (int)ItemCategory.GYM) {
            ResetPlaces();
            trainingPlaceRect.Init();
            trainingPlaceScrollerLeft.Init();
            trainingPlaceScrollerRight.Init();
            DecreasePlaces(item);
            ResetSelectTraining();
            RefreshTrainingSelect();
        } else if (item.Id == (int)ItemCategory.BATTING_MACHINE) {
            ResetSelectTraining();
            RefreshTrainingSelect();
        }

        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        // One Support speaker is added for the first message of every case; each case that adds a
        // second message also adds a second Support entry, which keeps the two lists the same
        // length.
        persons.Add(GameData.Support);

        switch (item.Id) {
            case (int)ItemCategory.OUTGROUND:
            case (int)ItemCategory.PARKGROUND:
                messages.Add("専用グラウンドなら本格的な練習ができます。楽しみですね！");
                // Because the item is already in the list, this checks whether the school now owns
                // both ground types, for example PARKGROUND bought while OUTGROUND is owned; only
                // then does the second line about giving the schoolyard to other clubs appear.
                if ((item.Id == (int)ItemCategory.OUTGROUND && GameData.GetMySchool().hasItem((int)ItemCategory.PARKGROUND))
                    || (item.Id == (int)ItemCategory.PARKGROUND && GameData.GetMySchool().hasItem((int)ItemCategory.OUTGROUND))) {
                    persons.Add(GameData.Support);
                    messages.Add("ただ、野球部の施設は充分整ったので、今後校庭は他の部に使わせるとの事です。");
                }
                break;
            case (int)ItemCategory.INDOOR_GRAND:
                messages.Add("雨の日も他の部に気を使わずに練習できますね！（このゲームでは雨は降らないんですが）");
                persons.Add(GameData.Support);
                messages.Add("今後屋内練習場を使えるようになった分、体育館は使えなくなります。");
                break;
            case (int)ItemCategory.BATTING_MACHINE:
                messages.Add("マシン打撃練習ができるようになりました！\n練習セレクトボックスを確認してください");
                break;
            case (int)ItemCategory.DOUBLE_KNOCK:
                messages.Add("ノックの効果が上がりますよ！");
                break;
            case (int)ItemCategory.BULLPEN:
                messages.Add("投球練習の効果が上がりますよ！");
                break;
            case (int)ItemCategory.GYM:
                // The gym line depends on an indoor ground already owned, because the indoor
                // ground takes over the gym's role.
                if (GameData.GetMySchool().hasItem((int)ItemCategory.INDOOR_GRAND)) {
                    messages.Add("屋内練習場があるので体育館は不要ですが、用具が充実して筋トレのバリエーションが増えましたよ！");
                } else {
                    messages.Add("体育館が使えますよ！\n用具が充実して筋トレのバリエーションも増えました。");
                }
                break;
            case (int)ItemCategory.FIELD:
                messages.Add("ダッシュの練習強度が上がりますよ！");
                break;
        }

        // Pane setup used throughout: restart at message 0, set speakers and lines, no back
        // action, then show; NoFunction as the end event ends the chain here.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = persons.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// 精神訓練を実行
    /// </summary>
    private void DoMentalTraining() {
        // One log collects results for all players and is handed to the result pane afterwards.
        TrainingResultLog log = new TrainingResultLog();
        TrainingStrategy tm = new Mental();
        // Mental training applies to every player of the school with no injury or sabotage check,
        // unlike GetPlayerSkills and DoNormalTraining.
        foreach (Player p in GameData.GetMyPlayers()) {
            tm.DoTraining(p, GameData.GetManager(), log);
        }
        transform.Find("PaneResult").GetComponent<TrainingResult.PaneTrainResultScript>().SetResult(log, true);
        transform.Find("PaneResult").gameObject.SetActive(true);
        // The first-Koushien line is shown only when the school has entered the final stage and
        // the manager's Koushien entry count is exactly 1.
        if (GameData.GetMySchool().IsEntryFinal && GameData.GetManager().CountEntryKoushien == 1) {
            ShowFirstKoushienSerif();
        }
    }

    /// <summary>
    /// 通常練習の実行。
    /// </summary>
    private void DoNormalTraining(TrainingResultLog log) {
        // The Rest strategy is built once and reused for every player who cannot train this day.
        Rest tm1 = new Rest();
        // Places are numbered from 1 to MAX_PLACES inclusive, so index 0 of the per-day place
        // tables is never read here.
        for (int place = 1; place <= MAX_PLACES; place++) {
            // Plan, leader and player list are all indexed by operateDay and place, so the three
            // tables must have matching shapes.
            TrainingStrategy tm = GameData.TrainingPlans[operateDay][place];
            Person trainingLeader = GameData.TrainingLeaders[operateDay][place];
            for (int index = 0; index < trainingPlayers[operateDay][place].Count; index++) {
                Player p = trainingPlayers[operateDay][place][index];
                // A player in an arm-angle change is left out for 7 turns: with
                // ChallangingArmAngleTurn 10, NowTurn 15 gives 5 and the player is skipped, while
                // NowTurn 17 gives 7 and training resumes; a value of 0 or below means no change
                // is in progress.
                if ((p as Pitcher).ChallangingArmAngleTurn <= 0
                    || GameData.NowTurn - (p as Pitcher).ChallangingArmAngleTurn >= 7) {
                    // Injured or sabotaging players rest instead of training but still get an
                    // entry in the log through RestPlayer.
                    if (!p.IsInjury && !p.IsSabotage) {
                        TrainPlayer(p, tm, trainingLeader, log);
                    } else {
                        RestPlayer(p, tm1, log);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Grants special skills to every player who is neither injured nor sabotaging, shows the log
    /// in the result pane, and then shows either the first-Koushien line or the redundant-pitch
    /// check, never both.
    /// </summary>
    private void GetPlayerSkills() {
        TrainingResultLog log = new TrainingResultLog();
        TrainingStrategy tm = new SpecialSkillTraining();
        foreach (Player p in GameData.GetMyPlayers()) {
            if (!p.IsInjury && !p.IsSabotage) {
                tm.DoTraining(p, GameData.GetManager(), log);
            }
        }

        transform.Find("PaneResult").GetComponent<TrainingResult.PaneTrainResultScript>().SetResult(log, true);
        transform.Find("PaneResult").gameObject.SetActive(true);
        if (GameData.GetMySchool().IsEntryFinal && GameData.GetManager().CountEntryKoushien == 1) {
            ShowFirstKoushienSerif();
        } else {
            CheckUselessBall();
        }
    }

    /// <summary>
    /// Finds the first pitcher with TrainingPosition 1 who owns a redundant pitch, and starts the
    /// discard dialog for that one pitch at most.
    /// </summary>
    private void CheckUselessBall() {
        SpecialBall uselessBall = null;
        Player checkPitcher = null;
        foreach (Player p in GameData.GetMyPlayers()) {
            Pitcher pit = p as Pitcher;
            if (pit.TrainingPosition == 1) {
                // フォークを２種類以上
                if (pit.CountSpecialBallByCategory(SpecialBall.Category.Fall) > 1) {
                    foreach (SpecialBall s in pit.SpecialBallList.Keys) {
                        if (s.SpecialBallEnum == SpecialBall.BallEnum.SplitSmall) {
                            uselessBall = s;
                            checkPitcher = p;
                            // This break leaves only the key loop; the Breaking check below still
                            // runs for the same pitcher.
                            break;
                        }
                    }
                }
                // カーブを２種類以上
                if (pit.CountSpecialBallByCategory(SpecialBall.Category.Breaking) > 1) {
                    foreach (SpecialBall s in pit.SpecialBallList.Keys) {
                        if (s.SpecialBallEnum == SpecialBall.BallEnum.Curve) {
                            uselessBall = s;
                            checkPitcher = p;
                            break;
                        }
                    }
                }
                // Stops at the first pitcher with a match, so later pitchers are checked on a
                // later call.
                if (uselessBall != null)
                    break;
            }
        }

        if (uselessBall != null) {
            // checkPitcher was assigned from a Pitcher cast, so casting it back recovers that
            // pitcher.
            ShowDiscardSpecialBallMessage(checkPitcher as Pitcher, uselessBall);
        }
    }

    /// <summary>
    /// First step of the discard chain: it opens the pitcher dialog and says that a stronger pitch
    /// with the same role is already owned; when the message ends, the question step follows.
    /// </summary>
    private void ShowDiscardSpecialBallMessage(Pitcher pitcher, SpecialBall uselessBall) {
        PanePlayerDialogs.Instance.ShowDialog(pitcher, true, PanePlayerDialogMode.PITCHER, null, true);
        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        persons.Add(GameData.Support);
        messages.Add(pitcher.NameFirst + "君は" + uselessBall.Name + "と同じ役割でより強力な変化球をすでに持っています。");
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = persons.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        // The lambda captures pitcher and uselessBall, so the next step receives the same pair.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent =
            delegate () { ShowDiscardSpecialBallMessage2(pitcher, uselessBall); };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// Second step: it asks whether to drop the pitch; the back event returns to the first step and
    /// the end event discards it.
    /// </summary>
    private void ShowDiscardSpecialBallMessage2(Pitcher pitcher, SpecialBall uselessBall) {
        PanePlayerDialogs.Instance.ShowDialog(pitcher, true, PanePlayerDialogMode.PITCHER, null, true);
        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        persons.Add(GameData.Support);
        string question = "必ずしも無駄な球種ではないですが、今後の球種習得の妨げにもなりますし、思い切って" + uselessBall.Name + "を捨てさせますか？";
        messages.Add(question);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = persons.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent =
            delegate () { ShowDiscardSpecialBallMessage(pitcher, uselessBall); };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent =
            delegate () { DiscardSpecialBall(pitcher, uselessBall); };

        // The Yes answer runs DiscardSpecialBall like the end event, and the No answer only hides
        // the event pane, leaving the pitch in place.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessageQuestion("", "球種を一つ減らしますか？",
            "YesNo",
            delegate () { DiscardSpecialBall(pitcher, uselessBall); },
            delegate () { CloseMessage(); }
            );
    }

    private void CloseMessage() {
        transform.Find("PaneEventMessage").gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the pitch from the pitcher's SpecialBallList keys first, so the dialog shown next
    /// already lacks it; the pitcher then speaks, and the end event clears the dialog view.
    /// </summary>
    private void DiscardSpecialBall(Pitcher pitcher, SpecialBall specialBall) {
        pitcher.SpecialBallList.Remove(specialBall);
        PanePlayerDialogs.Instance.ShowDialog(pitcher, true, PanePlayerDialogMode.PITCHER, null, true);
        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        persons.Add(pitcher);
        messages.Add("解りました。確かに今となっちゃ" + specialBall.Name + "はいらないし、封印します。");
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = persons.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent =
            delegate () { PanePlayerDialogs.Instance.ClearDialogView(); };
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// 対策特訓をチェック
    /// </summary>

    private void GetTeamSkills() {
        // targetSkillName stays empty when the id matches none of the five counters, and the
        // message lines then start with no skill name.
        string targetSkillName = "";
        switch (GameData.GetMySchool().SpecialTrainingTeamSkillId) {
            case (int)TeamSkillConstant.COUNTER_LEFTARM:
                targetSkillName = "左投手対策";
                break;
            case (int)TeamSkillConstant.COUNTER_RIGHTSIDE:
                targetSkillName = "右横手や下手対策";
                break;
            case (int)TeamSkillConstant.COUNTER_SLIDER:
                targetSkillName = "カーブ・スライダー対策";
                break;
            case (int)TeamSkillConstant.COUNTER_MOVINGBALL:
                targetSkillName = "ムービングボール対策";
                break;
            case (int)TeamSkillConstant.COUNTER_FALLBALL:
                targetSkillName = "縦の変化球対策";
                break;
            default:
                break;
        }

        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        // The skill fails when the manager's Idea is below a roll from -10 to 9 (Unity's int Range
        // excludes the maximum): Idea 5 fails on rolls 6 to 9, 4 of 20 values, while Idea 9 or
        // more never fails.
        if (GameData.GetManager().Idea < UnityEngine.Random.Range(-10, 10)) {
            persons.Add(GameData.Support);
            messages.Add(targetSkillName + "は身に付きませんでした。");
            persons.Add(GameData.GetManager());
            messages.Add("うーん、短期間では身につくものではないか…");
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = persons.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
        } else {
            persons.Add(GameData.Support);
            messages.Add(targetSkillName + "はバッチリです！");
            persons.Add(GameData.GetManager());
            messages.Add("…よし、これで少し勝ちの目が出てきたな…");
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = persons.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
            if (GameData.GetMySchool().IsEntryFinal && GameData.GetManager().CountEntryKoushien == 1) {
                transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent =
                    ShowFirstKoushienSerif;
            } else {
                if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.SpecialTraining]) {
                    transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent =
                        ShowSpecialTrainingAdvice;
                } else {
                    transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
                }
            }
            // The skill is granted after the message is queued; it takes effect at once while the
            // dialog plays.
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
            // The Contains guard keeps each counter skill in TeamSkills only once, even if the
            // same training succeeds again.
            switch (GameData.GetMySchool().SpecialTrainingTeamSkillId) {
                case (int)TeamSkillConstant.COUNTER_LEFTARM:
                    if (!GameData.GetMySchool().TeamSkills.Contains(TeamSkill.CounterLeftArm))
                        GameData.GetMySchool().TeamSkills.Add(TeamSkill.CounterLeftArm);
                    break;
                case (int)TeamSkillConstant.COUNTER_RIGHTSIDE:
                    if (!GameData.GetMySchool().TeamSkills.Contains(TeamSkill.CounterRightSide))
                        GameData.GetMySchool().TeamSkills.Add(TeamSkill.CounterRightSide);
                    break;
                case (int)TeamSkillConstant.COUNTER_SLIDER:
                    if (!GameData.GetMySchool().TeamSkills.Contains(TeamSkill.CounterSlider))
                        GameData.GetMySchool().TeamSkills.Add(TeamSkill.CounterSlider);
                    break;
                case (int)TeamSkillConstant.COUNTER_MOVINGBALL:
                    if (!GameData.GetMySchool().TeamSkills.Contains(TeamSkill.CounterMovingBall))
                        GameData.GetMySchool().TeamSkills.Add(TeamSkill.CounterMovingBall);
                    break;
                case (int)TeamSkillConstant.COUNTER_FALLBALL:
                    if (!GameData.GetMySchool().TeamSkills.Contains(TeamSkill.CounterFallBall))
                        GameData.GetMySchool().TeamSkills.Add(TeamSkill.CounterFallBall);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Spoken by the player at index 0 of GetMyPlayers, so the list must not be empty.
    /// </summary>
    private void ShowFirstKoushienSerif() {
        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        persons.Add(GameData.GetMyPlayers()[0]);
        messages.Add("信じられない。俺たちが甲子園に行くなんて…\nヤバい、出発は明後日だってのにもうワクワクして眠れない…");
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = persons.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// The flag is set before LoadScene so it is already in GameData when TournamentScene loads.
    /// </summary>
    private void ShowRivalPanel() {
        GameData.IsSelectSpecialTrainingMode = true;
        SceneManager.LoadScene("TournamentScene");
    }

    private void SetCounterRival() {
        SchoolDao dao = new SchoolDao();
        // The rival is loaded by SpecialTrainingRivalId; when no school comes back, a generic name
        // is used in the lines.
        School school = dao.LoadSchool(GameData.GetMySchool().SpecialTrainingRivalId);
        string schoolName = school == null ? "あの高校" : school.Name;
        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        persons.Add(GameData.GetManager());
        // Uses the same Idea roll as GetTeamSkills; only on success is the rival stored in
        // CounteredRivalId, and a failure leaves the earlier value.
        if (GameData.GetManager().Idea < UnityEngine.Random.Range(-10, 10)) {
            messages.Add("うーん、" + schoolName + "、全く隙が見つからない…");
        } else {
            messages.Add("…よし、" + schoolName + "の情報は集まった。少し勝ちの目が出てきたな…");
            GameData.GetMySchool().CounteredRivalId = GameData.GetMySchool().SpecialTrainingRivalId;
        }

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = persons.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        // Same end-event priority as a successful team skill: the first-Koushien line, then the
        // advice, then nothing.
        if (GameData.GetMySchool().IsEntryFinal && GameData.GetManager().CountEntryKoushien == 1) {
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent =
                ShowFirstKoushienSerif;
        } else {
            if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.SpecialTraining]) {
                transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent =
                    ShowSpecialTrainingAdvice;
            } else {
                transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
            }
        }
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// 他校の生徒交流
    /// </summary>
    private void SwapOtherStudents() {
        // Passes every school of the player's own state to the swap; null and true are fixed
        // arguments of SwapOtherStudents.
        SchoolDao dao = new SchoolDao();
        PlayerManager.SwapOtherSchoolPlayers(dao.LoadSchools(GameData.GetMySchool().StateId), null, true);
    }

    private void ShowPopularMessage() {
        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        persons.Add(GameData.Support);
        // The size of the change is taken as an absolute value, so a drop from 8 to 5 is reported
        // as "down 3".
        int popularDiff = Math.Abs(GameData.GetMySchool().Popular - GameData.GetMySchool().PopularPreGame);
        if (GameData.GetMySchool().Popular > GameData.GetMySchool().PopularPreGame) {
            string eventText = "";
            // An empty PopularEventText means no event is named, and the rise message then omits
            // the event prefix.
            if (GameData.GetMySchool().PopularEventText != "") {
                eventText = GameData.GetMySchool().PopularEventText + "で、";
            }
            messages.Add(eventText + "我が校があちこちで話題になってるようです！\n（人気が"
                + popularDiff.ToString() + "上がった）");
        } else if (GameData.GetMySchool().Popular < GameData.GetMySchool().PopularPreGame) {
            // 人気が下がったが前イベントテキストが無い場合はインキ切れで敗北になっている
            string eventText = "";
            // On a fall, the event text replaces the whole explanation; with no text, the fixed
            // early-defeat line is used.
            if (GameData.GetMySchool().PopularEventText != "") {
                eventText = GameData.GetMySchool().PopularEventText;
            } else {
                eventText = "前評判の割に早々と負けてしまったため、周囲で失望の声が上がっています…。";
            }
            messages.Add(eventText + "\n（人気が"
                + popularDiff.ToString() + "下がった）");
        }

        // 後援会の盛り上がりをチェック
        if (GameData.GetMySchool().Cooporate > GameData.GetMySchool().CooporatePreGame) {
            // Only a rise in support is reported; a fall or no change adds nothing.
            int cooporateDiff = GameData.GetMySchool().Cooporate - GameData.GetMySchool().CooporatePreGame;
            persons.Add(GameData.Support);
            messages.Add("野球部の躍進を受けて、学校や父兄の皆さんも急遽バックアップに乗り出す動きがあります。\n（後援が"
                + cooporateDiff.ToString() + "上がった）");
        }

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = persons.ToArray();
        // The face of the first message is Bad when popularity fell and Grad otherwise, including
        // when it did not change.
        if (GameData.GetMySchool().Popular < GameData.GetMySchool().PopularPreGame) {
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>()
                .SetFaceType(PaneEventMessageScript.FaceType.Bad, 0);
        } else {
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>()
                .SetFaceType(PaneEventMessageScript.FaceType.Grad, 0);
        }

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        // When this dialog ends, CheckEventSimple goes on to the next event.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = CheckEventSimple;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
        // The baselines are moved to the current values after the message is queued, so the next
        // call reports only changes made after this point; the event text is also cleared.
        GameData.GetMySchool().PopularPreGame = GameData.GetMySchool().Popular;
        GameData.GetMySchool().PopularEventText = "";
        GameData.GetMySchool().CooporatePreGame = GameData.GetMySchool().Cooporate;
    }
    private void ShowTestGameMessage() {
        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        persons.Add(GameData.Support);
        messages.Add("公式戦の前に練習試合をしておきましょう、実戦慣れしておきたいですからね。");
        persons.Add(GameData.Support);
        messages.Add("どこと試合を組みましょうか。");


        // Looks up the pane once and reuses it, with the same setup as the other message methods.
        PaneEventMessageScript paneEventMessage = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        paneEventMessage.MessageIndex = 0;
        paneEventMessage.Messengers = persons.ToArray();
        paneEventMessage.Messages = messages.ToArray();
        paneEventMessage.MessageBackEvent = null;
        // Ending the dialog opens the practice-game request, just as pressing its button would.
        paneEventMessage.MessageEndEvent = OnBtnRequestGame;
        paneEventMessage.ShowMessage(true);
    }

    private void ShowNewYearMessage() {
        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        persons.Add(GameData.Support);
        messages.Add("今日から新学期です。どんな新入生が来るか楽しみですね！");
        if (ConfigData.Instance.AdviceOn) {
            // 初年度で無ければ野球部の人気高いと優秀な新人が入ってくる旨を説明
            if (!ConfigData.AdviceFlags[ConfigData.AdviceKey.Popular] && GameData.GetMySchool().Popular > 7 && GameData.NowYear > 1) {
                ConfigData.AdviceFlags[ConfigData.AdviceKey.Popular] = true;
                persons.Add(GameData.Support);
                messages.Add("我が校の人気は高いので、優秀な生徒が集まりやすくなっています。今現在の人気で来る生徒もいれば、夏の人気を見て来る生徒もいます。");
            }
        }

        PaneEventMessageScript paneEventMessage = transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        paneEventMessage.MessageIndex = 0;
        paneEventMessage.Messengers = persons.ToArray();
        paneEventMessage.Messages = messages.ToArray();
        paneEventMessage.MessageBackEvent = null;
        // New players are created only after the new-year dialog ends.
        paneEventMessage.MessageEndEvent = CreateNewPlayers;
        paneEventMessage.ShowMessage(true);
    }

    private void ShowGraduateMessage() {
        // Resets season state at graduation: counter skills are removed, the countered rival is
        // cleared to 0, and summer popularity is saved from the current value.
        GameData.GetMySchool().IsGraduated = true;
        GameData.GetMySchool().TeamSkills.Clear();
        GameData.GetMySchool().CounteredRivalId = 0;
        GameData.GetMySchool().PopularSummer = GameData.GetMySchool().Popular;
        foreach (Player pl in GameData.GetMyPlayers()) {
            // Players with NowPosition -1 are moved to 0 before the new season.
            if (pl.NowPosition == -1) {
                pl.NowPosition = 0;
            }
        }
        List<string> messages = new List<string>();
        List<Person> persons = new List<Person>();
        persons.Add(GameData.Support);
        messages.Add("今日で３年生は引退ですね。\n監督もお疲れさまでした。");
        string addMes = "";
        // Half the time nothing grows; otherwise a second coin flip tries Humanity, and if that
        // flip fails or Humanity is already 10, Idea grows when it is below 10. With both stats at
        // 10, nothing changes and addMes stays empty.
        if (UnityEngine.Random.Range(0, 2) == 1) {
            if (UnityEngine.Random.Range(0, 2) == 1 && GameData.GetManager().Humanity < 10) {
                GameData.GetManager().Humanity += 1;
                addMes = "\n（人間性が上がった）";
            } else if (GameData.GetManager().Idea < 10) {
                GameData.GetManager().Idea += 1;
                addMes = "\n（創造性が上がった）";
            }
        }

        persons.Add(GameData.GetManager());
        messages.Add("短い間だったが、色々あった。俺も彼らに学ばせてもらったな…。" + addMes);
        // From year 10 onwards the manager adds two retirement lines, and the chain then ends the
        // game instead of refreshing the roster.
        if (GameData.NowYear >= 10) {
            persons.Add(GameData.GetManager());
            string addMes2 = "とうとう、退任の時が来た。長いようであっと言う間でもあったような時間。今日で見納めとなると、古びた用具室やただの植え込みと言ったお馴染みの景色に、いちいち感慨を覚える。";
            messages.Add(addMes2);
            persons.Add(GameData.GetManager());
            string addMes3 = "私はこの時間、この場所で、何かを残せただろうか…";
            messages.Add(addMes3);
        }

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = persons.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;

        if (GameData.NowYear >= 10) {
            // 10年目で引退の場合、最終的な将来性判断をする
            AssessPlayersFuture(GameData.GetMyPlayers(), false);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = GoEnding;
        } else {
            // In other years, ending the dialog runs DoRefreshStudents for the next season.
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent =
                DoRefreshStudents;
        }

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }
}
