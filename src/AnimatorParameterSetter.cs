/*
 * Sets one bool parameter on an Animator, using this object's Animator when none is assigned.
 */
using UnityEngine;

public class AnimatorParameterSetter : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private string parameter;

    private int parameterHash;

    void Awake()
    {
        if (animator == null)
            animator = GetComponent<Animator>();

        // The hash is computed once in Awake, so changing parameter afterwards has no effect.
        parameterHash = Animator.StringToHash(parameter);
    }

    public void SetBool(bool value)
    {
        this.animator.SetBool(this.parameterHash, value);
    }
}
