/*
 * Shows a draggable dialog with a school's profile: its name, popularity, support and finance
 * icons, facility icons, manager, ace and center player plates, four letter-rank images and a
 * radar chart. ShowSchoolData loads the manager and players (from GameData for the player's own
 * school, otherwise through the DAOs) and derives the ranks from them. ShowTmpSchoolData instead
 * takes the manager name and the school's Tmp ability values directly, and hides the player
 * plates. Both call ShowSchoolDataCommon for the parts that depend only on the school. A separate
 * edit mode swaps the school name label for an input field, and dragging is ignored while that
 * mode is on.
 */
namespace InitialConfig
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using WindowSort;
    using Globals;
    using SaveData;
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(WindowElement))]
    public class SchoolDialogConfig : MonoBehaviour, IDragHandler, IBeginDragHandler {
	
	    private readonly Vector2 DEFAULT_POSITION = new Vector2(536f, 540f);
	
	    private Vector2 dragStartTransformPos = Vector2.zero;
        private Vector2 dragStartPointerPosCenterDiff = Vector2.zero;

        /// <summary>
        /// Number of icon levels for popularity, support and finance; a school value of 1 to
        /// ICOM_NUM selects sprite value-1.
        /// </summary>
        private const int ICOM_NUM = 10;
        /// <summary>
        /// One sprite per rank letter S through G, in that order, as indexed by GetRankSprite.
        /// </summary>
        private const int RANK_NUM = 8;

        [SerializeField]
        private Sprite[] popularSprites = new Sprite[ICOM_NUM];
        [SerializeField]
        private Sprite[] supportSprites = new Sprite[ICOM_NUM];
        [SerializeField]
        private Sprite[] financeSprites = new Sprite[ICOM_NUM];

        [SerializeField]
        private Sprite[] rankSprites = new Sprite[RANK_NUM];
        private ManagerDao managerDao = new ManagerDao();
        private PlayerDao playerDao = new PlayerDao();

        [SerializeField]
	    private Image popularImage;
	    [SerializeField]
	    private Image supportImage;
	    [SerializeField]
	    private Image financeImage;
	    [SerializeField]
	    private FixedRawPlate managerPlate;
        [SerializeField]
	    private FixedRawPlate acePlate;
	    [SerializeField]
	    private FixedRawPlate centerPlayerPlate;
	    [SerializeField]
	    private Image pitcherRankImage;
	    [SerializeField]
	    private Image battingRankImage;
	    [SerializeField]
	    private Image defendingRankImage;
	    [SerializeField]
	    private Image runningRankImage;
	    [SerializeField]
	    private RadarChart radarChat;

	    /// <summary>
	    /// Set only by ShowSchoolData; OnManagerClicked, OnAceClicked and OnCenterPlayerClicked
	    /// open dialogs for these cached values.
	    /// </summary>
	    private Manager manager;
	    private Player acePlayer;
	    private Player centerPlayer;

        /// <summary>
        /// Set in the inspector; when true, OnManagerClicked does nothing.
        /// </summary>
        [SerializeField]
	    private bool isInitialConfig;

        /// <summary>
        /// True while the name input field is shown instead of the label; it blocks dragging and
        /// decides what the edit button does.
        /// </summary>
        private bool isEditSchoolName = false;
        [SerializeField]
        private Button editShoolNameButton;
        [SerializeField]
        private Sprite[] editSchoolButtonSprites = new Sprite[2];
        [SerializeField]
        private InputField schoolNameInput;
        [SerializeField]
        private Text schoolNameLabel;
        [SerializeField]
        private Text schoolCategoryLabel;  // 部員数や自宅開催なし、などの記載欄


	    private void Start() {
		    managerDao = new ManagerDao();
		    playerDao = new PlayerDao();
	    }

        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            // A drag that starts during name editing records nothing, and OnDrag below returns
            // early for the same flag.
            if (isEditSchoolName)
            {
                return;
            }
            dragStartTransformPos = transform.position;
            // Offset from the pointer to the window position, kept so the window does not jump to
            // centre on the pointer.
            dragStartPointerPosCenterDiff = (Vector2)transform.position - eventData.position;
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            if (isEditSchoolName)
            {
                return;
            }
            // The two dragStartTransformPos terms cancel, so the window lands at pointer + offset;
            // e.g. with the window at (500,400) and the pointer at (480,390), the offset is
            // (20,10), and a pointer at (600,300) moves the window to (620,310).
            transform.position = dragStartTransformPos + eventData.position - dragStartTransformPos + dragStartPointerPosCenterDiff;
        }

        /// <summary>
        /// 学校情報を表示する
        /// </summary>
        /// <param name="school"></param>
        public void ShowSchoolData(School school ) {

		    // Brings this window in front of the others before its contents are refilled.
		    GetComponent<WindowElement>().SetFront();

		    ShowSchoolDataCommon(school);

		    List<Player> players;
		    // The player's own school uses the in-memory game state; any other school is loaded
		    // through the DAOs.
		    if (school.Id == GameData.GetMySchool().Id) {
			    manager = GameData.GetManager();
			    players = GameData.GetMyPlayers();
            }
		    else {
			    manager = managerDao.LoadManager(school);
			    players = playerDao.LoadPlayers(school);
		    }

            acePlayer = GetAce(players);
		    centerPlayer = GetCenterPlayer(players);

		    // Returning here leaves the name, icons and facilities already updated by
		    // ShowSchoolDataCommon, while the plates, ranks and chart keep whatever an earlier
		    // call set.
		    if (acePlayer == null) {
			    Debug.LogError("学校ダイアログ:エース選手がnullです。");
			    return;
		    }

		    if (centerPlayer == null) {
			    Debug.LogError("学校ダイアログ:中心選手がnullです。");
			    return;
		    }			

		    managerPlate.Init (manager.NameFirst, manager.NameLast, false, false, 0);
		    acePlate.Init (acePlayer);
		    centerPlayerPlate.Init (centerPlayer);
		    // Each rank string must be a letter S to G, or GetRankSprite throws.
		    pitcherRankImage.sprite = GetRankSprite(school.GetSchoolPitchingStr(players));
		    battingRankImage.sprite = GetRankSprite(school.GetSchoolBattingStr(players));
		    defendingRankImage.sprite = GetRankSprite(school.GetSchoolDefenceStr(players));
		    runningRankImage.sprite = GetRankSprite(school.GetSchoolRunningStr(players));
            radarChat.Init(school.GetSchoolPitching(players), school.GetSchoolBatting(players), school.GetSchoolDefence(players), school.GetSchoolRunning(players));

	    }

        /// <summary>
        /// Does not set manager, acePlayer or centerPlayer, so the click handlers keep using
        /// whatever ShowSchoolData cached last.
        /// </summary>
        public void ShowTmpSchoolData(School school, string managerNameFirst, string managerNameLast) {

            // The manager plate is filled from the given names instead of a loaded Manager.
            managerPlate.Init (managerNameFirst, managerNameLast, false, false, 0);
            ShowSchoolDataCommon(school);
            ((Transform)transform.Find("LblAce")).gameObject.SetActive(false);
            ((Transform)transform.Find("LblCenterPlayer")).gameObject.SetActive(false);
            ((Transform)transform.Find("RawAce")).gameObject.SetActive(false);
            ((Transform)transform.Find("RawCenterPlayer")).gameObject.SetActive(false);

            // Ranks come from the school's Tmp values through Player.Ability40ToStr, not from a
            // player list.
            pitcherRankImage.sprite = GetRankSprite(Player.Ability40ToStr(school.TmpBattery));
            battingRankImage.sprite = GetRankSprite(Player.Ability40ToStr(school.TmpBat));
            defendingRankImage.sprite = GetRankSprite(Player.Ability40ToStr(school.TmpFielder));
            runningRankImage.sprite = GetRankSprite(Player.Ability40ToStr(school.TmpRun));

            ((Component)radarChat).gameObject.SetActive(false);
            // The chart is initialised while its object is inactive and then reactivated.
            radarChat.Init(school.TmpBattery, school.TmpBat, school.TmpFielder, school.TmpRun);
            ((Component)radarChat).gameObject.SetActive(true);
        }

        /// <summary>
        /// 学校共通の設備情報などを表示
        /// </summary>
        /// <param name="school"></param>
        public void ShowSchoolDataCommon(School school) {

            ((Transform)this.transform.Find("DspSchoolName")).GetComponent<Text>().text = school.Name;
            // Out-of-range values (0, negative or above ICOM_NUM) leave the previous sprite in
            // place; e.g. Popular 3 shows popularSprites[2].
            if (school.Popular > 0 && school.Popular <= ICOM_NUM) {
                this.popularImage.sprite = popularSprites[school.Popular -1] ;
            }

            if (school.Cooporate > 0 && school.Cooporate <= ICOM_NUM) {
                this.supportImage.sprite = supportSprites[school.Cooporate -1] ;
            }

            if (school.Money > 0 && school.Money <= ICOM_NUM) {
                this.financeImage.sprite = financeSprites[school.Money -1] ;
            }

            ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgGroundL")).GetComponent<Image>()).color = Color.clear;
            ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgGroundS")).GetComponent<Image>()).color = Color.clear;
            ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgInnerGym")).GetComponent<Image>()).color = Color.clear;
            ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgPitchingMachine")).GetComponent<Image>()).color = Color.clear;
            ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgKnockMachine")).GetComponent<Image>()).color = Color.clear;
            ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgPitchingNet")).GetComponent<Image>()).color = Color.clear;
            ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgWeight")).GetComponent<Image>()).color = Color.clear;
            ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgTire")).GetComponent<Image>()).color = Color.clear;

            // All eight facility images were made transparent above, so only items in this list
            // show as white; ids outside 1 to 8 are ignored.
            var items = school.ItemList;
            foreach (var item in items) {
                switch (item.Id)
                {
                    case 1:
                        ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgGroundL")).GetComponent<Image>()).color = Color.white;
                        break;
                    case 2:
                        ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgGroundS")).GetComponent<Image>()).color = Color.white;
                        break;
                    case 3:
                        ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgInnerGym")).GetComponent<Image>()).color = Color.white;
                        break;
                    case 4:
                        ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgPitchingMachine")).GetComponent<Image>()).color = Color.white;
                        break;
                    case 5:
                        ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgKnockMachine")).GetComponent<Image>()).color = Color.white;
                        break;
                    case 6:
                        ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgPitchingNet")).GetComponent<Image>()).color = Color.white;
                        break;
                    case 7:
                        ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgWeight")).GetComponent<Image>()).color = Color.white;
                        break;
                    case 8:
                        ((UnityEngine.UI.Graphic)((Transform)this.transform.Find("ImgTire")).GetComponent<Image>()).color = Color.white;
                        break;
                }                    
            }

            // Fills the category line with text built from the school by GameDictionalies.
            schoolCategoryLabel.text = GameDictionalies.GetSchoolTypeStr(school);
        }

        /// <summary>
        /// エース選手を返却する
        /// </summary>
        /// <param name="players"></param>
        /// <returns></returns>
	    public static Player GetAce(List<Player> players) {
            // Returns the first player whose NowPosition is 1, or null when none matches,
            // including for an empty list.
            foreach (Player player in players) {
		        if (player.NowPosition == 1) {
				    return player;
                }
            }
		    return null;
	    }

        /// <summary>
        /// 中心選手を返却する
        /// </summary>
        /// <param name="players"></param>
        /// <returns></returns>
	    public static Player GetCenterPlayer(List<Player> players) {
		    Player centerPlayer = null;
            // The first player seeds the search and each later one replaces it only with a
            // strictly greater GetLongHit, so on a tie the earlier player wins; an empty list
            // returns null.
            foreach (Player player in players) {
                if (centerPlayer == null) {
					centerPlayer = player;
                    continue;
                }
                if (player.GetLongHit() > centerPlayer.GetLongHit()) {
				    centerPlayer = player;
                }
            }
            return centerPlayer;
        }


	    private Sprite GetRankSprite(string rankStr) {
            // Maps S, A, B, C, D, E, F, G to rankSprites 0 to 7; any other string throws, which
            // ends the calling Show method at that point.
            switch (rankStr)
            {
                case "S":
                   return rankSprites[0] ;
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
                    return rankSprites[7];
                default:
                    throw new Exception("学校のランクのスプライトが取得できませんでした。");
            }
	    }

        /// <summary>
        /// マネージャーをクリックした時の挙動
        /// </summary>
        public void OnManagerClicked () {
            if (isInitialConfig) {
                return;
            }
            // Finds a sibling named PaneManager under this window's parent and shows the cached
            // manager there.
            transform.parent.Find("PaneManager").GetComponent<PaneManagerScript>().ShowManagerInfo(manager, 0, false);
	    }

        /// <summary>
        /// エースをクリックした時の挙動
        /// </summary>
	    public void OnAceClicked () {
        
            // The player dialog view is cleared before the ace is shown in pitcher mode.
            PanePlayerDialogs.Instance.ClearDialogView();
		    PanePlayerDialogs.Instance.ShowDialog (acePlayer, false, PanePlayerDialogMode.PITCHER, null, false);
	    }

        /// <summary>
        /// センターをクリックした時の挙動
        /// </summary>
	    public void OnCenterPlayerClicked () {
            // Same as the ace handler but for the cached center player, shown in fielder mode.
            PanePlayerDialogs.Instance.ClearDialogView();
		    PanePlayerDialogs.Instance.ShowDialog (centerPlayer, false, PanePlayerDialogMode.FIELDER, null, false);
	    }

        /// <summary>
        /// 閉じるボタンをクリックした時の挙動
        /// </summary>
        public void OnCloseBtnClicked () {
            base.gameObject.SetActive(false);
        }

        /// <summary>
        /// 学校名編集ボタンをクリックした時の挙動
        /// </summary>
        public void EditSchoolNameOnClick() {
            // In edit mode the click commits the input only if CheckEditSchoolName passes;
            // otherwise the field stays open for another try.
            if (isEditSchoolName) {
                if (CheckEditSchoolName()) {
                    schoolNameLabel.text = schoolNameInput.text;
                    schoolNameInput.gameObject.SetActive(false);
                    schoolNameLabel.gameObject.SetActive(true);
                    // Sprite 0 marks view mode and sprite 1 edit mode.
                    editShoolNameButton.image.sprite = editSchoolButtonSprites[0];
                    isEditSchoolName = !isEditSchoolName;
                }
            } else {
                // Entering edit mode copies the current name into both the input and its
                // placeholder.
                schoolNameInput.placeholder.GetComponent<Text>().text = schoolNameLabel.text;
                schoolNameInput.text = schoolNameLabel.text;
                schoolNameLabel.gameObject.SetActive(false);
                schoolNameInput.gameObject.SetActive(true);
                editShoolNameButton.image.sprite = editSchoolButtonSprites[1];
                isEditSchoolName = !isEditSchoolName;
            }
        }

        /// <summary>
        /// 学校名の強制確定
        /// </summary>
        public bool EditSchoolNameForceDecision() {
            // Not editing counts as already decided.
            if (!isEditSchoolName) {
                return true;
            }
            // Same commit as the button path but returns false when the name is too long, so a
            // caller can refuse to continue.
            if (CheckEditSchoolName())
            {
                schoolNameLabel.text = schoolNameInput.text;
                schoolNameInput.gameObject.SetActive(false);
                schoolNameLabel.gameObject.SetActive(true);
                editShoolNameButton.image.sprite = editSchoolButtonSprites[0];
                isEditSchoolName = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 何もしないイベント
        /// </summary>
        private void NoFunction () {
        }

        /// <summary>
        /// 学校名の編集チェック
        /// </summary>
        private bool CheckEditSchoolName(bool isSetInitValue = true) {
            // Names over 8 characters are cut to their first 8 and the check still fails; e.g. 10
            // characters fail once, and the next confirm passes with the cut name.
            string pName = schoolNameInput.text;
            if (pName.Length > 8) {            
                schoolNameInput.text = pName.Substring(0, 8);
                // Moves the event system's selection to this dialog before the message box opens.
                EventSystem.current.SetSelectedGameObject(base.gameObject);
                ModalPanel.Instance().MessageBox(null, "学校設定", "学校名は8文字以内で入力してください。", null,
                    null, null, new UnityEngine.Events.UnityAction(NoFunction),
                    false, "Ok", true, false);
                return false;
            } 
            // With the default argument an empty input is refilled with the label text, so
            // confirming an empty field keeps the old name.
            if (isSetInitValue && schoolNameInput.text.Length == 0) {
                schoolNameInput.text = schoolNameLabel.text;
            }
            return true;
        }

        /// <summary>
        /// 学校名を取得する
        /// </summary>
        /// <returns></returns>
        public string GetSchoolName() {
            // Returns the committed label text, so text still in the open input field is not
            // included.
            return schoolNameLabel.text;
        }

    }
}
