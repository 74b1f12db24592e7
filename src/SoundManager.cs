using UnityEngine;

/// <summary>
/// BGM の AudioSource に付けて、シーンをまたいで BGM を鳴らし続ける.
/// 今どのシーンの BGM を鳴らしているかを覚えておき、同じ曲を頭から鳴らし直さないようにする。
/// （タイトルに戻る時は呼び出し側がこのオブジェクトを破棄する）
/// </summary>
public class SoundManager : MonoBehaviour
{
    public enum SceneCategory
    {
        StartScene,
        InitialScene,
        TrainingScene,
        ArrangeScene,
        Other,
    }

    /// <summary>
    /// 今鳴らしている BGM のシーン
    /// </summary>
    public SceneCategory BgmSceneCategory { get; set; }

    void Awake()
    {
        // DontDestroyOnLoad はルートのオブジェクトにしか効かないので、親から外してから残す
        transform.SetParent(null);
        DontDestroyOnLoad(gameObject);
    }
}
