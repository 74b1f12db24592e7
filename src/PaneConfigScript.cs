/*
 * Runs the settings window. Text fields and toggles write straight into the shared ConfigData
 * object, and each change redraws every widget and reapplies the sound settings. Closing the
 * window saves the settings through ConfigDao. Awake wires the listeners and then hides the panel,
 * so the window opens only through Show, which first copies the current ConfigData values into the
 * widgets. While RefreshView writes those values, the isRefreshing flag makes the toggle callbacks
 * return early, so the redraw does not feed back into the setters.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 設定ウィンドウ（音量、各種オン・オフ）。変更はすぐ反映し、閉じる時に保存する
/// </summary>
public class PaneConfigScript : MonoBehaviour
{
    /// <summary>
    /// Range that every volume setter clamps to. An entry of 150 is stored as 100, and RefreshView
    /// then writes "100" back into the field.
    /// </summary>
    private const int MIN_VOLUME = 0;
    private const int MAX_VOLUME = 100;

    /// <summary>
    /// Assigned in Awake, so it points to the most recently awakened window, even while that window
    /// is hidden.
    /// </summary>
    private static PaneConfigScript instance;

    public static PaneConfigScript Instance {
        get { return instance; }
    }

    [SerializeField]
    private InputField masterVolumeInput;
    [SerializeField]
    private InputField musicVolumeInput;
    [SerializeField]
    private InputField soundVolumeInput;
    [SerializeField]
    private Toggle masterOnToggle;
    [SerializeField]
    private Toggle musicOnToggle;
    [SerializeField]
    private Toggle soundOnToggle;
    [SerializeField]
    private Toggle musicOnlyInTournamentToggle;
    [SerializeField]
    private Toggle autoStopGameToggle;
    [SerializeField]
    private Toggle adviceOnToggle;
    [SerializeField]
    private Toggle tutorialOnToggle;
    [SerializeField]
    private Button closeButton;

    // 画面へ設定値を反映中はtrue（ウィジェットのイベントを無視する）
    private bool isRefreshing = false;

    void Awake()
    {
        instance = this;

        // Volumes are read from onEndEdit. Assigning InputField.text in RefreshView does not raise
        // that event, so these setters need no isRefreshing check. Text that is not a number falls
        // back to the stored volume, and the field is redrawn with that volume.
        masterVolumeInput.onEndEdit.AddListener(text => SetMasterVolume(ParseVolume(text, ConfigData.Instance.MasterVolume)));
        musicVolumeInput.onEndEdit.AddListener(text => SetMusicVolume(ParseVolume(text, ConfigData.Instance.MusicVolume)));
        soundVolumeInput.onEndEdit.AddListener(text => SetSoundVolume(ParseVolume(text, ConfigData.Instance.SoundVolume)));
        masterOnToggle.onValueChanged.AddListener(SetMasterOn);
        musicOnToggle.onValueChanged.AddListener(SetMusicOn);
        soundOnToggle.onValueChanged.AddListener(SetSoundOn);
        musicOnlyInTournamentToggle.onValueChanged.AddListener(SetMusicOnlyInTournament);
        autoStopGameToggle.onValueChanged.AddListener(SetAutoStopGame);
        adviceOnToggle.onValueChanged.AddListener(SetAdviceOn);
        tutorialOnToggle.onValueChanged.AddListener(SetTutorialOn);
        closeButton.onClick.AddListener(OnBtnCloseClicked);

        // Hidden straight after wiring so that Instance is already set while the window is closed.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 現在の設定値で設定ウィンドウを開く
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        // Redrawn on every open so the widgets match ConfigData even if it changed while the
        // window was closed.
        RefreshView();
    }

    /// <summary>
    /// 閉じるボタン。設定を保存して閉じる
    /// </summary>
    public void OnBtnCloseClicked()
    {
        // The setters change only ConfigData in memory, and this is the point where those values
        // are written out.
        new ConfigDao().SaveConfig();
        gameObject.SetActive(false);
    }

    public void SetMasterVolume(int volume)
    {
        // Out-of-range values are stored clamped, e.g. -5 becomes 0.
        ConfigData.Instance.MasterVolume = Mathf.Clamp(volume, MIN_VOLUME, MAX_VOLUME);
        OnConfigChanged();
    }

    public void SetMusicVolume(int volume)
    {
        ConfigData.Instance.MusicVolume = Mathf.Clamp(volume, MIN_VOLUME, MAX_VOLUME);
        OnConfigChanged();
    }

    public void SetSoundVolume(int volume)
    {
        ConfigData.Instance.SoundVolume = Mathf.Clamp(volume, MIN_VOLUME, MAX_VOLUME);
        OnConfigChanged();
    }

    public void SetMasterOn(bool isOn)
    {
        // RefreshView sets toggle.isOn, which fires onValueChanged when the value differs. This
        // guard stops that from re-entering OnConfigChanged in the middle of a redraw.
        if (isRefreshing) { return; }
        ConfigData.Instance.MasterOn = isOn;
        OnConfigChanged();
    }

    public void SetMusicOn(bool isOn)
    {
        if (isRefreshing) { return; }
        ConfigData.Instance.MusicOn = isOn;
        OnConfigChanged();
    }

    public void SetSoundOn(bool isOn)
    {
        if (isRefreshing) { return; }
        ConfigData.Instance.SoundOn = isOn;
        OnConfigChanged();
    }

    /// <summary>
    /// 大会中のみBGMを流す
    /// </summary>
    public void SetMusicOnlyInTournament(bool isOn)
    {
        if (isRefreshing) { return; }
        ConfigData.Instance.MusicOnlyInTournament = isOn;
        OnConfigChanged();
    }

    /// <summary>
    /// 試合の自動停止
    /// </summary>
    public void SetAutoStopGame(bool isOn)
    {
        if (isRefreshing) { return; }
        ConfigData.Instance.AutoStopGame = isOn;
        OnConfigChanged();
    }

    /// <summary>
    /// アドバイス表示
    /// </summary>
    public void SetAdviceOn(bool isOn)
    {
        if (isRefreshing) { return; }
        ConfigData.Instance.AdviceOn = isOn;
        OnConfigChanged();
    }

    /// <summary>
    /// チュートリアル表示
    /// </summary>
    public void SetTutorialOn(bool isOn)
    {
        if (isRefreshing) { return; }
        ConfigData.Instance.TutorialOn = isOn;
        OnConfigChanged();
    }

    /// <summary>
    /// Only checks that the text is an integer and does no range check, because the setters clamp.
    /// "abc" returns currentVolume, and "250" returns 250, which is later clamped to 100.
    /// </summary>
    private int ParseVolume(string text, int currentVolume)
    {
        int volume;
        if (!int.TryParse(text, out volume)) {
            return currentVolume;
        }
        return volume;
    }

    /// <summary>
    /// Every setter ends here, so any single change redraws the whole window and reapplies the BGM
    /// settings.
    /// </summary>
    private void OnConfigChanged()
    {
        RefreshView();
        RefreshSound();
    }

    /// <summary>
    /// 設定値を画面に反映する
    /// </summary>
    private void RefreshView()
    {
        // Raised for the whole block of widget writes and lowered only after the last toggle is
        // set.
        isRefreshing = true;
        ConfigData config = ConfigData.Instance;
        masterVolumeInput.text = config.MasterVolume.ToString();
        musicVolumeInput.text = config.MusicVolume.ToString();
        soundVolumeInput.text = config.SoundVolume.ToString();
        masterOnToggle.isOn = config.MasterOn;
        musicOnToggle.isOn = config.MusicOn;
        soundOnToggle.isOn = config.SoundOn;
        musicOnlyInTournamentToggle.isOn = config.MusicOnlyInTournament;
        autoStopGameToggle.isOn = config.AutoStopGame;
        adviceOnToggle.isOn = config.AdviceOn;
        tutorialOnToggle.isOn = config.TutorialOn;
        isRefreshing = false;
    }

    /// <summary>
    /// 開いているシーンのBGMと効果音に設定を反映する
    /// </summary>
    private void RefreshSound()
    {
        // BGM is muted when either the master switch or the music switch is off. Otherwise its
        // volume is MusicVolume/100*0.32, so a music volume of 50 gives 0.16 and 100 gives 0.32.
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.MusicOn)
        {
            StartSceneScript.Instance.AudioBgm.mute = true;
        }
        else
        {
            StartSceneScript.Instance.AudioBgm.mute = false;
            StartSceneScript.Instance.AudioBgm.volume = ConfigData.Instance.MusicVolume / 100.0f * 0.32f;
        }
        // The training scene's instance is tested with Unity's object truth check, so its sound is
        // refreshed only when that scene object exists.
        if (TrainingSceneScript.Instance)
        {
            TrainingSceneScript.Instance.RefreshSound();
        }
    }
}
