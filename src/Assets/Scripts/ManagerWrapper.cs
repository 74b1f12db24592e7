using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 監督情報 ラッパー
/// </summary>
public class ManagerWrapper : Manager
{
    /// <summary>
    /// 選手データをかぶせる
    /// </summary>
    private ManagerWrapper(Player player)
    {
        this.player = player;
    }

    /// <summary>
    /// Stored as given. No Manager field is filled from this player here.
    /// </summary>
    Player player;
}
