/*
 * Central entry point for the player detail dialogs. ShowDialog picks the fielder or pitcher page,
 * hiding the other, remembers the school being browsed, and advances two tutorial steps when the
 * user switches pages. It also supplies shared lookups to the pages and to other panels: rank
 * letter to colour and sprite, captain, condition, motivation and humanity icons, and name and
 * position colours. The static Instance is set in Awake and cleared in OnDestroy only if it still
 * points to this object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 選手詳細ダイアログ群の管理
/// ・各画面から選手詳細ダイアログを表示・消去する窓口
/// ・ダイアログで使うランク・ポジション等の色とスプライトを提供する
/// </summary>
public class PanePlayerDialogs : MonoBehaviour
{
	#region Designer settings
	/// <summary>
	/// Text colours per rank letter. GetColorForRank maps any unrecognised letter to COLOR_RANK_G.
	/// </summary>
	private readonly Color COLOR_RANK_S = new Color(255 / 255f, 52 / 255f, 157 / 255f);
	private readonly Color COLOR_RANK_A = new Color(255 / 255f, 103 / 255f, 83 / 255f);
	private readonly Color COLOR_RANK_B = new Color(255 / 255f, 155 / 255f, 83 / 255f);
	private readonly Color COLOR_RANK_C = new Color(255 / 255f, 213 / 255f, 83 / 255f);
	private readonly Color COLOR_RANK_D = new Color(177 / 255f, 255 / 255f, 83 / 255f);
	private readonly Color COLOR_RANK_E = new Color(83 / 255f, 255 / 255f, 255 / 255f);
	private readonly Color COLOR_RANK_F = new Color(94 / 255f, 83 / 255f, 255 / 255f);
	private readonly Color COLOR_RANK_G = new Color(149 / 255f, 149 / 255f, 149 / 255f);

	[SerializeField] PaneFielderDialog paneFielderDialog = null;
	[SerializeField] PanePitcherDialog panePitcherDialog = null;

	/// <summary>
	/// Index order S..G must match the indices in GetSpriteForRank.
	/// </summary>
	[SerializeField] Sprite[] rankSprites = new Sprite[8];          // S,A,B,C,D,E,F,G
	[SerializeField] Sprite[] captainSprites = new Sprite[2];       // 主将,副主将
	[SerializeField] Sprite[] conditionSprites = new Sprite[5];     // 調子 低→高
	[SerializeField] Sprite[] motivationSprites = new Sprite[5];    // やる気 低→高
	[SerializeField] Sprite[] humanNatureSprites = new Sprite[3];   // 人間性 悪い,普通,良い
	#endregion

	private static PanePlayerDialogs instance;
	public static PanePlayerDialogs Instance { get { return instance; } }

	public PaneFielderDialog PaneFielderDialog { get { return paneFielderDialog; } }

	//ダイアログに表示中の学校（nullなら自校）
	private School currentSchool;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		// Clears the singleton only if it still refers to this object, so a newer dialog that set
		// Instance keeps it.
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// 選手詳細ダイアログを表示する
	/// ・投手は投手情報のページ、それ以外（選手用のダイアログはない）は野手詳細ダイアログで表示する
	/// </summary>
	/// <param name="player">表示する選手</param>
	/// <param name="isLeft">画面左側に表示するか</param>
	/// <param name="mode">ダイアログの種類</param>
	/// <param name="school">選手の学校（nullなら表示中の学校のまま）</param>
	/// <param name="isFront">ダイアログを最前面に出すか</param>
	public void ShowDialog(Player player, bool isLeft, PanePlayerDialogMode mode = PanePlayerDialogMode.NONE, School school = null, bool isFront = false)
	{
		// Null keeps the school from the previous call. This is how page switches within the
		// dialog stay on the same school.
		if (school != null)
		{
			currentSchool = school;
		}
		// Read before either page is shown or hidden, so the tutorial check below can tell whether
		// the user came from the pitcher page.
		bool isFromPitcherPage = panePitcherDialog.gameObject.activeSelf;
		// Only PITCHER opens the pitcher page; NONE, PLAYER and FIELDER all open the fielder page.
		if (mode == PanePlayerDialogMode.PITCHER)
		{
			paneFielderDialog.HideDialog();
			panePitcherDialog.ShowDialog(player, isLeft);
		}
		else
		{
			panePitcherDialog.HideDialog();
			paneFielderDialog.ShowDialog(player, isLeft);
		}
		// チュートリアル（編成画面）: 選手情報ダイアログを矢印で野手・投手情報に切り替えたら次の説明へ
		if (GameData.IsTutorialWaiting && GameData.TutorialPhase == 8 && (mode == PanePlayerDialogMode.FIELDER || mode == PanePlayerDialogMode.PITCHER))
		{
			// Phase 8 advances to 9 on the first switch to either the fielder or the pitcher page.
			GameData.TutorialPhase++;
			GameData.IsTutorialWaiting = false;
		}
		// 投手情報から野手情報へ戻したら、野手情報ダイアログでの説明へ
		else if (GameData.IsTutorialWaiting && GameData.TutorialPhase == 9 && mode == PanePlayerDialogMode.FIELDER && isFromPitcherPage)
		{
			// In phase 9 the phase number stays the same. Only the wait is released, and only when
			// going from the pitcher page back to the fielder page.
			GameData.IsTutorialWaiting = false;
		}
		if (isFront)
		{
			// Moving to the last sibling draws this dialog above its sibling panels.
			SetFront();
		}
	}

	/// <summary>
	/// 表示中のダイアログを消す
	/// </summary>
	public void ClearDialogView()
	{
		paneFielderDialog.HideDialog();
		panePitcherDialog.HideDialog();
	}

	public School GetCurrentSchool()
	{
		return currentSchool;
	}

	public void SetCurrentSchool(School school)
	{
		currentSchool = school;
	}

	/// <summary>
	/// 自校が変わった時（ロード時）にモデルのテクスチャを読み直す
	/// </summary>
	public void InitTextureChange()
	{
		// The return value of InitConfigModel is discarded.
		_ = paneFielderDialog.InitConfigModel();
	}

	/// <summary>
	/// ダイアログを他のパネルより前面に出す
	/// </summary>
	public void SetFront()
	{
		transform.SetAsLastSibling();
	}

	/// <summary>
	/// 名前とネームプレートの色を設定する（選手プレートと同じく、名前は怪我・サボり、背景は練習中のポジション）
	/// </summary>
	public void SetDisplayNameColor(Text nameText, string name, Image namePlateImage, Player player)
	{
		nameText.text = name;
		nameText.color = AbstractRawPlayer.GetNameColor(player.IsInjury, player.IsSabotage);
		namePlateImage.color = GetPositionColor(player.TrainingPosition);
	}

	/// <summary>
	/// ポジションに応じた色を返す
	/// </summary>
	public Color GetPositionColor(int position)
	{
		return AbstractRawPlayer.GetPositionColor(position);
	}

	/// <summary>
	/// 主将（1）・副主将（2）のアイコン
	/// </summary>
	public Sprite GetCaptainSprite(int captain)
	{
		// Captain 1 maps to index 0 and captain 2 to index 1. Any other value indexes outside the
		// two-element array.
		return captainSprites[captain - 1];
	}

	/// <summary>
	/// 調子・やる気（0～100）を5段階のアイコンで表示する
	/// </summary>
	public void SetLevelIcons(Image conditionImage, Image motivationImage, int condition, int motivation)
	{
		// Maps 0..100 onto five icons with integer division: 0-19 gives 0, 20-39 gives 1, and
		// 80-99 gives 4. Exactly 100 computes 5 and is clamped to 4.
		int indexCondition = Mathf.Clamp(condition * 5 / 100, 0, 4);
		int indexMotivation = Mathf.Clamp(motivation * 5 / 100, 0, 4);
		conditionImage.sprite = conditionSprites[indexCondition];
		motivationImage.sprite = motivationSprites[indexMotivation];
	}

	/// <summary>
	/// 人間性のアイコン（7以上:良い、3以下:悪い）
	/// </summary>
	public Sprite GetHumanNatureSprite(int humanity)
	{
		// Humanity of 7 or more uses the good icon, 4-6 the normal icon, and 3 or less, including
		// negatives, the bad icon.
		if (humanity > 6)
		{
			return humanNatureSprites[2];
		}
		else if (humanity > 3)
		{
			return humanNatureSprites[1];
		}
		return humanNatureSprites[0];
	}

	/// <summary>
	/// 練習中のポジション変更を画面上の選手プレートに反映する
	/// </summary>
	public void UpdateViewRawPlayers()
	{
		// Searches the scene on every call and recolours each training and arrange plate from its
		// player's current TrainingPosition.
		foreach (var rawPlayer in FindObjectsOfType<Training.DraggableRawPlayerTr>())
		{
			rawPlayer.SetPositionColor(rawPlayer.Player.TrainingPosition);
		}
		foreach (var rawPlayer in FindObjectsOfType<Arrange.DraggableRawPlayer>())
		{
			rawPlayer.SetPositionColor(rawPlayer.Player.TrainingPosition);
		}
	}

	/// <summary>
	/// ランク情報Colorを返す
	/// </summary>
	public Color GetColorForRank(string rankStr)
	{
		// Unrecognised strings, including "？", fall through to the G colour.
		switch (rankStr)
		{
			case "S":
				return COLOR_RANK_S;
			case "A":
				return COLOR_RANK_A;
			case "B":
				return COLOR_RANK_B;
			case "C":
				return COLOR_RANK_C;
			case "D":
				return COLOR_RANK_D;
			case "E":
				return COLOR_RANK_E;
			case "F":
				return COLOR_RANK_F;
			case "G":
			default:
				return COLOR_RANK_G;
		}
	}

	/// <summary>
	/// ランク情報Spriteを返す
	/// </summary>
	public Sprite GetSpriteForRank(string rankStr)
	{
		// Same mapping as GetColorForRank, with every unrecognised string giving the G sprite.
		switch (rankStr)
		{
			case "S":
				return rankSprites[0];
			case "A":
				return rankSprites[1];
			case "B":
				return rankSprites[2];
			case "C":
				return rankSprites[3];
			case "D":
				return rankSprites[4];
			case "E":
				return rankSprites[5];
			case "F":
				return rankSprites[6];
			case "G":
			default:
				return rankSprites[7];
		}
	}
}
