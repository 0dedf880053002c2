/// <summary>
/// Links a from-state to a to-state under a predicate, and Check calls that predicate with the
/// transition itself as sender; FPLFSM tests only the transitions leaving its current state.
/// </summary>
public class BELVONIATransition  {
   
    private OnTransitionDelegate _delegate;
    private BELVONIAState _fromState;
    private BELVONIAState _toState;

    public BELVONIATransition(BELVONIAState fromState, BELVONIAState toState, OnTransitionDelegate delegateFunction)
    {
        _fromState = fromState;
        _toState   = toState;
        _delegate  = delegateFunction;
    }

    public BELVONIAState FromState { get { return _fromState; } }
    public BELVONIAState ToState { get { return _toState; } }

    public delegate bool OnTransitionDelegate(BELVONIATransition sender);

    public bool Check()
    {
        return _delegate(this);
    }
}
