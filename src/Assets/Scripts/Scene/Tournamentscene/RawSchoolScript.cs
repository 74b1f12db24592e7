/*
 * Name plate for a school that also acts as a button. Init sets the name, sizes the font, and
 * clears selection and darkening. A tap calls Select, which clears selection on every other active
 * plate, marks this one, and shows the school's data in the panel that matches Mode. Colours are
 * recomputed from the two flags whenever either one changes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 学校のネームプレート（トーナメント表・学校リスト）。
/// タッチすると選択状態になり、モードに応じた処理をする。
/// </summary>
public class RawSchoolScript : MonoBehaviour
{
    /// <summary>
    /// タッチ時の動作
    /// </summary>
    public enum TouchMode
    {
        /// <summary>ライバル校選択（トーナメント表）：学校情報を表示する</summary>
        SelectRival = 0,
        /// <summary>練習試合の申込先選択：学校情報を表示して申込の可否を確認する</summary>
        SelectList,
        /// <summary>ゲーム開始時の学校選択：初期設定中の学校にする</summary>
        SelectInitSchool
    }

    private readonly Color COLOR_TEXT_NORMAL = Color.black;
    private readonly Color COLOR_TEXT_SELECTED = Color.red;
    private readonly Color COLOR_TEXT_DARKEN = new Color(0.5f, 0.5f, 0.5f);
    private readonly Color COLOR_PLATE_NORMAL = Color.white;
    private readonly Color COLOR_PLATE_DARKEN = new Color(0.6f, 0.6f, 0.6f);

    // 学校名の表示サイズ
    private const int FONT_SIZE = 32;
    /// <summary>
    /// Names up to this many characters use the full size.
    /// </summary>
    private const int FONT_SIZE_FIT_LENGTH = 6;
    private const int FONT_SIZE_STEP = 4;

    private Button button;
    private Image plateImage;

    /// <summary>
    /// Selection and darkening are independent; RefreshColor combines them.
    /// </summary>
    private bool isSelected = false;
    private bool isDarken = false;

    /// <summary>
    /// Set only by the start-of-game Init and used only in SelectInitSchool mode.
    /// </summary>
    private InitialConfig.SchoolDialogConfig schoolDialogConfig;
    private string managerNameFirst;
    private string managerNameLast;

    public School School { get; set; }

    public TouchMode Mode { get; set; }

    void Awake()
    {
        // プレート自体がボタン
        button = GetComponent<Button>();
        plateImage = GetComponent<Image>();
        // The plate's own Button runs Select on click.
        button.onClick.AddListener(() => Select());
    }

    /// <summary>
    /// トーナメント表用の初期化
    /// </summary>
    public void Init(School school)
    {
        School = school;
        // Tournament plates always start in SelectRival.
        Mode = TouchMode.SelectRival;
        isSelected = false;
        isDarken = false;
        SetNameText(school.Name);
        RefreshColor();
    }

    /// <summary>
    /// ゲーム開始時の学校リスト用の初期化
    /// </summary>
    public void Init(InitialConfig.SchoolDialogConfig config, School school, TouchMode mode, string managerNameFirst, string managerNameLast)
    {
        // The base Init runs first and sets Mode to SelectRival, which the given mode then
        // replaces.
        Init(school);
        schoolDialogConfig = config;
        Mode = mode;
        this.managerNameFirst = managerNameFirst;
        this.managerNameLast = managerNameLast;
    }

    /// <summary>
    /// 学校名の長さに合わせて文字サイズを変える
    /// </summary>
    public void ResizeText()
    {
        Text text = GetNameText();
        int length = text.text.Length;
        if (length <= FONT_SIZE_FIT_LENGTH)
        {
            text.fontSize = FONT_SIZE;
        }
        else
        {
            // Each character past six takes four points off: an 8-character name gets 32 - 4 × 2 =
            // 24.
            text.fontSize = FONT_SIZE - FONT_SIZE_STEP * (length - FONT_SIZE_FIT_LENGTH);
        }
    }

    /// <summary>
    /// 敗退した学校として暗く表示する
    /// </summary>
    public void ToDarken()
    {
        isDarken = true;
        RefreshColor();
    }

    /// <summary>
    /// この学校を選択し（他の選択は解除）、モードに応じた処理をする
    /// </summary>
    public void Select()
    {
        // A plate without a school ignores taps.
        if (School == null)
        {
            return;
        }
        // Other plates are cleared first so only this one shows as selected.
        DeselectAll(this);
        isSelected = true;
        RefreshColor();

        switch (Mode)
        {
            case TouchMode.SelectInitSchool:
                // Records the choice on the initial scene before showing its details.
                InitialSceneScript.Instance.TmpSchool = School;
                schoolDialogConfig.gameObject.SetActive(true);
                schoolDialogConfig.ShowTmpSchoolData(School, managerNameFirst, managerNameLast);
                break;
            case TouchMode.SelectList:
                PaneSchoolListScript paneSchoolList = FindObjectOfType<PaneSchoolListScript>();
                paneSchoolList.SelectedSchool = School;
                // The details panel is the sibling named "PaneSchool" under the list's parent.
                PaneSchoolScript paneSchool = paneSchoolList.transform.parent.Find("PaneSchool").GetComponent<PaneSchoolScript>();
                paneSchool.ShowSchoolData(School);
                // Lets the list check whether a game with this school can be requested.
                paneSchoolList.CheckGameEnable(School);
                break;
            // SelectRival and any other mode show the data in the single tournament panel.
            default:
                PaneSchoolScript.Instance.ShowSchoolData(School);
                break;
        }
    }

    /// <summary>
    /// 選択を解除する
    /// </summary>
    public void Deselect()
    {
        isSelected = false;
        RefreshColor();
    }

    /// <summary>
    /// 表示中の全ての学校プレートの選択を解除する
    /// </summary>
    /// <param name="except">解除しないプレート（nullなら全て解除）</param>
    public void DeselectAll(RawSchoolScript except)
    {
        // Only active plates are found, so plates on hidden objects keep their selection.
        foreach (RawSchoolScript raw in FindObjectsOfType<RawSchoolScript>())
        {
            if (raw != except)
            {
                raw.Deselect();
            }
        }
    }

    public bool GetIsSelected()
    {
        return isSelected;
    }

    private Text GetNameText()
    {
        return transform.Find("Text").GetComponent<Text>();
    }

    private void SetNameText(string name)
    {
        GetNameText().text = name;
        ResizeText();
    }

    private void RefreshColor()
    {
        // Selected red text wins over darkened grey.
        if (isSelected)
        {
            GetNameText().color = COLOR_TEXT_SELECTED;
        }
        else if (isDarken)
        {
            GetNameText().color = COLOR_TEXT_DARKEN;
        }
        else
        {
            GetNameText().color = COLOR_TEXT_NORMAL;
        }
        // The plate tint follows darkening alone, so a selected eliminated school shows red text
        // on a grey plate.
        plateImage.color = isDarken ? COLOR_PLATE_DARKEN : COLOR_PLATE_NORMAL;
    }
}
