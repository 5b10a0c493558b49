/*
 * Cycles the attached Text through a loading label with zero to three dots, changing every 0.3
 * scaled seconds while the object is active; a time scale of 0 would freeze it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingAnimation : MonoBehaviour {

  Text loadingText;

  void Start () {
    loadingText = GetComponent<Text>();
    StartCoroutine(PlayAnimation());
  }

  IEnumerator PlayAnimation() {
    while (true) {
      loadingText.text = "Loading\n";
      yield return new WaitForSeconds(0.3f);
      loadingText.text = "Loading\n.";
      yield return new WaitForSeconds(0.3f);
      loadingText.text = "Loading\n. .";
      yield return new WaitForSeconds(0.3f);
      loadingText.text = "Loading\n. . .";
      yield return new WaitForSeconds(0.3f);
    }
  }
}
