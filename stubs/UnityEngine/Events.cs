// Stand-in for UnityEngine.Events: UnityAction and UnityEvent; a listener that throws is reported and the rest still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void RemoveAllListeners() => calls.Clear();

        public void Invoke() => Array.ForEach(calls.ToArray(), call => Engine.Call(() => call()));
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0) => Array.ForEach(calls.ToArray(), call => Engine.Call(() => call(arg0)));
    }
}
