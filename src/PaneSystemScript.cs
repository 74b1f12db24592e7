/*
 * Runs the system menu pane: save, load, return to the start scene, config and quit. Opening
 * another pane hides this one through ChangeActive(false), and ChangeActive(true) reapplies the
 * sound settings before showing it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PaneSystemScript : MonoBehaviour
{

    [SerializeField] private AudioSource audioSe = null;

    public void SetSoundConfig()
    {
        // Muted when the master switch or the sound switch is off. The volume is SoundVolume as a
        // percent times 1.28, so 50 gives 0.64.
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.SoundOn)
        {
            audioSe.mute = true;
        }
        else
        {
            audioSe.mute = false;
        }
        /*
         *  サウンドのボリューム指定
         *  ConfigData.Instance.SoundVolume / 100f * 1.28f;
         */
        audioSe.volume = (((float)ConfigData.Instance.SoundVolume) / 100f) * 1.28f;
    }

    public void OnBtnSaveClicked()
    {
        GameObject objSave = transform.parent.Find("PaneFile").gameObject;
        objSave.GetComponent<PaneFileScript>().Show();
        objSave.GetComponent<PaneFileScript>().InitSaveMode();
        ChangeActive(false);
        // TrainingSceneScript is notified only after the file pane has opened in save mode and
        // this pane is hidden.
        TrainingSceneScript.Instance.OnBtnSaveClick();
    }

    /// <summary>
    /// ローディングボタンのイベント処理
    /// </summary>
    public void OnBtnLoadClicked()
    {
        GameObject objLoad = transform.parent.Find("PaneFile").gameObject;
        objLoad.GetComponent<PaneFileScript>().Show();
        objLoad.GetComponent<PaneFileScript>().InitLoadMode();
        ChangeActive(false);
    }

    /// <summary>
    /// 最初のシーンに戻る用ボタンのイベント処理
    /// </summary>
    public void OnBtnStartClicked()
    {
        // The BGM object held by StartSceneScript is destroyed before StartScene is loaded by
        // name.
        Destroy(StartSceneScript.Instance.AudioBgm.gameObject);
        SceneManager.LoadScene("StartScene");
    }

    /// <summary>
    /// コンフィグボタンを押したときのイベント
    /// </summary>
    public void OnBtnConfigClicked()
    {
        PaneConfigScript.Instance.Show();
        ChangeActive(false);
    }

    /// <summary>
    /// ゲーム終了ボタンを押したときのイベント
    /// </summary>
    public void OnBtnCloseClicked()
    {
        // GameEnd is passed only as the first action; the other three action slots get
        // DummyMethod, so they do nothing.
        ModalPanel.Instance().MessageBox(null, "ゲーム終了", "ゲームを終了しますか?", new UnityEngine.Events.UnityAction(GameEnd), new UnityEngine.Events.UnityAction(DummyMethod), new UnityEngine.Events.UnityAction(DummyMethod), new UnityEngine.Events.UnityAction(DummyMethod), false, "YesNo", true, false);
    }
    private void GameEnd()
    {
        // Application.Quit has no effect when running in the editor.
        Application.Quit();
    }

    private void DummyMethod()
    {

    }
    /// <summary>
    /// ゲーム終了メッセージダイアログのクローズボタンが押された時のイベント
    /// </summary>
    public void OnBtnWindowClose()
    {
        // Closing the quit dialog also hides this pane.
        ChangeActive(false);
    }

    public void ChangeActive(bool toActive)
    {
        if (toActive)
        {
            SetSoundConfig();
        }

        gameObject.SetActive(toActive);
    }

}
