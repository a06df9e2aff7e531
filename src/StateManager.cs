/*
 * Switches among the State components under this object. The states are found and initialised on
 * the first switch; each switch exits the current state and enters the first state of type T.
 * Update forwards to the current state.
 */
using System.Linq;
using UnityEngine;

public sealed class StateManager : MonoBehaviour
{
    private State[] states;
    private State currentState;

    public void SetState<T>() where T : State
    {
        // Inits lazily: the states' OnInit needs the other managers awake.
        if (states == null)
        {
            // The true argument includes inactive objects, since state objects may be hidden.
            states = GetComponentsInChildren<State>(true);
            foreach (var state in states)
                state.Init(this);
        }

        // currentState is null on the first switch, so there is nothing to exit.
        if (currentState != null)
            currentState.OnExit();

        // First throws if no state of type T is among the children.
        currentState = states.OfType<T>().First();
        currentState.OnEnter();
    }

    private void Update()
    {
        if (currentState != null)
            currentState.OnUpdate();
    }
}
