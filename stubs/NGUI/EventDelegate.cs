// Stand-in for NGUI's EventDelegate: a callback, or a target component + method name (+ argument) from a view.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] UnityEngine.Object mArgument;
    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    internal EventDelegate(MonoBehaviour target, string methodName, UnityEngine.Object argument)
    {
        mTarget = target; mMethodName = methodName; mArgument = argument;
    }

    /// <summary>
    /// Takes no oneShot flag, so entries stay in the list after they run; NGUI's overload with
    /// oneShot removes an entry after its first call.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate d in list)
            if (d.mCallback == callback) return d;
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    internal void Execute()
    {
        if (mCallback != null) { mCallback(); return; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
        Messages.Send(mTarget, mMethodName, mArgument, true);
    }

    internal static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d?.Execute();
    }
}
