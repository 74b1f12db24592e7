/*
 * Runs several training-scene events for the player's school through one shared message pane: a
 * player's request to change pitching arm angle, batting hand or batter type, the manager's yes/no
 * choice and the random result, plus special and winter training dispatch, a conditioning pass, a
 * draft announcement and an item gift. Each event fills two parallel lists, one speaker per line,
 * hands them to the PaneEventMessageScript on the PaneEventMessage child, and sets MessageEndEvent
 * to chain the next step. The style-change flow runs ShowChangeStyleMessage, then
 * ShowChangeStyleOption, then StartChangeStyle, and CompleteChangeStyle later applies the outcome.
 * These steps share eventPersonList[0] and the player's Challanging* fields, which they read, set
 * and finally clear.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class TrainingSceneScript : MonoBehaviour {

	/// <summary>
	/// Requires eventPersonList[0] to be a Pitcher, since the cast throws otherwise. The dialog
	/// uses the pitcher view only while an arm angle is being challenged, and the fielder view for
	/// hand or batter-type challenges.
	/// </summary>
	private void ShowChangeStyleMessage(){
		Pitcher player = (Pitcher) this.eventPersonList[0];
		PanePlayerDialogs.Instance.ClearDialogView ();
		if(player.ChallangingArmAngleId != 0){
			PanePlayerDialogs.Instance.ShowDialog (player, true, PanePlayerDialogMode.PITCHER, null, true);
		}else{
			PanePlayerDialogs.Instance.ShowDialog (player, true, PanePlayerDialogMode.FIELDER, null, true);
		}

		// serifs and msger are kept index-aligned, one speaker per line. In the first three
		// branches below, the player speaks the request and the manager "speaks" the thought that
		// follows it.
		List<string> serifs = new List<string>();
		List<Person> msger = new List<Person>();
		msger.Add (this.eventPersonList[0]);

		string tmpSt = "";
		if(player.ChallangingArmAngleId != 0){
			// Maps the challenged arm-angle id to its display name. Ids 4, 3 and 2 have their own
			// names, and any other nonzero id, such as 1, falls to the default.
			switch(player.ChallangingArmAngleId){
			case 4:
				tmpSt = "オーバースロー"; break;
			case 3:
				tmpSt = "スリークォーター"; break;
			case 2:
				tmpSt = "サイドスロー"; break;
			default:
				tmpSt = "アンダースロー"; break;
			}
		}

		// GetHashCode on an enum returns its underlying integer, so this is the same-angle case: a
		// form tweak without changing the angle. It is tested before the nonzero check below, so a
		// matching id never reaches the angle-change branch.
		if(player.ChallangingArmAngleId == player.ArmAngleEnum.GetHashCode() ){
			string s8 = "監督。僕、今のフォームを変えようかと思うんですが…。\n腕の角度は変えないつもりですが、テークバックとかもっと…";
			serifs.Add(s8);
			msger.Add (GameData.GetManager());

			string s5 = "（" + player.NameFirst + "は今" + player.ArmAngleStr + "で" + player.GetBallSpeed().ToString() + "キロ出せている。";
			s5 += "センスがあればスムーズに変えたり戻したりできるだろうが、彼の投球センスは…）";
			serifs.Add(s5);
		}else if(player.ChallangingArmAngleId != 0){
			string s6 = "監督。僕、今のフォームを" + tmpSt + "に変えようかと思うんですが…";
			serifs.Add(s6);
			msger.Add (GameData.GetManager());

			string s5 = "（" + player.NameFirst + "は今" + player.ArmAngleStr + "で" + player.GetBallSpeed().ToString() + "キロ出せている。";
			s5 += "センスがあればスムーズに変えたり戻したりできるだろうが、彼の投球センスは…）";
			serifs.Add(s5);
		}else if(player.ChallangingBatHand != 0){
			// ChallangingBatHand stores the hand code plus 10. Subtracting 10 gives the real hand,
			// which is also what CompleteChangeStyle assigns to BatHand.
			string s9 = "監督。僕、" + GameDictionalies.GetHandStr(player.ChallangingBatHand-10) + "打ちに変えようかと思うんですが…";
			serifs.Add(s9);
			msger.Add (GameData.GetManager());

			string s5 = "（利き腕を変えると一時的に能力が下がるし、バッターとしてのタイプも変わる事がある）";
			serifs.Add(s5);
		}else{
			// Batter-type challenge: only the player speaks, so msger and serifs each hold one
			// entry.
			string s7 = "監督。僕、" + GameDictionalies.GetBatterTypeStr(player.ChallangingBatterType) + "を目指したくて…今のフォームを変えようかと思うんですが…";
			serifs.Add(s7);
		}

		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = msger.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = serifs.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		// MessageEndEvent is set before ShowMessage so the yes/no prompt in ShowChangeStyleOption
		// follows the last line.
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = this.ShowChangeStyleOption;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage (true);
	}

	/// <summary>
	/// Asks the manager to choose. StartChangeStyle reads the choice through GetSelectedOption: 0
	/// approves and 1 refuses.
	/// </summary>
	private void ShowChangeStyleOption(){
		List<string> serifs = new List<string>();
		List<Person> msger = new List<Person>();
		msger.Add (this.eventPersonList[0]);

		Pitcher player = (Pitcher) this.eventPersonList[0];
		if(player.ChallangingArmAngleId != 0){
			string s9 = "（果たしてこのフォームを変させるべきか…）";
			serifs.Add(s9);
		}else if(player.ChallangingBatHand != 0){
			string s10 = "（果たして今挑戦させるべきか…）";
			serifs.Add(s10);
		}else{
			string s8 = "（" + player.NameFirst + "は今は" + GameDictionalies.GetBatterTypeStr(player.GetBatterType()) + "。それを変させるべきか…）";
			serifs.Add(s8);
		}

		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = msger.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = serifs.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = this.StartChangeStyle;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowSelectMessage(
			new string[] { "よし、やってみろ", "俺は反対だ"});
	}

	private void StartChangeStyle(){
		List<string> serifs = new List<string>();
		List<Person> msger = new List<Person>();
		Pitcher player = (Pitcher) this.eventPersonList[0];


		msger.Add (GameData.GetManager());
		string s11 = "よし、まずはやってみろ。";
		//やっぱ止める
		if(this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().GetSelectedOption() == 1){
			s11 = "新しい事への挑戦と言えば聞こえは良い、が、" + player.NameFirst
				+ "は「安直な寄り道」をしようとしていないか？ ";
			s11 += "自分の持ち味を信じてブレずに努力するのも勇気だぞ。";

			player.ChallangingArmAngleId = 0;
			player.ChallangingArmAngleTurn = 0;
			player.ChallangingBatterType = Player.BatterType.None;
			player.ChallangingBatHand = 0;
		}else{
			// On approval only the start turn is recorded, even for hand or batter-type
			// challenges. The result is applied later by CompleteChangeStyle.
			player.ChallangingArmAngleTurn = GameData.NowTurn; 
		}
		serifs.Add(s11);

		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = msger.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = serifs.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = this.NoFunction;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage (true);
	}


	/// <summary>チェンジスタイル完了</summary>
	private void CompleteChangeStyle(){
		// Exactly one branch runs, in priority order: bat hand, then batter type, then arm angle.
		// The resulting lines are shown, the player dialog is refreshed, and every challenge field
		// is cleared whatever the outcome.
		List<string> serifs = new List<string>();
		List<Person> msger = new List<Person>();
		Pitcher player = (Pitcher) this.eventPersonList[0];

		string tmp1 = "";
		string tmp2 = "";
		if(player.ChallangingBatHand != 0){
			// Random.Range with ints excludes the maximum, so rand is -7..6. That makes rand >= 0
			// seven values out of fourteen, an even chance of success.
			int rand = UnityEngine.Random.Range(-7, 7);
			if(rand >= 0){
				int beforeHand = player.BatHand;
				int beforeMeet = player.GetMeet();
				int beforeLong = player.GetLongHit();
				player.BatHand = player.ChallangingBatHand - 10;
				tmp1 = tmp1 + GameDictionalies.GetHandStr(player.BatHand) + "打ち、どうやらいけそうだ…。";

				if(beforeHand != 2){
					// When the old hand was not 2, SkillBat drops by 7 - rand, which is 1 to 7.
					// For example, rand 6 gives -1 and rand 0 gives -7.
					player.SkillBat += rand - 7;
				}

				if(player.BatHand == 0){
					tmp1 = tmp1 + "ボールを強く叩けてる。\n";
					player.SkillLongHit += 3;
				}else{
					tmp1 = tmp1 + "\n";
				}
				// Switching from hand 2 to hand 1 earns +2 instead of a penalty, because the
				// penalty above was skipped for hand 2.
				if (beforeHand == 2 && player.BatHand == 1) {
					player.SkillBat += 2;
				}

				// Meet and long-hit deltas are measured against the values captured before any
				// skill change and are prepended to the text.
				tmp1 = "ミート " + SkillUpDownStr(beforeMeet, player.GetMeet()) + "／長打力 " + SkillUpDownStr(beforeLong, player.GetLongHit()) + "\n"
					+ tmp1;

				//タイプが変更になる事がある
				int randInt3 = UnityEngine.Random.Range(0, 4);
				// randInt3 is 0..3, cast to BatterType. The type changes only if the result is not
				// None and differs from the current type.
				Player.BatterType batterType = (Player.BatterType) Enum.ToObject(typeof(Player.BatterType), randInt3) ;
				if(batterType != Player.BatterType.None && batterType != player.GetBatterType()){
					player.SetBatterType(batterType);
					tmp1 = tmp1 + "なんだか、" + GameDictionalies.GetBatterTypeStr(player.GetBatterType()) + "みたいな打球になったぞ…！";
				}
			}else{
				tmp1 = tmp1 + "やっぱり、利き腕の変更なんてそう簡単に身につくもんじゃないか…。";
			}
		}else if(player.ChallangingBatterType != Player.BatterType.None){
			int beforeMeet = player.GetMeet();
			int beforeLong = player.GetLongHit();
			// rand is -7..6. Values 1..6 (6 of 14) succeed and add rand to SkillBat. Values -7..-5
			// (3 of 14) abandon the change and apply nothing. Values -4..0 still apply the type,
			// with a SkillBat change of 0 to -4.
			int rand = UnityEngine.Random.Range(-7, 7);
			if(rand > 0){
				tmp1 = tmp1 + "このフォーム…いいかも。\n";
				player.SkillBat += rand;
				player.SetBatterType(player.ChallangingBatterType);

				tmp1 = "ミート " + SkillUpDownStr(beforeMeet, player.GetMeet()) + "／長打力 " + SkillUpDownStr(beforeLong, player.GetLongHit()) + "\n"
					+ tmp1;
				tmp1 = tmp1 + "俺は" + GameDictionalies.GetBatterTypeStr(player.GetBatterType()) + "になる…！";
			}else if(rand <= -5){
				tmp1 = tmp1 + "このフォーム…ダメかも。\n…やっぱり戻すか。";
				tmp1 = tmp1 + GameDictionalies.GetBatterTypeStr(player.GetBatterType()) + "に徹するか…。";
				player.ChallangingBatterType = Player.BatterType.None;
			}else{
				tmp1 = tmp1 + "このフォーム…こんなもんかなあ。\n";
				player.SkillBat += rand;
				player.SetBatterType(player.ChallangingBatterType);

				tmp1 = "ミート " + SkillUpDownStr(beforeMeet, player.GetMeet()) + "／長打力 " + SkillUpDownStr(beforeLong, player.GetLongHit()) + "\n"
					+ tmp1;
				tmp1 = tmp1 + "これで" + GameDictionalies.GetBatterTypeStr(player.GetBatterType()) + "になれればいいんだけど…。";
			}
		}else if(player.ChallangingArmAngleId != 0){
			Pitcher.ArmAngle challangingAngle = (Pitcher.ArmAngle) Enum.ToObject
				(typeof(Pitcher.ArmAngle), (object) player.ChallangingArmAngleId);

			//調整
			int turnEffect = UnityEngine.Random.Range(-12, 5) + player.SencePitch / 10;
			// The base turnEffect is -12..4 plus SencePitch/10 using integer division, so
			// SencePitch 45 adds 4. The overrides ignore SencePitch: moving to id 2 or 3 from Over
			// or Under gives -3..9, and moving to any other id from Side or Quarter3 gives -10..2.
			if(player.ChallangingArmAngleId == 2 || player.ChallangingArmAngleId == 3){
				if(player.ArmAngleEnum == Pitcher.ArmAngle.Over || player.ArmAngleEnum == Pitcher.ArmAngle.Under){
					turnEffect = UnityEngine.Random.Range(-3, 10); 
				}
			}else if(player.ArmAngleEnum == Pitcher.ArmAngle.Side || player.ArmAngleEnum == Pitcher.ArmAngle.Quarter3){
				turnEffect = UnityEngine.Random.Range(-10, 3);
			}
			tmp1 = tmp1 + "フォーム変えて";
			// Only the text depends on these thresholds. Values -1..1 count as no difference, and
			// turnEffect itself feeds the decision sum further down.
			if(turnEffect > 1){
				tmp1 = tmp1 + "コントロールはしやすい気がする。";
			}else if(turnEffect < -1){
				tmp1 = tmp1 + "コントロールは悪くなった。\n";
			}else{
				tmp1 = tmp1 + "コントロールは大差なしか。\n";
			}
			//球速効果
			bool isPositiveDir = (player.ChallangingArmAngleId - player.ArmAngleEnum.GetHashCode()) > 0;
			// The direction compares the challenged id with the current angle's integer value. The
			// message depends on it and on whether the new angle's effect beats the current one,
			// and that difference also enters the decision sum.
			int angleEffect = DataCreater.CreateArmAngleEffect(challangingAngle);
			if(isPositiveDir){
				//プラス方向
				if(angleEffect - player.GetNowArmAngleEffect() > 0){
					tmp1 = tmp1 + "球速は上がったが…";
				}else{
					tmp1 = tmp1 + "球速上がるかと思ったのに…ダメだ。";
				}
			}else{
				//マイナス方向
				if(angleEffect - player.GetNowArmAngleEffect() > 0){
					tmp1 = tmp1 + "球速下がるかと思ったが…上がったぞ！";
				}else{
					tmp1 = tmp1 + "球速下がるのは覚悟してたが…";
				}
			}

			//変化球習得検査

			List<SpecialBall> ballList = DataCreater.CreateSpecialBallGacha(
				(Pitcher.ArmAngle) Enum.ToObject(typeof(Pitcher.ArmAngle), player.ChallangingArmAngleId));
			// Picks one ball from the gacha list for the new angle; Range excludes Count.
			int randInt1 = UnityEngine.Random.Range(0, ballList.Count);
			// Each Range(1, 3) is 1 or 2, so the sum minus 2 is 0, 1 or 2. After clamping to at
			// least 1, accuracy is 1 three times in four and 2 once in four.
			int accuracy = Math.Max(UnityEngine.Random.Range(1, 3) + UnityEngine.Random.Range(1, 3) - 2, 1);

			// The +1 makes ShootSpecial's value itself reachable as a random ball kind.
			int randInt2 = UnityEngine.Random.Range(0, SpecialBall.BallEnum.ShootSpecial.GetHashCode() + 1);
			int compareValue = 0;

			// The code treats a null samePlus as the drawn kind not being held yet.
			SpecialBall samePlus = player.GetSpecialBall(ballList[randInt1].SpecialBallEnum);
			SpecialBall lossBall = null;

			// The lost ball is the first held ball absent from ballList, and each such candidate
			// is taken with a 4-in-5 chance. If none is taken, a held ball of a random kind is
			// looked up instead, which may be null or equal samePlus.
			foreach(SpecialBall s in player.SpecialBallList.Keys){
				if(ballList.Contains(s) == false && UnityEngine.Random.Range(0, 5) >= 1){
					lossBall = s;
					break;
				}
			}
			if(lossBall == null){
				lossBall = player.GetSpecialBall((SpecialBall.BallEnum) Enum.ToObject(typeof(SpecialBall.BallEnum), randInt2));
			}

			//覚えているかどうか
			if(samePlus != null){
				// A held ball scores new minus old accuracy. For example, new 1 against old 3
				// gives -2.
				compareValue = accuracy - player.SpecialBallList[samePlus];
				tmp1 = tmp1 + samePlus.Name + "の投げ方が変わったけど精度" + accuracy.ToString() + "てとこか…";
			}else{
				compareValue = 5 + accuracy; //習得してない＝精度0相当なんで＋5
				tmp1 = tmp1 + "この投げ方だと" + ballList[randInt1].Name + "が投げられる！";
			}
			msger.Add(player);
			serifs.Add(tmp1);

			if(lossBall != null && lossBall != samePlus){
				// Losing a different ball costs 5 plus its accuracy, so a lost ball of accuracy 2
				// subtracts 7.
				compareValue -= (5 + player.SpecialBallList[lossBall]);
				string tagt2 = "でも、前と同じ感覚で" + lossBall.Name + "投げてもてんで入らなくなっちまうんだな…";

				msger.Add(player);
				serifs.Add(tagt2);
			}

			//隠し球検査
			int nowHide = 0;
			// The hidden-ball check runs one time in three, with nowHide in -2..2. If it does not
			// run, nowHide stays 0. The manager comments only when nowHide differs from the
			// current HideBall value.
			if(UnityEngine.Random.Range(0, 3) == 1){
				nowHide = UnityEngine.Random.Range(0, 3) + UnityEngine.Random.Range(0, 3) - 2;
				if(nowHide > player.GetSpecialSkillValue(Player.Skill.HideBall)){
					msger.Add(GameData.GetManager());
					serifs.Add("そのフォーム、球の出どころが見にくくなってるからいいと思うぞ。");
				}else if(nowHide < player.GetSpecialSkillValue(Player.Skill.HideBall)){
					msger.Add(GameData.GetManager());
					serifs.Add("そのフォームだと、球の出どころが見やす過ぎるな。");
				}
			}

			//角度一致度検査
			int nextDegree = (player.ChallangingArmAngleId == 1) ? 12: (player.ChallangingArmAngleId == 2) ? 6: 0;
			int befDegree = (player.ArmAngleEnum == Pitcher.ArmAngle.Under) ? 12: (player.ArmAngleEnum == Pitcher.ArmAngle.Side) ? 6: 0;
			// Ids 1 and 2 map to 12 and 6, and Under and Side map to 12 and 6; everything else
			// maps to 0. For example, moving from Side (6) to id 1 (12) gives +6, and from Under
			// to id 4 gives -12.
			nextDegree = nextDegree - befDegree;

			// The new angle is kept when the sum is at least 0. Example: turnEffect 2, angle
			// effect difference -3, degree 0, a new ball at accuracy 1 (compareValue 6), no lost
			// ball and no hide check with HideBall 0 gives 5, so the change is adopted.
			if(turnEffect + angleEffect - player.GetNowArmAngleEffect()
				+ nextDegree + compareValue + (nowHide - player.GetSpecialSkillValue(Player.Skill.HideBall)) * 4>= 0){
				//前の角度より良い場合
				player.ArmAngleEnum = challangingAngle;
				player.SkillPitching += turnEffect;
				player.SetNowArmAngleEffect(angleEffect, false);

				tmp1 = "よし、この新しい" + player.ArmAngleStr + "で行こう！";
					
				if(samePlus != null){
					player.SpecialBallList.Remove(samePlus);
				}
				if(lossBall != null && lossBall != samePlus){
					player.SpecialBallList.Remove(lossBall);
				}
				player.SpecialBallList.Add(ballList[randInt1], accuracy);

				
				//隠し球
				if(nowHide != player.GetSpecialSkillValue(Player.Skill.HideBall)){
					player.SetSpecialSkill(Player.Skill.HideBall, nowHide);
				}
				
			}else{
				//前の角度に戻す場合
				string tmpOfDeg = player.ArmAngleStr;
				tmp1 = "元の" + tmpOfDeg + "戻すか…";

				//調整下がる検査
				if(UnityEngine.Random.Range(0, 100) + player.SencePitch < 35){
					tmp2 = "あれ？　うーん、元の投げ方もイマイチになったような…？";
					int val = UnityEngine.Random.Range(3, 11);
					player.SkillPitching -= val;
					player.SetNowArmAngleEffect(player.GetNowArmAngleEffect() - val / 2, false);
				}

			}
		}
		// For an arm-angle change, tmp1 was already added as the first line and has since been
		// replaced by the adopt or revert line, which is appended here.
		msger.Add(player);
		serifs.Add(tmp1);

		// tmp2 is only set by the revert penalty above.
		if(tmp2.Length > 0){
			msger.Add(player);
			serifs.Add(tmp2);
		}

		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = msger.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = serifs.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = this.NoFunction;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage (true);

		PanePlayerDialogs.Instance.ClearDialogView ();
		// The dialog mode still reads ChallangingArmAngleId, so the fields must be cleared after
		// this and not before.
		if(player.ChallangingArmAngleId != 0){
			PanePlayerDialogs.Instance.ShowDialog (player, true, PanePlayerDialogMode.PITCHER, null, true);
		}else{
			PanePlayerDialogs.Instance.ShowDialog (player, true, PanePlayerDialogMode.FIELDER, null, true);
		}

		player.ChallangingArmAngleId = 0;
		player.ChallangingArmAngleTurn = 0;
		player.ChallangingBatterType = Player.BatterType.None;
		player.ChallangingBatHand = 0;
	}

	/// <summary>
	/// Formats a skill delta: 50 to 53 gives "+3", 53 to 50 gives "-3" because ToString keeps the
	/// minus sign, and equal values give a no-change text.
	/// </summary>
	private string SkillUpDownStr(int before, int after){
		int result = after - before;
		if(result > 0){
			return "+" + result.ToString();
		}else if(result < 0){
			return result.ToString();
		}else{
			return "変化なし";
		}
	}

	/// <summary>トレーニングメッセージ表示</summary>
	private void ShowSpecialTrainingMessage(){
		//勝負のトレーニングへ移行
		GameData.IsSelectSpecialTrainingMode = true;
		// The mode flag is set before LoadScene so the tournament scene is entered in
		// special-training mode.
		SceneManager.LoadScene ("TournamentScene");
	}

	/// <summary>特殊トレーニング完了</summary>
	private void CompleteSpecialTraining(){
		// Ids 1–5 each run one training method. Id 6 snapshots the players, runs normal training
		// into a fresh log, and lets the result pane compare the snapshot with the log. Other ids
		// do nothing, but recovery and the resets below still run.
		switch (GameData.GetMySchool ().SpecialTrainingId) {
		case 1:
			this.SetCounterRival ();
			break;
		case 2:
			this.GetTeamSkills ();
			break;
		case 3:
			this.GetPlayerSkills ();
			break;
		case 4:
			this.DoMentalTraining ();
			break;
		case 5:
			this.Regulate();
			break;
		case 6:
			List<Player> beforeList = GameUtil.CreateTmpPlayerList();
			TrainingResultLog sp6log = new TrainingResultLog();
			DoNormalTraining(sp6log);
			this.transform.Find("PaneResult").GetComponent<TrainingResult.PaneTrainResultScript>().CheckAndAddLogs(beforeList, sp6log);
			this.transform.Find("PaneResult").GetComponent<TrainingResult.PaneTrainResultScript>().SetResult(sp6log, true);
			this.transform.Find("PaneResult").gameObject.SetActive(true);
			break;
		}

		GameData.RecoverAfterTurn (false);

		// Resetting the ids keeps the finished special training from being run again.
		GameData.GetMySchool ().SpecialTrainingId = 0;
		GameData.GetMySchool ().SpecialTrainingRivalId = 0;
		GameData.GetMySchool ().SpecialTrainingTeamSkillId = 0;
	}
	/// <summary>冬のトレーニング完了</summary>
	private void CompleteWinterTraining(){
		GameData.GetMySchool ().WinterTrainingId = 0;
	}

	/// <summary>冬のトレーニング</summary>
	private void DoWinterTraining(TrainingResultLog log){
		//ここからトレーニングイベント処理開始
		switch (GameData.GetMySchool ().WinterTrainingId) {
		// Ids 1–4 pass a new training object and the caller's log to the overload. Any other id
		// leaves the log untouched.
		case 1:
			DoWinterTraining(new WinterMuscle(), log);
			break;
		case 2:
			DoWinterTraining(new WinterKnock(), log);
			break;
		case 3:
			DoWinterTraining(new WinterBatting(), log);
			break;
		case 4:
			DoWinterTraining(new WinterClub(), log);
			break;
		}
	}

	/// <summary>調整トレーニング</summary>
	private void Regulate(){
		// Injured or sabotaging players are skipped entirely.
		foreach(Player p in GameData.GetMyPlayers()){
			if(p.IsInjury == false && p.IsSabotage == false){
				// A player below 25 condition has a 50% chance of ConditionVelocity 1. Condition
				// rises by 5..17 and motivation by 5..14, each capped at 100 only after the
				// addition.
				if(p.Condition < 25 && UnityEngine.Random.Range(0, 2) == 1){
					p.ConditionVelocity = 1;
				}
				p.Condition += UnityEngine.Random.Range(0, 13) + 5;
				p.Motivation += UnityEngine.Random.Range(0, 10) + 5;
				// Energy is refilled from ToughnessWithRusty before Rusty is zeroed.
				p.NowEnergy = p.ToughnessWithRusty;
				p.Rusty = 0;
				p.Condition = Math.Min(p.Condition, 100);
				p.Motivation = Math.Min(p.Motivation, 100);

				if(p.IsYips || p.IsInSlump){
					if(UnityEngine.Random.Range(0, 2) == 1){
						p.TmpSlumpVerocity = 1;
					}
				}
			}
		}

		List<Player> escapeList = CheckEscapeSlumpPlayers();
		List<string> serifs = new List<string>();
		List<Person> msger = new List<Person>();
		msger.Add (GameData.Support);
		serifs.Add("みんな疲労も抜けて、いい調整ができたようです。");

		if(escapeList.Count > 0){
			msger.Add (GameData.Support);
			// Only the first escaped player is named, with a plural suffix standing for the rest.
			serifs.Add(escapeList[0].NameFirst + "君達もスランプから脱出できたかもしれません。");
		}

		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = msger.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = serifs.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;

		// On a final entry while CountEntryKoushien is 1, the first-Koushien lines follow this
		// message.
		if(GameData.GetMySchool().IsEntryFinal == true && GameData.GetManager().CountEntryKoushien == 1){
			this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = this.ShowFirstKoushienSerif;
		}else{
			this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = this.NoFunction;
		}
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage (true);
	}

	//ドラフトイベント表示
	private void ShowDraftEventMessage(){
		//送るメッセージ
		List<string> serifs = new List<string>();
		List<Person> msger = new List<Person>();

		msger.Add (GameData.Support);
		serifs.Add("監督、今日はドラフトですね。今年は結構頑張りましたが、我が校の生徒にプロから指名はあるでしょうか…");

		msger.Add (GameData.Support);
		serifs.Add("！？　来ました！");
		
		string name = "";
		int cnt2 = 0;
		// A missing DraftRank (0 or less) is replaced for display only: 1..3 for PRO_HIGH players
		// and 4..9 otherwise, and it is not written back. The last name gets a different joiner
		// than the others.
		foreach(Player p in this.eventPersonList){
			int draftChoice = p.PlayerRecord.DraftRank;
			if(draftChoice <= 0){
				if(p.PlayerRecord.FuturePathEnum == PlayerRecord.FuturePath.PRO_HIGH){
					draftChoice = UnityEngine.Random.Range(1, 4);
				}else{
					draftChoice = UnityEngine.Random.Range(4, 10);
				}
			}
			name = name + p.NameFull + "君が" + draftChoice.ToString() + "位";
			if(cnt2 == this.eventPersonList.Count - 1){
				name = name + "で";
			}else{
				name = name + "、";
			}
			cnt2++;
		}
		msger.Add (GameData.Support);
		serifs.Add(name + "指名されました！");

		// Indexes GetMyPlayers()[0] and [1], so the roster needs at least two players.
		msger.Add (GameData.GetMyPlayers()[0]);
		serifs.Add(this.eventPersonList[0].NameLast + "さんなら行けると思ってたけど…本当にすごい人だったんだな。");

		msger.Add (GameData.GetManager());
		serifs.Add("だが" + this.eventPersonList[0].NameFirst + "よ、わかってるな。本当に大事なのは、これからだぞ。");

		msger.Add (this.eventPersonList[0]);
		serifs.Add("はい！　…ありがとうございます！");

		msger.Add (GameData.GetMyPlayers()[1]);
		serifs.Add("よっしゃ！　胴上げいこ、胴上げ！！");

		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = msger.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = serifs.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = this.NoFunction;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage (true);
	}
	//アイテムイベント表示
	private void ShowItemEventMessage(){
		//送るメッセージ
		List<string> serifs = new List<string>();
		List<Person> msger = new List<Person>();
		msger.Add (GameData.Support);
		
		// Requires newItems to hold at least one item. Ids up to 2, id 3 and id 7 get facility
		// texts regardless of count, and the count only decides between a gift line and a choice
		// line.
		if(newItems[0].Id <= 2){
			serifs.Add("実は我が校はグラウンドを新設工事してまして…ついに完成しました！");
		}else if(newItems[0].Id == 3){
			serifs.Add("実は専用の屋内練習場を新設工事してましたが…ついに完成しました！");
		}else if(newItems[0].Id == 7){
			serifs.Add("今後野球部にも体育館を使わせてくれるそうです。期待されてるようですね。");
		}else if(newItems.Length < 2){
			serifs.Add("学校が部の躍進に期待して、" + newItems[0].Name + "を寄付してくれるそうです。");
		}else{
			string tmp = "学校が部の躍進に期待して、道具を購入してくれるそうです。";
			tmp += "何を購入しましょう？";
			serifs.Add(tmp);
		}
		
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = msger.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = serifs.ToArray();
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
		
		
		this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = this.GetNewItem;
		
		// One item is shown as a plain message. With two or more, the first two become options
		// with their descriptions, and GetNewItem runs after the message ends.
		if(newItems.Length < 2){
			this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage (true);
		}else{
			List<string> optExps = new List<string>();
			optExps.Add(newItems[0].Description);
			optExps.Add(newItems[1].Description);
			this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().OptionExplains = optExps.ToArray();
			this.transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowSelectMessage(
				new string[] { newItems[0].Name, newItems[1].Name} );
		}
	}
}
