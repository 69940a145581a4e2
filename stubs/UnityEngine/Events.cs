// Stand-in for Unity's events (UnityEngine.Events): UnityEvent with 0, 1 and 2 arguments and
// runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Event classes keep runtime listeners in a list and call a copy of it on Invoke, so listeners
    /// added or cleared during a call count from the next call.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke() => Array.ForEach(_listeners.ToArray(), call => call());
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke(T0 arg0) => Array.ForEach(_listeners.ToArray(), call => call(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1>
    {
        List<UnityAction<T0, T1>> _listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) => _listeners.Add(call);

        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke(T0 arg0, T1 arg1) => Array.ForEach(_listeners.ToArray(), call => call(arg0, arg1));
    }
}
