/*
 * Plays the splash animation each time the pooled blood object is enabled, and End returns it to
 * ObjectPool.
 */
using UnityEngine;

public class BloodBehaviour : MonoBehaviour
{
    Animator anim;
    int splashAnimID = Animator.StringToHash("Splash");

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void OnEnable()
    {
        anim.SetTrigger(splashAnimID);
    }

    public void End()
    {
        ObjectPool.instance.PoolObject(gameObject);
    }
}
