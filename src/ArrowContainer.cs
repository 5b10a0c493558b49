/*
 * Keeps a persistent singleton pool of arrow objects and tracks each one in one of three lists:
 * waiting in the rack, handed out, or missed. All arrows are created once in Awake and lined up to
 * the right at arrowDistance spacing. GetArrow hands out the front arrow, while MissArrow,
 * ReturnArrow, Reset and ReturnBonusArrows move arrows between the lists. When GetArrow or
 * ReturnArrow changes the rack, a coroutine slides the idle arrows toward their slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowContainer : MonoBehaviour
{
    public static ArrowContainer instance = null;
    public GameObject arrowPrefab;
    private AudioSource audioSource;
    public float arrowDistance = 0.25f;
    public int startingArrowQuantity = 6;

    /// <summary>
    /// Arrows waiting in the rack; the arrow at index i belongs at the slot arrowDistance * i to
    /// the right of the container.
    /// </summary>
    List<GameObject> container = new List<GameObject>();
    /// <summary>
    /// Arrows handed out by GetArrow that are not yet returned or missed; they still count as
    /// available.
    /// </summary>
    List<GameObject> outArrows = new List<GameObject>();
    /// <summary>
    /// Missed arrows are excluded from GetArrowCount until they are returned or reset.
    /// </summary>
    List<GameObject> missed = new List<GameObject>();

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(this.gameObject);

        DontDestroyOnLoad(gameObject);

        for (int i = 0; i < startingArrowQuantity; i++)
        {
            // Spaced by index, e.g. with 0.25 spacing the fourth arrow (i = 3) starts 0.75 units
            // right of the container.
            GameObject arrow = Instantiate(arrowPrefab, transform.position + Vector3.right * (arrowDistance * i), Quaternion.identity) as GameObject;
            arrow.transform.SetParent(transform);
            arrow.SetActive(false);
            container.Add(arrow);
        }
    }

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        // Snaps every rack arrow straight to its slot, with no sliding.
        for (int i = 0; i < container.Count; i++)
        {
            container[i].SetActive(true);
            container[i].transform.position = GetMyArrowPosition(container[i], i);
        }
    }

    public int GetArrowCount()
    {
        return container.Count + outArrows.Count;
    }

    public bool StillHasArrows()
    {
        return GetArrowCount() > 0;
    }

    public Vector3 GetMyArrowPosition(GameObject arrow)
    {
        // IndexOf gives -1 for an arrow not in the rack, which yields a point one spacing left of
        // the container.
        return GetMyArrowPosition(arrow, container.IndexOf(arrow));
    }

    public Vector3 GetMyArrowPosition(GameObject arrow, int index)
    {
        return transform.position + Vector3.right * arrowDistance * index;
    }

    public GameObject GetArrow()
    {
        // Takes from the front, so the remaining arrows drop one index and MoveArrows slides them
        // left. Ballista treats a null return as game over.
        if (container.Count > 0)
        {
            GameObject arrow = container[0];
            container.Remove(arrow);
            outArrows.Add(arrow);
            arrow.GetComponent<BoxCollider2D>().enabled = true;
            Arrow arr = arrow.GetComponent<Arrow>();
            arr.enabled = true;
            // Ballista's GetArrowWhenAvailable waits for this state before attaching the arrow.
            arr.state = Arrow.ArrowState.OnBallista;

            StartCoroutine(MoveArrows());

            return arrow;
        }
        return null;
    }

    /// <summary>
    /// Each arrow is removed from whichever list holds it and appended to the end of the rack.
    /// </summary>
    public void ReturnArrow(params GameObject[] arrowObjs)
    {
        for (int i = 0; i < arrowObjs.Length; i++)
        {
            arrowObjs[i].transform.SetParent(transform);
            outArrows.Remove(arrowObjs[i]);
            missed.Remove(arrowObjs[i]);
            container.Add(arrowObjs[i]);
        }
        StartCoroutine(MoveArrows());
    }

    public void MissArrow(GameObject arrow, bool playSound)
    {
        outArrows.Remove(arrow);
        missed.Add(arrow);
        // Plays only when the caller asks for it and AudioManager reports sound as active.
        if (playSound && AudioManager.instance.soundIsActive)
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Missed arrows go back first, then outstanding ones. The loops do not remove entries, so the
    /// lists are cleared afterwards.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < missed.Count; i++)
        {            
            PushBackArrow(missed[i]);
        }
        for (int i = 0; i < outArrows.Count; i++)
        {            
            PushBackArrow(outArrows[i]);
        }
        outArrows.Clear();
        missed.Clear();
    }

    void PushBackArrow(GameObject arrow)
    {
        // Placed at the container origin rather than at the slot it will take.
        arrow.transform.position = transform.position;
        arrow.GetComponent<Arrow>().Reset();
        arrow.transform.SetParent(transform);
        container.Add(arrow);
    }

    IEnumerator MoveArrows()
    {
        // Repeats until every idle arrow is within 0.05 of its slot's x; arrows in any other state
        // are skipped and do not keep the loop running.
        bool outOfPlace = true;

        while (outOfPlace)
        {
            outOfPlace = false;
            for (int i = 0; i < container.Count; i++)
            {
                if (container[i].GetComponent<Arrow>().state != Arrow.ArrowState.Idle)
                    continue;
                float distanceToPlace = (transform.position.x + arrowDistance * i) - container[i].transform.position.x;
                if (Mathf.Abs(distanceToPlace) > 0.05f)
                {
                    outOfPlace = true;
                    // Moves at 0.5 units per second toward the slot; a gap of -0.3 moves the arrow
                    // left by 0.5 * deltaTime each frame.
                    container[i].transform.Translate(Vector3.right * (Mathf.Sign(distanceToPlace) * 0.5f * Time.deltaTime));
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Returns up to qty arrows, taking missed ones first and then outstanding ones. For example,
    /// with qty 2, one missed arrow and three outstanding, one comes from each list.
    /// </summary>
    public void ReturnBonusArrows(int qty)
    {
        int total = 0;
        for (int i = 0; i < missed.Count; i++)
        {
            GameObject obj = missed[i];
            missed.Remove(obj);
            PushBackArrow(obj);
            obj.SetActive(true);
            total++;
            // The removal shifts the next element into index i, so stepping back reads it on the
            // next pass.
            i--;
            if (total >= qty)
                break;
        }

        if (total < qty)
        {
            for (int i = 0; i < outArrows.Count; i++)
            {
                GameObject obj = outArrows[i];
                outArrows.Remove(obj);
                PushBackArrow(obj);
                obj.SetActive(true);
                total++;
                i--;
                if (total >= qty)
                    break;
            }
        }
    }
}
