using UnityEngine;
using UnityEngine.UI;


public class Main : MonoBehaviour {
	private ModalPanel modalPanel;
	
	private PaneSystemScript paneSystem;
	private PaneInfoScript paneInfo;

	private GameObject paneFile;
	private GameObject paneMessage;

	void Start()
	{
		ModalPanel = ModalPanel.Instance();

		// Each pane is optional: a missing child leaves its field null and that pane is not set
		// up.
		var t = transform.Find("PaneSystem");
		if (t != null) {
			paneSystem = t.GetComponent<PaneSystemScript>();
			paneSystem.ChangeActive(false);
		}

		t = transform.Find("PaneInfo");
		if (t != null) {
			paneInfo = t.GetComponent<PaneInfoScript>();
			paneInfo.ChangeActive(false);
		}

		if (transform.Find("PaneFile") != null) {
			paneFile = transform.Find("PaneFile").gameObject;
			paneFile.SetActive(false);
		}
	}

	void Update() {
		// The component is fetched every frame, so adding or removing it at runtime switches the
		// Escape and Ctrl+S/L/C/E shortcuts on or off at once.
		TrainingSceneScript trainingSceneScript = transform.GetComponent<TrainingSceneScript>();
		if (trainingSceneScript != null && Input.GetKeyDown(KeyCode.Escape)) {
			if (!paneSystem.gameObject.activeSelf) {
				OnBtnSystemClicked();
			}
			else if (paneSystem != null) {
				paneSystem.ChangeActive(false);
			}
		}

		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
			var t = transform.Find("PaneSystem");
			if (t != null && trainingSceneScript != null) {
				paneSystem = t.GetComponent<PaneSystemScript>();
				if (Input.GetKeyDown(KeyCode.S)) {
					paneSystem.OnBtnSaveClicked();
				}
				if (Input.GetKeyDown(KeyCode.L)) {
					paneSystem.OnBtnLoadClicked();
				}
				if (Input.GetKeyDown(KeyCode.C)) {
					paneSystem.OnBtnConfigClicked();
				}
				if (Input.GetKeyDown(KeyCode.E)) {
					paneSystem.OnBtnCloseClicked();
				}
			}

			var t2 = transform.Find("PaneInfo");
			if (t2 != null && Input.GetKeyDown(KeyCode.I)) {
				var pi = t2.GetComponent<PaneInfoScript>();
				pi.ChangeActive(true);
			}
			if (Input.GetKeyDown(KeyCode.H)) {
				JumpToHelpPage();
			}
		}
	}

    public void OnBtnInfoClicked() {
		paneInfo.ChangeActive(true);
		paneSystem.ChangeActive(false);
	}
	public void OnBtnSystemClicked() {
		paneSystem.ChangeActive(true);
		paneInfo.ChangeActive(false);
	}

	public void OnMainPanelClicked()
	{
		if (paneSystem != null) {
			paneSystem.ChangeActive(false);
		}
		if (paneInfo != null) {
			paneInfo.ChangeActive(false);
		}
		// paneMessage is filled only through the PaneMessage property, so it stays null until
		// other code assigns it.
		if (paneMessage != null) {
			paneMessage.SetActive(false);
		}
	}

	public void JumpToHelpPage() {
		string path = "";
		// A help.html in the application's base directory is opened first; the online help page is
		// used only when that file is absent.
		path = System.AppDomain.CurrentDomain.BaseDirectory;
		if (System.IO.File.Exists(path + "/help.html")) {
			Application.OpenURL(path + "/help.html");
		} else {
			Application.OpenURL("http://baseball-help.example/game/baseball/help/training.html");
		}
	}

	public ModalPanel ModalPanel {
		get {
			return modalPanel;
		}
		set {
			modalPanel = value;
		}
	}
	
	public GameObject PaneMessage {
		get {
			return paneMessage;
		}
		set {
			paneMessage = value;
		}
	}
}
