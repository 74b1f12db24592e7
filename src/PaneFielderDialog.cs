/*
 * Shows a draggable detail panel for one fielder: header, face, body model, status icons, batting,
 * running and defence ratings, special skills, and buttons to nominate a captain or cycle the
 * training position. ShowDialog stores the player and side, places the panel, and calls
 * UpdateInfo, which fills every widget and then may start one one-time advice conversation. The
 * button and pointer handlers read the stored currentPlayer, so ShowDialog must run before any of
 * them. Shared refresh, closing, colours, sprites and re-opening in another mode all go through
 * the PanePlayerDialogs singleton.
 */
using Arrange;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Threading.Tasks;
using UnityEngine.EventSystems;

/// <summary>
/// 守備選手詳細
/// </summary>
public class PaneFielderDialog : MonoBehaviour, IBeginDragHandler, IDragHandler, IPointerEnterHandler, IPointerDownHandler
{
	/// <summary>
	/// Compared with SceneManager.GetActiveScene().name to decide whether leaders are refreshed and
	/// whether the edit buttons are offered.
	/// </summary>
	const string TRAINING_SCENE = "TrainingScene";
	const string GAME_SCENE = "GameScene";
	const string TOURNAMENT_SCENE = "TournamentScene";

	#region Designer settings
	/// <summary>
	/// Panel centres in a 1920x1080 layout; callers scale them to the real screen, so on 1280x720
	/// the left spot becomes (357.3, 360).
	/// </summary>
	readonly Vector2 LEFT_POSITION = new Vector2(536, 540);
	readonly Vector2 RIGHT_POSITION = new Vector2(1468, 540);

	/// <summary>
	/// Template row that is cloned once for each special skill shown; the template itself is never
	/// edited.
	/// </summary>
	[SerializeField] SpecialSkillElement specialSkillElement = null;

	//Header
	[SerializeField] Text nameText = null;
	/// <summary>
	/// Tinted by the shared name colouring and, after ChangeTrainingPosition, by the colour of the
	/// new training position.
	/// </summary>
	[SerializeField] Image namePlateImage = null;
	[SerializeField] Text positionMarkText = null;
	[SerializeField] Image positionMarkImage = null;
	[SerializeField] Text gradeText = null;
	[SerializeField] Text handText = null;

	//FacePicture
	[SerializeField] Image faceImageOutline = null;
	/// <summary>
	/// The face parts are sprite strips slid horizontally inside a mask by ShowPlayerFace; they are
	/// never swapped for other sprites.
	/// </summary>
	[SerializeField] Image faceImageEyebrow = null;
	[SerializeField] Image faceImageEye = null;
	[SerializeField] Image faceImageNose = null;
	[SerializeField] Image faceImageMouth = null;
	[SerializeField] Image faceImageSkin = null;
	[SerializeField] Image captainImage = null;
	[SerializeField] Image injuryImage = null;
	/// <summary>
	/// Shows the injury length when injured; otherwise it is reused for the growth area label set
	/// in UpdateInfo.
	/// </summary>
	[SerializeField] Text injurySpanText = null;
	[SerializeField] Image sabotageImage = null;
	[SerializeField] Image slumpImage = null;
	[SerializeField] Image growingImage = null;

	//Content
	[SerializeField] Text personalityValueText = null;
	/// <summary>
	/// Uses the sprite that PanePlayerDialogs picks for the player's Humanity value.
	/// </summary>
	[SerializeField] Image humanNatureValueImage = null;
	[SerializeField] Text vitalityValueText = null;
	/// <summary>
	/// Fill amount is current energy divided by toughness, so it runs from 0 to 1 while energy
	/// stays within toughness.
	/// </summary>
	[SerializeField] Image vitalityValueImage = null;
	[SerializeField] Image conditionImage = null;
	[SerializeField] Image motivationImage = null;

	/// <summary>
	/// The two nomination buttons are shown only when the office is free, editing is allowed and
	/// the player is above first grade.
	/// </summary>
	[SerializeField] Button nominatedAsCaptainButton = null;
	[SerializeField] Button nominatedAsSubCaptainButton = null;
	/// <summary>
	/// Cycles the training position through 1 to 7; hidden in scenes where CheckAllowUtilButton
	/// returns false.
	/// </summary>
	[SerializeField] Button utilPositionChangeButton = null;
	[SerializeField] Image utilPositionMarkImage = null;
	[SerializeField] Text utilPositionMarkText = null;

	//Muscle
	[SerializeField] Text muscleStrengthValueText = null;
	[SerializeField] Image muscleStrengthRankImage = null;
	/// <summary>
	/// MAX badges turn white when the rusty-adjusted value has reached the player's limit for that
	/// stat.
	/// </summary>
	[SerializeField] Image muscleStrengthMAXImage = null;
	[SerializeField] Image toughnessMAXImage = null;

	//Solder
	[SerializeField] Text solderValueText = null;
	[SerializeField] Image solderRankImage = null;
	[SerializeField] Image solderMAXImage = null;

	//Running Power
	[SerializeField] Text runningPowerValueText = null;
	[SerializeField] Image runningPowerRankImage = null;
	[SerializeField] Image runningPowerMAXImage = null;

	//Batter
	[SerializeField] Text batterTypeText = null;

	//Sence Batting
	[SerializeField] Text battingSenceValueText = null;
	/// <summary>
	/// Together with its value text, this goes through three states in UpdateInfo: both visible,
	/// only the rank visible, or a grey "？" with no rank.
	/// </summary>
	[SerializeField] Image battingSenceRankImage = null;

	//Meet
	[SerializeField] Text battingMeetValueText = null;
	[SerializeField] Image battingMeetRankImage = null;

	//Longhit
	[SerializeField] Text battingLonghitValueText = null;
	[SerializeField] Image battingLonghitRankImage = null;

	//Bant
	[SerializeField] Text battingBantValueText = null;
	[SerializeField] Image battinBantRankImage = null;

