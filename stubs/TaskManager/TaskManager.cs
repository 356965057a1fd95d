// Stand-in for the task queue library: TaskManager.main.Start() gives a queue run as a coroutine on a hidden runner.
using UnityEngine;

public class TaskManager
{
    public static readonly TaskManager main = new TaskManager();

    private TaskManagerRunner _runner;

    /// <summary>
    /// The queue's steps are added after this returns; it begins on the next frame.
    /// </summary>
    public TaskQueue Start()
    {
        if (_runner == null)
        {
            GameObject go = new GameObject("_TaskManager");
            Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<TaskManagerRunner>();
        }

        TaskQueue queue = new TaskQueue();
        _runner.StartCoroutine(queue.Run());
        return queue;
    }
}

/// <summary>
/// The hidden MonoBehaviour that runs the queues' coroutines.
/// </summary>
public class TaskManagerRunner : MonoBehaviour
{
}
