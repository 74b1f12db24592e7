using System.Collections.Generic;

/// <summary>
/// 練習や試合で共通に使う処理.
/// </summary>
public static class GameUtil
{
    /// <summary>
    /// スランプ（イップス）から抜け出すかを判定し、抜け出すなら TmpSlumpVerocity を 1 にする
    /// （週末に TrainingSceneScript.CheckEscapeSlumpPlayers が解除する）。
    /// 確率は軽い練習（TrainingStrategy.CheckSlump のレベル1）と同じ 1/2。isSure なら必ず抜け出す。
    /// </summary>
    public static void CheckEscapeSlump(Player player, bool isSure)
    {
        if (!player.IsInSlump && !player.IsYips)
        {
            return;
        }
        if (isSure || UnityEngine.Random.Range(0, 4) > 1)
        {
            player.TmpSlumpVerocity = 1;
        }
    }

    /// <summary>
    /// 練習前の自校の選手の写し（練習結果で能力の変化を比べるため）
    /// </summary>
    public static List<Player> CreateTmpPlayerList()
    {
        List<Player> tmpPlayers = new List<Player>();
        foreach (Player player in GameData.GetMyPlayers())
        {
            tmpPlayers.Add(player.Clone());
        }
        return tmpPlayers;
    }
}
