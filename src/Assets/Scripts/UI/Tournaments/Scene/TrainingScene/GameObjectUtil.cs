using UnityEngine;

/// <summary>
/// GameObject の操作.
/// </summary>
public static class GameObjectUtil
{
    /// <summary>
    /// リストの中身（子のオブジェクト）を全て破棄する
    /// </summary>
    public static void ClearListChild(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(parent.GetChild(i).gameObject);
        }
    }
}
