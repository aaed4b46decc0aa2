/*
 * Sets a named Animator boolean to true from OnPlayerEnter and to false from OnPlayerExit,
 * overriding the base trigger class's hooks.
 */
using UnityEngine;

public class DirectionnalArrow : PlayerTrigger_3D
{
    public Animator animator;
    public string visibleAnimatorBooleanParameter = "Visible";
    
    
    
    public override void OnPlayerEnter()
    {
        animator.SetBool(visibleAnimatorBooleanParameter, true);
    }


    public override void OnPlayerExit()
    {
        animator.SetBool(visibleAnimatorBooleanParameter, false);
    }
    
}
