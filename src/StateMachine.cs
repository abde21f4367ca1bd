using System;
using System.Collections.Generic;

/// <summary>
/// States by integer id, each with optional update, enter and exit actions. currentState is 0
/// before any transition, and no enter runs for it.
/// </summary>
public class StateMachine {
    class State {
        public Action update, enter, exit;
    }

    readonly Dictionary<int, State> states = new Dictionary<int, State>();
    public int currentState { get; private set; }

    public void AddState(int id, Action update = null, Action enter = null, Action exit = null) {
        states[id] = new State { update = update, enter = enter, exit = exit };
    }

    /// <summary>
    /// Runs the current state's exit, then the new state's enter.
    /// </summary>
    public void Transition(int id) {
        states[currentState].exit?.Invoke();
        currentState = id;
        states[id].enter?.Invoke();
    }

    public void Update() {
        states[currentState].update?.Invoke();
    }
}
