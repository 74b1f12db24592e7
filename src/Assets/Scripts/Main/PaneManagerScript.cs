/*
 * Shows a draggable dialog with a manager's four skills, idea and humanity icons, a trait string
 * and a name plate. It has a read-only Info mode and an Edit mode where four dropdowns spend a
 * bonus on skills. ShowManagerInfo and ShowManagerEditor each set the mode-specific objects and
 * the rank sprites and colours, then hand over to ShowManagerInfoCommon. That method fills the
 * name plate, places the dialog, applies sound settings and activates it. In Edit mode,
 * OnDropdownChanged shows the running cost and OnBtnDecideClicked checks it against the bonus.
 * After a Yes confirmation, SetAbility adds the chosen values to GameData.GetManager().
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Needs a WindowSort.WindowElement on the same object, because ShowManagerInfo fetches it with
/// GetComponent to bring the dialog to the front.
/// </summary>
[RequireComponent(typeof(WindowSort.WindowElement))]
public class PaneManagerScript : MonoBehaviour, IDragHandler, IBeginDragHandler
{
    /// <summary>
    /// ダイアログ表示モード
    /// </summary>
    public enum DialogMode
    {
        Info = 0,
        Edit = 1
    }

    /// <summary>
    /// Indexed by manager.Idea minus one in ShowManagerInfoCommon, so the default size of 10 covers
    /// Idea values 1 to 10.
    /// </summary>
    [SerializeField]
    private Sprite[] ideaIcons = new Sprite[10];        // アイデアアイコン

    [SerializeField]
    private Sprite[] humanNatureIcons = new Sprite[10]; // 人間性アイコン

    /// <summary>
    /// Eight entries, read by GetSpriteForRank: indices 0 to 6 for ranks S to F, and index 7 for
    /// any other rank string.
    /// </summary>
    [SerializeField]
    private Sprite[] rankSprites = new Sprite[8];       // ランク用Sprite画像

    // 画面上、用途的に調整しやすいように外部コンポーネントから参照
    [SerializeField]
    private AudioSource audioSe;

    // 監督情報
    private const string SUBJECT_DEFAULT = "監督情報";
    private const string SUBJECT_TRAINING = "リーダー情報";

    // 監督情報テキスト表示サイズ
    private const int SUBJECT_DEFAULT_SIZE = 39;
    private const int SUBJECT_TRAINING_SIZE = 35;

    // ネームプレートサイズ
    private const float PLATE_SIDE_SPAN = 60f;
    private const float PLATE_STR_SPAN = 44f;
    /// <summary>
    /// The plate width is PLATE_SIDE_SPAN plus PLATE_STR_SPAN per measured character unit, and the
    /// height stays fixed at PLATE_HEIGHT.
    /// </summary>
    private const float PLATE_HEIGHT = 73.28784f;

    /// <summary>
    /// ボーナス表示設定
    /// </summary>
    private readonly Vector2 BONUS_ABILITY_POSITION = new Vector2(-25.0f, +0.0f);
    /// <summary>
    /// Colour of the used-bonus text while the total is within the bonus; BONUS_VALUE_OVER_COLOR
    /// replaces it once the total goes over.
    /// </summary>
    private readonly Color BONUS_VALUE_COLOR = new Color32(0xFF, 0xB7, 0x58, 0xFF);
    private readonly Color BONUS_VALUE_OVER_COLOR = new Color32(0xFF, 0x00, 0x00, 0xFF);

    // ランク用色表現
    private readonly Color COLOR_RANK_S = new Color32(255, 52, 157, 255);           // S
    private readonly Color COLOR_RANK_A = new Color32(255, 103, 83, 255);           // A
    private readonly Color COLOR_RANK_B = new Color32(255, 155, 83, 255);           // B
    private readonly Color COLOR_RANK_C = new Color32(255, 213, 83, 255);           // C
    private readonly Color COLOR_RANK_D = new Color32(177, 255, 83, 255);           // D
    private readonly Color COLOR_RANK_E = new Color32(83, 255, 255, 255);           // E
    private readonly Color COLOR_RANK_F = new Color32(94, 83, 255, 255);            // F
    private readonly Color COLOR_RANK_G = new Color32(149, 149, 149, 255);          // G

    private readonly Color COLOR_PITCHER = new Color32(255, 152, 134, 255);         // ピッチャー
    private readonly Color COLOR_CATCHER = new Color32(134, 154, 255, 255);         // キャッチャー
    private readonly Color COLOR_INFIELDER = new Color32(255, 235, 149, 255);       // 内野手
    private readonly Color COLOR_OUTFIELDER = new Color32(149, 255, 126, 255);      // 外野手

    private readonly Color COLOR_MANAGER = new Color32(255, 183, 86, 255);          // 監督


    /// <summary>
    /// 現在のモード(情報表示/配分変更)
    /// </summary>
    private DialogMode mode = DialogMode.Info;
    public DialogMode Mode
    {
        get { return mode; }
        set { mode = value; }
    }

    /// <summary>
    /// Despite its name, OnBeginDrag stores the pointer's screen position here, not the
    /// transform's.
    /// </summary>
    private Vector2 dragStartTransformPos = Vector2.zero;           // ドラッグ開始時のTransformのローカル位置
    /// <summary>
    /// Offset from the pointer to the dialog's position at drag start, so the dialog keeps the
    /// point where it was grabbed.
    /// </summary>
    private Vector2 dragStartPointerPosCenterDiff = Vector2.zero;   // ドラッグの差分

    // 配分値
    private int bonus = 0;

    // マネージャー情報が固定の場合はtrue
    private bool isFixed = false;

    // ドラッグ中に触れるとドラッグ終了してしまうイメージオブジェクト。通常は透明
    // 表示サイズを画面と同じにしておき、位置をドラッグ開始時点に固定しておくことでドラッグ時にこのイメージ上でしか開始しないようにする
    [SerializeField]
    private Text subjectText = null;
    /// <summary>
    /// Named text fields: subjectText takes the heading, and this one takes the manager's name for
    /// the plate.
    /// </summary>
    [SerializeField]
    private Text dspText = null;
    [SerializeField]
    private Image namePlateImage = null;
    [SerializeField]
    private Image dspIdeaImage = null;
    [SerializeField]
    private Image dspHumanNatureImage = null;
    [SerializeField]
    private Image dspBattingTechStrImage = null;
    [SerializeField]
    private Text dspBattingTechValueText = null;
    [SerializeField]
    private Image dspRunningTechStrImage = null;
    [SerializeField]
    private Text dspRunningTechValueText = null;
    [SerializeField]
    private Image dspBatteryTechStrImage = null;
    [SerializeField]
    private Text dspBatteryTechValueText = null;
    [SerializeField]
    private Image dspDefenseTechStrImage = null;
    [SerializeField]
    private Text dspDefenseTechValueText = null;
    [SerializeField]
    private GameObject bonusObjectsParent = null;
    [SerializeField]
    private Dropdown dropBat = null;
    [SerializeField]
    private Dropdown dropBattery = null;
    [SerializeField]
    private Dropdown dropFielder = null;
    [SerializeField]
    private Dropdown dropRun = null;
    /// <summary>
    /// Transparent full-screen image that is only active in Edit mode. OnDrag ignores pointer moves
    /// whose top raycast hit is this image.
    /// </summary>
    [SerializeField]
    private RectTransform dontTouchImageTrs = null;
    [SerializeField]
    private RectTransform abilityValueTrs = null;
    [SerializeField]
    private GameObject bonusBackGroundImageObj = null; 
    [SerializeField]
    private Text dspNowBonusText = null;
    [SerializeField]
    private Text dspTotalBonusText = null;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        // Centre the transparent guard image on screen before any drag or Edit display.
        ResetDontTouchObjPos();
    }

    /// <summary>
    /// Audio Source コンポーネントの設定値を再設定
    /// </summary>
    private void SetSoundConfig()
    {
        // 音源のオン・オフ
        if (((ConfigData.Instance.MasterOn == false) || (ConfigData.Instance.SoundOn == false)))
        {
            audioSe.mute = true;
        }
        else
        {
            audioSe.mute = false;
        }
        // ボリューム
        audioSe.volume = (ConfigData.Instance.SoundVolume / 100f) * 1.28f;
    }

    /// <summary>
    /// ドラッグ開始イベント
    /// </summary>
    public void OnBeginDrag(PointerEventData data)
    {
        // A fixed dialog can't be dragged, so neither drag handler stores or moves anything.
        if (isFixed) { return; }

        // ドラッグ開始位置取得
        dragStartTransformPos = data.position;

        // ドラッグ開始位置からトランスフォーム位置を取得
        dragStartPointerPosCenterDiff = (Vector2)transform.position - data.position;

        // 触ると反応してしまうイメージオブジェクトをポインターリセットで再表示
        ResetDontTouchObjPos();
    }

    /// <summary>
    /// ドラッグ中イベント 一フレームで複数回呼ばれる場合有り
    /// </summary>
    public void OnDrag(PointerEventData data)
    {
        if (isFixed) { return; }

        // ポインター位置のレイキャスト
        List<RaycastResult> results = new List<RaycastResult>();
        // Raycasts through every UI element under the pointer. Only the first (topmost) result is
        // checked against the guard image.
        EventSystem.current.RaycastAll(data, results);

        // hit時
        if (results.Count > 0)
        {
            // ヒットしたのが気付かれないように動かない指定のイメージオブジェクトの場合、処理実行せずに終了
            if (results[0].gameObject == dontTouchImageTrs.gameObject)
            {
               return;
            }
        }

        // ドラッグ開始位置を基に、ドラッグ中に対象オブジェクト位置の移動
        transform.position = dragStartTransformPos + (data.position - dragStartTransformPos) + dragStartPointerPosCenterDiff;
        
        // ドラッグ後の位置が画面外になる可能性がある為、ドラッグ開始時点で
        // ドラッグ終了後のイメージオブジェクトの位置を再設定
        ResetDontTouchObjPos();
    }

    /// <summary>
    /// マネージャー情報の配分を調整可能なモードで表示 固定ダイアログでは呼ばれない
    /// </summary>
    /// <param name="manager">マネージメントデータ</param>
    /// <param name="bonus">配分するべきステータス総和</param>
    public void ShowManagerEditor(Manager manager ,int bonus)
    {
        mode = DialogMode.Edit;
        this.bonus = bonus;
        
        // Fills the dropdowns first, so each starts at its first option of 0, which matches the
        // "0" written to dspNowBonusText below.
        SetDropDowns(bonus);

        ResetDontTouchObjPos();
        bonusBackGroundImageObj.SetActive(true);
        // Shifts the ability values left to make room for the bonus dropdowns. ShowManagerInfo
        // resets this to zero.
        abilityValueTrs.localPosition = BONUS_ABILITY_POSITION;
        bonusObjectsParent.SetActive(true);
        dontTouchImageTrs.gameObject.SetActive(true);
        // Hides the close button so Edit mode can only be left through the decide flow.
        // ShowManagerInfo doesn't show it again; SetActiveCloseButton does that.
        transform.Find("BtnClose").gameObject.SetActive(false);

        // ボーナス数値設定
        dspNowBonusText.text = "0";
        dspTotalBonusText.text = bonus.ToString();

        // マネージメント情報を表示するスプライトおよびテキスト設定
        dspBattingTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(manager.SkillBat));
        dspRunningTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(manager.SkillRun));
        dspBatteryTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(manager.SkillBattery));
        dspDefenseTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(manager.SkillFielder));

        dspBattingTechValueText.text = manager.SkillBat.ToString("00");
        dspBattingTechValueText.color = GetColorForRank(Player.Ability40ToStr(manager.SkillBat));

        dspRunningTechValueText.text = manager.SkillRun.ToString("00");
        dspRunningTechValueText.color = GetColorForRank(Player.Ability40ToStr(manager.SkillRun));

        dspBatteryTechValueText.text = manager.SkillBattery.ToString("00");
        dspBatteryTechValueText.color = GetColorForRank(Player.Ability40ToStr(manager.SkillBattery));

        dspDefenseTechValueText.text = manager.SkillFielder.ToString("00");
        dspDefenseTechValueText.color = GetColorForRank(Player.Ability40ToStr(manager.SkillFielder));


        // 共通処理実行
        ShowManagerInfoCommon(manager,bonus);
    }

    /// <summary>
    /// 配分情報を配分額を用いてドロップダウンリストにセットする
    /// </summary>
    private void SetDropDowns(int bonus)
    {
        // 配分可能値の算出
        int maxBonusBatVal = Math.Min(Math.Min((bonus / 2), 10), 40 - GameData.GetManager().SkillBattery);

        // This cap limits the list given to dropBat, and it uses the headroom of SkillBat. The cap
        // above fills dropBattery and uses the headroom of SkillBattery.
        int maxBonusBattery = Math.Min(Math.Min((bonus / 2), 10), 40 - GameData.GetManager().SkillBat);

        int maxBonusFieldVal = Math.Min(Math.Min(((bonus * 7) / 10), 10), 40 - GameData.GetManager().SkillFielder);

        // Running costs one point per level, so the bonus itself is the budget.
        int maxBonusRunVal = Math.Min(Math.Min(bonus, 10), 40 - GameData.GetManager().SkillRun);

        // ドロップダウンリスト上に表示する配分パラメーター値をリストにセット
        // Battery
        List<string> batteryBonuses = new List<string>();
        // Options run from 0 up to the cap, inclusive. If the cap is 0 or negative, the list holds
        // only "0" or is empty.
        for (int i = 0; i <= maxBonusBatVal; i++)
        {
            batteryBonuses.Add(i.ToString());
        }
        // Bat
        List<string> batBonuses = new List<string>();
        for (int i = 0; i <= maxBonusBattery; i++)
        {
            batBonuses.Add(i.ToString());
        }
        // Field
        List<string> fieldBonuses = new List<string>();
        for (int i = 0; i <= maxBonusFieldVal; i++)
        {
            fieldBonuses.Add(i.ToString());
        }
        // Run
        List<string> runBonuses = new List<string>();
        for (int i = 0; i <= maxBonusRunVal; i++)
        {
            runBonuses.Add(i.ToString());
        }

        // ドロップダウンリストメニュー全クリア
        dropBat.ClearOptions();
        // バットリストメニュー内項目追加
        dropBat.AddOptions(batBonuses);

        dropBattery.ClearOptions();
        dropBattery.AddOptions(batteryBonuses);

        dropFielder.ClearOptions();
        dropFielder.AddOptions(fieldBonuses);

        dropRun.ClearOptions();
        dropRun.AddOptions(runBonuses);
  	    
    }

    /// <summary>
    /// マネージャー情報を表示されるモードで表示
    /// </summary>
    /// <param name="manager">Manager.</param>
    public void ShowManagerInfo(Manager manager, int fieldNo = 0 , bool isTraining = false)
    {
        // ダイアログを最前面に移動
        GetComponent<WindowSort.WindowElement>().SetFront();
        // ダイアログの見た目をマネージャの場所に応じて変更
        SetPositionColor(fieldNo);
        // リーダー設定画面からの呼び出し用にテキスト切り替え
        if (isTraining == false)
        {
            subjectText.text = SUBJECT_DEFAULT;
            subjectText.fontSize = SUBJECT_DEFAULT_SIZE;
        }
        else
        {
            subjectText.text = SUBJECT_TRAINING;
            subjectText.fontSize = SUBJECT_TRAINING_SIZE;
        }


        // Info mode hides the bonus background, the dropdowns and the guard image, and puts the
        // ability values back at their original position.
        mode = DialogMode.Info;

        bonusBackGroundImageObj.SetActive(false);
        abilityValueTrs.localPosition = Vector2.zero;
        bonusObjectsParent.SetActive(false);
        dontTouchImageTrs.gameObject.SetActive(false);

        // マネージメント情報を表示するスプライトおよびテキスト設定
        dspBattingTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(manager.SkillBat));
        dspRunningTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(manager.SkillRun));
        dspBatteryTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(manager.SkillBattery));
        dspDefenseTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(manager.SkillFielder));       
        

        dspBattingTechValueText.text = manager.SkillBat.ToString("00");
        dspBattingTechValueText.color = GetColorForRank(Player.Ability40ToStr(manager.SkillBat));

        dspRunningTechValueText.text = manager.SkillRun.ToString("00");
        dspRunningTechValueText.color = GetColorForRank(Player.Ability40ToStr(manager.SkillRun));

        dspBatteryTechValueText.text = manager.SkillBattery.ToString("00");
        dspBatteryTechValueText.color = GetColorForRank(Player.Ability40ToStr(manager.SkillBattery));

        dspDefenseTechValueText.text = manager.SkillFielder.ToString("00");
        dspDefenseTechValueText.color = GetColorForRank(Player.Ability40ToStr(manager.SkillFielder));


        // 共通処理実行
        ShowManagerInfoCommon(manager);
    }

    /// <summary>
    /// マネージャー情報を表示する共通処理
    /// </summary>
    /// <param name="manager"></param>
    private void ShowManagerInfoCommon(Manager manager, int bonus = 0)
    {
        // 半角スペースを全角スペースに置き換えます。
        string name = manager.NameFullNamePlate;
        // Half-width spaces become full-width spaces before display and before the plate is
        // measured, so the width matches what is shown.
        name = name.Replace(' ', '　');
        dspText.text =  name;

        // 名前プレートの幅を入力された文字数で画像幅を調整
        namePlateImage.rectTransform.sizeDelta = 
            new Vector2(PLATE_SIDE_SPAN + GetFullWidthSpace(name) * PLATE_STR_SPAN, PLATE_HEIGHT);

        // Looks up a child named "dspCharacter" by name, so renaming that child breaks this line.
        transform.Find("dspCharacter").GetComponent<Text>().text = manager.CharacterString();    // 特長
        // Zero or negative values fall back to the first icon. Otherwise value n uses index n − 1.
        dspIdeaImage.sprite = ideaIcons[manager.Idea > 0 ? (manager.Idea - 1) : 0];                 // アイデア
        dspHumanNatureImage.sprite = humanNatureIcons[manager.Humanity > 0 ? (manager.Humanity - 1) : 0];// 人間性

        // 配置位置を更新
        if (!isFixed)
        {
            // A fixed dialog keeps the position it already has. Otherwise every show moves it to
            // the default spot.
            SetDialogPosition();
        }

        // GameObjectをアクティブに          
        SetSoundConfig();
        this.gameObject.SetActive(true);        
    }
    

    /// <summary>
    /// 画面の表示位置を親オブジェクトのサイズを基に設定
    /// </summary>
    public void SetDialogPosition()
    {
        // DialogPaneの親オブジェクト( ImageFieldPane )の縦・横の幅取得
        float parentsWidth = transform.parent.GetComponent<RectTransform>().rect.width;
        float parentsHeight = transform.parent.GetComponent<RectTransform>().rect.height;


        // 親の幅の1/5、高さの1/4の位置
        float X = parentsWidth / 5.0f;
        // The position is local, so it is measured from the parent's pivot. A 1000×800 parent puts
        // the dialog at (200, 200).
        float Y = parentsHeight / 4.0f;

         transform.localPosition = new Vector3( X, Y, 0.0f);
    }

    /// <summary>
    /// 閉じるボタンが押されたとき
    /// </summary>
    public void OnCloseButtonClicked()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 決定ボタンが押されたとき
    /// </summary>
    public void OnBtnDecideClicked()
    {
        // Checks the total cost of the current selections against the bonus given to
        // ShowManagerEditor. The dropdowns alone can't stop a combination that overspends.
        if (CalcNowBonus() > bonus)
        {
            // 現在のボーナスがオーバーしていた場合
            transform.parent.GetComponent<Main>().ModalPanel.MessageBox(
                null, "監督設定", "使用ボーナスがオーバーしています。",
                null, null, null, new UnityAction(NoFunction),false,"Ok",true,false
                );

            return;
        }

        // 最終確認メッセージ画面表示
        transform.parent.GetComponent<Main>().ModalPanel.MessageBox(
            null, "監督設定", "これでよろしいですか？",
            new UnityAction(SetAbility), new UnityAction(NoFunction), null, null, false, "YesNo", true, false
            );

    }

    /// <summary>
    /// 各種能力を設定
    /// </summary>
    private void SetAbility()
    {
        //配分ボーナスを各能力値に設定
        GameData.GetManager().SkillBattery += int.Parse(dropBattery.options[dropBattery.value].text);
        GameData.GetManager().SkillBat += int.Parse(dropBat.options[dropBat.value].text);
        GameData.GetManager().SkillFielder += int.Parse(dropFielder.options[dropFielder.value].text);
        GameData.GetManager().SkillRun += int.Parse(dropRun.options[dropRun.value].text);

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 機能なし
    /// </summary>
    private void NoFunction()
    {
        // Empty callback for message box buttons that should only close the message.
        return;
    }

    /// <summary>
    /// 現在選択されているステータスが利用しているボーナス値を算出します
    /// </summary>
    /// <returns>現在利用しているボーナス値</returns>
    public int CalcNowBonus()
    {
       // Battery and batting cost 2 per level, fielding costs 10/7 rounded up, and running costs
       // 1. Battery 2, bat 1, fielder 3 and run 4 cost 4 + 2 + ceil(4.29) = 5 + 4 = 15.
       return   0
                //バッテリー配分
                + Mathf.CeilToInt(int.Parse(dropBattery.options[dropBattery.value].text) * 2.0f)
                //バッティング配分
                + Mathf.CeilToInt(int.Parse(dropBat.options[dropBat.value].text) * 2.0f)
                //守備配分
                + Mathf.CeilToInt(int.Parse(dropFielder.options[dropFielder.value].text) * 10.0f / 7.0f)
                //走塁配分
                + Mathf.CeilToInt(int.Parse(dropRun.options[dropRun.value].text) * 1.0f)
                ;
    }

    /// <summary>
    /// ドロップダウンが変更された場合にボーナス値表示を更新します
    /// </summary>
    public void OnDropdownChanged()
    {
        // Runs whenever a dropdown changes, so the used-bonus figure always shows the current
        // selections.
        int nowBonus = CalcNowBonus();

        dspNowBonusText.text = nowBonus.ToString();
        // ボーナスの範囲を超えた場合はテキストを赤に変更
        if (bonus < nowBonus)
        {
            dspNowBonusText.color = BONUS_VALUE_OVER_COLOR;
        }
        else
        {
            dspNowBonusText.color = BONUS_VALUE_COLOR;
        }
    }

    /// <summary>
    /// ネームプレートフルスペース情報取得
    /// </summary>
    private float GetFullWidthSpace(string str)
    {
        float space = 0;

        for (int i = 0; i < str.Length; i++)
        {
            // Each character adds 1, then another 1 if it is full-width or 0.2 if it is not.
            // Halving the total gives 1 unit per full-width character and 0.6 per other character.
            space += 1.0f;
            if (StringUtil.IsFullWidthChar(str[i]))
            {
                space += 1.0f;
            }
            else
            {
                space += 0.2f;
            }
        }

        // For example, three full-width and two half-width characters give (6 + 2.4) / 2 = 4.2
        // units.
        return space / 2;
    }

    /// <summary>
    /// ランク情報Spriteを返す
    /// </summary>
    public Sprite GetSpriteForRank(string rankStr)
    {
        // Matches single upper-case letters exactly. Anything that isn't S to F, including null,
        // falls to the last sprite.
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

            default:
                return rankSprites[7];
        }
    }

    /// <summary>
    /// ランク情報Colorを返す
    /// </summary>
    private Color GetColorForRank(string rankStr)
    {
        // Uses the same letter mapping as GetSpriteForRank, with every other string getting the
        // grey G colour.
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

            default:
                return COLOR_RANK_G;
        }
    }

    /// <summary>
    /// この上でドラッグするとドラッグが終了してしまう透明なイメージオブジェクトの位置をリセットする
    /// ・位置は画面中央とする
    /// </summary>
    private void ResetDontTouchObjPos()
    {
        // イメージオブジェクトを画面中央に再設定
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);

        dontTouchImageTrs.position = new Vector2(rect.width / 2, rect.height / 2);
    }

    /// <summary>
    /// ネームプレートの背景色をポジションにより設定
    /// </summary>
    /// <param name="fieldNo"></param>
    public void SetPositionColor(int fieldNo)
    {
        Color color;

        // 1 is pitcher, 2 is catcher, 3 to 6 are infield and 7 to 9 are outfield. 10 gives a fully
        // transparent plate, and any other value, including the default 0, gets the manager
        // colour.
        switch (fieldNo)
        {
            case 1: color = COLOR_PITCHER; break;
            case 2: color = COLOR_CATCHER; break;
            case 3:
            case 4:
            case 5:
            case 6: color = COLOR_INFIELDER; break;
            case 7:
            case 8:
            case 9: color = COLOR_OUTFIELDER; break;
            case 10: color = Color.clear; break;
            default: color = COLOR_MANAGER; break;
        }

        namePlateImage.color = color;
    }

    /// <summary>
    /// ダイアログ固定をセットする
    /// </summary>
    /// <param name="isFixed"></param>
    public void SetFixed(bool isFixed)
    {
        // When true, the drag handlers do nothing and ShowManagerInfoCommon leaves the dialog's
        // position alone.
        this.isFixed = isFixed;
    }

    /// <summary>
    /// 閉じるボタンのアクティブ可否を設定する
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActiveCloseButton(bool isActive)
    {
        // Finds the close button by its child name "BtnClose", the same one ShowManagerEditor
        // hides.
        transform.Find("BtnClose").gameObject.SetActive(isActive);
    }
}
