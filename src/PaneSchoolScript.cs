/*
 * Shows a school's information window. ShowSchoolData works on a real school: it reads the manager
 * and players from the game state for the player's own school, or from ManagerDao and PlayerDao
 * for other schools. It picks the ace and the central player and draws rank letters and a radar
 * chart from the players. ShowSettingSchoolData draws a school that is still being set up, using
 * its Tmp values and no players. Both share ShowSchoolDataCommon for the name, icons, facilities
 * and category. The manager and players kept here let the click handlers open the manager panel or
 * a player page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 学校情報ダイアログ（人気・協力・財力、設備、監督・エース・中心選手、実力ランク）
/// </summary>
[RequireComponent(typeof(WindowSort.WindowElement))]
[RequireComponent(typeof(DraggablePanel))]
public class PaneSchoolScript : MonoBehaviour
{
    /// <summary>
    /// Popularity, cooperation and finance values from 1 to 10 each select one of these sprites.
    /// </summary>
    private const int ICON_NUM = 10;
    private const int RANK_NUM = 8;
    private const int ITEM_NUM = 8;

    private static PaneSchoolScript instance;

    /// <summary>
    /// 学校情報ダイアログ（非表示で始まるシーンでは、シーン側から設定する）
    /// </summary>
    public static PaneSchoolScript Instance {
        get { return instance; }
        // Writable so that a scene whose window starts inactive, where Awake has not run, can
        // register the window itself.
        set { instance = value; }
    }

    [SerializeField]
    private Sprite[] popularSprites = new Sprite[ICON_NUM];
    [SerializeField]
    private Sprite[] supportSprites = new Sprite[ICON_NUM];
    [SerializeField]
    private Sprite[] financeSprites = new Sprite[ICON_NUM];
    [SerializeField]
    private Sprite[] rankSprites = new Sprite[RANK_NUM];

    [SerializeField]
    private Text dspSchoolNameText;
    [SerializeField]
    private Text schoolCategoryText;   // 部員数や自宅開催なし、などの記載欄
    [SerializeField]
    private Image popularImage;
    [SerializeField]
    private Text popularValueText;
    [SerializeField]
    private Image supportImage;
    [SerializeField]
    private Text supportValueText;
    [SerializeField]
    private Image financeImage;
    [SerializeField]
    private Text financeValueText;
    /// <summary>
    /// 設備（Item.Id 1～8の順）。持っている設備だけ表示する
    /// </summary>
    [SerializeField]
    private Image[] itemImages = new Image[ITEM_NUM];

    [SerializeField]
    private FixedRawPlate managerPlate;
    [SerializeField]
    private GameObject lblAce;
    [SerializeField]
    private FixedRawPlate acePlate;
    [SerializeField]
    private GameObject lblCenterPlayer;
    [SerializeField]
    private FixedRawPlate centerPlayerPlate;

    [SerializeField]
    private Image pitcherRankImage;
    [SerializeField]
    private Text pitcherRankText;
    [SerializeField]
    private Image battingRankImage;
    [SerializeField]
    private Text battingRankText;
    [SerializeField]
    private Image defendingRankImage;
    [SerializeField]
    private Text defendingRankText;
    [SerializeField]
    private Image runningRankImage;
    [SerializeField]
    private Text runningRankText;
    [SerializeField]
    private RadarChart radarChart;

    [SerializeField]
    private Button closeButton;

    private ManagerDao managerDao = new ManagerDao();
    private PlayerDao playerDao = new PlayerDao();

    /// <summary>
    /// The last shown manager and players. The click handlers use them and do nothing while they
    /// are null.
    /// </summary>
    private Manager manager;
    private Player acePlayer;
    private Player centerPlayer;

    // 表示位置・操作が固定の場合はtrue
    private bool isFixed = false;

    void Awake()
    {
        // Runs only once the object is first activated, which is why Instance also has a setter.
        instance = this;
        closeButton.onClick.AddListener(OnCloseButtonClicked);
    }

    /// <summary>
    /// 学校情報を表示する（監督・選手は自校ならゲーム中のデータ、他校なら一時ファイルから読む）
    /// </summary>
    public void ShowSchoolData(School school)
    {
        // Brought to the front before being activated, so a reopened window appears above the
        // others.
        GetComponent<WindowSort.WindowElement>().SetFront();
        gameObject.SetActive(true);

        ShowSchoolDataCommon(school);

        List<Player> players;
        // Own school is matched by Id. Its data comes from live game state rather than from DAO
        // loads.
        if (school.Id == GameData.GetMySchool().Id) {
            manager = GameData.GetManager();
            players = GameData.GetMyPlayers();
        }
        else {
            manager = managerDao.LoadManager(school);
            players = playerDao.LoadPlayers(school);
        }
        managerPlate.Init(manager.NameFirst, manager.NameLast, false, false, 0);

        acePlayer = InitialConfig.SchoolDialogConfig.GetAce(players);
        centerPlayer = InitialConfig.SchoolDialogConfig.GetCenterPlayer(players);
        // When no ace or central player is found, the name, icons and manager are already drawn,
        // but the player plates and ranks are not updated.
        if (acePlayer == null) {
            Debug.LogError("学校ダイアログ:エース選手がnullです。");
            return;
        }
        if (centerPlayer == null) {
            Debug.LogError("学校ダイアログ:中心選手がnullです。");
            return;
        }
        acePlate.Init(acePlayer);
        centerPlayerPlate.Init(centerPlayer);

        // Team ranks are computed by the School methods from the loaded player list.
        ShowRanks(school.GetSchoolPitching(players), school.GetSchoolBatting(players),
            school.GetSchoolDefence(players), school.GetSchoolRunning(players));
    }

    /// <summary>
    /// 設定中（選手がまだいない）学校の情報を表示する。実力は学校の初期値で表示する
    /// </summary>
    public void ShowSettingSchoolData(School school, Manager manager)
    {
        GetComponent<WindowSort.WindowElement>().SetFront();
        gameObject.SetActive(true);

        this.manager = manager;
        // Cleared so the ace and central-player clicks do nothing for a school that has no players
        // yet.
        acePlayer = null;
        centerPlayer = null;
        ShowSchoolDataCommon(school);
        managerPlate.Init(manager.NameFirst, manager.NameLast, false, false, 0);

        // A school being set up has no players, so its stored Tmp values stand in for the computed
        // team abilities.
        ShowRanks(school.TmpBattery, school.TmpBat, school.TmpFielder, school.TmpRun);
    }

    /// <summary>
    /// 表示位置・操作を固定する
    /// </summary>
    public void SetFixed(bool isFixed)
    {
        this.isFixed = isFixed;
        // The DraggablePanel lock mirrors the flag, so a fixed window can neither be dragged nor
        // clicked through to other panels.
        GetComponent<DraggablePanel>().IsFix = isFixed;
    }

    /// <summary>
    /// エース欄の表示可否
    /// </summary>
    public void SetActiveAcePlayer(bool active)
    {
        lblAce.SetActive(active);
        acePlate.gameObject.SetActive(active);
    }

    /// <summary>
    /// 中心選手欄の表示可否
    /// </summary>
    public void SetActiveCenterPlayer(bool active)
    {
        lblCenterPlayer.SetActive(active);
        centerPlayerPlate.gameObject.SetActive(active);
    }

    /// <summary>
    /// 閉じるボタンの表示可否
    /// </summary>
    public void SetActiveCloseButton(bool active)
    {
        closeButton.gameObject.SetActive(active);
    }

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public void OnCloseButtonClicked()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 監督をクリックした時、監督情報を表示する
    /// </summary>
    public void OnManagerClicked()
    {
        if (isFixed || manager == null) {
            return;
        }
        // Finds a sibling named "PaneManager" under the same parent, so that panel must exist
        // beside this one.
        transform.parent.Find("PaneManager").GetComponent<PaneManagerScript>().ShowManagerInfo(manager, 0, false);
    }

    /// <summary>
    /// エースをクリックした時、投手情報を表示する
    /// </summary>
    public void OnAceClicked()
    {
        if (isFixed || acePlayer == null) {
            return;
        }
        // Both pages are hidden first, then the ace opens on the right-hand pitcher page. The null
        // school keeps the dialog's current school.
        PanePlayerDialogs.Instance.ClearDialogView();
        PanePlayerDialogs.Instance.ShowDialog(acePlayer, false, PanePlayerDialogMode.PITCHER, null, false);
    }

    /// <summary>
    /// 中心選手をクリックした時、野手情報を表示する
    /// </summary>
    public void OnCenterPlayerClicked()
    {
        if (isFixed || centerPlayer == null) {
            return;
        }
        PanePlayerDialogs.Instance.ClearDialogView();
        PanePlayerDialogs.Instance.ShowDialog(centerPlayer, false, PanePlayerDialogMode.FIELDER, null, false);
    }

    /// <summary>
    /// 学校名・人気・協力・財力・設備・区分を表示する
    /// </summary>
    private void ShowSchoolDataCommon(School school)
    {
        dspSchoolNameText.text = school.Name;

        SetIcon(popularImage, popularValueText, popularSprites, school.Popular);
        SetIcon(supportImage, supportValueText, supportSprites, school.Cooporate);
        SetIcon(financeImage, financeValueText, financeSprites, school.Money);

        // Every facility icon is made transparent first, then each owned Item with Id 1..8 is
        // shown at index Id-1. For example, Id 3 lights itemImages[2], and Ids outside that range
        // are skipped.
        foreach (Image itemImage in itemImages) {
            itemImage.color = Color.clear;
        }
        foreach (Item item in school.ItemList) {
            if (item.Id >= 1 && item.Id <= ITEM_NUM) {
                itemImages[item.Id - 1].color = Color.white;
            }
        }

        schoolCategoryText.text = GameDictionalies.GetSchoolTypeStr(school);
    }

    private void SetIcon(Image image, Text valueText, Sprite[] sprites, int value)
    {
        // Only values 1..10 change the sprite, e.g. 4 uses sprites[3]. A value of 0 or 11 keeps
        // the previous sprite, while the text still shows the number.
        if (value > 0 && value <= ICON_NUM) {
            image.sprite = sprites[value - 1];
        }
        valueText.text = value.ToString();
    }

    /// <summary>
    /// 投・打・守・走の実力をランクとレーダーチャートで表示する
    /// </summary>
    private void ShowRanks(int pitching, int batting, int defence, int running)
    {
        // Rank letters come from Player.Ability40ToStr, and the radar chart receives the raw
        // numbers.
        SetRank(pitcherRankImage, pitcherRankText, Player.Ability40ToStr(pitching));
        SetRank(battingRankImage, battingRankText, Player.Ability40ToStr(batting));
        SetRank(defendingRankImage, defendingRankText, Player.Ability40ToStr(defence));
        SetRank(runningRankImage, runningRankText, Player.Ability40ToStr(running));
        radarChart.Init(pitching, batting, defence, running);
    }

    private void SetRank(Image rankImage, Text rankText, string rankStr)
    {
        rankImage.sprite = GetRankSprite(rankStr);
        rankText.text = rankStr;
    }

    /// <summary>
    /// Unlike the player dialog's lookup, a string outside S..G throws instead of falling back to
    /// G.
    /// </summary>
    private Sprite GetRankSprite(string rankStr)
    {
        switch (rankStr) {
            case "S": return rankSprites[0];
            case "A": return rankSprites[1];
            case "B": return rankSprites[2];
            case "C": return rankSprites[3];
            case "D": return rankSprites[4];
            case "E": return rankSprites[5];
            case "F": return rankSprites[6];
            case "G": return rankSprites[7];
            default:
                throw new Exception("学校のランクのスプライトが取得できませんでした。");
        }
    }
}
