// Stand-in for the iTween plug-in of the engine (Unity), which this machine lacks. Each tween is a
// component on its target that takes the value from where it stands to its end over its time, on the
// frame loop, and ends exactly at the end value.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad, easeOutBack }

    private string kind;
    private Vector3 from;
    private Vector3 to;
    private bool isLocal;
    private float time;
    private float elapsed;
    private EaseType ease;
    private string onUpdate;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        Launch(target, "move", isLocal ? target.transform.localPosition : target.transform.position, (Vector3)args["position"], isLocal, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "scale", target.transform.localScale, (Vector3)args["scale"], true, args);
    }

    /// <summary>Calls the target's "onupdate" method by name with each value.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "value", new Vector3(Convert.ToSingle(args["from"]), 0f), new Vector3(Convert.ToSingle(args["to"]), 0f), false, args);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Detach();
        }
    }

    private static void Launch(GameObject target, string kind, Vector3 from, Vector3 to, bool isLocal, Hashtable args)
    {
        // A new tween of a kind replaces the one that runs on the target.
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.kind == kind)
            {
                running.Detach();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.from = from;
        tween.to = to;
        tween.isLocal = isLocal;
        tween.time = Convert.ToSingle(args["time"]);
        tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.onUpdate = args["onupdate"] as string;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float t = time <= 0f || elapsed >= time ? 1f : elapsed / time;
        Apply(t >= 1f ? to : from + (to - from) * Ease(t));
        if (t >= 1f)
        {
            Detach();
        }
    }

    private float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeOutBack:
                const float s = 1.70158f;
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            default:
                return t;
        }
    }

    private void Apply(Vector3 value)
    {
        switch (kind)
        {
            case "move":
                if (isLocal)
                {
                    transform.localPosition = value;
                }
                else
                {
                    transform.position = value;
                }
                break;
            case "scale":
                transform.localScale = value;
                break;
            case "value":
                if (onUpdate != null)
                {
                    gameObject.SendMessage(onUpdate, value.x);
                }
                break;
        }
    }
}
