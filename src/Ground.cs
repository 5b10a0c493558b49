/*
 * Tells a zombie that enters this trigger that it has landed, passing the ground's height so the
 * zombie can judge how far it fell.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
  void OnTriggerEnter2D(Collider2D other)
  {
      ZombieBehaviour zombieBehaviour = other.GetComponentInParent<ZombieBehaviour>();
    if (zombieBehaviour)
    {
      zombieBehaviour.GetToTheGround(transform.position.y);
    }
  }

}
