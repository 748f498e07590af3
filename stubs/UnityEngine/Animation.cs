// Stand-in for UnityEngine.Animator, Animation and AnimationClip. An Animator's states come from its view
// (`~State LENGTH Event[:arg][@time]`); Play(state) fires the state's events at their times, and the first
// state is the default one, played whenever the Animator is enabled.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] internal float m_Length;
        public float length => m_Length;
    }

    public class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Clip;
        public AnimationClip clip { get => m_Clip; set => m_Clip = value; }
    }

    public class Animator : Behaviour
    {
        [System.Serializable]
        internal class StateEvent
        {
            public string method;
            public string argument;
            public float time;
        }

        [System.Serializable]
        internal class State
        {
            public string name;
            public float length;
            public List<StateEvent> events = new List<StateEvent>();
        }

        [SerializeField] internal List<State> states = new List<State>();
        readonly List<(double at, StateEvent ev)> pending = new List<(double, StateEvent)>();
        string current;

        internal string CurrentState => current;

        // Like Unity's default state: enabling the Animator plays the first state its view lists.
        void OnEnable() { if (states.Count > 0) Play(states[0].name); }

        public void Play(string stateName)
        {
            pending.Clear();
            State state = states.Find(s => s.name == stateName);
            if (state == null) { Debug.LogWarning("Animator on " + name + " has no state " + stateName); return; }
            current = stateName;
            foreach (StateEvent e in state.events) pending.Add((Time.now + e.time, e));
        }

        void Update()
        {
            while (pending.Count > 0)
            {
                int next = -1;
                for (int i = 0; i < pending.Count; i++)
                    if (pending[i].at <= Time.now + 1e-6 && (next < 0 || pending[i].at < pending[next].at)) next = i;
                if (next < 0) return;
                StateEvent ev = pending[next].ev;
                pending.RemoveAt(next);
                foreach (Component c in gameObject.components.ToArray())
                    if (!c.destroyed) Messages.Send(c, ev.method, ev.argument, true);
            }
        }
    }
}
