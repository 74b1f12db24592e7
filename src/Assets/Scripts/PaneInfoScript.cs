/*
 * Info menu pane whose buttons open the sibling manager or school pane, show the version in a
 * message box, or load the record scene in fielder or OB mode. Every button except version hides
 * this pane afterwards through ChangeActive.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PaneInfoScript : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSe;

    public void SetSoundConfig()
    {
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.SoundOn)
        {
            audioSe.mute = true;
        }
        else
        {
            audioSe.mute = false;
        }
        // Maps the 0-100 setting the same way as the file pane; for example, 50 gives 0.64.
        audioSe.volume = ConfigData.Instance.SoundVolume / 100f * 1.28f;
    }

    public void OnBtnManagerInfoClicked()
    {
        // The sibling pane is found by name under the same parent, moved to the local origin,
        // filled with data and only then activated.
        transform.parent.Find("PaneManager").localPosition = new Vector3(0, 0, 0);
        var manager = GameData.GetManager();
        transform.parent.Find("PaneManager").GetComponent<PaneManagerScript>().ShowManagerInfo(GameData.GetManager());
        transform.parent.Find("PaneManager").gameObject.SetActive(true);
        ChangeActive(false);
    }

    public void OnBtnSchoolInfoClicked()
    {
        transform.parent.Find("PaneSchool").localPosition = new Vector3(0, 0, 0);
        Manager manager = GameData.GetManager();
        transform.parent.Find("PaneSchool").GetComponent<PaneSchoolScript>().ShowSchoolData(GameData.GetMySchool());
        transform.parent.Find("PaneSchool").gameObject.SetActive(true);
        ChangeActive(false);
    }

    ///<summary>メッセージボックスにてゲームのバージョンを表示</summary>
    public void OnBtnVersionClicked()
    {
        Debug.Log("version:" + Application.version);
        transform.parent.GetComponent<Main>().ModalPanel.MessageBox(null, "バージョン情報", "兵法甲子園lite -聖地の名将-\n" +
            "Version." + Application.version, null, null, null, NoFunction, false);
    }

    private void NoFunction()
    {
    }

    public void OnBtnStudentList()
    {
        // Only when the previous scene was TrainingScene is SetTrainingDatasFromTmp called before
        // the record scene loads.
        if ("TrainingScene" == GameData.PreScene)
        {
            TrainingSceneScript.Instance.SetTrainingDatasFromTmp();
        }
        // The mode is stored in GameData before LoadScene, so the record scene can read it once it
        // opens.
        GameData.RecordSceneMode = RecordSceneScript.Mode.Fielder;
        SceneManager.LoadScene("RecordScene");
        ChangeActive(false);
    }

    public void OnBtnOBList()
    {
        if ("TrainingScene" == GameData.PreScene)
        {
            TrainingSceneScript.Instance.SetTrainingDatasFromTmp();
        }
        GameData.RecordSceneMode = RecordSceneScript.Mode.OBFielder;
        SceneManager.LoadScene("RecordScene");
        ChangeActive(false);
    }

    public void OnWindowCloseButtonClicked()
    {
        ChangeActive(false);
    }

    public void ChangeActive(bool toActive)
    {
        if (toActive)
        {
            // Activation reapplies the sound config, so volume changes made while the pane was
            // hidden take effect.
            SetSoundConfig();
        }
        gameObject.SetActive(toActive);
    }
}
