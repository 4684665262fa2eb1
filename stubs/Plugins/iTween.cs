// Stand-in for the iTween tweening plug-in: moves, turns and scales objects, or sends a changing value, over time frame by frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { Move, Rotate, Scale, Value }

    Kind kind;
    bool isLocal;
    bool shortestTurn;
    bool done;
    float time;
    float elapsed;
    string easeType;
    string onUpdate;
    string onComplete;
    GameObject onCompleteTarget;
    Vector3 start;
    Vector3 end;
    float from;
    float to;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Move);
        tween.end = Coordinates(tween.start, args, args["position"]);
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Move);
        tween.end = tween.start + Coordinates(Vector3.zero, args, args["amount"]);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Rotate);
        tween.end = Coordinates(tween.start, args, args["rotation"]);
        tween.shortestTurn = true;
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Rotate);
        tween.end = tween.start + Coordinates(Vector3.zero, args, args["amount"]);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Scale);
        tween.end = Coordinates(tween.start, args, args["scale"]);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Value);
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
    }

    // 同じ種類 (移動・回転・拡縮) の動いているトゥイーンは新しいものに置き換える
    static iTween Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (kind != Kind.Value)
        {
            foreach (iTween old in target.GetComponents<iTween>())
            {
                if (old.kind == kind && !old.done)
                {
                    old.done = true;
                    Destroy(old);
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.isLocal = args["islocal"] is bool local && local;
        // Only the keys read here act; iTween options such as delay, speed and looptype are
        // ignored in this stub.
        tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.easeType = args["easetype"] as string;
        tween.onUpdate = args["onupdate"] as string;
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = args["oncompletetarget"] as GameObject;
        Transform t = target.transform;
        if (kind == Kind.Move)
        {
            tween.start = tween.isLocal ? t.localPosition : t.position;
        }
        else if (kind == Kind.Rotate)
        {
            tween.start = tween.isLocal ? t.localEulerAngles : t.eulerAngles;
        }
        else if (kind == Kind.Scale)
        {
            tween.start = t.localScale;
        }
        return tween;
    }

    // Vector3 か Vector2 (z はそのまま) に x, y, z を上書きし、ないものは baseValue のまま
    static Vector3 Coordinates(Vector3 baseValue, Hashtable args, object vector)
    {
        Vector3 v = baseValue;
        if (vector is Vector3 v3)
        {
            v = v3;
        }
        else if (vector is Vector2 v2)
        {
            v = new Vector3(v2.x, v2.y, baseValue.z);
        }
        if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
        return v;
    }

    void Update()
    {
        if (done)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < time)
        {
            Apply(Ease(elapsed / time));
            return;
        }
        done = true;
        Apply(1f);
        // The message goes without any oncompleteparams value, which iTween would pass.
        if (onComplete != null)
        {
            (onCompleteTarget != null ? onCompleteTarget : gameObject).SendMessage(onComplete);
        }
        Destroy(this);
    }

    float Ease(float p)
    {
        if (easeType == "easeInOutQuad")
        {
            return p < 0.5f ? 2f * p * p : 1f - (2f - 2f * p) * (2f - 2f * p) / 2f;
        }
        // Every other ease type, and none given, is linear here; iTween defaults to easeOutExpo
        // and offers many more curves.
        return p;
    }

    void Apply(float p)
    {
        Vector3 v = p >= 1f ? end : Vector3.Lerp(start, end, p);
        switch (kind)
        {
            case Kind.Move:
                if (isLocal) transform.localPosition = v;
                else transform.position = v;
                break;
            case Kind.Rotate:
                if (shortestTurn && p < 1f)
                {
                    v = new Vector3(Mathf.LerpAngle(start.x, end.x, p), Mathf.LerpAngle(start.y, end.y, p), Mathf.LerpAngle(start.z, end.z, p));
                }
                if (isLocal) transform.localEulerAngles = v;
                else transform.eulerAngles = v;
                break;
            case Kind.Scale:
                transform.localScale = v;
                break;
            case Kind.Value:
                // Only value tweens send onupdate here, while iTween sends it from move, rotate
                // and scale tweens too.
                if (onUpdate != null)
                {
                    gameObject.SendMessage(onUpdate, p >= 1f ? to : Mathf.Lerp(from, to, p));
                }
                break;
        }
    }
}
