/// <summary>
/// Base state for FPLFSM with empty hooks; OnCondition returning this means stay, and returning
/// another state makes the machine switch to it after OnExecute.
/// </summary>
public class BELVONIAState  {

    protected FPLFSM _parentFSM;
    protected bool _isCompleted;

    public BELVONIAState ()
	{
	}

    public bool IsCompleted {
        get { return _isCompleted; }
       
    }

    public FPLFSM parentFSM {
        get { return _parentFSM; }
        set { _parentFSM = value; }
    }

    public virtual void OnEnter(){
    }

    public virtual void OnExecute(){
    }

    public virtual void OnExit()
    {
       }

    public virtual BELVONIAState OnCondition()
    {
       return this;
    }

    public virtual void OnPause(bool pause){
    }
}
