// Stand-in for NGUI's EventDelegate: calls a parameterless (possibly private) method of a target by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    private readonly MonoBehaviour _target;
    private readonly Action _action;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        MethodInfo method = target.GetType().GetMethod(methodName,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (method == null)
        {
            throw new ArgumentException(target.GetType().Name + " has no parameterless method " + methodName);
        }
        _target = target;
        _action = method.CreateDelegate<Action>(target);
    }

    /// <summary>
    /// Does nothing once the target has been destroyed.
    /// </summary>
    public void Execute()
    {
        if (_target)
        {
            _action();
        }
    }

    /// <summary>
    /// Host side: runs a button's onClick or an input's onSubmit list. A copy is run, so handlers may
    /// change the list.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            del.Execute();
        }
    }
}
