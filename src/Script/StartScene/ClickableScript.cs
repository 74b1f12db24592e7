/*
 * One row of a save-file list: Init shows the file name cut to 15 characters and a date, and the
 * two buttons forward to callbacks from AddTouchCallbacks, passing the full name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickableScript : MonoBehaviour {
	/// <summary>
	/// Colour the view button takes when this row is selected.
	/// </summary>
	private readonly Color HI_LIGHT_COLOR = new Color(0.54f,1f,0.89f);
	private const int MAX_VIEW_FILENAME = 15;
	[SerializeField] private Text dspFileNameText;
	private string fileName;
	[SerializeField] private Text dspDateText;

	//データ画面表示・データファイル削除ボタン
	[SerializeField]
	private Button dataViewButton;
	[SerializeField]
	private Button dataRemoveButton;

	private TouchDelegate _dataViewButtonDelegate;
	private System.Action _dataRemoveButtonAction;

	/// <summary>
	/// The listeners read the callback fields at click time, so callbacks registered after Start
	/// are still used.
	/// </summary>
	void Start() {
		dataViewButton.onClick.AddListener(() => OnDataViewTouch());
		dataRemoveButton.onClick.AddListener(() => OnRemoveTouch());
	}

	/// <summary>
	/// ボタン押下時のコールバック登録
	/// </summary>
	public void AddTouchCallbacks(TouchDelegate dataViewDelegate, System.Action dataRemoveAction) {
		// Replaces any earlier callbacks; a null one is skipped at click time.
		_dataViewButtonDelegate = dataViewDelegate;
		_dataRemoveButtonAction = dataRemoveAction;
	}

	/// <summary>
	/// データ表示ボタンの処理
	/// </summary>
	public void OnDataViewTouch() {
		_dataViewButtonDelegate?.Invoke(fileName);
		ChangeButtonColor(true);
	}

	/// <summary>
	/// データ削除ボタンの処理
	/// </summary>
	public void OnRemoveTouch() {
		// The view callback gets the file name first, since the remove action takes no argument.
		_dataViewButtonDelegate?.Invoke(fileName);
		_dataRemoveButtonAction?.Invoke();
		ChangeButtonColor(true);
	}

	public void Init(string fileName, string dateTime) {
		// At most 15 characters are shown, so a 20-character name shows its first 15, while
		// fileName keeps it whole for the callbacks.
		dspFileNameText.text = fileName.Substring(0,Mathf.Clamp(fileName.Length,1,MAX_VIEW_FILENAME));
		this.fileName = fileName;
		dspDateText.text = dateTime;
	}

	public void ChangeButtonColor(bool isHiLight) {
		// Only the view button changes colour; nothing in this class passes false, so the caller
		// resets it.
		if( !isHiLight ) {
			dataViewButton.image.color = Color.white;
		} else {
			dataViewButton.image.color = HI_LIGHT_COLOR;
		}
	}

}
