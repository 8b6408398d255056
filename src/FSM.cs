/// <summary>
/// One shared instance, created by a static field initializer, holds an FSMState that starts at
/// Police, the enum's default value, and the constructor hands that state to InitFSMState to branch
/// on.
/// </summary>
public class FSM
{
    private static FSM instance = new FSM();

    public static FSM Instance
    {
        get { return instance; }
    }

    public enum FSMState
    {
        Police,
        FollowUp,
        BackZone,
    }

    private FSMState state;

    private FSM()
    {
        InitFSMState(state);
    }

    private void InitFSMState(FSMState state)
    {
        switch(state)
        {
            case FSMState.Police:
                break;
            case FSMState.FollowUp:
                break;
            case FSMState.BackZone:
                break;


        }
    }


    
}
