/*
 * Lazily created singleton that keeps a list of pending tasks. AddTask records a task and returns
 * a wrapper that removes it from the list when it ends; CheckAwaitLoadScene waits for the recorded
 * tasks before loading a scene.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

/// <summary>
/// 実行中の非同期処理（テクスチャの読み込みなど）を覚えておき、終わるのを待ってからシーンを切り替える.
/// </summary>
public class RunningAsyncTasks
{
    private static RunningAsyncTasks instance;

    private readonly List<Task> runningTasks = new List<Task>();

    public static RunningAsyncTasks Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RunningAsyncTasks();
            }
            return instance;
        }
    }

    /// <summary>
    /// 非同期処理を登録する. 返り値はその処理が終わって登録が外れるまでのタスク.
    /// </summary>
    public Task AddTask(Task task)
    {
        runningTasks.Add(task);
        return RemoveOnCompleted(task);
    }

    private async Task RemoveOnCompleted(Task task)
    {
        try
        {
            await task;
        }
        finally
        {
            // In finally, so a faulted or cancelled task is also removed.
            runningTasks.Remove(task);
        }
    }

    /// <summary>
    /// 実行中の非同期処理を全て待ってから、onBeforeLoad を実行してシーンを読み込む.
    /// </summary>
    public async void CheckAwaitLoadScene(string sceneName, System.Action onBeforeLoad = null)
    {
        // Waits on a copy of the list taken now; tasks added later are not waited for.
        await Task.WhenAll(runningTasks.ToArray());
        onBeforeLoad?.Invoke();
        SceneManager.LoadScene(sceneName);
    }
}
