/*
 * Keeps the most recently started instance in currentLight; DimLight sets the animator's Dim flag
 * and clears it one second later through Invoke.
 */
using UnityEngine;


public class LightBehaviourScript : MonoBehaviour
{
    public static LightBehaviourScript currentLight;

    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
        currentLight = this;
    }

    public void DimLight()
    {
        animator.SetBool("Dim",true);
        
        Invoke("SetAnimatorFalse",1f);
    }

    public void SetAnimatorFalse()
    {
        animator.SetBool("Dim", false);
    }
}
