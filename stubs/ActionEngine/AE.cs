// A small replacement of the tween library ActionEngine, written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ActionEngine
{
    public static class AE
    {
        private static ActionRunner runner;

        // Nothing is pooled in this replacement.
        public static void PreallocateAll(int count) { }

        public static void Play(ActionBase action, ActionInstance instance)
        {
            if (runner == null)
                runner = new GameObject("ActionRunner").AddComponent<ActionRunner>();
            action.Begin();
            instance.action = action;
            runner.Add(instance);
        }

        public static Sequence Sequence(params ActionBase[] actions) => new Sequence(actions);

        public static Parallel Parallel(params ActionBase[] actions) => new Parallel(actions);

        public static Repeat Repeat(ActionBase action) => new Repeat(action);

        public static ActionBase Script(Action script) => new Script(script);

        public static ActionBase Delay(float seconds) => new Tween(null, seconds, () => t => { });

        // Jumps to a new random offset vibrato times, shrinking to nothing, and ends on the start.
        public static ActionBase ShakeTween(Func<Vector3> getter, Action<Vector3> setter, Vector3 strength, int vibrato, float duration)
        {
            return new Tween(null, duration, () =>
            {
                var start = getter();
                int step = -1;
                return t =>
                {
                    int now = (int)(t * vibrato);
                    if (t >= 1)
                        setter(start);
                    else if (now != step)
                    {
                        step = now;
                        var offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
                        setter(start + Vector3.Scale(strength, offset) * (1 - t));
                    }
                };
            });
        }
    }

    public sealed class ActionInstance
    {
        internal ActionBase action;

        public void Kill() => action = null;

        public void Complete()
        {
            var current = action;
            action = null;
            float rest = float.PositiveInfinity;
            current?.Advance(ref rest);
        }

        internal void Step(float dt)
        {
            var current = action;
            // A script of the action may have killed it or played another on this instance.
            if (current != null && current.Advance(ref dt) && action == current)
                action = null;
        }
    }

    sealed class ActionRunner : MonoBehaviour
    {
        private readonly List<ActionInstance> instances = new List<ActionInstance>();

        public void Add(ActionInstance instance)
        {
            if (!instances.Contains(instance))
                instances.Add(instance);
        }

        private void Update()
        {
            foreach (var instance in instances.ToArray())
                instance.Step(Time.deltaTime);
            instances.RemoveAll(instance => instance.action == null);
        }
    }
}
