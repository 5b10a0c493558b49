/*
 * Sets this button's image to the on or off sprite to match AudioManager's music or sound flag.
 * Toggle only reads the flag, so call it after the setting changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundToggleButton : MonoBehaviour {

  public Sprite onSprite;
  public Sprite offSprite;
  public Image button;

  void Start () {
    button = GetComponent<Image>();
  }

  public void Toggle(bool isMusic) {
    if (isMusic) {
      if (AudioManager.instance.musicIsActive)
        button.sprite = onSprite;
      else button.sprite = offSprite;
    } else {
      if (AudioManager.instance.soundIsActive)
        button.sprite = onSprite;
      else button.sprite = offSprite;
    }
  }


}
