/*
 * Runs one pooled zombie's life: it drifts down under a parachute, falls freely once the parachute
 * is shot, lands, and after a wait attacks, which ends the run. Head, body and parachute colliders
 * and the ground trigger drive the changes through ArrowToHead, ArrowToBody, the state setter and
 * GetToTheGround, while Update handles the timed ones. Dying returns the zombie to the object
 * pool, spawns blood and hands its embedded arrows to GameManager, so OnEnable resets arrows,
 * state and sprite order each time the zombie is reused.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using Random = UnityEngine.Random;

public class ZombieBehaviour : MonoBehaviour {

  public enum ZombieState { NONE, Parachute, DownFast, Grounded, Attacking,  DyingFromArrow, DyingFromBomb, DyingFromGround }

  public AudioClip[] enterSounds;
  public AudioClip[] deathSounds;
  private float stateTimer;
  private ZombieState _state;
  float fallStart;
  public int arrowsToKill = 3;

  public float downSpeed = 0.5f;
  public float downFastSpeed = 3.0f;
  public float fallingKillThreshold = 3.0f;
  public float groundedTime = 0.5f;

  private List<GameObject> receivedArrows = new List<GameObject>();
  private Rigidbody2D rb2D;
  public bool hasVariations;
  public SpriteRenderer parachuteSprite;
  public SpriteRenderer bodySprite;
  public SpriteRenderer headSprite;
  public SpriteRenderer leftArm;
  public SpriteRenderer rightArm;
  public SpriteRenderer leftFoot;
  public SpriteRenderer rightFoot;
  public Sprite[] parachuteArray;
  public Sprite[] bodyArray;
  public Sprite[] leftArmArray;
  public Sprite[] rightArmArray;
  public Sprite[] leftFootArray;
  public Sprite[] rightFootArray;

  private Animator anim;
  private int parachuteTrigger = Animator.StringToHash("ParachuteOff");
  private int restartTrigger = Animator.StringToHash("Restart");
  private int parachuteDownTrigger = Animator.StringToHash("ParachuteDown");

  /// <summary>
  /// The setter has no equality check, so every assignment resets the timer and reruns the case's
  /// effects. NONE and Attacking only reset the timer.
  /// </summary>
  public ZombieState state {
    get { return _state; }
    set {
      stateTimer = 0.0f;
      switch (value) {
        case ZombieState.Parachute:
          rb2D.isKinematic = true;
          anim.SetTrigger(restartTrigger);
          rb2D.velocity = -Vector2.up * downSpeed;
          break;
        case ZombieState.DownFast:
          fallStart = transform.position.y;
          TurnOffParachute();
          rb2D.isKinematic = false;
          break;
        case ZombieState.Grounded:
          rb2D.isKinematic = true;
          anim.SetTrigger(parachuteDownTrigger);
          rb2D.velocity = Vector2.zero;
          break;
        case ZombieState.Attacking:
          break;
        case ZombieState.DyingFromArrow:
          Die();
          break;
        case ZombieState.DyingFromBomb:
          Die();
          break;
        case ZombieState.DyingFromGround:
          // A zombie killed by the ground while in free fall loses its arrows; from any other
          // prior state they are returned.
          Die(_state != ZombieState.DownFast);
          break;
      }

      _state = value;
    }
  }

  private void Start() {
    rb2D = GetComponent<Rigidbody2D>();
    anim = GetComponent<Animator>();
  }

  /// <summary>
  /// The first OnEnable can run before Start assigns rb2D and anim; setting NONE is still safe
  /// because that case touches neither. Update then starts the parachute descent.
  /// </summary>
  private void OnEnable() {
    receivedArrows.Clear();
    state = ZombieState.NONE;
    if (hasVariations) RandomizeParts();

    int layer = GameManager.instance.nextZombieLayer;
    parachuteSprite.sortingOrder = layer;
    // For example, block 14 gives parachute 14, limbs 15, body 16 and head 17, so each zombie uses
    // all four orders in its block.
    leftArm.sortingOrder = layer+=1;
    rightArm.sortingOrder = layer;
    leftFoot.sortingOrder = layer;
    rightFoot.sortingOrder = layer;
    bodySprite.sortingOrder = layer+=1;
    headSprite.sortingOrder = layer+=1;
    AudioManager.instance.PlaySoundWithCooldown(enterSounds[Random.Range(0, enterSounds.Length)]);
  }

  private void Update() {
    stateTimer += Time.deltaTime;
    switch (state)
    {
      case ZombieState.NONE:
        // When spawned, start descending with the parachute
        state = ZombieState.Parachute;
        break;
      case ZombieState.Grounded:
        if (stateTimer > groundedTime)
          state = ZombieState.Attacking;
        break;
        case ZombieState.Attacking:
        // This keeps calling GameOver every frame once the wait has passed; GameManager's guard
        // stops any repeated state change.
        if (stateTimer > groundedTime)
          GameManager.instance.GameOver(false);
                break;
    }
  }

  public void ArrowToHead(GameObject arrow) {
    GameManager.instance.RegisterKill();
    if (state == ZombieState.DownFast) AchievementManager.instance.UnlockAchievement("RapidFire");
    state = ZombieState.DyingFromArrow;
  }

  public void ArrowToBody(GameObject arrow) {
    // Velocity is set only when Parachute begins, so this zeroed speed applies from the zombie's
    // next descent.
    if (GameManager.instance.debug) downSpeed = 0.0f;
    receivedArrows.Add(arrow);
    // With arrowsToKill at 3, the third body arrow kills and scores.
    if (IsKillingBlow()) {
      GameManager.instance.RegisterKill();
      state = ZombieState.DyingFromArrow;
    }
  }

  private void Die(bool replenishArrows) {
    AudioManager.instance.Play(deathSounds[Random.Range(0, deathSounds.Length)]);
    if (receivedArrows.Count > 0) {
      GameManager.instance.ReplenishArrows(replenishArrows, receivedArrows.ToArray());
      receivedArrows.Clear();
    }
    ObjectPool.instance.PoolObject(gameObject);
    ObjectPool.instance.GetObject("Blood", transform.position);
  }

private void Die() {
    Die(true);
  }

  public bool IsKillingBlow() {
    return receivedArrows.Count >= arrowsToKill;
  }

  void TurnOffParachute() {
    anim.SetTrigger(parachuteTrigger);
  }

  void RandomizeParts() {
    // One index is used for every part array, so each array needs at least as many entries as
    // bodyArray.
    int indexOfSprites = Random.Range(0, bodyArray.Length);
    parachuteSprite.sprite = parachuteArray[indexOfSprites];
    bodySprite.sprite = bodyArray[indexOfSprites];
    leftArm.sprite = leftArmArray[indexOfSprites];
    rightArm.sprite = rightArmArray[indexOfSprites];
    leftFoot.sprite = leftFootArray[indexOfSprites];
    rightFoot.sprite = rightFootArray[indexOfSprites];
  }

  public void GetToTheGround(float groundY)
  {
      //If the zombie has not reached the ground yet
      if (state != ZombieState.Grounded && state != ZombieState.Attacking)
      {
          //If the zombie fell far enough with the parachute turned off
          if (state == ZombieState.DownFast && (fallStart - groundY) > fallingKillThreshold)
          {
              // For example, a fall from y 8 to ground at -2 covers 10 units, which is over the
              // default threshold of 3, so the zombie dies. A parachute descent always lands,
              // however far it fell.
              state = ZombieState.DyingFromGround;
          }
          else
          {
              state = ZombieState.Grounded;
          }
      }
  }
}
