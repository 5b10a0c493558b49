using PathologicalGames;
using UnityEngine;

public class ZombieBody : MonoBehaviour {
  public GameObject head;

  void OnTriggerEnter2D(Collider2D other) {
    if (other.gameObject.tag == "Arrow") {
      //First check if it is going to hit the head
      RaycastHit2D hit = Physics2D.Raycast(other.transform.position, other.transform.up, float.MaxValue, 1 << LayerMask.NameToLayer("ZombieHead"));
      if (!(hit && hit.transform.gameObject == head)) {
        other.transform.SetParent(transform.parent);
        ZombieBehaviour zb = transform.parent.GetComponent<ZombieBehaviour>();
        //If it was a killing blow, make it an icon besides the zombie
        if (zb.IsKillingBlow())
          other.GetComponent<Arrow>().state = Arrow.ArrowState.Icon;
        //If it is not a killing blow, just hit him
        else other.GetComponent<Arrow>().state = Arrow.ArrowState.Hit;
        zb.ArrowToBody(other.gameObject);
      }
    }
  }
}
