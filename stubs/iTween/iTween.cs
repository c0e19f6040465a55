// Stand-in for iTween: each call adds an iTween component to the target that moves, scales, shakes
// or counts a value over the following frames (linear ease whatever "easetype" says; a path is
// followed point to point at an even speed), sends "onupdate" each frame and "oncomplete" at the
// end through SendMessage, and removes itself when done unless it loops.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    Hashtable args;
    string type;
    float time, delay, elapsed;
    bool started, reverse, isLocal, realTime;
    LoopType loopType;
    Vector3[] points;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) table.Add(args[i], args[i + 1]);
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move");
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale");
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, "value");
    public static void ShakePosition(GameObject target, Vector3 amount, float time) => Launch(target, Hash("amount", amount, "time", time), "shake");

    static void Launch(GameObject target, Hashtable args, string type)
    {
        var tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.args = new Hashtable();
        foreach (DictionaryEntry e in args) tween.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        tween.delay = tween.Number("delay", 0);
        tween.isLocal = tween.args["islocal"] is true;
        tween.realTime = tween.args["ignoretimescale"] is true;
        tween.loopType = tween.args["looptype"] is LoopType l ? l : LoopType.none;
    }

    float Number(string key, float fallback) => args[key] == null ? fallback : Convert.ToSingle(args[key]);

    Vector3 Position(Transform t) => isLocal ? t.localPosition : t.position;

    // The start values are taken once the delay is over.
    void Begin()
    {
        started = true;
        Vector3 from = type == "scale" ? transform.localScale : Position(transform);
        // Every value here is read as a single float through Convert.ToSingle, so ValueTo only
        // tweens numbers; iTween's ValueTo also accepts vectors, colours and rects as from and to.
        if (type == "value") points = new[] { new Vector3(Number("from", 0), 0), new Vector3(Number("to", 0), 0) };
        else if (type == "scale") points = new[] { from, new Vector3(Number("x", from.x), Number("y", from.y), Number("z", from.z)) };
        else if (type == "shake") points = new[] { from, from + (Vector3)args["amount"] };
        else if (args["path"] == null) points = new[] { from, args["position"] is Transform p ? Position(p) : (Vector3)args["position"] };
        else
        {
            Vector3[] path = args["path"] as Vector3[] ?? ((Transform[])args["path"]).Select(Position).ToArray();
            points = args["movetopath"] is false ? path : path.Prepend(from).ToArray();
        }
        time = args["speed"] != null ? Length() / Number("speed", 0) : Number("time", 1);
    }

    float Length()
    {
        float d = 0;
        for (int i = 1; i < points.Length; i++) d += Vector3.Distance(points[i - 1], points[i]);
        return d;
    }

    Vector3 PointAt(float percent)
    {
        float left = percent * Length();
        for (int i = 1; i < points.Length; i++)
        {
            float d = Vector3.Distance(points[i - 1], points[i]);
            if (d > 0 && left <= d) return Vector3.Lerp(points[i - 1], points[i], left / d);
            left -= d;
        }
        return points[points.Length - 1];
    }

    void Update()
    {
        if (type == null) { Destroy(this); return; }
        float dt = realTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0) { delay -= dt; return; }
        if (!started) Begin();
        elapsed += dt;
        float percent = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
        Apply(reverse ? 1 - percent : percent);
        if (percent < 1) return;
        if (loopType == LoopType.none) Destroy(this);
        else
        {
            elapsed = 0;
            delay = Number("delay", 0);
            reverse = loopType == LoopType.pingPong && !reverse;
        }
        Callback("oncomplete", args["oncompleteparams"]);
    }

    void Apply(float percent)
    {
        Vector3 at = PointAt(percent);
        if (type == "value") { Callback("onupdate", at.x); return; }
        if (type == "scale") transform.localScale = at;
        else if (type == "shake")
        {
            Vector3 amount = (points[1] - points[0]) * (1 - percent);
            at = points[0] + new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z));
        }
        if (type != "scale")
        {
            if (isLocal) transform.localPosition = at;
            else transform.position = at;
        }
        Callback("onupdate", args["onupdateparams"]);
    }

    void Callback(string kind, object value)
    {
        if (!(args[kind] is string method)) return;
        GameObject target = args[kind + "target"] as GameObject ?? gameObject;
        target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }
}
