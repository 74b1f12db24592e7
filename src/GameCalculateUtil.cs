using UnityEngine;

/// <summary>
/// 試合の計算に使う位置や相性.
/// 位置は本塁を原点に、x 軸が一塁線、y 軸が三塁線の向き（DiamondView.LocationToLocalPosition が 45 度回して画面に置く）、
/// 単位はメートル相当（打球の飛距離 flyDistance と同じ）。
/// </summary>
public static class GameCalculateUtil
{
    /// <summary>塁間</summary>
    private const float BASE_DISTANCE = 27.43f;
    /// <summary>本塁から投手板まで</summary>
    private const float PITCHER_DISTANCE = 18.44f;

    /// <summary>
    /// 打球方向の数（BattingControler: 0 が一塁線、21 が三塁線、10.5 がセンター）
    /// </summary>
    private const int MAX_DIRECTION = 21;

    /// <summary>
    /// 塁の位置. 0 と 4 は本塁、1 一塁、2 二塁、3 三塁.
    /// </summary>
    public static Vector2 GetBaseLocation(int baseNo)
    {
        switch (baseNo)
        {
            case 1:
                return new Vector2(BASE_DISTANCE, 0);
            case 2:
                return new Vector2(BASE_DISTANCE, BASE_DISTANCE);
            case 3:
                return new Vector2(0, BASE_DISTANCE);
            default:
                return Vector2.zero;
        }
    }

    /// <summary>
    /// 守備位置（1 投 2 捕 3 一 4 二 5 三 6 遊 7 左 8 中 9 右）の定位置.
    /// 方向は BattingControler.GetBasePositionDirection の左右打者の中間、深さは打球の捕られる距離に合わせる
    /// （内野のゴロは 60 まで、外野の打球は 60〜75 あたりで捕られ、95 以上が本塁打）。
    /// </summary>
    public static Vector2 GetPositionLocation(int position)
    {
        switch (position)
        {
            case 1:
                return ToLocation(MAX_DIRECTION / 2f, PITCHER_DISTANCE);
            case 2:
                return new Vector2(-1f, -1f);
            case 3:
                return ToLocation(1f, 31f);
            case 4:
                return ToLocation(6f, 40f);
            case 5:
                return ToLocation(20f, 31f);
            case 6:
                return ToLocation(15f, 40f);
            case 7:
                return ToLocation(17f, 65f);
            case 8:
                return ToLocation(MAX_DIRECTION / 2f, 68f);
            case 9:
                return ToLocation(4f, 65f);
            default:
                return Vector2.zero;
        }
    }

    /// <summary>
    /// 打球の落ちた（捕られた）位置. direction は 0（一塁線）〜21（三塁線）、flyDistance は本塁からの距離.
    /// 距離がない（-1）時は本塁.
    /// </summary>
    public static Vector2 GetBallLocation(int direction, int flyDistance)
    {
        if (flyDistance <= 0)
        {
            return Vector2.zero;
        }
        return ToLocation(Mathf.Clamp(direction, 0, MAX_DIRECTION), flyDistance);
    }

    /// <summary>
    /// 方向（0〜21 で 90 度）と本塁からの距離を位置にする
    /// </summary>
    private static Vector2 ToLocation(float direction, float distance)
    {
        double radian = direction / MAX_DIRECTION * System.Math.PI / 2;
        return new Vector2((float)(distance * System.Math.Cos(radian)), (float)(distance * System.Math.Sin(radian)));
    }

    /// <summary>
    /// 練習リーダーと生徒の相性（ハートの数）.
    /// 性格 0 王様 1 軍人 2 学者 3 職人: 王様は軍人に、軍人は学者に、学者は職人に、職人は王様に従いやすい（2）、
    /// 同じ性格はやや良い（1）、正反対（王様と学者、軍人と職人）はやや悪い（-1）、逆向きは悪い（-2）。
    /// TrainingStrategy.GetLeadCompatiEffect と同じ分け方。リーダー自身には出さない（0）。
    /// </summary>
    public static int GetLeadMatching(Person leader, Player player)
    {
        if (leader == player)
        {
            return 0;
        }
        int diff = leader.Character - player.Character;
        if (diff == 0)
        {
            return 1;
        }
        if (diff == 1 || diff == -3)
        {
            return 2;
        }
        if (diff == -1 || diff == 3)
        {
            return -2;
        }
        return -1;
    }
}
