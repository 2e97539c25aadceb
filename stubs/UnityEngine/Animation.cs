// Stand-in for the Unity engine API (nothing is animated): Animator and Animation remember what plays, and send the event methods the host attached to a clip or state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public Object objectReferenceParameter;
    }

    // An event method fired when the clip, state or bool named by key starts.
    public class AnimationHook
    {
        public string key;
        public string method;
        public Object parameter;

        internal static void Fire(List<AnimationHook> hooks, string key, GameObject target)
        {
            foreach (AnimationHook hook in hooks.ToArray())
            {
                if (hook.key == key)
                {
                    target.SendMessage(hook.method, new AnimationEvent { objectReferenceParameter = hook.parameter });
                }
            }
        }
    }

    public class Animator : Behaviour
    {
        public string state;
        // The names of the bools that are true.
        public List<string> trueBools = new List<string>();
        public List<AnimationHook> hooks = new List<AnimationHook>();

        public void AddEvent(string key, string method, Object parameter = null)
        {
            hooks.Add(new AnimationHook { key = key, method = method, parameter = parameter });
        }

        public void Play(string stateName)
        {
            state = stateName;
            AnimationHook.Fire(hooks, stateName, gameObject);
        }

        public bool GetBool(string name) => trueBools.Contains(name);

        // Only a change to true starts the state, as a transition would.
        public void SetBool(string name, bool value)
        {
            if (value == GetBool(name))
            {
                return;
            }
            if (value)
            {
                trueBools.Add(name);
                AnimationHook.Fire(hooks, name, gameObject);
            }
            else
            {
                trueBools.Remove(name);
            }
        }
    }

    public class Animation : Behaviour
    {
        // The clip that Play() plays.
        public string clip;
        public string playing;
        public List<AnimationHook> hooks = new List<AnimationHook>();

        public void AddEvent(string key, string method, Object parameter = null)
        {
            hooks.Add(new AnimationHook { key = key, method = method, parameter = parameter });
        }

        public void Play() => Play(clip);

        public void Play(string clipName)
        {
            playing = clipName;
            AnimationHook.Fire(hooks, clipName, gameObject);
        }
    }
}
