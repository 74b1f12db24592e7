/*
 * Places four chart vertices by anchoredPosition on their axes: pitching up, batting right,
 * defence down and running left. Each vertex sits at radius × clamp(value, 0, 40) / 40 from its
 * anchor. For example, with radius 100, a value of 30 gives 75 and a value of 50 is clamped to
 * give 100.
 */
using UnityEngine;

/// <summary>
/// 学校の実力（投手・打撃・守備・走塁）のレーダーチャート。
/// 各頂点を中心から能力値（0～40）に比例した位置に置く。
/// </summary>
public class RadarChart : MonoBehaviour
{
    /// <summary>
    /// 能力値の上限（Player.Ability40ToStrの尺度）
    /// </summary>
    private const float MAX_VALUE = 40f;

    /// <summary>
    /// 能力値が上限の時の中心からの距離
    /// </summary>
    [SerializeField]
    private float radius = 100f;

    [SerializeField]
    private RectTransform pitchingPoint;   // 上
    [SerializeField]
    private RectTransform battingPoint;    // 右
    [SerializeField]
    private RectTransform defencePoint;    // 下
    [SerializeField]
    private RectTransform runningPoint;    // 左

    /// <summary>
    /// 能力値でチャートを描き直す
    /// </summary>
    public void Init(int pitching, int batting, int defence, int running)
    {
        pitchingPoint.anchoredPosition = new Vector2(0f, GetLength(pitching));
        battingPoint.anchoredPosition = new Vector2(GetLength(batting), 0f);
        defencePoint.anchoredPosition = new Vector2(0f, -GetLength(defence));
        runningPoint.anchoredPosition = new Vector2(-GetLength(running), 0f);
    }

    private float GetLength(int value)
    {
        // Negative values collapse to the anchor, and values above 40 stay on the outer ring.
        return radius * Mathf.Clamp(value, 0f, MAX_VALUE) / MAX_VALUE;
    }
}
