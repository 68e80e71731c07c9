// Stand-in for the iTween tweening plug-in: MoveTo and RotateTo with Hashtable arguments ("x", "y", "z",
// "position"/"rotation", "time", "delay", "islocal", "oncomplete", "oncompletetarget", "oncompleteparams").
// The tween is a component on the moved object, run by the frame loop: it waits "delay", moves over
// "time" (linear), then sends "oncomplete" to "oncompletetarget" (or the moved object) by name.
// A new tween of the same kind on an object replaces the one running there.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    string kind;
    Hashtable args;
    float elapsed;
    bool begun;
    Vector3 from;
    Vector3 to;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        launch(target, "move", args);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        launch(target, "rotate", args);
    }

    static void launch(GameObject target, string kind, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>())
            if (running.kind == kind) DestroyImmediate(running);
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
    }

    float number(string key, float otherwise)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    bool local => args.Contains("islocal") && (bool)args["islocal"];

    Vector3 current
    {
        get
        {
            if (kind == "move") return local ? transform.localPosition : transform.position;
            return local ? transform.localEulerAngles : transform.eulerAngles;
        }
        set
        {
            if (kind == "move")
            {
                if (local) transform.localPosition = value;
                else transform.position = value;
            }
            else if (local) transform.localEulerAngles = value;
            else transform.eulerAngles = value;
        }
    }

    void begin()
    {
        begun = true;
        from = current;
        object whole = args[kind == "move" ? "position" : "rotation"];
        if (whole is Transform t) to = kind == "move" ? (local ? t.localPosition : t.position) : (local ? t.localEulerAngles : t.eulerAngles);
        else to = whole is Vector3 v ? v : from;
        to = new Vector3(number("x", to.x), number("y", to.y), number("z", to.z));
        if (kind == "rotate")
            to = new Vector3(from.x + shortest(from.x, to.x), from.y + shortest(from.y, to.y), from.z + shortest(from.z, to.z));
    }

    static float shortest(float from, float to)
    {
        float d = ((to - from) % 360 + 540) % 360 - 180;
        return d;
    }

    public virtual void Update()
    {
        elapsed += Time.deltaTime;
        float delay = number("delay", 0);
        if (elapsed < delay) return;
        if (!begun) begin();
        float time = number("time", 1);
        float t = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
        current = Vector3.Lerp(from, to, t);
        if (t < 1) return;
        DestroyImmediate(this);
        string oncomplete = args["oncomplete"] as string;
        if (string.IsNullOrEmpty(oncomplete)) return;
        GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
        if (args.Contains("oncompleteparams")) target.SendMessage(oncomplete, args["oncompleteparams"]);
        else target.SendMessage(oncomplete);
    }
}
