/*
 * Runs the title screen. On start it loads saved settings, or defaults if loading fails, applies
 * them to the music and sound-effect speakers, and tags the music player for this scene. It then
 * waits for texture initialisation before removing the black cover. The isTextureLoaded flag is
 * set only inside the texture callback and gates the three button handlers, so presses before
 * loading finishes do nothing. A static reference to the running instance is exposed to other
 * code.
 */
using branenia.datAccess;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartSceneScript : MonoBehaviour
{
    [SerializeField]
    PaneFileScript paneFile;

    bool isTextureLoaded = false;

    // フロント用黒用イメージ
    [SerializeField]
    Image frontBlackImage;

    [SerializeField]
    AudioSource audioBgm;
    [SerializeField]
    AudioSource audioSe;

    // インスタンス
    private static StartSceneScript instance;

    // Use this for initialization
    async void Start()
    {
        // Set in Start rather than Awake, so Instance stays null until this object's Start has
        // run.
        instance = this;

        ConfigDao configDao = new ConfigDao();
        if (!configDao.LoadConfig())
        {
            ConfigData.Instance.ToDafault();
        }
        // The stored music volume is a 0–100 percentage scaled down to at most 0.32; for example
        // 50 gives 0.5 × 0.32 = 0.16.
        audioBgm.volume = ConfigData.Instance.MusicVolume / 100f * 0.32f;
        // BGMのon/off
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.MusicOn)
        {
            audioBgm.mute = true;
        }
        else
        {
            audioBgm.mute = false;
        }
        // 効果音のon/off
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.SoundOn)
        {
            this.audioSe.mute = true;
        }
        else
        {
            audioSe.mute = false;
        }
        // Sound effects use a larger factor: 50 gives 0.64, and 100 gives 1.28, which is past the
        // 0–1 range AudioSource.volume uses.
        audioSe.volume = ConfigData.Instance.SoundVolume / 100f * 1.28f;

        this.audioBgm.gameObject.GetComponent<SoundManager>().BgmSceneCategory = SoundManager.SceneCategory.StartScene;

        // Start suspends here. The callback runs once textures are initialised, and only then is
        // the cover hidden and are the buttons enabled.
        await TextureChanger.Instance.InitTexture(() =>
        {
            // テクスチャを書き直し
            TextureChanger.Instance.ResetIsMeshConfiged();
            frontBlackImage.gameObject.SetActive(false);
            isTextureLoaded = true;
        });
    }


    public static StartSceneScript Instance
    {
        get
        {
            return instance;
        }

    }

    // BGMスピーカー取得
    public AudioSource AudioBgm
    {
        set
        {
            this.audioBgm = value;
        }
        get
        {
            return this.audioBgm;
        }
    }

    /**
     * 初期スタート時ボタン押下処理
     */
    public void OnBtnInitialStart()
    {
        // テクスチャロードが終わっていなければ何もしない
        if (!isTextureLoaded)
        {
            return;
        }

        SceneManager.LoadScene("InitialScene");
    }

    /**
     * ロードスタート時ボタン押下処理
     */
    public void OnBtnLoadStart()
    {
        // テクスチャロードが終わっていなければ何もしない
        if (!isTextureLoaded)
        {
            return;
        }

        // The file pane is shown before it is switched into load mode.
        this.paneFile.Show();
        this.paneFile.InitLoadMode();
    }

    /**
     * ゲーム終了ボタン押下処理
     */
    public void OnBtnGameEnd()
    {
        // テクスチャロードが終わっていなければ何もしない
        if (!isTextureLoaded)
        {
            return;
        }

        Application.Quit();
    }
}
