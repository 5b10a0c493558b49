using UnityEngine;

public class ZombieParachute : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Arrow")
        {
            //Enter downfast state
            transform.parent.GetComponent<ZombieBehaviour>().state = ZombieBehaviour.ZombieState.DownFast;
            //Change the arrow hit status to parachute
            other.gameObject.GetComponent<Arrow>().HitParachute();
        }
    }
}
