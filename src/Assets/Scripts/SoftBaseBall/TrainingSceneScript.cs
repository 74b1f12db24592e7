/*
 * Runs the winter, year-end and graduation stages of the training scene and advances the calendar
 * day by day. Each dialogue stage builds parallel lists of speakers and lines, loads them into the
 * PaneEventMessage pane, and sets MessageEndEvent to the next stage. The winter choice runs
 * ShowWinterMessage, then ShowWinterMessage2, then SelectWinterTraining, and the
 * selectableWinterTrainings field carries the allowed training ids between them. EndWinterMessage
 * leads into the random body-change talks, and ShowYearEndMessage leads into
 * ShowManagerGrowDialog, which must run last because it clears the yearly win and loss counts that
 * CalcBonus reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class TrainingSceneScript : MonoBehaviour
{
    void ShowWinterMessage()
	{
		List<string> messages = new List<string>();
		List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
		string message = "冬場は自主トレ中心に限られた練習しかできません。";

        //雪国は部室が使えないと個別で気温が低い
        int nowArea = (GameDictionalies.GetArea(GameData.GetMySchool().StateId));
        // Only plain body training is possible when all three conditions hold: the school lacks
        // item 3, the area is 1, 2 or 4, and Cooporate is 7 or less. For example, area 2 with no
        // item 3 and Cooporate 5 gives WinterTrainingId 1 with no choice offered.
        bool onlyBodyTraining = !GameData.GetMySchool().hasItem(3) && (nowArea == 1 || nowArea == 2 || nowArea == 4) && GameData.GetMySchool().Cooporate <= 7;
        if (onlyBodyTraining)
        {
            message += "ここは雪深く、設備もないので、ひたすら身体を鍛えるしかありませんね。";
			messages.Add(message);
			// A second speaker entry is added so that the speaker list stays the same length as
			// the two lines shown in this branch.
			messengers.Add(GameData.Support);
			message = "苦しい時期ですが、皆の意志の力を信じましょう！";
			messages.Add(message);
			GameData.GetMySchool().WinterTrainingId = 1;
			// Nothing is chained after this message, because the training id is already fixed
			// here.
			this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
			DspScheduleMessage();
        }
        else
        {
            // The list is rebuilt on every call and always starts with id 1. Ids are only ever
            // appended in ascending order, so the option list built in ShowWinterMessage2 lines up
            // index for index with this list.
            selectableWinterTrainings = new List<int>() { 1 };

            // Areas 1, 2 and 4 lose option 2; every other area can add it.
            if(nowArea == 1 || nowArea == 2 || nowArea == 4)
		    {
                message += "ここは雪深いのでグラウンドは使えません。";
		    }
            else
		    {
                selectableWinterTrainings.Add(2);
            }
            if (GameData.GetMySchool().hasItem(3))
            {
                message += "でも我が校には屋内練習場があるので、恵まれてる方ですね。";
			    selectableWinterTrainings.Add(3);
		    }
		    messages.Add(message);
            // Option 4 comes with its own line and speaker. The speaker count therefore stays
            // equal to the line count: one or two of each.
            if (GameData.GetMySchool().Cooporate > 7)
            {
                messengers.Add(GameData.Support);
                message = "監督が以前話していた、他のクラブのトレーニングに参加させてもらう件、今なら実現できそうです。";
                selectableWinterTrainings.Add(4);
                messages.Add(message);
            }
            this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = ShowWinterMessage2;
        }
		// The pane is looked up again for each property. The index is reset so that the new lines
		// play from the first one.
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
	}

	void ShowWinterMessage2()
	{
		List<string> messages = new List<string>();
		List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
		string message = "何をさせましょうか？";
		messages.Add(message);
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = SelectWinterTraining;
        List<string> options = new List<string>();
        List<string> explains = new List<string>();
        options.Add("身体力強化");
        explains.Add("身体を鍛えることに終始します。学校に筋トレ用具があると有効です。軍人タイプの生徒向きです。");
		// The options are added in the same ascending id order as selectableWinterTrainings.
		// SelectWinterTraining relies on this when it maps the chosen position back to an id.
		if (selectableWinterTrainings.Contains(2)){
            options.Add("身体＋守備強化");
            explains.Add("身体も鍛えますが外で守備練習もします。監督の守備指導力の影響を受けます。職人タイプの生徒向きです。");
		}
        if (selectableWinterTrainings.Contains(3))
        {
            options.Add("身体＋打撃強化");
            explains.Add("屋内練習場で身体を鍛えるとともにバットを振り込みます。監督の打撃指導力の影響を受けます。王様タイプの生徒向きです。");
        }
        if (selectableWinterTrainings.Contains(4))
        {
            options.Add("他のクラブに参加");
            explains.Add("他のクラブに参加させてもらい一緒に鍛えます。動きを分析する学者タイプの生徒向きです。");
        }
        this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().OptionExplains = explains.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowSelectMessage(options.ToArray());
	}

	void SelectWinterTraining()
	{
		List<string> messages = new List<string>();
		List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
		// The position of the chosen option is used directly as an index into
		// selectableWinterTrainings. For example, with the list {1, 3}, choosing the second option
		// sets id 3.
		int index = this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().GetSelectedOption();
        GameData.GetMySchool().WinterTrainingId = selectableWinterTrainings[index];
		// This default line is kept for id 1, which has no case in the switch.
		string message = "苦しい時期ですが、皆の意志の力を信じましょう！";
		switch(GameData.GetMySchool().WinterTrainingId)
		{
		case 2:
			message = "寒くてもボールを常に触っていた方がいいですよね。頑張りましょう。";
			break;
		case 3:
			message = "屋内練習場がありがたいですね。春が楽しみです。";
			break;
		case 4:
			message = "面白い試みですね。春が楽しみです。";
			break;
		}
		messages.Add(message);
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
		DspScheduleMessage();
	}

	void DoWinterTraining(TrainingStrategy training, TrainingResultLog log)
	{
		// One Rest instance is shared by every player who sits out this turn.
		Rest rest = new Rest();
		foreach (var player in GameData.GetMyPlayers())
		{
			// Injured or sabotaging players rest instead of training. Everyone else runs the
			// chosen strategy together with the manager.
			if (player.IsInjury || player.IsSabotage)
			{
				RestPlayer(player, rest, log);
			}
			else
			{
				training.DoTraining(player, GameData.GetManager(), log);
			}
		}
	}

    void EndWinterMessage()
	{
		//冬のトレーニング終了後の手続き
		CompleteWinterTraining();
		//show message
		List<string> messages = new List<string>();
		List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
		// This line is shown after CompleteWinterTraining has already run. Its end event starts
		// the random body-change talks.
		messages.Add("２月になりました。まだ寒いですが、待ちに待った球春ですね！");
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = ChangePropotionEvent;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
		// The player refresh and the date update are called right after ShowMessage returns.
		UpdateAllRawPlayers();
		viewDate.SetDate(GameData.NowYear, GameData.NowMonth, GameData.NowWeek);
		DspScheduleMessage();
	}

    void ChangePropotionEvent()
	{
		List<Player> targets = new List<Player>();
		foreach(Player player in GameData.GetMyPlayers())
		{
			// Range(0, 6) returns 0 to 5, so each player has a 1 in 6 chance of being chosen.
			if (UnityEngine.Random.Range(0, 6) == 0)
			{
				targets.Add(player);
			}
		}
		// When nobody is chosen, no message is shown and the chain ends here.
		if (targets.Count > 0)
		{
			ShowChangePropotionMessage(targets, 0);
		}
	}

	void ShowChangePropotionMessage(List<Player> persons, int index)
	{
		List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();
        Player target = persons[index];
        // There is a 1 in 2 chance of a height change. Otherwise the body width changes.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            // The two rolls give 1 to 3 and 0 to 3, so the raw gain is 1 to 6 cm. The cap keeps
            // the height at no more than 196. For example, a height of 194 with a roll of 5 gains
            // only 2, and a height of exactly 196 gains 0.
            int heightAdd = UnityEngine.Random.Range(1, 4) + UnityEngine.Random.Range(0, 4);
            heightAdd = Math.Min(heightAdd, 196 - target.Height);
            target.Height += heightAdd;
			messengers.Add(GameData.GetManager());
			messages.Add(target.NameFirst + "、お前、背伸びてないか？");
			messengers.Add(target);
			messages.Add("はい、" + heightAdd.ToString() + "cm伸びました！");
			messengers.Add(GameData.GetManager());
			messages.Add("（手足が長くなる分、球速もアップするかもしれないな…）");
        }
        else
        {
            // oldWidth marks the direction of change rather than the earlier value: 1 when a width
            // of 0 fills out to 1, -1 when a width of 2 slims to 1, and 0 when a width of 1 moves
            // to either end.
            int oldWidth = 0;
            switch(target.Width)
            {
				case 0:
					oldWidth = 1;
					target.Width = 1;
					// Raised limits are capped at 120. The lowered limits in the default branch
					// have no floor.
					target.StrengthLimit = Math.Min(120, target.StrengthLimit + 8);
					break;
				case 2:
					oldWidth = -1;
					target.Width = 1;
					target.RunSpeedLimit = Math.Min(120, target.RunSpeedLimit + 8);
					break;
				default:
                    // A middle width moves at random to 0 (strength limit -5, run speed limit +5)
                    // or to 2 (strength limit +8, run speed limit -8).
                    if(UnityEngine.Random.Range(0, 2) == 0)
					{
						target.Width = 0;
						target.StrengthLimit = target.StrengthLimit - 5;
						target.RunSpeedLimit = Math.Min(120, target.RunSpeedLimit + 5);
					}
					else
					{
						target.Width = 2;
						target.StrengthLimit = Math.Min(120, target.StrengthLimit + 8);
						target.RunSpeedLimit = target.RunSpeedLimit - 8;
					}
					break;
            }
            // Exactly one of these four dialogues matches each outcome of the switch above. It is
            // chosen by the new width together with the direction marker.
            if (target.Width == 0)
            {
                messengers.Add(GameData.GetManager());
                messages.Add(target.NameFirst + "、お前何だか痩せてきてないか？");
                messengers.Add(target);
                messages.Add("はい、普通に暮らしてただけなんですが…よくないでしょうか？");
                messengers.Add(GameData.GetManager());
                messages.Add("悪くはないが、心配と言うか…肉があればいいってもんじゃないが…");
            }
            else if (target.Width == 1 && oldWidth == -1)
            {
                messengers.Add(GameData.GetManager());
                messages.Add("お、" + target.NameFirst + "お前何だかスリムに…シュッとしてきたな？");
                messengers.Add(target);
                messages.Add("はい、色々気を付けてたら、絞れてきました！");
            }
            else if (target.Width == 1 && oldWidth == 1)
            {
                messengers.Add(GameData.GetManager());
                messages.Add("お、" + target.NameFirst + "お前何だかがっちりしてきたな？");
                messengers.Add(target);
                messages.Add("はい、食事も色々考えたし、鍛えました！");
            }
            else if (target.Width == 2)
            {
                messengers.Add(GameData.GetManager());
                messages.Add(target.NameFirst + "…、お前何だかデブってきてないか？");
                messengers.Add(target);
                messages.Add("そ、そんな事ないですよ…");
                messengers.Add(GameData.GetManager());
                messages.Add("（いーや太った。それでパワーが伴えばいいがな）");
            }
        }
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		// While players remain, the end event calls this method again with the next index. Each
		// player's talk therefore plays in list order, and the last one ends with NoFunction.
		if (persons.Count > (index + 1))
		{
			this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = () =>
			{
				ShowChangePropotionMessage(persons, index + 1);
			};
		}
		else
		{
			this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
		}
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
        // The target's dialog opens together with the message so that the changed values can be
        // seen.
        PanePlayerDialogs.Instance.ShowDialog(target, true, PanePlayerDialogMode.FIELDER, null, true);
    }

    void ShowYearEndMessage()
	{
		//年末会話
		int point = DoSchoolBonus();
		List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
		messages.Add("監督、一年間お疲れさまでした。");
		if (point > 0)
		{
            messengers.Add(GameData.Support);
            messages.Add("今季の躍進により、学校や父兄の皆さんも協力的になっているようです。");
		}
		else if (point < 0)
		{
            messengers.Add(GameData.Support);
            messages.Add("今季は余り勝てなかったので、今後学校がお金を出し渋りそうです。");
		}
		else
		{
			// This "no change" line only appears while the cooperation advice has not yet been
			// shown. The flag is set just below, so from the next year onward a zero step adds no
			// line.
			if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.Cooporate])
			{
                messengers.Add(GameData.Support);
                messages.Add("今季の成績ではそこそこで、後援の変動はありませんでした。");
			}
		}
		if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.Cooporate])
		{
			ConfigData.AdviceFlags[ConfigData.AdviceKey.Cooporate] = true;
            messengers.Add(GameData.Support);
            messages.Add("学校が協力的だと、優先的に練習場所を使わせてくれるし、周囲の大人が身体能力の優れた生徒を部に推薦してきます（後援があると練習総コストが上がり、新入生の身体能力値が高くなる）");
		}
		// The public-school advice is shown once, and only for public schools. It matches
		// DoSchoolBonus, which always sets Money to 6 for them.
		if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.PublicPrivate] && GameData.GetMySchool().SchoolTypeEnum == School.SchoolType.PUBLIC)
		{
			ConfigData.AdviceFlags[ConfigData.AdviceKey.PublicPrivate] = true;
            messengers.Add(GameData.Support);
            messages.Add("ちなみに、うちは公立校なので財政が良くも悪くも上下せず一律６です。");
		}
		// The bonus is computed here only to state it. ShowManagerGrowDialog computes it again
		// before clearing the counts, so both values agree as long as the counts and the manager's
		// skills stay the same in between.
		int bonus = CalcBonus();
        // One speaker is added unconditionally because exactly one of the two bonus lines follows.
        messengers.Add(GameData.Support);
        if (bonus > 0)
        {
            messages.Add("今季は公式戦" + GameData.GetManager().CountYearWin.ToString() + "勝したので、ボーナスが" + bonus.ToString() + "ポイントあります。");
        }
        else
        {
            messages.Add("今季は公式戦" + GameData.GetManager().CountYearWin.ToString() + "勝しかしてないので、ボーナスがありません。");
        }

		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = ShowManagerGrowDialog;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
	}

    void DoBetaEnding()
	{
		// The music object is destroyed before StartScene loads.
		UnityEngine.Object.Destroy(StartSceneScript.Instance.AudioBgm.gameObject);
		SceneManager.LoadScene("StartScene"); 
	}

	void GoEnding()
	{
		SceneManager.LoadScene("EndScene");
	}

	void AssessPlayersFuture(List<Player> players, bool isAll = false)
	{
		//補正　華やかな過去があるチームはレコードが良くなくても夢をもっている
		int bonusProfessionalByHistory = Math.Max(GameData.GetManager().CountSummerYearWin / 5 - 1, 0) * 5;

		//レコード（プロとアマの区別はここでは付けない）
		foreach (Player player in players)
		{
			// Unless isAll is set, only third-year players are assessed.
			if (!isAll && player.GetGrade(GameData.NowYear) != 3)
			{
				continue;
			}
			// The cast throws unless each assessed player is a Pitcher instance.
			Pitcher test = (Pitcher)player;
			//ピッチャーとしての力
			int pitcherBonus = 0;
			// A player with no special pitches counts as a flat 20.
			int specialball = test.SpecialBallList.Count == 0 ? 20 : test.SpecialBallTotal;
			// A strong batting and running mix raises the pro rating by up to 7. For example,
			// SkillBat 70, a long-hit value of 40 and RunSpeed 60 give 70 + 20 + 20 = 110, which
			// adds (110 - 90) / 4 = 5.
			if (player.SkillBat + player.GetLongHit() / 2 + player.RunSpeed / 3 > 90)
			{
				pitcherBonus += Math.Min(7, (player.SkillBat + player.GetLongHit() / 2 + player.RunSpeed / 3 - 90) / 4); //ピッチャーらしくないレコードはプロ度が上がる　プロではバッティング能力とランニング能力はかなり重要だが、控えめに
			}
			// Pitching power above 180 adds half of the excess, clamped to 0–8. For example, a
			// total of 140 + 40 + 20 = 200 gives 10, which is clamped to 8.
			if (test.GetBallSpeed() + test.GetControl() + specialball > 180)
			{
				pitcherBonus += Mathf.Clamp((test.GetBallSpeed() + test.GetControl() + specialball - 180) / 2, 0, 8);
			}
			//大卒社卒選抜準拠
			int selectionStandard = AccessRecord(test);
			//守備センススコアは守備位置で変わる（しかし捕手・内野手は高いのでピッチャースコアを上げすぎない評価に　その分は評価者補正に入れる）
			int defenseSenseScore = Math.Max(0, test.NowPositionDefence - 18) * 2;
            //評価者補正
            int appraiserBonus = 0;
            // After more than 7 summer wins, the appraiser adds 5/4 of the win count. For example,
            // 10 wins add 12.
            if (GameData.GetManager().CountSummerYearWin > 7)
            {
                //強者どもの目（評価厳しくしない）
                appraiserBonus = GameData.GetManager().CountSummerYearWin * 5 / 4;
            }
            // Strikeouts per nine innings, times 4, are added to the stored scout points, so each
            // assessment changes the record. Requiring 30 innings also keeps the divisor non-zero.
            // For example, 40 strikeouts in 45 innings add 40 * 36 / 45 = 32.
            if (player.PlayerRecord.ThrowIning >= 30)
            {
                player.PlayerRecord.ScoutPointPitch += player.PlayerRecord.CountGetStrike * 9 * 4 / player.PlayerRecord.ThrowIning;
            }

            //各指標一旦確定
            int assessScorePitch = 0;
            // Pitching points count only when they exceed batting points, and batting then counts
            // at half. Otherwise the score uses batting points alone.
            if (player.PlayerRecord.ScoutPointBat < player.PlayerRecord.ScoutPointPitch)
            {
                assessScorePitch = player.PlayerRecord.ScoutPointBat / 2 + player.PlayerRecord.ScoutPointPitch + defenseSenseScore + appraiserBonus;
            }
            else
            {
                assessScorePitch = player.PlayerRecord.ScoutPointBat + defenseSenseScore + appraiserBonus;
            }
            // True only when scout points started in a positive year at least two years before the
            // current one. This picks between judging by accumulated scout points and judging by
            // pitcherBonus plus the record score.
            bool existsScountPointStartedYear = player.PlayerRecord.ScoutPointStartedYear > 0 && player.PlayerRecord.ScoutPointStartedYear < GameData.NowYear - 1;
            // The professional branch opens at a scout score above 120 (with pitcherBonus weighted
            // by 5), or at pitcherBonus plus the record score of 10 or more.
            if ((existsScountPointStartedYear && assessScorePitch + pitcherBonus * 5 > 120) || (!existsScountPointStartedYear && pitcherBonus + selectionStandard >= 10))
            {
                if (existsScountPointStartedYear && assessScorePitch + pitcherBonus * 5 > 360)
                {
                    player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.PRO_HIGH;
                    //ドラフト順位 1〜3
                    player.PlayerRecord.DraftRank = UnityEngine.Random.Range(1, 4);
                    GameData.GetManager().CountProfessional++;
                    GameData.GetManager().AssessProfessional += 2;
                }
                else if (existsScountPointStartedYear && assessScorePitch + pitcherBonus * 5 > 270)
                {
                    player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.PRO_HIGH;
                    //ドラフト順位 1〜3
                    player.PlayerRecord.DraftRank = UnityEngine.Random.Range(1, 4);
                    GameData.GetManager().CountProfessional++;
                    GameData.GetManager().AssessProfessional += 2;
                }
                else if (!existsScountPointStartedYear && GameData.GetManager().CountSummerYearWin + pitcherBonus + selectionStandard >= 31)
                {
                    player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.PRO_HIGH;
                    //ドラフト順位 1〜3
                    player.PlayerRecord.DraftRank = UnityEngine.Random.Range(1, 4);
                    GameData.GetManager().CountProfessional++;
                    GameData.GetManager().AssessProfessional += 2;
                }
                else if ((existsScountPointStartedYear && assessScorePitch + pitcherBonus * 5 > 180) || (!existsScountPointStartedYear && bonusProfessionalByHistory + pitcherBonus + selectionStandard >= 21))
                {
                    player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.PRO_LOW;
                    //ドラフト順位 4〜10
                    player.PlayerRecord.DraftRank = UnityEngine.Random.Range(4, 11);
                    GameData.GetManager().CountProfessional++;
                    GameData.GetManager().AssessProfessional += 1;
                    bonusProfessionalByHistory = Math.Max(bonusProfessionalByHistory - 5, 0);
                }
                else
                {
                    player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.PRO_UNIVERCITY;
                    //ドラフト順位 0
                    player.PlayerRecord.DraftRank = 0;
				}
                player.PlayerRecord.FuturePathBaseEnum = PlayerRecord.FuturePathBase.PRO;
            }
            else if ((existsScountPointStartedYear && assessScorePitch > 100 && pitcherBonus >= 5 && player.SenceDefence > 30) || (!existsScountPointStartedYear && (pitcherBonus >= 5 && selectionStandard >= 5 && player.SenceDefence > 30)))
            {
                player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.PRO_AMATEUR;
                //ドラフト順位 0
                player.PlayerRecord.DraftRank = 0;
                player.PlayerRecord.FuturePathBaseEnum = PlayerRecord.FuturePathBase.PRO;
            }
            else if ((existsScountPointStartedYear && assessScorePitch + pitcherBonus * 5 > 100) || (!existsScountPointStartedYear && pitcherBonus + selectionStandard >= 8))
            {
                player.PlayerRecord.FuturePathBaseEnum = PlayerRecord.FuturePathBase.AMATEUR;
            }
            else
            {
                player.PlayerRecord.FuturePathBaseEnum = PlayerRecord.FuturePathBase.RETIRE;
            }
            // Amateur and retiring players get a detailed path from their Character value. Players
            // on the professional base keep the path set above.
            if (player.PlayerRecord.FuturePathBaseEnum != PlayerRecord.FuturePathBase.PRO)
            {
                //非プロの過去設定
                int harf = UnityEngine.Random.Range(0, 2);
                switch (player.Character)
                {
                    case 1: //軍人
                        if (player.Toughness > 95)
                        {
                            player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.POWER;
                        }
                        else
                        {
                            player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.COMPANY;
                        }
                        break;
                    case 2: //学者
                        if (harf == 1)
                        {
                            player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.TEACHER;
                        }
                        else
                        {
                            player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.RESEARCHER;
                        }
                        break;
                    case 3: //職人
                        if (player.Strength > 80)
                        {
                            player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.MASTER;
                        }
                        else
                        {
                            player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.ARTIST;
                        }
                        break;
                    default: //芸能人（王様）
                        if (harf == 1)
                        {
                            player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.SALESMAN;
                        }
                        else
                        {
                            player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.PRIME;
                        }
                        break;
                }
            }
		}

		// The summer win count is cleared only after the loop, so every player in one call is
		// judged with the same value. A second call in the same year sees 0.
		GameData.GetManager().CountSummerYearWin = 0;
	}

	int AccessRecord(Pitcher player)
	{
		int score = 0;
		// The batting score needs more than 70 plate appearances. Above 0.55 bases per at-bat it
		// adds up to 12. For example, 60 bases in 100 at-bats give 60 * 20 / 100 - 5 = 7.
		if (player.PlayerRecord.BatterBox > 70)
		{
			if ((float)player.PlayerRecord.CountRuida / (float)player.PlayerRecord.CountBat > 0.55F)
			{
				score += Math.Min(12, (player.PlayerRecord.CountRuida * 20 / player.PlayerRecord.CountBat) - 5);
			}
			float hitnintou = (float)(player.PlayerRecord.CountHit + player.PlayerRecord.Count4Ball) / (float)player.PlayerRecord.BatterBox;
			float rui = (float)player.PlayerRecord.CountRuida / (float)player.PlayerRecord.CountBat;
			// On-base rate plus bases per at-bat, times 10, plus steals must pass 30. The excess
			// over 24 is halved and clamped to 2–10. For example, 0.4 + 0.6 with 25 steals gives
			// 35, which adds floor(5.5) = 5.
			if ((hitnintou + rui) * 10 + player.PlayerRecord.CountSteal > 30)
			{
				score += Mathf.FloorToInt(Mathf.Clamp(((hitnintou + rui) * 10 + player.PlayerRecord.CountSteal - 24) / 2, 2, 10));
			}
        }
		// Pitching counts after more than 70 innings. The two thresholds stack to at most 16, so
		// the whole score ranges from 0 to 38.
		if (player.PlayerRecord.ThrowIning > 70)
		{
			//被安打＋与四球／イニングが1以下なら10点
			if ((float)player.PlayerRecord.CountGiveHitAndBall / (float)player.PlayerRecord.ThrowIning <= 1.0F)
			{
				score += 10;
			}
			//被安打＋与四球／イニングが0.6以下ならさらに6点
			if ((float)player.PlayerRecord.CountGiveHitAndBall / (float)player.PlayerRecord.ThrowIning <= 0.6F)
			{
				score += 6;
			}
		}

		return score;
	}

	List<Person> CheckDraftPlayer()
	{
		List<Person> result = new List<Person>();
		PlayerDao dao = new PlayerDao();
		// Candidates are read from the saved player data, not from the players in memory.
		List<Player> players = dao.LoadTmpMyAllPlayers();
		foreach (var player in players)
		{
			// Only third-year players with a high or low pro path are returned.
			if (player.GetGrade(GameData.NowYear) == 3)
			{
				if (player.PlayerRecord.FuturePathEnum == PlayerRecord.FuturePath.PRO_HIGH
					 || player.PlayerRecord.FuturePathEnum == PlayerRecord.FuturePath.PRO_LOW)
				{
					result.Add(player);
				}
			}
		}
		return result;
	}

	void CreateNewPlayers()
	{
		Dictionary<Pitcher.ArmAngle, List<SpecialBall>> ballgacha = DataCreater.CreateSpecialBallGacha();
		int baseId = 0;
		// New ids start just above the highest id in memory. With an empty list they start at 1.
		foreach (Player player in GameData.GetMyPlayers())
		{
			if (baseId < player.Id) baseId = player.Id;
		}
		List<Player> newitems = DataCreater.InitPlayerList(GameData.GetMySchool(), false, GameData.GetManager(), ballgacha, baseId + 1, GameData.NowYear);
		GameData.GetMyPlayers().AddRange(newitems);
		// The players were appended directly to the in-memory list. ResetAllStudent then destroys
		// every raw object and calls StartCommon(true).
		ResetAllStudent();
	}

	void DoRefreshStudents()
	{
		PlayerDao dao = new PlayerDao();
		List<Player> players = dao.LoadTmpMyAllPlayers();
		//今の生徒はメモリのもの（同じidは置き換え、ファイルにない生徒は足す）
		PlayerManager.UpdatePlayers(GameData.GetMyPlayers(), players);
		//evaluate future
		bool isAllAssess = false;
		AssessPlayersFuture(players, isAllAssess);
		// Assessment results are saved before ResetStudent removes non-students from memory.
		dao.SaveTmpMyAllPlayers(players, true);

		RefreshLeaders();
		ResetStudent();
	}

    void ResetStudent()
	{
		List<Player> tmpPlayers = new List<Player>();
		//メモリ対策
		foreach (var player in GameData.GetMyPlayers())
		{
			// Each player's raw object is destroyed, whether or not the player stays, before
			// StartCommon(true) runs.
			UnityEngine.Object.Destroy(GetRawPlayer(player));
			// Only players who are still students for the current year are kept in the in-memory
			// list.
			if (player.IsStudent(GameData.NowYear))
			{
				tmpPlayers.Add(player);
			}
		}
		GameData.GetMyPlayers().Clear();
		GameData.GetMyPlayers().AddRange(tmpPlayers);
		StartCommon(true);
	}

	void ResetAllStudent()
	{
		//メモリ対策
		foreach (var player in GameData.GetMyPlayers())
		{
			UnityEngine.Object.Destroy(GetRawPlayer(player));
		}
		StartCommon(true);
	}

	void ShowManagerGrowDialog()
	{
		int bonus = CalcBonus();
        // The editor opens only when the bonus is positive. The yearly counts are cleared either
        // way, so this must follow every other use of CalcBonus for the year.
        if (bonus > 0)
        {
            transform.Find("PaneManager").GetComponent<PaneManagerScript>().ShowManagerEditor(GameData.GetManager(), bonus);
        }
    GameData.GetManager().CountYearWin = 0;
		GameData.GetManager().CountYearLoose = 0;
	}

	int DoSchoolBonus()
	{
		//達成率
		int target = GameData.GetManager().CountYearWin - GameData.GetManager().CountYearLoose + 5 - GameData.GetMySchool().Cooporate;
		// A target of ±2 becomes ±1. Any other value is divided by 3, truncating toward zero and
		// capped at 3 only on the upper side. For example, 6 gives 2, ±1 gives 0 and -5 gives -1.
		if (target > 1 && target < 3) target = 1;
		else if (target < -1 && target > -3) target = -1;
		else
		{
			target = Math.Min(target / 3, 3);
		}
		// Cooporate is clamped to the range 1–10 after the step.
		GameData.GetMySchool().Cooporate = Math.Max(Math.Min(GameData.GetMySchool().Cooporate + target, 10), 1);
		//財政支出
		if (GameData.GetMySchool().SchoolTypeEnum == School.SchoolType.PRIVATE)
		{
			// Private schools move Money half the gap toward Popular, truncated, when the gap is
			// more than 1. For example, Popular 8 and Money 3 give 5. A smaller gap snaps Money
			// straight to Popular.
			if (Math.Abs(GameData.GetMySchool().Popular - GameData.GetMySchool().Money) > 1)
			{
				int add = (GameData.GetMySchool().Popular - GameData.GetMySchool().Money) / 2;
				GameData.GetMySchool().Money = Math.Max(Math.Min(GameData.GetMySchool().Money + add, 10), 1);
			}
			else
			{
				GameData.GetMySchool().Money = GameData.GetMySchool().Popular;
			}
		}
		else
		{
			// Public schools always get 6.
			GameData.GetMySchool().Money = 6;
		}
		return target;
	}

	int CalcBonus()
	{
		// A weighted total of the manager's skills. The higher it is, the lower the bonus.
		int hitpower = GameData.GetManager().SkillBat * 2 + GameData.GetManager().SkillBattery * 2 + GameData.GetManager().SkillFielder * 10 / 7 + GameData.GetManager().SkillRun + GameData.GetManager().Humanity * 10 + GameData.GetManager().Idea * 10;
		// The result is clamped to 0–40. For example, 8 wins and 2 losses give 8 * 7 + 250 = 306,
		// and a skill total of 290 leaves 16.
		return Math.Min(Math.Max((GameData.GetManager().CountYearWin + 2 - GameData.GetManager().CountYearLoose) * 7 + 250 - hitpower, 0), 40);

	}

	void AddWeek(TrainingResultLog log)
	{
		// At most seven days are advanced. The week stops early on a game day, or when a weekend
		// step returns false.
		for (int i = 0; i < 7; i++)
		{
			if (GameData.NowDayInWeek == 6 || GameData.NowDayInWeek == 7)
			{
				if (GameData.NowDayInWeek == 6)
				{
					// Day 6 goes through AddDayTraining and day 7 through AddDay. Either one ends
					// the week by returning false.
					if (!AddDayTraining(log)) break;
				}
				else if (!AddDay(log)) break;
			}
			else
			{
				// A game day stops the week without advancing the turn.
				if (GameData.IsGameDay(-1))
					break;
				GameData.NowTurn++;
				GameData.RecoverAfterTurn(true);
				foreach (Player player in GameData.GetMyPlayers())
				{
					player.InjurySpan--;
					if (player.GrowingCategory > 0)
					{
						// A growth category older than 7 turns has a 1 in 10 chance per day of
						// ending, because Range(0, 10) returns 0 to 9.
						if (GameData.NowTurn - player.GrowingStartTurn > 7)
						{
							if (UnityEngine.Random.Range(0, 10) == 1)
							{
								player.GrowingCategory = 0;
							}
						}
					}
				}
			}
			// The week ends once the day-of-week reads 1 after a step.
			if (GameData.NowDayInWeek == 1)
				break;
		}
	}

	bool AddDay(TrainingResultLog log)
	{
		int saveDayInWeek = GameData.NowDayInWeek;
		// June through August use the summer track and all other months the other one. The track
		// is reloaded only when the title changes, so it does not restart every day.
		if (GameData.NowMonth == 6 || GameData.NowMonth == 7 || GameData.NowMonth == 8)
		{
			if (nowBgmTitle != "bgm_疾走")
			{
				StartSceneScript.Instance.AudioBgm.clip = Resources.Load("Sounds/bgm_疾走", typeof(AudioClip)) as AudioClip;
				StartSceneScript.Instance.AudioBgm.Play();
				nowBgmTitle = "bgm_疾走";
			}
		}
		else
		{
			if (nowBgmTitle != "bgm_ブランチ・タイム")
			{
				StartSceneScript.Instance.AudioBgm.clip = Resources.Load("Sounds/bgm_ブランチ・タイム", typeof(AudioClip)) as AudioClip;
				StartSceneScript.Instance.AudioBgm.Play();
				nowBgmTitle = "bgm_ブランチ・タイム";
			}
		}

		// The saved day is checked. On day 7 every requested school's ground status is reset and
		// the request list is emptied.
		if (saveDayInWeek == 7)
		{
			foreach (School school in GameData.RequestedSchools)
			{
				school.ProduceGroundStatus = 0;
			}
			GameData.RequestedSchools.Clear();
		}

		// Returns false without advancing when the current turn is a game day.
		if (GameData.IsGameDay(-1))
		{
			return false;
		}
		else
		{
			GameData.NowTurn++;
			// The event check runs only when the new turn is not a game day. Both paths recover
			// and return true.
			if (!GameData.IsGameDay(-1))
			{
				CheckEvent(false);
				GameData.RecoverAfterTurn(true);
				return true;
			}
			else
			{
				GameData.RecoverAfterTurn(true);
				return true;
			} 
		}
	}
}
