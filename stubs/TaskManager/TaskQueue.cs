// Stand-in for the task queue library's TaskQueue: actions and game-time waits run in order over the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaskQueue
{
    // Each step is an Action or a float wait in seconds.
    private readonly Queue<object> _steps = new Queue<object>();
    private bool _stopped;

    public TaskQueue Then(Action action)
    {
        _steps.Enqueue(action);
        return this;
    }

    public TaskQueue ThenWaitFor(float seconds)
    {
        _steps.Enqueue(seconds);
        return this;
    }

    /// <summary>
    /// No further step runs, including when called from one of this queue's own actions.
    /// </summary>
    public TaskQueue Stop()
    {
        _stopped = true;
        return this;
    }

    internal IEnumerator Run()
    {
        yield return null;
        while (!_stopped && _steps.Count > 0)
        {
            object step = _steps.Dequeue();
            if (step is Action action)
            {
                action();
            }
            else
            {
                yield return new WaitForSeconds((float)step);
            }
        }
    }
}
