/*
 * Treats an arrow entering the head trigger as a headshot: it kills and scores the zombie, then
 * shows the arrow as a returned icon.
 */
using PathologicalGames;
using UnityEngine;

public class ZombieHead : MonoBehaviour {

  void OnTriggerEnter2D(Collider2D other) {
    if (other.gameObject.tag == "Arrow") {
      transform.parent.GetComponent<ZombieBehaviour>().ArrowToHead(gameObject);
      Arrow arrow = other.GetComponent<Arrow>();
      arrow.Headshot();
      arrow.state = Arrow.ArrowState.Icon;
    }
  }

}
