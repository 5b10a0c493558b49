/*
 * Rotating launcher singleton. StartRotation sets a turn direction, and Update rotates within the
 * z-angle limits. Release detaches the current arrow and, after reloadTime, pulls the next one
 * from ArrowContainer; when none remain, GameManager is told the game is over. A new arrow is
 * attached only once its state reaches OnBallista.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ballista : MonoBehaviour
{
    public static Ballista instance = null;
    public Transform arrowPrefab;
    public float rotationSpeed = 50.0f;
    public float maxRotationRight = 40f;
    public float maxRotationLeft = 140f;
    public float reloadTime = 0.8f;

    public float arrowOffset = 0.2f;
    /// <summary>
    /// Multiplies rotationSpeed; 0 means not turning.
    /// </summary>
    public int rotation;
    public bool released = false;
    Arrow currentArrow;
    ArrowContainer container;
    RaycastHit2D hit;

    bool canShoot = true;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void OnEnable()
    {
        canShoot = true;
        ReloadArrow();
        transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.left);
    }

    public void StartRotation(int direction)
    {
        // Ignored after GameOver because canShoot stays false.
        if (canShoot)
            rotation = direction;
    }

    public void StopRotation()
    {
        rotation = 0;
    }

    void Update()
    {
        if (rotation != 0)
        {
            // Positive turns raise z up to maxRotationLeft and negative ones lower it to
            // maxRotationRight. The check runs before the step, so one frame can pass a limit
            // slightly.
            if ((rotation > 0 && transform.localEulerAngles.z < maxRotationLeft) || (rotation < 0 && transform.localEulerAngles.z > maxRotationRight))
            {
                transform.Rotate(0, 0, rotation * rotationSpeed * Time.deltaTime);
            }
        }
    }

    public bool HasArrow()
    {
        // Uses Unity's object-to-bool conversion, which is false when unassigned or destroyed.
        return currentArrow;
    }

    public void Release()
    {
        if (!canShoot)
            return;

        // The released flag blocks a second shot until GetArrowWhenAvailable attaches the next
        // arrow.
        if (!released && currentArrow)
        {
            currentArrow.transform.SetParent(null);
            currentArrow.state = Arrow.ArrowState.Released;            
            released = true;

            StartCoroutine(TurnOffRelease());
        }
    }

    public void GameOver()
    {
        // With no arrow and canShoot false, both Release and StartRotation do nothing.
        currentArrow = null;
        canShoot = false;
    }

    IEnumerator TurnOffRelease()
    {
        yield return new WaitForSeconds(reloadTime);
        currentArrow = null;
        ReloadArrow();
    }

    void ReloadArrow()
    {        
        if (!container)
            container = FindObjectOfType<ArrowContainer>();
        GameObject go = container.GetArrow();
        if (go)
        {
            currentArrow = go.GetComponent<Arrow>();
            StartCoroutine(GetArrowWhenAvailable(go));
        }
        else
        {
            // The rack had no arrow left to give.
            GameManager.instance.GameOver(true);
        }
    }

    IEnumerator GetArrowWhenAvailable(GameObject arrow)
    {
        Arrow arrowScript = arrow.GetComponent<Arrow>();
        while (arrowScript.state != Arrow.ArrowState.OnBallista)
        {
            yield return new WaitForEndOfFrame();
        }
        // Set arrowOffset along the ballista's right axis, aimed along it, and parented so it
        // turns with the ballista.
        arrow.transform.position = transform.position + transform.right * arrowOffset;
        arrow.transform.rotation = Quaternion.LookRotation(Vector3.forward, transform.right);
        arrow.transform.SetParent(transform);
        released = false;
    }
}
