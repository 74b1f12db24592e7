/*
 * Fills the pitcher page of the player dialog. It casts the given Player to Pitcher and places the
 * page on the left or right of the screen. Colours and rank sprites come from
 * PanePlayerDialogs.Instance. The player and side are kept, so the left-arrow button can ask
 * PanePlayerDialogs to reopen the same player on the fielder page.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 投手選手詳細（選手ダイアログの投手情報のページ）
/// </summary>
public class PanePitcherDialog : MonoBehaviour
{
	#region Designer settings
	//Header
	[SerializeField] Text nameText = null;
	[SerializeField] Image namePlateImage = null;
	[SerializeField] Text gradeText = null;
	[SerializeField] Text throwHandText = null;
	[SerializeField] Text armAngleText = null;

	//Pitching
	[SerializeField] Text ballSpeedText = null;
	[SerializeField] Text controlValueText = null;
	[SerializeField] Image controlRankImage = null;
	[SerializeField] Text pickOffValueText = null;
	[SerializeField] Image pickOffRankImage = null;
	[SerializeField] Text pitchingSenceValueText = null;
	[SerializeField] Image pitchingSenceRankImage = null;
	[SerializeField] Text specialBallTotalValueText = null;
	[SerializeField] Image specialBallTotalRankImage = null;
	[SerializeField] Text specialBallsText = null;     // 変化球とレベル（一行に一球種）

	[SerializeField] Button feedLeftButton = null;
	#endregion

	/// <summary>
	/// Kept by ShowDialog for FeedLeftMenu, which reopens this player on the same side.
	/// </summary>
	Player currentPlayer;
	bool isLeft;

	void Start()
	{
		feedLeftButton.onClick.AddListener(() => { FeedLeftMenu(); });
	}

	public void ShowDialog(Player player, bool isLeft)
	{
		currentPlayer = player;
		this.isLeft = isLeft;
		// Positions are given for a 1920x1080 layout and scaled with integer arithmetic. On
		// 1280x720, the left page lands at x = 536*1280/1920 = 357 and y = 540*720/1080 = 360.
		transform.position = new Vector2((isLeft ? 536 : 1468) * Screen.width / 1920, 540 * Screen.height / 1080);

		// An explicit cast, so a player that is not a Pitcher raises InvalidCastException here.
		Pitcher pitcher = (Pitcher)player;
		PanePlayerDialogs.Instance.SetDisplayNameColor(nameText, player.NameFullNamePlate, namePlateImage, player);
		gradeText.text = $"{player.GetGrade(GameData.NowYear)}年";
		throwHandText.text = player.ThrowHandStr;
		armAngleText.text = pitcher.ArmAngleStr;

		ballSpeedText.text = pitcher.GetBallSpeed() + "km/h";
		SetRank(controlValueText, controlRankImage, $"{pitcher.Control:00}", pitcher.ControlStr);
		SetRank(pickOffValueText, pickOffRankImage, $"{pitcher.SkillPickOff:00}", pitcher.SkillPickOffStr);
		// センスは野手情報と同じく、３年生か技術が上限に近づくまで見えない
		if (player.GetGrade(GameData.NowYear) == 3 || pitcher.SkillPitching + 10 >= player.SencePitch)
		{
			// Sense is revealed for third-years, or once SkillPitching + 10 reaches SencePitch.
			// With skill 50, a sense of 60 is shown and a sense of 61 is hidden.
			SetRank(pitchingSenceValueText, pitchingSenceRankImage, $"{player.SencePitch:00}", player.SencePitchStr);
		}
		else
		{
			// A hidden sense shows "？" with the G colour and the G sprite.
			SetRank(pitchingSenceValueText, pitchingSenceRankImage, "？", "G");
		}
		SetRank(specialBallTotalValueText, specialBallTotalRankImage, $"{pitcher.SpecialBallTotal:00}", pitcher.SpecialBallTotalStr);
		// One line per entry in SpecialBallList, e.g. "Name Lv3". The level comes from
		// GetSpecialBallLevelIncludeStrate, not from the dictionary value.
		specialBallsText.text = string.Join("\n", pitcher.SpecialBallList.Keys.Select(ball => ball.Name + " Lv" + pitcher.GetSpecialBallLevelIncludeStrate(ball)));

		// Activated only if it is not already active, so repeated calls just redraw the page in
		// place.
		if (gameObject.activeSelf == false) { gameObject.SetActive(true); }
	}

	private void SetRank(Text valueText, Image rankImage, string value, string rank)
	{
		valueText.text = value;
		valueText.color = PanePlayerDialogs.Instance.GetColorForRank(rank);
		rankImage.sprite = PanePlayerDialogs.Instance.GetSpriteForRank(rank);
	}

	public void HideDialog()
	{
		gameObject.SetActive(false);
	}

	private void FeedLeftMenu()
	{
		PanePlayerDialogs panePlayerDialogs = PanePlayerDialogs.Instance;
		// Passes the dialog's current school, which leaves it unchanged, and does not bring the
		// dialog to the front.
		panePlayerDialogs.ShowDialog(currentPlayer, isLeft, PanePlayerDialogMode.FIELDER, panePlayerDialogs.GetCurrentSchool()
			, false);
	}
}
