// Stand-in for the iTween library, which is not served here: each tween is a component on the
// object it moves, run on the engine's frames and ending exactly at its target.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float time, elapsed;
    bool ignoreTimeScale, punch;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));

    /// <summary>A new move replaces the one the object is running.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (var old in target.components.OfType<iTween>().Where(t => !t.punch).ToList()) Destroy(old);
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.time = (float)args["time"];
        tween.ignoreTimeScale = args["ignoretimescale"] is true;
    }

    /// <summary>Swells the scale by amount and brings it back to where it started.</summary>
    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        var tween = target.AddComponent<iTween>();
        tween.punch = true;
        tween.from = target.transform.localScale;
        tween.to = amount;
        tween.time = time;
    }

    void Update()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float done = Math.Min(elapsed / time, 1);
        if (punch) transform.localScale = done < 1 ? from + to * (float)Math.Sin(done * Math.PI) : from;
        else transform.position = Vector3.Lerp(from, to, done);
        if (done >= 1) Destroy(this);
    }
}
