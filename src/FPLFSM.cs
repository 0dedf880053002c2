/*
 * Finite state machine advanced by Step, which does nothing while paused. Otherwise Step first
 * tests the transitions leaving the current state, then runs the state's OnExecute and lets
 * OnCondition request a change. Assigning CurrentState calls OnExit on the old state and OnEnter
 * on the new one, and rebuilds the cached list of transitions leaving it. States are registered
 * under their type's short name, and the first one registered becomes current.
 */
using System.Collections.Generic;
using UnityEngine;

public class FPLFSM {
   
    protected BELVONIAState _currentState;
    protected Dictionary<string, BELVONIAState> _states = new Dictionary<string, BELVONIAState>();
    protected List<BELVONIATransition> _transitions = new List<BELVONIATransition>();

    protected List<BELVONIATransition> _currentStateTransitions = new List<BELVONIATransition>();

    protected bool _isPaused;

    public FPLFSM() {
		
	}

    public void Step() {
        if (!_isPaused) {
            CheckTransitions();
            UpdateCurrentState();
        }
    }

    protected void CheckTransitions() {
        for(int i = 0; i < _currentStateTransitions.Count; i++)
        {
            BELVONIATransition t = _currentStateTransitions[i];
            // Only the first passing transition fires, in the order the transitions were added.
            if (t.Check())
            {
                CurrentState = t.ToState;
                break;
            }
        }
    }

    protected void UpdateCurrentState() {
        if (_currentState != null)
        {
            _currentState.OnExecute();
            BELVONIAState newState = _currentState.OnCondition();

            if(newState !=_currentState)
            {
                CurrentState = newState;
            }
        }
    }

    public BELVONIAState CurrentState{

        get { return _currentState; }
        // There is no equality check, so reassigning the current state runs its OnExit and OnEnter
        // again.
        set {
            if (_currentState != null)
            {
                _currentState.OnExit();
            }

            _currentState = value;
            _currentState.OnEnter();

            _currentStateTransitions.Clear();

            for (int i = 0; i < _transitions.Count; i++)
            {

                BELVONIATransition t =  _transitions[i];
                if (t.FromState == value)
                {
                    _currentStateTransitions.Add(t);
                }
            }
        
        }
    }

    public virtual void IsPaused (bool isPausedValue){
        _isPaused = isPausedValue;
        if(_currentState != null){
            _currentState.OnPause(isPausedValue);
        }
    }

    public void AddState(BELVONIAState state) {
        // Dictionary.Add throws on a second state of the same type, since the key is the short
        // type name.
        _states.Add(state.GetType().Name, state);
        state.parentFSM = this;

        if (_currentState == null)
        {
            CurrentState = state;
        }
    }

    public BELVONIAState GetState(string name)
    {
        if (_states.ContainsKey(name))
        {
            return _states[name];
        } // End of if _states key

        Debug.LogError("State not found: " + name);
        return null;
    }

    public string GetCurrentStateName() {
        // Returns the namespace-qualified FullName while states are keyed by Name, so the result
        // matches a key only for types outside a namespace.
        return _currentState.GetType().FullName;
    }

    public void SetCurrentState(string stateName) {
        // Throws KeyNotFoundException for an unknown name, unlike GetState, which logs and returns
        // null.
        CurrentState = _states[stateName];
    }

    private void OnEnable() {
       
     }

    private void OnDisable() {
     }

    private void OnDestroy() {
        _currentState = null;
     }
}
