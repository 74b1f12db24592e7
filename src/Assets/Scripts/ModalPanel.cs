/*
 * Scene-wide message box with Yes, No, Cancel and OK buttons. Awake looks up the child widgets by
 * name, wires each button to a handler and hides the box; MessageBox decides which buttons appear,
 * stores their callbacks and shows the box. A click closes the box and clears every callback
 * before running the chosen one, so that callback can open the next box.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 汎用メッセージボックス（はい／いいえ／キャンセル／OK）
/// </summary>
public class ModalPanel : MonoBehaviour
{
    /// <summary>
    /// ボタン構成「はい・いいえ」
    /// </summary>
    private const string BUTTON_YES_NO = "YesNo";

    /// <summary>
    /// Cached by Instance on first lookup.
    /// </summary>
    private static ModalPanel modalPanel;

    /// <summary>
    /// メッセージボックス本体。タイトル・本文・アイコン・各ボタンはこの下にある
    /// </summary>
    [SerializeField]
    private GameObject modalPanelObject;

    private Text titleText;
    private Text messageText;
    private Image iconImage;
    private Button yesButton;
    private Button noButton;
    private Button cancelButton;
    private Button okButton;
    private Text okButtonText;
    private Toggle checkToggle;

    private Color titleDefaultColor;

    private UnityAction yesAction;
    private UnityAction noAction;
    private UnityAction cancelAction;
    private UnityAction okAction;

    public GameObject ModalPanelObject {
        get { return modalPanelObject; }
    }

    /// <summary>
    /// シーン上のメッセージボックスを返す
    /// </summary>
    public static ModalPanel Instance()
    {
        // Unity's overloaded bool test is also false for a destroyed component, so a stale cache
        // triggers a new search.
        if (!modalPanel)
        {
            modalPanel = FindObjectOfType<ModalPanel>();
            if (!modalPanel)
            {
                Debug.LogError("シーンにModalPanelがありません。");
            }
        }
        return modalPanel;
    }

    void Awake()
    {
        Transform panel = modalPanelObject.transform;
        // These child names must match the panel's hierarchy; a missing child makes Find return
        // null and the GetComponent call throws.
        titleText = panel.Find("Title").GetComponent<Text>();
        messageText = panel.Find("Message").GetComponent<Text>();
        iconImage = panel.Find("Icon").GetComponent<Image>();
        yesButton = panel.Find("BtnYes").GetComponent<Button>();
        noButton = panel.Find("BtnNo").GetComponent<Button>();
        cancelButton = panel.Find("BtnCancel").GetComponent<Button>();
        okButton = panel.Find("BtnOk").GetComponent<Button>();
        okButtonText = panel.Find("BtnOk/Text").GetComponent<Text>();
        checkToggle = panel.Find("CheckToggle").GetComponent<Toggle>();
        // Remembered so a later non-error box restores the title colour after a red error title.
        titleDefaultColor = titleText.color;

        yesButton.onClick.AddListener(OnBtnYesClicked);
        noButton.onClick.AddListener(OnBtnNoClicked);
        cancelButton.onClick.AddListener(OnBtnCancelClicked);
        okButton.onClick.AddListener(OnBtnOkClicked);

        // Hidden at start; only MessageBox shows it.
        modalPanelObject.SetActive(false);
    }

    /// <summary>
    /// メッセージボックスを表示する。
    /// okTextが"YesNo"なら「はい」「いいえ」、それ以外の文字列ならその文字のOKボタンだけを出す。
    /// 省略時は渡されたイベントのあるボタンを出す。
    /// </summary>
    /// <param name="iconImage">アイコン（nullなら非表示）</param>
    /// <param name="title">タイトル</param>
    /// <param name="message">本文</param>
    /// <param name="yesEvent">「はい」で実行する処理</param>
    /// <param name="noEvent">「いいえ」で実行する処理</param>
    /// <param name="cancelEvent">「キャンセル」で実行する処理</param>
    /// <param name="okEvent">「OK」で実行する処理</param>
    /// <param name="isError">エラー表示（タイトルを赤字にする）</param>
    /// <param name="okText">ボタン構成（"YesNo"）またはOKボタンの文字</param>
    /// <param name="isCheckToggleOn">チェックボックスの初期状態</param>
    /// <param name="isShowCheckToggle">チェックボックスを表示するか</param>
    public void MessageBox(Sprite iconImage, string title, string message,
        UnityAction yesEvent, UnityAction noEvent,
        UnityAction cancelEvent = null, UnityAction okEvent = null,
        bool isError = false, string okText = null,
        bool isCheckToggleOn = true, bool isShowCheckToggle = false)
    {
        bool showYes, showNo, showCancel, showOk;
        // Exactly "YesNo" shows only Yes and No, whatever callbacks were passed.
        if (okText == BUTTON_YES_NO)
        {
            showYes = true;
            showNo = true;
            showCancel = false;
            showOk = false;
        }
        else if (okText != null)
        {
            showYes = false;
            showNo = false;
            showCancel = false;
            showOk = true;
        }
        else
        {
            // With no okText, a button appears for each callback given, and OK is forced when none
            // is so the box can always be closed; e.g. all null shows only OK.
            showYes = yesEvent != null;
            showNo = noEvent != null;
            showCancel = cancelEvent != null;
            showOk = okEvent != null || (!showYes && !showNo && !showCancel);
        }

        this.iconImage.sprite = iconImage;
        this.iconImage.gameObject.SetActive(iconImage != null);
        titleText.text = title;
        titleText.color = isError ? Color.red : titleDefaultColor;
        messageText.text = message;

        // Callbacks of hidden buttons are dropped so they cannot fire.
        yesAction = showYes ? yesEvent : null;
        noAction = showNo ? noEvent : null;
        cancelAction = showCancel ? cancelEvent : null;
        okAction = showOk ? okEvent : null;

        yesButton.gameObject.SetActive(showYes);
        noButton.gameObject.SetActive(showNo);
        cancelButton.gameObject.SetActive(showCancel);
        okButton.gameObject.SetActive(showOk);
        // Falls back to "Ok" when okText is null.
        okButtonText.text = okText ?? "Ok";

        // The toggle state is reset on every call, even when the toggle is hidden.
        checkToggle.isOn = isCheckToggleOn;
        checkToggle.gameObject.SetActive(isShowCheckToggle);

        modalPanelObject.SetActive(true);
    }

    /// <summary>
    /// メッセージボックスが表示中か
    /// </summary>
    public bool IsPanelActive()
    {
        return modalPanelObject.activeSelf;
    }

    /// <summary>
    /// 「はい」ボタン
    /// </summary>
    public void OnBtnYesClicked()
    {
        Choose(yesButton, yesAction);
    }

    /// <summary>
    /// 「いいえ」ボタン
    /// </summary>
    public void OnBtnNoClicked()
    {
        Choose(noButton, noAction);
    }

    /// <summary>
    /// 「キャンセル」ボタン
    /// </summary>
    public void OnBtnCancelClicked()
    {
        Choose(cancelButton, cancelAction);
    }

    /// <summary>
    /// 「OK」ボタン
    /// </summary>
    public void OnBtnOkClicked()
    {
        Choose(okButton, okAction);
    }

    /// <summary>
    /// 押されたボタンの処理を、パネルを閉じてから実行する（処理中に次のメッセージボックスを開けるように）
    /// </summary>
    private void Choose(Button button, UnityAction action)
    {
        // Ignores clicks when the box is closed or the button is hidden, e.g. a second click after
        // the box has already closed.
        if (!modalPanelObject.activeSelf || !button.gameObject.activeSelf)
        {
            return;
        }
        ClosePanel();
        // Runs after ClosePanel, so the action may call MessageBox again without its new buttons
        // being hidden or its callbacks cleared.
        action?.Invoke();
    }

    private void ClosePanel()
    {
        // Cleared so a later click cannot rerun the previous box's callbacks.
        yesAction = null;
        noAction = null;
        cancelAction = null;
        okAction = null;
        modalPanelObject.SetActive(false);
    }
}
