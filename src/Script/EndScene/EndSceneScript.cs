/*
 * Runs the ending screen as one coroutine chain. Start switches the shared BGM, collects the
 * third-year players and hides both canvas halves and all buttons, then DoEnding shows those
 * players two at a time in alternating upper and lower panels, followed by credit pages and the
 * manager's score. DoFade is the cross-fade between the two panels, done through each panel's
 * CanvasGroup alpha. The score text stays in assessmentStr for the share button, and the capture
 * button chains a file dialog, a non-overwriting file name and a screenshot coroutine kept apart
 * by two flags.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// エンド画面
/// </summary>
public class EndSceneScript : MonoBehaviour {
	//------------------------------------------------------------------------------------------------
	// フィールド
	//------------------------------------------------------------------------------------------------

	///パネル用シングルトン
	private ModalPanel modalPanel;

	///アニメ経過時間を計る
	private float animeTime1;
	/// <summary>
	/// Lower-panel timer for DoAnimation; Start sets it 6 seconds behind animeTime1, half of the
	/// 12-second cycle there.
	/// </summary>
	private float animeTime2;
	///エンドで描画する選手リスト
	private List<Player> endPlayers;
	///今描画してる選手
	private Player player1;
	/// <summary>
	/// player1 is shown in the upper panel (face slot 0) and player2 in the lower panel (face slot
	/// 1).
	/// </summary>
	private Player player2;
	///今描画してる選手のインデックス
	private int showingPlayerIndex;
	///スタート画面へ戻るボタン
	[SerializeField]
	private GameObject btnStart;
	///終了の文字
	[SerializeField]
	private GameObject txtFin;
	/// 顔パーツのサイズ　選手クラスのFACE_PATTERN_SIZEを持ってくる
	private static int FACE_SIZE = 120;
	///Imageコンポーネントのキャッシュ顔の輪郭
	[SerializeField]
	private Image[] imageFaceOutline;
	///Imageコンポーネントのキャッシュ眉毛
	[SerializeField]
	private Image[] imageFaceEyebrow;
	///Imageコンポーネントのキャッシュ目
	[SerializeField]
	private Image[] imageFaceEye;
	///Imageコンポーネントのキャッシュ鼻
	[SerializeField]
	private Image[] imageFaceNose;
	///Imageコンポーネントのキャッシュ口
	[SerializeField]
	private Image[] imageFaceMouth;
	///Imageコンポーネントのキャッシュ顔の肌
	[SerializeField]
	private Image[] imageFaceSkin;

	///キャンバス上側
	[SerializeField]
	private Transform canvasUpper;
	///キャンバス下側
	[SerializeField]
	private Transform canvasLower;

	///キャプチャボタン
	[SerializeField] private Button btnScreenShot;

	///ツイッターボタン
	[SerializeField]
	private Button btnTwitter;
	///ファイルダイアログの背後パネル
	[SerializeField]
	private GameObject paneFileDialogBack;
	///BGM
	[SerializeField]
	private AudioSource audioBgm;
	///ファイルダイアログを開いているか
	private bool isFileDialogOpened;
	///スクリーンショット生成中か
	private bool isCreatingScreenShot;
	///モーダルパネル
	public ModalPanel ModalPanel {
		get {
			return this.modalPanel;
		}
		set {
			this.modalPanel = value;
		}
	}

	///エンディングメッセージ
	private string assessmentStr = "";
	///スクリーンショットの保存先
	private string _savePath = "";

	//------------------------------------------------------------------------------------------------
	//メソッド
	//------------------------------------------------------------------------------------------------
	///初期化
	void Start() {
		// モーダルダイアログ
		this.ModalPanel = global::ModalPanel.Instance();

		// BGM切り替え
		StartSceneScript.Instance.AudioBgm.clip = Resources.Load("Sounds/bgm_落葉郷愁", typeof(AudioClip)) as AudioClip;
		// The clip is loaded from Resources and played on the BGM source held by
		// StartSceneScript's instance, the same object OnBtnStart and OnBtnEnd destroy.
		StartSceneScript.Instance.AudioBgm.Play();

		// Only my players whose grade in the current year is 3 take part; an empty list makes
		// DoEnding go straight to the credits.
		endPlayers = GameData.GetMyPlayers().FindAll(n => n.GetGrade(GameData.NowYear) == 3);
		// Read by DoAnimation, so the lower cycle runs 6 seconds behind the upper one.
		animeTime2 = animeTime1 - 6.0f;
		// Both halves start invisible; DoFade brings them in.
		canvasUpper.GetComponent<CanvasGroup>().alpha = 0.0f;
		canvasLower.GetComponent<CanvasGroup>().alpha = 0.0f;
		txtFin.SetActive(false);
		btnStart.SetActive(false);
		btnTwitter.gameObject.SetActive(false);
		btnScreenShot.gameObject.SetActive(false);
		// The buttons stay hidden until this sequence reaches its end.
		StartCoroutine("DoEnding");
	}

	///選手画像を展示する
	private void SetFace( Player player, int index ) {
		//目のパーツ用
		imageFaceEye[index].transform.GetComponent<RectTransform>().localPosition = 
			new Vector3((7.5f * FACE_SIZE) - (FACE_SIZE / 2) - (FACE_SIZE * player.FacePatternEye), 
				0, 0);
		//眉のパーツ用
		imageFaceEyebrow[index].transform.GetComponent<RectTransform>().localPosition = 
			new Vector3((5 * FACE_SIZE) - (FACE_SIZE / 2) - (FACE_SIZE * player.FacePatternEyebrow), 
				0, 0);
		//口のパーツ用
		imageFaceMouth[index].transform.GetComponent<RectTransform>().localPosition = 
			new Vector3((5 * FACE_SIZE) - (FACE_SIZE / 2) - (FACE_SIZE * player.FacePatternMouth), 
				0, 0);
		//鼻のパーツ用
		imageFaceNose[index].transform.GetComponent<RectTransform>().localPosition = 
			new Vector3((5 * FACE_SIZE) - (FACE_SIZE / 2) - (FACE_SIZE * player.FacePatternNose), 
				0, 0);
		//顔の輪郭用
		imageFaceOutline[index].transform.GetComponent<RectTransform>().localPosition = 
			new Vector3(((15 * FACE_SIZE) / 2) - (FACE_SIZE / 2) - (FACE_SIZE * player.FacePatternOutline),
				0, 0);
		//顔の肌
		imageFaceSkin[index].transform.GetComponent<RectTransform>().localPosition = 
			new Vector3((5 * FACE_SIZE) - (FACE_SIZE / 2) - (FACE_SIZE * player.FacePatternSkin),
				0, 0);
	}

	///ロードゲームからとりあえず遷移できる「レジューム用」
	private void LoadGameDatas( String fileName ) {
		// 作成した学校、選手データの読み込み
		SchoolDao schoolDao = new SchoolDao();
		// The school is loaded and set first because the manager and player loads below take
		// GameData.GetMySchool().
		School school = schoolDao.LoadMySchool(fileName);
		if( school == null ) {
			// Without a school file only a message box with a do-nothing callback appears, and
			// nothing else is loaded.
			global::ModalPanel.Instance().MessageBox(null, "ロードエラー",
				fileName + " に学校データファイルが存在しません。\n" + fileName + " はリストから削除する事をお勧めします。",
				null, null, null, NoFunction, false, "Ok", true, false);
			return;
		}
		GameData.SetSchool(school);

		// 対戦相手と敵対ピッチャーを登録
		schoolDao.LoadOtherSchools(fileName);

		// 監督データ登録
		ManagerDao managerDao = new ManagerDao();
		GameData.SetManager(managerDao.LoadManager(fileName, GameData.GetMySchool(), true));
		managerDao.LoadOtherManagers(fileName);

		// 自分の選手データ読み込み
		PlayerDao playerDao = new PlayerDao();
		GameData.SetMyPlayers(playerDao.LoadPlayers(fileName, GameData.GetMySchool(), 1, false));

		// 他校の選手データ登録
		playerDao.LoadOtherPlayers(fileName);

		//成績の適当なセット
		GameData.GetManager().CountTotalWin = 20;
		// These fixed counts replace whatever the loaded manager held, so the ending score shows
		// these figures after this load.
		GameData.GetManager().CountChampionship = 1;
		GameData.GetManager().CountEntryKoushien = 2;
		GameData.GetManager().CountProfessional = 3;
		GameData.GetManager().CountTotalWinKoushien = 5;
		GameData.GetManager().CountYearWin = 10;
	}

	///選手の紹介・スタッフロール・評価文章を表示
	private IEnumerator DoEnding() {

		// Each pass uses up to two players, one from the header's ++ and one from the ++ in the
		// body, so indexes go upper 0, lower 1, upper 2 and so on; with 3 players it shows 0 and
		// 1, then 2, then breaks when the inner ++ reaches 3.
		for( int showPlayerIndex = 0 ; showPlayerIndex<endPlayers.Count ; showPlayerIndex++) {
			player1 = endPlayers[showPlayerIndex];
			// SetFace slides each part strip left by 120 per pattern number, e.g. eye pattern 3
			// gives x = 900 - 60 - 360 = 480, and most other parts use 540 - 120 times the
			// pattern.
			SetFace(player1, 0);
			//選手紹介文章
			canvasUpper.Find("PaneComment").Find("Text").GetComponent<Text>().text =
				player1.NameFull + "は、" + BuildAssessPlayersFuture(player1);
			// Upper panel fades in while the lower one, if still visible, fades out.
			yield return StartCoroutine(DoFade(true, false));
			yield return new WaitForSeconds(5f);	//5秒表示

			//下段に表示する選手のインデックスへ進める
			if( ++showPlayerIndex >= endPlayers.Count ) {
				// With an odd count the last player stays alone in the upper panel.
				break;
			}
			player2 = endPlayers[showPlayerIndex];
			SetFace(player2, 1);
			//選手紹介文章
			canvasLower.Find("PaneComment").Find("Text").GetComponent<Text>().text =
				player2.NameFull + "は、" + BuildAssessPlayersFuture(player2);
			// Lower panel fades in while the upper one fades out.
			yield return StartCoroutine(DoFade(false, false));
			yield return new WaitForSeconds(5f);    //5秒表示
		}
		//顔を消す
		canvasUpper.Find("FaceMask").gameObject.SetActive(false);
		canvasLower.Find("FaceMask").gameObject.SetActive(false);

		//staff表示
		string comment = "■■スタッフ■■\n\n■UIレイアウト、プログラム■\n\n　たなか";
		// From here the pages alternate, with upper pages using DoFade() and lower pages
		// DoFade(false), each held for 3 seconds.
		canvasUpper.Find("PaneComment").Find("Text").GetComponent<Text>().text = comment;

		yield return StartCoroutine(DoFade());
		yield return new WaitForSeconds(3f);
		comment = "\n\n■画面デザイン、グラフィック、キャラクターデザイン■\n\n　すずき";
		canvasLower.Find("PaneComment").Find("Text").GetComponent<Text>().text = comment;
		yield return StartCoroutine(DoFade(false));
		yield return new WaitForSeconds(3f);
		comment = "\n\n■キャラクターデザイン■\n\n　山本一郎";
		canvasUpper.Find("PaneComment").Find("Text").GetComponent<Text>().text = comment;
		yield return StartCoroutine(DoFade());
		yield return new WaitForSeconds(3f);
		comment = "◆ツール・ライブラリ◆\ntools.example\nふくろうこうぼう\nTM - WebTools\nDSOFT\nJohn Example\nJane Example";
		canvasLower.Find("PaneComment").Find("Text").GetComponent<Text>().text = comment;
		yield return StartCoroutine(DoFade(false));
		yield return new WaitForSeconds(3f);
		comment = "▼BGM▼\n\n”願いは遠く空遥か”\n”ネリネの雫”\n　composer_a";
		canvasUpper.Find("PaneComment").Find("Text").GetComponent<Text>().text = comment;
		yield return StartCoroutine(DoFade());
		yield return new WaitForSeconds(3f);
		comment = "”春の手触り”\n”ブランチ・タイム”\n”疾走”\n”One Afternoon”\n　composer_b";
		canvasLower.Find("PaneComment").Find("Text").GetComponent<Text>().text = comment;
		yield return StartCoroutine(DoFade(false));
		yield return new WaitForSeconds(3f);
		comment = "\n\n”落葉郷愁”\n　高橋花子";
		canvasUpper.Find("PaneComment").Find("Text").GetComponent<Text>().text = comment;
		yield return StartCoroutine(DoFade());
		yield return new WaitForSeconds(3f);
		comment = "▲素材▼\nさかなやさん、photoAC、森田\nOn-Jin～音人～、効果音ラボ、ひつじ工房\nminami、Taro Example、いとう犬太";
		canvasLower.Find("PaneComment").Find("Text").GetComponent<Text>().text = comment;
		yield return StartCoroutine(DoFade(false));
		yield return new WaitForSeconds(3f);
		comment = "\n\nゲームデザインその他\n\n　中村二郎";
		canvasUpper.Find("PaneComment").Find("Text").GetComponent<Text>().text = comment;
		yield return StartCoroutine(DoFade());
		yield return new WaitForSeconds(3f);
		comment = "\n\n\n　　　　Presented by SelraVio";
		canvasLower.Find("PaneComment").Find("Text").GetComponent<Text>().text = comment;
		// The last lower page fades in without touching the upper panel, which DoFade then pins at
		// alpha 1, so both halves stay visible.
		yield return StartCoroutine(DoFade(false,true));
		yield return new WaitForSeconds(3f);
		// Writes the manager summary into the upper panel's text.
		DspManagerAssessment();
		// Fades the upper panel again from 0 to 1 with the new text; the lower panel is left alone
		// during the loop and set to 1 at the end.
		yield return StartCoroutine(DoFade(true,true));

		// Only now do the finish text and the three buttons appear.
		txtFin.SetActive(true);
		btnStart.SetActive(true);
		btnTwitter.gameObject.SetActive(true);
		btnScreenShot.gameObject.SetActive(true);
	}

	///エンド画面フェードイン
	private IEnumerator DoFade(bool isUpperFadeIn = true, bool notFadeOut = false, float seconds = 1f) {
		// alpha is the upper panel's value and the lower panel gets 1 - alpha, so the two
		// cross-fade; with isUpperFadeIn false alpha runs down from 1, which means the lower panel
		// fades in.
		float alpha = isUpperFadeIn ? 0 : 1;
		// Steps of 1/26 with waits of seconds/26 give about 27 steps, so a fade lasts roughly the
		// given seconds, about 1 s by default.
		while( isUpperFadeIn && alpha <= 1f || !isUpperFadeIn && alpha > 0f ) {
			//下段フェードインで上段を残す指定で無い時に、上段のアルファ値を変化させる
			if( !(!isUpperFadeIn && notFadeOut) ) {
				canvasUpper.GetComponent<CanvasGroup>().alpha = alpha;
			}
			//下段がきえてないなら、下段のアルファ値を変化させる
			if( !isUpperFadeIn || !(canvasLower.GetComponent<CanvasGroup>().alpha == 0f | notFadeOut) ) {
				canvasLower.GetComponent<CanvasGroup>().alpha = 1f - alpha;
			}
			//フェードインの時はアルファ値を増加させる
			if( isUpperFadeIn ) { alpha += (1f / 26f); }
			//でなければアルファ値を減退させる
			else { alpha -= (1f / 26f); }
			// 0.0385秒 × 所望秒数 だけ待機する
			yield return new WaitForSeconds((1f / 26f)  * seconds);
		}
		//上段ならデフォルトアルファ値を代入
		if( isUpperFadeIn ) {
			//文字や選手を残さないなら
			if( !notFadeOut ) {
				// The loop can stop just short of the end value, so afterward the other panel is
				// pinned to 0, or to 1 when notFadeOut asks to keep it.
				canvasLower.GetComponent<CanvasGroup>().alpha = 0f;
			} else {
				canvasLower.GetComponent<CanvasGroup>().alpha = 1f;
			}
		//下段のフェードなら上段のアルファ値を確定させる
		} else if( !notFadeOut ) {
			canvasUpper.GetComponent<CanvasGroup>().alpha = 0f;
		} else {
			canvasUpper.GetComponent<CanvasGroup>().alpha = 1f;
		}
	}

	/// <summary>
	/// Empty; the ending is driven by coroutines, not per frame.
	/// </summary>
	private void Update() {
	}
	///選手の未来を評価します
	private string BuildAssessPlayersFuture( Player player ) {
		// Two switches build the first part: the first adds a line for the four pro routes of
		// FuturePathEnum, the second a line for the AMATEUR and RETIRE bases; values matching
		// neither add nothing.
		string str = "";
		switch( player.PlayerRecord.FuturePathEnum ) {
		case PlayerRecord.FuturePath.PRO_HIGH:	str += "その年ドラフトで上位指名され、高校から即プロ入りした！";	break;
		case PlayerRecord.FuturePath.PRO_LOW:	str += "その年ドラフトで下位指名され、高校から即プロ入りした！";	break;
		case PlayerRecord.FuturePath.PRO_AMATEUR:	str += "社会人野球に進み、プロから指名された！";	break;
		case PlayerRecord.FuturePath.PRO_UNIVERCITY:	str += "大学卒業後、プロから指名された！";	break;
		}
		switch( player.PlayerRecord.FuturePathBaseEnum ) {
		case PlayerRecord.FuturePathBase.AMATEUR:	str += "卒業後も野球を続けていたが、プロ入りはしなかった。";		break;
		case PlayerRecord.FuturePathBase.RETIRE:	str += "「野球は高校まで」と違う道に進んだ。";	break;
		}
		//プロになる選手へのコメント
		if( player.PlayerRecord.FuturePathBaseEnum == PlayerRecord.FuturePathBase.PRO ) {

			// For a pro base, Humanity above 6 adds praise and below 4 adds a warning; values in
			// between add nothing, so the text can end up empty.
			if( player.Humanity > 6 ) {
				str += "プロ入り後も、不断の努力と人間性で人気選手となった。";
			} else if( player.Humanity < 4 ) {
				str += "プロ入り後、何かと問題を起こすことになったが。";
			}
		} else {
			UnityEngine.Random.Range(0, 2);
			// Non-pro: a job phrase from FuturePathEnum, then one of three closing lines by
			// Humanity (above 6, above 3, else); e.g. base RETIRE, path TEACHER, Humanity 5 gives
			// the retire line, the teacher phrase and the middle line.
			switch( player.PlayerRecord.FuturePathEnum ) {
			case PlayerRecord.FuturePath.POWER:	str += "ガテン系に就職し、";	break;
			case PlayerRecord.FuturePath.COMPANY:	str += "サラリーマンになり、";	break;
			case PlayerRecord.FuturePath.TEACHER:	str += "教師になり、";	break;
			case PlayerRecord.FuturePath.RESEARCHER:	str += "研究職に着き、";	break;
			case PlayerRecord.FuturePath.MASTER:	str += "大工になり、";	break;
			case PlayerRecord.FuturePath.ARTIST:	str += "アートの道に進み、";	break;
			case PlayerRecord.FuturePath.SALESMAN:	str += "営業職になり、";	break;
			case PlayerRecord.FuturePath.PRIME:	str += "その後独立し、";	break;
			}
			if( player.Humanity > 6 ) {
				str += "不断の努力と人間性でいい人生を歩んでいるようだ。";
			} else if( player.Humanity > 3 ) {
				str += "今は地道に努力の最中だが、いずれ報われて欲しいものだ。";
			} else {
				str += "あの性格なので何かと問題を起こしているようだが、何とかいい方向に進んで欲しいものだ。";
			}
		}
		return str;
	}

	//監督自身へのコメント
	private void DspManagerAssessment() {
		// The upper panel is made visible at once; DoEnding then fades it in again with this text.
		canvasUpper.GetComponent<CanvasGroup>().alpha = 1.0f;

		// Weights are wins x1, Koshien entries x3, Koshien wins x4, titles x20 and
		// AssessProfessional x10; with the counts from LoadGameDatas and AssessProfessional 3,
		// that is 20 + 6 + 20 + 20 + 30 = 96. The pro line below shows CountProfessional, a
		// separate member.
		int totalScore = GameData.GetManager().CountTotalWin +
			GameData.GetManager().CountEntryKoushien * 3 +
			GameData.GetManager().CountTotalWinKoushien * 4 +
			GameData.GetManager().CountChampionship * 20 +
			GameData.GetManager().AssessProfessional * 10;

		//学校・監督の成績を表示
		this.assessmentStr += "公式戦通算勝利数:" + GameData.GetManager().CountTotalWin.ToString() + "勝\n";
		// assessmentStr is appended to and never reset here, and OnBtnTweet reads it, so the share
		// text lacks the score until this has run.
		this.assessmentStr += "甲子園出場回数:" + GameData.GetManager().CountEntryKoushien.ToString() + "回\n";
		this.assessmentStr += "甲子園通算勝利数:" + GameData.GetManager().CountTotalWinKoushien.ToString() + "勝\n";
		this.assessmentStr += "全国制覇回数:" + GameData.GetManager().CountChampionship.ToString() + "回\n";
		this.assessmentStr += "プロ指名数:" + GameData.GetManager().CountProfessional.ToString() + "人\n";
		this.assessmentStr += "総合評価:" + totalScore.ToString();
		canvasUpper.Find("PaneComment").Find("Text").GetComponent<Text>().text = this.assessmentStr;
		txtFin.SetActive(true);
	}

	///エンド画面アニメーション
	private void DoAnimation() {
		//上段表示
		if( animeTime1 > 2.0f && animeTime1 <= 3.0f ) {
			// Upper cycle on animeTime1: fade in over 2-3 s (2.5 s gives 0.5), hold, fade out over
			// 10-12 s (11 s gives 0.5), and past 12 s load the next player and restart the timer.
			canvasUpper.GetComponent<CanvasGroup>().alpha = (animeTime1 - 2f) / 1f;
		} else if( animeTime1 > 10.0f && animeTime1 <= 12.0f ) {
			canvasUpper.GetComponent<CanvasGroup>().alpha = (12.0f - animeTime1) / 2f;
		} else if( animeTime1 > 12.0f ) {
			canvasUpper.GetComponent<CanvasGroup>().alpha = 0.0f;
			// showingPlayerIndex is shared by both halves, so players alternate between upper and
			// lower.
			showingPlayerIndex++;
			if( showingPlayerIndex >= endPlayers.Count ) {
				// Returning here also skips the lower half for this call.
				return;
			}
			player1 = endPlayers[showingPlayerIndex];
			SetFace(player1, 0);
			//選手紹介文章
			canvasUpper.Find("PaneComment").Find("Text").GetComponent<Text>().text =
				player1.NameFull + "は、" + BuildAssessPlayersFuture(player1);
			animeTime1 = 0.0f;
		}
		//下段表示
		if( animeTime2 > 2.0f && animeTime2 <= 3.0f ) {
			canvasLower.GetComponent<CanvasGroup>().alpha = (animeTime2 - 2f) / 1f;
		} else if( animeTime2 > 10.0f && animeTime2 <= 12.0f ) {
			canvasLower.GetComponent<CanvasGroup>().alpha = (12.0f - animeTime2) / 2f;
		} else if( animeTime2 > 12.0f ) {
			canvasLower.GetComponent<CanvasGroup>().alpha = 0.0f;
			showingPlayerIndex++;
			if( showingPlayerIndex >= endPlayers.Count ) {
				return;
			}
			player2 = endPlayers[showingPlayerIndex];
			SetFace(player2, 1);
			//選手紹介文章
			canvasLower.Find("PaneComment").Find("Text").GetComponent<Text>().text =
				player2.NameFull + "は、" + BuildAssessPlayersFuture(player2);
			animeTime2 = 0.0f;
		}
	}

	///キャプチャボタン
	public void OnBtnCapture() {
		//ダイアログが開いてなければ
		if( !isFileDialogOpened ) {
			// 最初のディレクトリが未登録ならアセットのディレクトリにする
			if( ConfigData.ScreenshotDir == "" ) {
				// An empty saved directory falls back to Application.dataPath.
				ConfigData.ScreenshotDir = Application.dataPath;
			}

			// ファイルセレクトダイアログを呼びだす
			FileSelector.GetFile(ConfigData.ScreenshotDir, GotDir, ".png", FileSelector.Mode.Save,
				"画像ファイル名を入力してください", "soratama_screen_end.png");
			// Scales a 1280x800 window from a 1920x1080 base with integer math; on a 1280x720
			// screen it becomes 853x533.
			FileSelector.GetGameObject().GetComponent<FileSelector>().windowDimensions = new UnityEngine.Rect(0, 0,
				1280 * UnityEngine.Screen.width / 1920, 800 * UnityEngine.Screen.height / 1080);
			// The back panel shows with the dialog, and the flag makes the next press of this
			// button close it.
			paneFileDialogBack.SetActive(true);
			isFileDialogOpened = true;
			//開いてたら
		} else {
			//ファイルセレクターは閉じる
			FileSelector.GetGameObject().GetComponent<FileSelector>().Close();
			paneFileDialogBack.SetActive(false);
			isFileDialogOpened = false;
		}
	}

	///結果によって、スクリーンショット撮影するか否か
	private void GotDir( FileSelector.Status status, string path ) {
		// FileSelector calls this when the dialog ends; only Success leads to a screenshot, but
		// every status hides the back panel and clears the flag.
		if( status == FileSelector.Status.Success ) {
			_savePath = CountUpExtentionPath(path);
			StartCoroutine("CaptureScreen");
		}
		paneFileDialogBack.SetActive(false);
		isFileDialogOpened = false;
	}

	///モーダルを消す
	private void NoFunction() {
	}

	/// <summary>
	/// Waits one frame, captures to _savePath, stores the directory part (everything before the
	/// last '/') in ConfigData, saves through ScreenDao, then waits until the file exists before
	/// showing the OK box.
	/// </summary>
	private IEnumerator CaptureScreen() {
		// isCreatingScreenShot blocks a second capture until the first file has appeared.
		if( isCreatingScreenShot ) {
			yield break;
		}
		//今生成中でも無いなら処理続行
		isCreatingScreenShot = true;

		yield return null;

		ScreenCapture.CaptureScreenshot(_savePath);

		// 保存したディレクトリを記録する (最後に表示している ¥ 以降はファイル名なので除く)
		ConfigData.ScreenshotDir = _savePath.Substring(0, _savePath.LastIndexOf("/"));

		//設定を保存する
		ScreenDao screenDao = new ScreenDao();
		screenDao.SaveScreen();

		//待ちます
		yield return new WaitUntil(() => File.Exists(_savePath));

		// スクリーンショットのOKダイアログを表示する
		ModalPanel.MessageBox(null, "スクリーンショット", _savePath + "\nに保存しました。",
			null, null, null, NoFunction, false, "Ok", true, false);

		//生成完了
		isCreatingScreenShot = false;
	}

	/// "path(" + count + ").png" と数え上げていく
	private string CountUpExtentionPath(string path) {
		// Drops a trailing .png, then tries base.png, base(1).png, base(2).png and so on until a
		// name is free; if shot.png and shot(1).png exist the result is shot(2).png, and a path
		// without .png simply gets it added.
		string exceptedPath = path;

		// パスの最後が .png ならそれを取り除く
		if( exceptedPath.LastIndexOf(".png") == exceptedPath.Length - 4 ) {
			exceptedPath = exceptedPath.Substring(0, exceptedPath.Length - 4);
		}

		string basePath = exceptedPath;
		int count = 0;
		while( File.Exists(exceptedPath + ".png") ) {
			count++;
			exceptedPath = basePath + "(" + count + ")";
		}
		return exceptedPath + ".png";
	}

	///ツイッターボタン
	public void OnBtnTweet() {
		// School name with 高校, manager name, the score text and two hashtags, escaped with
		// Uri.EscapeDataString and opened in the browser as a Twitter share link.
		string myMessage = GameData.GetMySchool().Name + "高校 " + GameData.GetManager().NameFull + "\n";
		myMessage += assessmentStr + "\n";
		myMessage += "#兵法甲子園\n";
		myMessage += "#聖地の名将\n";
		Application.OpenURL("http://twitter.com/share?text=" + Uri.EscapeDataString(myMessage));
	}

	//スタート画面へ
	public void OnBtnStart() {
		// Destroys the BGM object carried over from StartSceneScript before StartScene loads.
		Destroy(StartSceneScript.Instance.AudioBgm.gameObject);
		//セレクト画面へ
		SceneManager.LoadScene("StartScene");
	}

	//ゲーム終了
	public void OnBtnEnd() {
		Destroy(StartSceneScript.Instance.AudioBgm.gameObject);
		// Application.Quit has no effect when run in the Unity editor.
		Application.Quit(0);
	}

}
