// A small replacement of the tween library ActionEngine, written from the game's calls.
using System;
using System.Collections.Generic;

namespace ActionEngine
{
    public abstract class ActionBase
    {
        // Runs when the action starts; tweens read their start values here.
        internal virtual void Begin() { }

        // Runs for dt seconds; once finished it returns true with the unused time left in dt.
        internal abstract bool Advance(ref float dt);
    }

    public abstract class Group : ActionBase
    {
        protected readonly List<ActionBase> actions;

        internal Group(ActionBase[] actions) => this.actions = new List<ActionBase>(actions);

        public void AddAction(ActionBase action) => actions.Add(action);
    }

    public sealed class Sequence : Group
    {
        private int index;

        internal Sequence(ActionBase[] actions) : base(actions) { }

        internal override void Begin()
        {
            index = 0;
            if (actions.Count > 0)
                actions[0].Begin();
        }

        internal override bool Advance(ref float dt)
        {
            for (; index < actions.Count; index++)
            {
                if (!actions[index].Advance(ref dt))
                    return false;
                if (index + 1 < actions.Count)
                    actions[index + 1].Begin();
            }
            return true;
        }
    }

    public sealed class Parallel : Group
    {
        private readonly List<ActionBase> running = new List<ActionBase>();

        internal Parallel(ActionBase[] actions) : base(actions) { }

        internal override void Begin()
        {
            running.Clear();
            running.AddRange(actions);
            foreach (var action in actions)
                action.Begin();
        }

        internal override bool Advance(ref float dt)
        {
            // The last one to finish leaves the least time over.
            float left = dt;
            for (int i = 0; i < running.Count; i++)
            {
                float rest = dt;
                if (running[i].Advance(ref rest))
                {
                    running.RemoveAt(i--);
                    left = Math.Min(left, rest);
                }
            }
            dt = left;
            return running.Count == 0;
        }
    }

    public sealed class Repeat : ActionBase
    {
        private readonly ActionBase action;
        private int loops = -1;
        private int done;

        internal Repeat(ActionBase action) => this.action = action;

        public Repeat SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        internal override void Begin()
        {
            done = 0;
            action.Begin();
        }

        internal override bool Advance(ref float dt)
        {
            while (true)
            {
                float before = dt;
                if (!action.Advance(ref dt))
                    return false;
                if (++done == loops)
                    return true;
                action.Begin();
                // An endless loop that took no time (as under Complete) waits for the next frame.
                if (loops < 0 && dt == before)
                    return false;
            }
        }
    }

    sealed class Script : ActionBase
    {
        private readonly Action script;

        internal Script(Action script) => this.script = script;

        internal override bool Advance(ref float dt)
        {
            script();
            return true;
        }
    }
}
