/*
 * Sits on animator states and sends messageName with messageArg to the animator's GameObject on
 * state enter, on state exit, or both, as the flags select. DontRequireReceiver means a missing
 * handler is silently skipped.
 */
using UnityEngine;

public class CharBuyerEatBehaviour : StateMachineBehaviour
{
    public string messageName;
    public string messageArg;
    public bool doSendOnEnter;
    public bool doSendOnExit;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (doSendOnEnter)
        {
            animator.gameObject.SendMessage(messageName, messageArg, SendMessageOptions.DontRequireReceiver);
        }
    }


    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (doSendOnExit)
        {
            animator.gameObject.SendMessage(messageName, messageArg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