	//Sence Running
	[SerializeField] Text runningSenceValueText = null;
	[SerializeField] Image runningSenceRankImage = null;

	//Running
	[SerializeField] Text runningValueText = null;
	[SerializeField] Image runningRankImage = null;

	//Leader
	[SerializeField] Text catchingLeadValueText = null;
	[SerializeField] Image catchingLeadRankImage = null;

	//Defence Sence
	[SerializeField] Text defenseSenceValueText = null;
	[SerializeField] Image defenseSenceRankImage = null;

	//Defence Base
	[SerializeField] Text defenseBaseValueText = null;
	[SerializeField] Image defenseBaseRankImage = null;

	//Defence Position
	[SerializeField] Text[] defensePositionValueTexts = new Text[7];
	[SerializeField] Image[] defensePositionRankImage = new Image[7];

	//SpecialSkillContents
	[SerializeField] Transform specialSkillContents = null;

	/// <summary>
	/// PointerDown on this trigger closes the dialogs; the listener is added in InitCallback.
	/// </summary>
	[SerializeField] EventTrigger closeEventTrigger = null;
	[SerializeField] Button feedLeftButton = null;
	[SerializeField] Button feedRightButton = null;

	/// <summary>
	/// Draws the 3D player model; it loads textures asynchronously and is rescaled from height and
	/// build.
	/// </summary>
	[SerializeField] CharaModel.ModelChanger modelChanger = null;
	[SerializeField] Text modelHeightText = null;
	[SerializeField] Text modelWidthText = null;
	#endregion

	/// <summary>
	/// Set by ShowDialog and read by the buttons, the feed menus and the advice text, so it is null
	/// until the first ShowDialog.
	/// </summary>
	Player currentPlayer;
	bool isLeft;
	/// <summary>
	/// Filled only by InitConfigModel, which Start calls only when textures were not loaded yet.
	/// </summary>
	School currentSchool;

	/// <summary>
	/// Clones made by SetSpetialSkillTexts; they are destroyed and the list cleared each time it
	/// runs, so rows never pile up.
	/// </summary>
	List<SpecialSkillElement> currentSpecialSkillElements = new List<SpecialSkillElement>();

	/// <summary>
	/// Panel position and pointer-to-panel offset captured at drag start and reused on every OnDrag
	/// call.
	/// </summary>
	Vector2 dragStartTransformPos = Vector2.zero;
	Vector2 dragStartPointerPosCenterDiff = Vector2.zero;

	/// <summary>
	/// Wires the listeners, then loads textures and the own-school model only on the first load; if
	/// textures were already loaded this returns right after InitCallback.
	/// </summary>
	async void Start()
	{
		InitCallback();
		if (!TextureChanger.Instance.GetIsTextureLoaded())
		{
			await TextureChanger.Instance.InitTexture();
			_ = await InitConfigModel();
		}
	}
	/// <summary>
	/// Awaits the own-school model texture, caches the player's own school and always returns true.
	/// </summary>
	public async Task<bool> InitConfigModel()
	{
		await modelChanger.LoadMySchoolModelTexture();
		currentSchool = GameData.GetMySchool();
		return true;
	}

	#region EventHander inteface
	/// <summary>
	/// A click anywhere on the panel asks the dialog manager to bring it to the front.
	/// </summary>
	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{
		PanePlayerDialogs.Instance.SetFront();
	}
	/// <summary>
	/// Stores where the panel was and the offset from the pointer to the panel position, so the
	/// panel does not snap its centre to the pointer.
	/// </summary>
	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
	{
		dragStartTransformPos = transform.position;
		dragStartPointerPosCenterDiff = (Vector2)transform.position - eventData.position;
	}

