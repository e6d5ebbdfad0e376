/*
 * Treats the components of type T on one GameObject as states, keyed by their exact runtime type.
 * The constructor collects them and, unless told otherwise, enters the default state. SetState
 * switches states by disabling the old one, recording it as previousState and enabling the new
 * one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ComponentStateMachine<T> where T : MonoBehaviour, StateComponent
{
    private Type defaultState;
    public T state { get; set; }
    public T previousState {get; set; }

    private Dictionary<Type, T> states;

    public ComponentStateMachine(GameObject stateContainer, Type defaultState, bool startDefault = true)
    {
        states = new Dictionary<Type, T>();

        foreach (var state in stateContainer.GetComponents<T>())
            AddState(state);

        this.defaultState = defaultState;

        if (startDefault)
            Default();
    }

    public List<T> allStates
    {
        get { return new List<T>(states.Values); }
    }

    public void AddState(T state)
    {              
        // Dictionary.Add throws if two components share the same type.
        states.Add(state.GetType(), state);
    }

    public bool SetState(T newState, bool forceChange = false)
    {
        // A switch is refused if the target is null or not ready, or if the current state is not
        // complete and forceChange is false.
        if (newState == null || !newState.isReady || (state != null && !state.isComplete && !forceChange))
            return false;

        if (state != null)
        {
            state.enabled = false;
            previousState = state;
        }

        newState.enabled = true;
        state = newState;

        return true;
    }

    public bool Default()
    {
        // The default state is entered without force, so it is refused while the current state is
        // incomplete.
        return SetState(defaultState);
    }

    public bool SetState(Type type, bool forceChange = false)
    {
        // The indexer throws KeyNotFoundException for a type that has no registered state.
        return SetState(states[type], forceChange);
    }

    public bool SetState<R>(bool forceChange = false) where R : T
    {
        return SetState(GetState<R>(), forceChange);
    }

    public bool IsActive<R>() where R : T
    {
        return states[typeof(R)].enabled;
    }

    public R GetState<R>() where R : T
    {
        return states[typeof(R)] as R;
    }
}
