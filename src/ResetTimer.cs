using UnityEngine;

public class ResetTimer : StateMachineBehaviour
{
    public string timerName;
    private float time;
    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Seconds spent in the state, pushed to the float parameter every frame; exit sets it back
        // to zero.
        time += Time.deltaTime;
        animator.SetFloat(timerName,time);
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        time = 0f;
        animator.SetFloat(timerName, time);
    }
}