	/// <summary>
	/// The start position cancels out, so the panel sits at pointer + offset; grabbed 50 px left of
	/// centre, it stays 50 px right of the pointer as it moves.
	/// </summary>
	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		transform.position = dragStartTransformPos + (eventData.position - dragStartTransformPos)
							+ dragStartPointerPosCenterDiff;
	}
	/// <summary>
	/// When a player token from training or arrangement is dragged over the panel, every dialog is
	/// cleared; a hover with nothing dragged does nothing.
	/// </summary>
	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		GameObject touchedObj = eventData.pointerDrag;
		if (touchedObj == null) { return; }

		if (touchedObj.GetComponent<Training.DraggableRawPlayerTr>() != null)
		{
			PanePlayerDialogs.Instance.ClearDialogView();
			return;
		}
		if (touchedObj.GetComponent<Arrange.DraggableRawPlayer>() != null)
		{
			PanePlayerDialogs.Instance.ClearDialogView();
			return;
		}
	}
	#endregion

	/// <summary>
	/// Registers the close trigger and the five button listeners; Start calls it once, so a second
	/// call would double every listener.
	/// </summary>
	private void InitCallback()
	{
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback.AddListener((call) =>
		{
			PanePlayerDialogs.Instance?.ClearDialogView();
		});
		closeEventTrigger.triggers.Add(entry);

		utilPositionChangeButton.onClick.AddListener(() => { ChangeTrainingPosition(); });
		nominatedAsCaptainButton.onClick.AddListener(() => { SetCaptain(); });
		nominatedAsSubCaptainButton.onClick.AddListener(() => { SetSubCaptain(); });
		feedLeftButton.onClick.AddListener(() => { FeedLeftMenu(); });
		feedRightButton.onClick.AddListener(() => { FeedRightMenu(); });
	}

	/// <summary>
	/// Keeps player and side for later handlers, places the panel at the scaled left or right spot,
	/// then fills it.
	/// </summary>
	public void ShowDialog(Player player, bool isLeft)
	{
		currentPlayer = player;
		this.isLeft = isLeft;
		if (isLeft)
		{
			// Example: on a 2560x1440 screen the left spot is (714.7, 720).
			Vector2 pos = new Vector2(LEFT_POSITION.x * Screen.width / 1920, LEFT_POSITION.y * Screen.height / 1080);
			transform.position = pos;
		}
		else
		{
			Vector2 pos = new Vector2(RIGHT_POSITION.x * Screen.width / 1920, RIGHT_POSITION.y * Screen.height / 1080);
			transform.position = pos;
		}
		UpdateInfo(player);
	}

	/// <summary>
	/// Fills all widgets from the player and then shows the panel if it was hidden; it is also
	/// called again after a captain nomination so the buttons reflect the new state.
	/// </summary>
	private void UpdateInfo(Player player)
	{
		PanePlayerDialogs dialogs = PanePlayerDialogs.Instance;

		// The model texture load is handed to RunningAsyncTasks and not awaited, so the text and
		// ratings appear before the model is done.
		Task modelTask = modelChanger.LoadOtherSchoolModelTexture(dialogs.GetCurrentSchool());
		_ = RunningAsyncTasks.Instance.AddTask(modelTask);

		SetDisplayName(player);
		SetOrderPositionMark(player.NowPosition);
		gradeText.text = $"{player.GetGrade(GameData.NowYear)}年";
		handText.text = player.HandString();

		SetCaptainText(player.CaptainInt);

		// Status badges are shown or hidden by colour (white or clear) and not by SetActive, so
		// their layout space stays reserved.
		injuryImage.color = player.IsInjury ? Color.white : Color.clear;
		injurySpanText.text = (player.IsInjury) ? ("全治" + player.InjurySpan + "日") : "";
		sabotageImage.color = player.IsSabotage ? Color.white : Color.clear;
		slumpImage.color = (player.IsInSlump || player.IsYips) ? Color.white : Color.clear;
		growingImage.color = player.GrowingCategory != 0 ? Color.white : Color.clear;
		// When not injured, the injury text is reused as the growth area: 1 pitching, 2 batting, 3
		// fielding, 99 all; any other category keeps the empty text set above.
		if (!player.IsInjury)
		{
			switch (player.GrowingCategory)
			{
				case 1: injurySpanText.text = "投球"; break;
				case 2: injurySpanText.text = "打撃"; break;
				case 3: injurySpanText.text = "守備"; break;
				case 99: injurySpanText.text = "全て"; break;
			}
		}
		ShowPlayerFace(player);
		// Height and build are set first, because CalcModelScale works from them.
		modelChanger.SetHeight(player.Height);
		modelChanger.SetBound(player.Width);
		modelChanger.CalcModelScale();
		modelHeightText.text = player.Height.ToString();
		modelWidthText.text = GetWidthStr(player.Width);

		personalityValueText.text = player.CharacterString();
		humanNatureValueImage.sprite = dialogs.GetHumanNatureSprite(player.Humanity);

		vitalityValueText.text = player.NowEnergy + " / " + player.ToughnessWithRusty;
		// Both values are cast to float, so e.g. 45 / 60 gives a 0.75 fill rather than integer 0.
		vitalityValueImage.fillAmount = (float)player.NowEnergy / (float)player.ToughnessWithRusty;

		SetLevelIcon(player);

		// Position and captain changes are only offered outside games and tournaments and when no
		// event message or training result pane exists.
		bool isAvailable = CheckAllowUtilButton();
		SetTrainingPositionMark(player.TrainingPosition);
		utilPositionChangeButton.gameObject.SetActive(isAvailable);
		// Both conditions and a grade above 1 are needed; a first-year player never sees either
		// nomination button.
		if (GameData.GetCaptain() == null & isAvailable && currentPlayer.GetGrade(GameData.NowYear) > 1)
		{
			nominatedAsCaptainButton.gameObject.SetActive(true);
		}
		else
		{
			nominatedAsCaptainButton.gameObject.SetActive(false);
		}
		if (GameData.GetSubCaptain() == null & isAvailable && currentPlayer.GetGrade(GameData.NowYear) > 1)
		{
			nominatedAsSubCaptainButton.gameObject.SetActive(true);
		}
		else
		{
			nominatedAsSubCaptainButton.gameObject.SetActive(false);
		}

		// The "00" format pads to two digits, so 7 shows as "07".
		muscleStrengthValueText.text = $"{player.StrengthWithRusty:00}";
		muscleStrengthValueText.color = dialogs.GetColorForRank(player.StrengthStr);
		muscleStrengthRankImage.sprite = dialogs.GetSpriteForRank(player.StrengthStr);
		muscleStrengthMAXImage.color = (player.StrengthWithRusty >= player.StrengthLimit) ? Color.white : Color.clear;

		solderValueText.text = $"{player.ThrowPowWithRusty:00}";
		solderValueText.color = dialogs.GetColorForRank(player.ThrowPowStr);
		solderRankImage.sprite = dialogs.GetSpriteForRank(player.ThrowPowStr);
		solderMAXImage.color = (player.ThrowPowWithRusty >= player.ThrowPowLimit) ? Color.white : Color.clear;

		runningPowerValueText.text = $"{player.RunSpeedWithRusty:00}";
		runningPowerValueText.color = dialogs.GetColorForRank(player.RunSpeedStr);
		runningPowerRankImage.sprite = dialogs.GetSpriteForRank(player.RunSpeedStr);
		runningPowerMAXImage.color = (player.RunSpeedWithRusty >= player.RunSpeedLimit) ? Color.white : Color.clear;

		toughnessMAXImage.color = (player.ToughnessWithRusty >= player.ToughnessLimit) ? Color.white : Color.clear;

		batterTypeText.text = GameDictionalies.GetBatterTypeStr(player.GetBatterType()) + "型";

		battingSenceValueText.text = $"{player.SenceBatting:00}";
		battingSenceValueText.color = dialogs.GetColorForRank(player.SenceBattingStr);
		battingSenceRankImage.sprite = dialogs.GetSpriteForRank(player.SenceBattingStr);
		// Batting sense is hidden behind the batting skill: with SkillBat 40 and sense 44 both
		// number and rank show; with sense 48 only the rank shows; with sense 52 the number
		// becomes a grey "？". Third-years always show everything.
		if (player.GetGrade(GameData.NowYear) == 3 || player.SkillBat + 5 >= player.SenceBatting)
		{
			battingSenceValueText.gameObject.SetActive(true);
		}
		else
		{
			battingSenceValueText.gameObject.SetActive(false);
		}
		if (player.GetGrade(GameData.NowYear) == 3 || player.SkillBat + 10 >= player.SenceBatting)
		{
			battingSenceRankImage.color = Color.white;
		}
		else
		{
			battingSenceRankImage.color = Color.clear;
			// This branch overrides the colour, visibility and text set a few lines earlier, so
			// its order after the first check matters.
			battingSenceValueText.color = dialogs.GetColorForRank("G");
			battingSenceValueText.gameObject.SetActive(true);
			battingSenceValueText.text = "？";
		}

		battingMeetValueText.text = $"{player.GetMeet():00}";
		battingMeetValueText.color = dialogs.GetColorForRank(player.GetMeetStr());
		battingMeetRankImage.sprite = dialogs.GetSpriteForRank(player.GetMeetStr());

		battingLonghitValueText.text = $"{player.GetLongHit():00}";
		battingLonghitValueText.color = dialogs.GetColorForRank(player.GetLongHitStr());
		battingLonghitRankImage.sprite = dialogs.GetSpriteForRank(player.GetLongHitStr());

		battingBantValueText.text = $"{player.SkillBant:00}";
		battingBantValueText.color = dialogs.GetColorForRank(player.SkillBantStr);
		battinBantRankImage.sprite = dialogs.GetSpriteForRank(player.SkillBantStr);

		runningSenceValueText.text = $"{player.SenceRun:00}";
		runningSenceValueText.color = dialogs.GetColorForRank(player.SenceRunStr);
		runningSenceRankImage.sprite = dialogs.GetSpriteForRank(player.SenceRunStr);
		// Same three-state rule as batting sense, keyed on SkillRun against SenceRun.
		if (player.GetGrade(GameData.NowYear) == 3 || player.SkillRun + 5 >= player.SenceRun)
		{
			runningSenceValueText.gameObject.SetActive(true);
		}
		else
		{
			runningSenceValueText.gameObject.SetActive(false);
		}
		if (player.GetGrade(GameData.NowYear) == 3 || player.SkillRun + 10 >= player.SenceRun)
		{
			runningSenceRankImage.color = Color.white;
		}
		else
		{
			runningSenceRankImage.color = Color.clear;
			runningSenceValueText.color = dialogs.GetColorForRank("G");
			runningSenceValueText.gameObject.SetActive(true);
			runningSenceValueText.text = "？";
		}

		runningValueText.text = $"{player.SkillRunTotal:00}";
		runningValueText.color = dialogs.GetColorForRank(player.SkillRunStr);
		runningRankImage.sprite = dialogs.GetSpriteForRank(player.SkillRunStr);

		// The lead row reads from the player cast to Catcher, so the player passed in has to be a
		// Catcher object for c to be non-null here.
		Catcher c = player as Catcher;
		catchingLeadValueText.text = $"{c.GetTotalLead():00}";
		catchingLeadValueText.color = dialogs.GetColorForRank(c.LeadStr);
		catchingLeadRankImage.sprite = dialogs.GetSpriteForRank(c.LeadStr);

		defenseSenceValueText.text = $"{player.SenceDefence:00}";
		defenseSenceValueText.color = dialogs.GetColorForRank(player.SenceDefenceStr);
		defenseSenceRankImage.sprite = dialogs.GetSpriteForRank(player.SenceDefenceStr);
		// Defence sense uses the better of infield and outfield skill: the number shows when
		// either is within 5, the rank when infield is within 10 or outfield within 5.
		if (player.GetGrade(GameData.NowYear) == 3 || player.SkillInField + 5 >= player.SenceDefence || player.SkillOutField + 5 >= player.SenceDefence)
		{
			defenseSenceValueText.gameObject.SetActive(true);
		}
		else
		{
			defenseSenceValueText.gameObject.SetActive(false);
		}
		if (player.GetGrade(GameData.NowYear) == 3 || player.SkillInField + 10 >= player.SenceDefence || player.SkillOutField + 5 >= player.SenceDefence)
		{
			defenseSenceRankImage.color = Color.white;
		}
		else
		{
			defenseSenceRankImage.color = Color.clear;
			defenseSenceValueText.color = dialogs.GetColorForRank("G");
			defenseSenceValueText.gameObject.SetActive(true);
			defenseSenceValueText.text = "？";
		}

		defenseBaseValueText.text = $"{player.SkillInField:00}";
		defenseBaseValueText.color = dialogs.GetColorForRank(player.SkillInFieldStr);
		defenseBaseRankImage.sprite = dialogs.GetSpriteForRank(player.SkillInFieldStr);

		// Indices follow the slot order given at defensePositionValueTexts; slot 6 shows the raw
		// outfield skill, not an average.
		defensePositionValueTexts[0].text = $"{player.SkillPitchDefenceAverage:00}";
		defensePositionValueTexts[0].color = dialogs.GetColorForRank(player.SkillPitchDefenceStr);
		defensePositionRankImage[0].sprite = dialogs.GetSpriteForRank(player.SkillPitchDefenceStr);

		defensePositionValueTexts[1].text = $"{player.SkillCacthAverage:00}";
		defensePositionValueTexts[1].color = dialogs.GetColorForRank(player.SkillCacthStr);
		defensePositionRankImage[1].sprite = dialogs.GetSpriteForRank(player.SkillCacthStr);

		defensePositionValueTexts[2].text = $"{player.Skill1BAverage:00}";
		defensePositionValueTexts[2].color = dialogs.GetColorForRank(player.Skill1BStr);
		defensePositionRankImage[2].sprite = dialogs.GetSpriteForRank(player.Skill1BStr);

		defensePositionValueTexts[3].text = $"{player.Skill2BAverage:00}";
		defensePositionValueTexts[3].color = dialogs.GetColorForRank(player.Skill2BStr);
		defensePositionRankImage[3].sprite = dialogs.GetSpriteForRank(player.Skill2BStr);

		defensePositionValueTexts[4].text = $"{player.Skill3BAverage:00}";
		defensePositionValueTexts[4].color = dialogs.GetColorForRank(player.Skill3BStr);
		defensePositionRankImage[4].sprite = dialogs.GetSpriteForRank(player.Skill3BStr);

		defensePositionValueTexts[5].text = $"{player.SkillSSAverage:00}";
		defensePositionValueTexts[5].color = dialogs.GetColorForRank(player.SkillSSStr);
		defensePositionRankImage[5].sprite = dialogs.GetSpriteForRank(player.SkillSSStr);

		defensePositionValueTexts[6].text = $"{player.SkillOutField:00}";
		defensePositionValueTexts[6].color = dialogs.GetColorForRank(player.SkillOutFieldStr);
		defensePositionRankImage[6].sprite = dialogs.GetSpriteForRank(player.SkillOutFieldStr);

		// Rebuilds the skill rows from scratch for the player now shown.
		SetSpetialSkillTexts(player);


		//アドバイス表示
		if (GameData.NowWeek == 2)
		{
			if (ConfigData.Instance.AdviceOn
				&& !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.SpecialSkill)
				&& (player.HasMentalSkill() || player.HasFielderSkill()))
			{
				ShowSpecialSkillAdvice();
			}
			else if (ConfigData.Instance.AdviceOn
				&& !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.DefenceThrow)
				&& player.ThrowPow > 90
				&& GameData.NowMonth != 4)
			{
				ShowDefenceThrowAdvice();
			}
		}
		else if (GameData.NowWeek == 3)
		{
			if (ConfigData.Instance.AdviceOn
				&& !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.BatterType))
			{
				ShowBatterTypeAdvice();
			}
			else if (ConfigData.Instance.AdviceOn
				&& !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.ThrowJudge)
				&& GameData.NowMonth != 4)
			{
				ShowThrowJudgeAdvice();
			}
		}
		else if (GameData.NowWeek == 1 && GameData.NowMonth != 4)
		{
			if (ConfigData.Instance.AdviceOn
				&& !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.HiddenAbility))
			{
				ShowHiddenAbilityAdvice();
			}
			else if (ConfigData.Instance.AdviceOn
				&& !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.DefenceRange)
				&& player.RunSpeed > 90)
			{
				ShowDefenceRangeAdvice();
			}
		}

		// Activation comes last, after every widget has been filled.
		if (gameObject.activeSelf == false) { gameObject.SetActive(true); }
	}
	/// <summary>
	/// Runs only when the panel's grandparent has an ArrangeSceneScript. It marks the topic as
	/// seen, loads a four-line talk by the support character into the shared event message pane,
	/// and moves the panel to the left spot.
	/// </summary>
	private void ShowBatterTypeAdvice()
	{
		if (transform.parent.parent.GetComponent<ArrangeSceneScript>() == null)
		{
			return; //Arrange画面以外で実施しない
		}

		// The pane is looked up by child name under the arrange scene root; the lookup only runs
		// after the scene check has passed.
		PaneEventMessageScript eventMessageScript = Arrange.ArrangeSceneScript.Instance.gameObject.transform.Find("PaneEventMessage")
			.GetComponent<PaneEventMessageScript>();

		// The flag is set only after the scene check passes, so advice opened elsewhere stays
		// pending until the right scene.
		ConfigData.AdviceFlags[ConfigData.AdviceKey.BatterType] = true;
		List<string> messages = new List<string>();
		// Messengers and messages are parallel lists; entry i of one goes with entry i of the
		// other, so they must be added in pairs.
		List<Person> messengers = new List<Person>();
		messengers.Add(GameData.Support);
		messages.Add("打者のタイプにはアベレージ／中距離打者／スラッガーがあり、主に打球角度の傾向を表しています。");
		messengers.Add(GameData.Support);
		messages.Add("アベレージ型はゴロを打つ確率が高く、スラッガー型はフライを打つ確率が高くなります。中距離打者はその中間でライナーを飛ばします。");
		messengers.Add(GameData.Support);
		messages.Add("例えば、アベレージ型なのに妙に長打力が高い生徒がいますが、これは筋力があって鋭いゴロを打つ選手と言えます。せっかく力があるなら、ホームランを狙ってほしい気もしますが…");
		messengers.Add(GameData.Support);
		messages.Add("また、ミートや長打力の上限にも影響します。アベレージ型は打撃センスいっぱいまでミート力が上がりますが、長打力はそれほど伸びません。スラッガーはその逆です。");

		// Starts at the first message with no back action and an empty end action.
		eventMessageScript.MessageIndex = 0;
		eventMessageScript.Messengers = messengers.ToArray();
		eventMessageScript.Messages = messages.ToArray();
		eventMessageScript.MessageBackEvent = null;
		eventMessageScript.MessageEndEvent = new UnityEngine.Events.UnityAction(NoFunction);
		eventMessageScript.ShowMessage(true);

		// Moves the panel to the left spot whatever side was requested.
		Vector2 pos = new Vector2(LEFT_POSITION.x * Screen.width / 1920, LEFT_POSITION.y * Screen.height / 1080);
		transform.position = pos;
	}
	/// <summary>
	/// Same flow as the batter-type advice, but only under a TrainingSceneScript, with two lines
	/// about plus and minus special skills.
	/// </summary>
	private void ShowSpecialSkillAdvice()
	{
		if (transform.parent.parent.GetComponent<TrainingSceneScript>() == null)
		{
			return; //Training画面以外で実施しない
		}

		PaneEventMessageScript eventMessageScript = TrainingSceneScript.Instance.gameObject.transform.Find("PaneEventMessage")
			.GetComponent<PaneEventMessageScript>();

		ConfigData.AdviceFlags[ConfigData.AdviceKey.SpecialSkill] = true;
		List<string> messages = new List<string>();
		List<Person> messengers = new List<Person>();
		messengers.Add(GameData.Support);
		messages.Add("特殊スキルにはプラスとマイナスがあり、例えば「チャンス-1」という事は「チャンスに弱い」ということになります。");
		messengers.Add(GameData.Support);
		messages.Add("個別のスキルの意味については、ヘルプを参照してください。");

		eventMessageScript.MessageIndex = 0;
		eventMessageScript.Messengers = messengers.ToArray();
		eventMessageScript.Messages = messages.ToArray();
		eventMessageScript.MessageBackEvent = null;
		eventMessageScript.MessageEndEvent = new UnityEngine.Events.UnityAction(NoFunction);
		eventMessageScript.ShowMessage(true);

		Vector2 pos = new Vector2(LEFT_POSITION.x * Screen.width / 1920, LEFT_POSITION.y * Screen.height / 1080);
		transform.position = pos;
	}
	/// <summary>
	/// Training-scene advice in five lines about hidden abilities; same flag, pane setup and
	/// repositioning as the other advice methods.
	/// </summary>
	private void ShowHiddenAbilityAdvice()
	{
		if (transform.parent.parent.GetComponent<TrainingSceneScript>() == null)
		{
			return; //Training画面以外で実施しない
		}

		PaneEventMessageScript eventMessageScript = TrainingSceneScript.Instance.gameObject.transform.Find("PaneEventMessage")
			.GetComponent<PaneEventMessageScript>();

		ConfigData.AdviceFlags[ConfigData.AdviceKey.HiddenAbility] = true;
		List<string> messages = new List<string>();
		List<Person> messengers = new List<Person>();
		messengers.Add(GameData.Support);
		messages.Add("どの情報画面にも表示されない隠し能力もありまして、以下があります。\n「足腰の強さ」「長打技術」「野球脳」「フォームの良さ」");
		messengers.Add(GameData.Support);
		messages.Add("「足腰の強さ」投手のコントロールに影響します。ランニングやダッシュの練習で上がります。");
		messengers.Add(GameData.Support);
		messages.Add("「長打技術」ボールを遠くに飛ばす技術で、実際の長打力には筋力とこの長打技術が影響します。素振りや打撃練習全般で上がりますが、トスバッティングでは上がりません。");
		messengers.Add(GameData.Support);
		messages.Add("「野球脳」野球の知識や応用力で、走塁技術や捕手のリードに影響を与えます。ミーティングや実戦的な練習（紅白戦等）で上がります。");
		messengers.Add(GameData.Support);
		messages.Add("「フォームの良さ」球速を生み出すのは肩の強さですが、フォームによって効率よくボールに力を伝えられます。シャドウピッチや投球練習でよいフォームを身につけられます。");

		eventMessageScript.MessageIndex = 0;
		eventMessageScript.Messengers = messengers.ToArray();
		eventMessageScript.Messages = messages.ToArray();
		eventMessageScript.MessageBackEvent = null;
		eventMessageScript.MessageEndEvent = new UnityEngine.Events.UnityAction(NoFunction);
		eventMessageScript.ShowMessage(true);

		Vector2 pos = new Vector2(LEFT_POSITION.x * Screen.width / 1920, LEFT_POSITION.y * Screen.height / 1080);
		transform.position = pos;
	}
	/// <summary>
	/// Arrange-scene advice for fast runners; its first line includes the current player's first
	/// name, and its flag is stored through PutAdviceFlag.
	/// </summary>
	private void ShowDefenceRangeAdvice()
	{
		if (transform.parent.parent.GetComponent<ArrangeSceneScript>() == null)
		{
			return; //Arrange画面以外で実施しない
		}

		PaneEventMessageScript eventMessageScript = Arrange.ArrangeSceneScript.Instance.gameObject.transform.Find("PaneEventMessage")
			.GetComponent<PaneEventMessageScript>();

		ConfigData.PutAdviceFlag(ConfigData.AdviceKey.DefenceRange, true);
		List<string> messages = new List<string>();
		List<Person> messengers = new List<Person>();
		messengers.Add(GameData.Support);
		messages.Add(currentPlayer.NameFirst + "君は足が速いので、広い守備範囲が必要な外野やセカンド・ショート向きですね。");
		messengers.Add(GameData.Support);
		messages.Add("あとは守備センスが高いなら、どちらかと言うと外野より内野をやってほしいところですが。");

		eventMessageScript.MessageIndex = 0;
		eventMessageScript.Messengers = messengers.ToArray();
		eventMessageScript.Messages = messages.ToArray();
		eventMessageScript.MessageBackEvent = null;
		eventMessageScript.MessageEndEvent = new UnityEngine.Events.UnityAction(NoFunction);
		eventMessageScript.ShowMessage(true);

		Vector2 pos = new Vector2(LEFT_POSITION.x * Screen.width / 1920, LEFT_POSITION.y * Screen.height / 1080);
		transform.position = pos;
	}
	/// <summary>
	/// Arrange-scene advice for strong throwers; same flow as the defence range advice, with the
	/// player's first name in the first line.
	/// </summary>
	private void ShowDefenceThrowAdvice()
	{
		if (transform.parent.parent.GetComponent<ArrangeSceneScript>() == null)
		{
			return; //Arrange画面以外で実施しない
		}

		PaneEventMessageScript eventMessageScript = Arrange.ArrangeSceneScript.Instance.gameObject.transform.Find("PaneEventMessage")
			.GetComponent<PaneEventMessageScript>();

		ConfigData.PutAdviceFlag(ConfigData.AdviceKey.DefenceThrow, true);
		List<string> messages = new List<string>();
		List<Person> messengers = new List<Person>();
		messengers.Add(GameData.Support);
		messages.Add(currentPlayer.NameFirst + "君は肩が強いので外野かショート、サード向きですね。もちろん捕手も強肩が必須です。");
		messengers.Add(GameData.Support);
		messages.Add("あとは守備センスが高いなら、どちらかと言うと外野より内野をやってほしいですね。");
		eventMessageScript.MessageIndex = 0;
		eventMessageScript.Messengers = messengers.ToArray();
		eventMessageScript.Messages = messages.ToArray();
		eventMessageScript.MessageBackEvent = null;
		eventMessageScript.MessageEndEvent = new UnityEngine.Events.UnityAction(NoFunction);
		eventMessageScript.ShowMessage(true);

		Vector2 pos = new Vector2(LEFT_POSITION.x * Screen.width / 1920, LEFT_POSITION.y * Screen.height / 1080);
		transform.position = pos;
	}
	/// <summary>
	/// Arrange-scene advice on throw judgement; it does not depend on the player, only on week 3
	/// and the month check in UpdateInfo.
	/// </summary>
	private void ShowThrowJudgeAdvice()
	{
		if (transform.parent.parent.GetComponent<ArrangeSceneScript>() == null)
		{
			return; //Arrange画面以外で実施しない
		}

		PaneEventMessageScript eventMessageScript = Arrange.ArrangeSceneScript.Instance.gameObject.transform.Find("PaneEventMessage")
			.GetComponent<PaneEventMessageScript>();

		ConfigData.PutAdviceFlag(ConfigData.AdviceKey.ThrowJudge, true);
		List<string> messages = new List<string>();
		List<Person> messengers = new List<Person>();
		messengers.Add(GameData.Support);
		messages.Add("送球判定は肩の強さだけでなく送球の正確さと言う事で守備力も問われます。なので、捕手も含め内野手は特に守備センスのある生徒を選びたいところです。");
		messengers.Add(GameData.Support);
		messages.Add("あと、捕手や外野手の肩が強いと相手が先の塁を諦めることがあります。この時は守備力を見ません。");

		eventMessageScript.MessageIndex = 0;
		eventMessageScript.Messengers = messengers.ToArray();
		eventMessageScript.Messages = messages.ToArray();
		eventMessageScript.MessageBackEvent = null;
		eventMessageScript.MessageEndEvent = new UnityEngine.Events.UnityAction(NoFunction);
		eventMessageScript.ShowMessage(true);

		Vector2 pos = new Vector2(LEFT_POSITION.x * Screen.width / 1920, LEFT_POSITION.y * Screen.height / 1080);
		transform.position = pos;
	}

	/// <summary>
	/// Each part slides left by 200 per pattern index from a base offset: eye pattern 3 gives 1400
	/// - 600 = 800, nose pattern 3 gives 900 - 600 = 300.
	/// </summary>
	private void ShowPlayerFace(Player player)
	{
		faceImageEye.GetComponent<RectTransform>().localPosition = new Vector3((1400 - 200 * player.FacePatternEye), 0, 0);
		faceImageEyebrow.GetComponent<RectTransform>().localPosition = new Vector3((900 - 200 * player.FacePatternEyebrow), 0, 0);
		faceImageMouth.GetComponent<RectTransform>().localPosition = new Vector3((900 - 200 * player.FacePatternMouth), 0, 0);
		faceImageNose.GetComponent<RectTransform>().localPosition = new Vector3((900 - 200 * player.FacePatternNose), 0, 0);
		faceImageOutline.GetComponent<RectTransform>().localPosition = new Vector3((1400 - 200 * player.FacePatternOutline), 0, 0);
		faceImageSkin.GetComponent<RectTransform>().localPosition = new Vector3((900 - 200 * player.FacePatternSkin), 0, 0);

	}
	private void SetDisplayName(Player player)
	{
		PanePlayerDialogs.Instance.SetDisplayNameColor(nameText, player.NameFullNamePlate, namePlateImage, player);
	}
	/// <summary>
	/// Position 0 means no batting-order position, so the mark is blanked instead of coloured.
	/// </summary>
	private void SetOrderPositionMark(int position)
	{
		if (position == 0)
		{
			positionMarkImage.color = Color.clear;
			positionMarkText.text = null;
			return;
		}
		positionMarkImage.color = PanePlayerDialogs.Instance.GetPositionColor(position);
		positionMarkText.text = GameDictionalies.GetPositionStrJpInitial(position);
	}
	/// <summary>
	/// Redraws only the order mark from the stored player, for callers that changed the position
	/// without a full refresh.
	/// </summary>
	public void UpdatePosition()
	{
		SetOrderPositionMark(currentPlayer.NowPosition);
	}

	/// <summary>
	/// Only 1 and 2 get a badge sprite; zero, negative or any larger value hides the badge.
	/// </summary>
	private void SetCaptainText(int captain)
	{
		if (captain <= 0 || captain > 2)
		{
			captainImage.color = Color.clear;
		}
		else
		{
			captainImage.sprite = PanePlayerDialogs.Instance.GetCaptainSprite(captain);
			captainImage.color = Color.white;
		}
	}
	private void SetLevelIcon(Player player)
	{
		PanePlayerDialogs.Instance.SetLevelIcons(conditionImage, motivationImage, player.Condition, player.Motivation);
	}
	/// <summary>
	/// The label is the first character of the position name, while the order mark uses the initial
	/// lookup.
	/// </summary>
	private void SetTrainingPositionMark(int position)
	{
		if (position == 0)
		{
			utilPositionMarkImage.color = Color.clear;
			utilPositionMarkText.text = null;
			return;
		}
		utilPositionMarkImage.color = PanePlayerDialogs.Instance.GetPositionColor(position);
		utilPositionMarkText.text = GameDictionalies.GetPositionStrJp(position)[0].ToString();
	}
	/// <summary>
	/// Destroys the rows from the last call, then walks every Player.Skill value and adds a row for
	/// each one the player has whose GetHashCode is 20 or less, in enum order.
	/// </summary>
	private void SetSpetialSkillTexts(Player player)
	{
		foreach (SpecialSkillElement element in currentSpecialSkillElements)
		{
			Destroy(element.gameObject);
		}
		currentSpecialSkillElements.Clear();

		Dictionary<Player.Skill, string> skillDictionary = GameDictionalies.GetSkillDictionary();

		foreach (Player.Skill skill in System.Enum.GetValues(typeof(Player.Skill)))
		{
			if (skill.GetHashCode() <= 20 && player.SpecialSkills.ContainsKey(skill))
			{
				var specialSkillInstance = Instantiate(specialSkillElement, specialSkillContents);
				// Assumes every listed skill has a name entry; the dictionary indexer throws for a
				// missing key.
				string skillName = skillDictionary[skill];
				int skillValue = player.SpecialSkills[skill];
				specialSkillInstance.SetSkillText(skillName, skillValue);
				specialSkillInstance.gameObject.SetActive(true);
				currentSpecialSkillElements.Add(specialSkillInstance);
			}
		}
	}

	public void HideDialog()
	{
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Steps 1 to 7 and wraps around: 7 becomes 8 and then 1; a player at 0 goes to 1. The mark,
	/// name plate colour and player tokens are then refreshed.
	/// </summary>
	private void ChangeTrainingPosition()
	{
		currentPlayer.TrainingPosition += 1;
		if (currentPlayer.TrainingPosition > 7)
		{
			currentPlayer.TrainingPosition = 1;
		}
		SetTrainingPositionMark(currentPlayer.TrainingPosition);
		namePlateImage.color = PanePlayerDialogs.Instance.GetPositionColor(currentPlayer.TrainingPosition);
		PanePlayerDialogs.Instance.UpdateViewRawPlayers();
	}
	private void NoFunction()
	{
	}

	/// <summary>
	/// Asks for confirmation first; only the confirm callback sets CaptainInt to 1, refreshes the
	/// panel and starts the follow-up coroutine.
	/// </summary>
	private void SetCaptain()
	{
		ModalPanel.Instance().MessageBox(null, "", currentPlayer.NameFirst + "君を主将に指名しますか？",
				() =>
				{
					currentPlayer.CaptainInt = 1;//Cap
					UpdateInfo(currentPlayer);
					StartCoroutine(SetCaptainCo());
				},
				NoFunction, NoFunction, NoFunction,
				isError: false, okText: "YesNo",
				isCheckToggleOn: true);
	}
	/// <summary>
	/// Waits one frame, refreshes the leader display in the training scene only, then shows the
	/// completion message.
	/// </summary>
	private IEnumerator SetCaptainCo()
	{
		yield return 0;

		if (SceneManager.GetActiveScene().name == TRAINING_SCENE)
		{
			FindObjectOfType<TrainingSceneScript>().RefreshLeaders();
		}
		ModalPanel.Instance().MessageBox(null, "", currentPlayer.NameFirst + "君を主将に指名しました。",
			NoFunction, NoFunction,
			NoFunction, NoFunction,
			isError: false, okText: "Ok", isCheckToggleOn: true);
	}
	/// <summary>
	/// Same flow as SetCaptain but sets CaptainInt to 2.
	/// </summary>
	private void SetSubCaptain()
	{
		ModalPanel.Instance().MessageBox(null, "", currentPlayer.NameFirst + "君を副主将に指名しますか？",
				() =>
				{
					currentPlayer.CaptainInt = 2;//Sub Cap
					UpdateInfo(currentPlayer);
					StartCoroutine(SetSubCaptainCo());
				},
				NoFunction, NoFunction, NoFunction,
				isError: false, okText: "YesNo",
				isCheckToggleOn: true);
	}

	private IEnumerator SetSubCaptainCo()
	{
		yield return 0;

		if (SceneManager.GetActiveScene().name == TRAINING_SCENE)
		{
			FindObjectOfType<TrainingSceneScript>().RefreshLeaders();
		}
		ModalPanel.Instance().MessageBox(null, "", currentPlayer.NameFirst + "君を副主将に指名しました。",
			NoFunction, NoFunction,
			NoFunction, NoFunction,
			isError: false, okText: "Ok", isCheckToggleOn: true);
	}

	/// <summary>
	/// Re-opens the same player on the same side in player mode through the dialog manager, after
	/// clearing the dialogs shown now.
	/// </summary>
	private void FeedLeftMenu()
	{
		PanePlayerDialogs panePlayerDialogs = PanePlayerDialogs.Instance;
		panePlayerDialogs.ClearDialogView();
		panePlayerDialogs.ShowDialog(currentPlayer, isLeft, PanePlayerDialogMode.PLAYER, panePlayerDialogs.GetCurrentSchool()
			, false);
	}
	/// <summary>
	/// Same as FeedLeftMenu but re-opens in pitcher mode.
	/// </summary>
	private void FeedRightMenu()
	{
		PanePlayerDialogs panePlayerDialogs = PanePlayerDialogs.Instance;
		panePlayerDialogs.ClearDialogView();
		panePlayerDialogs.ShowDialog(currentPlayer, isLeft, PanePlayerDialogMode.PITCHER, panePlayerDialogs.GetCurrentSchool()
			, false);
	}

	/// <summary>
	/// Any PaneEventMessageScript or training result pane found in the scene, active or not per
	/// FindObjectOfType's rules, blocks editing.
	/// </summary>
	private bool CheckAllowUtilButton() //変更可能な場所であればTrue
	{
		string sceneName = SceneManager.GetActiveScene().name;
		return sceneName != GAME_SCENE && sceneName != TOURNAMENT_SCENE
			&& FindObjectOfType<PaneEventMessageScript>() == null
			&& FindObjectOfType<TrainingResult.PaneTrainResultScript>() == null;
	}

	/// <summary>
	/// 0, 1 and 2 map to three build labels; any other value, negative ones included, falls through
	/// to the default label.
	/// </summary>
	private string GetWidthStr(int width)
	{
		switch (width)
		{
			case 0: return "ほっそり";
			case 1: return "ふつう"; 
			case 2: return "むっちり";
			default: return "怪物";
		}
	}
}
