/*
 * Drives a bot bumper as a state machine over the BotState components on its children. Switching
 * runs the old state's OnExit before the new one's OnEnter. The current state ticks in FixedUpdate
 * only while isPlaying is set, and the bumper's death clears the state so the last one still gets
 * its OnExit.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Bumper))]
public sealed class Bot : MonoBehaviour, IBotController
{
    private Bumper bumper;
    public BotState currentState;
    public bool isPlaying;
    /// <summary>
    /// Keyed by class name, so each state type may appear only once under the bot; a duplicate
    /// makes Add throw during Awake.
    /// </summary>
    private Dictionary<string, BotState> childStates = new Dictionary<string, BotState>();

    private void Awake()
    {
        var components = GetComponentsInChildren<BotState>(true);
        foreach (var component in components) {
            component.Init(GetComponent<Bumper>(), this);
            childStates.Add(component.GetType().Name, component);
        }
    }

    private void Start()
    {
        bumper = GetComponent<Bumper>();
        bumper.OnKilled += OnBumperKilled;
    }

    private void OnDestroy()
    {
        if (bumper != null) {
            bumper.OnKilled -= OnBumperKilled;
        }
    }

    private void OnBumperKilled(Bumper bumper)
    {
        SetState(null);
    }

    public void SetState<T>() where T : BotState
    {
        T state = GetStateInstance<T>();
        SetState(state);
    }

    private void SetState(BotState state)
    {
        if (currentState == state) { return; }

        if (currentState != null) {
            currentState.OnExit();
        }
        // The new state is stored before OnEnter runs, so a state may switch again from inside its
        // own OnEnter.
        currentState = state;
        if (currentState != null) {
            currentState.OnEnter();
        }
    }

    private void FixedUpdate()
    {
        if (isPlaying && currentState != null) {
            currentState.OnFixedUpdate();
        }
    }

    private T GetStateInstance<T>() where T : BotState
    {
        return (T)childStates[typeof(T).Name];
    }

}
