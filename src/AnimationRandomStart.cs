/*
 * Starts this object's Animation at a random normalized time at start.
 */
using UnityEngine;

public class AnimationRandomStart : MonoBehaviour
{
    void Start()
    {
        Animation animation = GetComponent<Animation>();        
        XAnimation.SetNormalizedTime(animation, Random.value);
    }
}
