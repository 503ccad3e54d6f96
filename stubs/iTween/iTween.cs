// Stand-in for the iTween tweening library (Bob Berkebile's, not shipped here): a tween is an iTween component
// added to its GameObject, as the real one does, and advances in Update with Time.deltaTime (or unscaled time):
// MoveTo, ScaleTo, ScaleFrom, ValueTo, FadeTo, PunchScale, Stop, Hash, with iTween's ease curves.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
        easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
        easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    string type;
    Hashtable args;
    EaseType easeType;
    float duration, elapsed;
    bool stopped, realTime;
    Action<float> apply;

    /// <summary>
    /// A trailing odd argument is dropped here, whereas iTween's Hash logs an error and returns
    /// null for an odd count.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "color"); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), "punch"); }

    // Sets the scale at once, then tweens back to where it was.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        args = Clean(args);
        Vector3 original = target.transform.localScale;
        target.transform.localScale = (Vector3)args["scale"];
        args["scale"] = original;
        Launch(target, args, "scale");
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>())
            tween.Dispose();
    }

    // Keys in any case, numbers as floats, as iTween's CleanArgs does.
    static Hashtable Clean(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry entry in args)
            clean[entry.Key.ToString().ToLower()] = entry.Value is int || entry.Value is double ? Convert.ToSingle(entry.Value) : entry.Value;
        return clean;
    }

    static void Launch(GameObject target, Hashtable args, string type)
    {
        // A new tween of a type replaces the one of that type running on the object.
        foreach (var other in target.GetComponents<iTween>())
            if (other.type == type) other.Dispose();
        var tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.args = args = Clean(args);
        // Only time, ignoretimescale and easetype set the timing; iTween's delay, speed, looptype
        // and onstart are not read, so a speed-only tween runs one second.
        tween.duration = args.Contains("time") ? (float)args["time"] : 1f;
        tween.realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        // The easetype must be an EaseType value here; iTween also accepts its name as a string,
        // which fails this cast.
        tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
    }

    void Dispose()
    {
        stopped = true;
        Destroy(this);
    }

    void Update()
    {
        if (stopped) return;
        elapsed += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (apply == null) Begin();
        float percentage = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        apply(type == "punch" ? percentage : Ease(easeType, percentage));
        if (percentage < 1f) return;
        Dispose();
        if (args.Contains("oncomplete"))
            Target("oncompletetarget").SendMessage((string)args["oncomplete"], null);
    }

    GameObject Target(string key) { return args.Contains(key) ? (GameObject)args[key] : gameObject; }

    void OnUpdate(object value)
    {
        if (args.Contains("onupdate"))
            Target("onupdatetarget").SendMessage((string)args["onupdate"], value);
    }

    void Begin()
    {
        Transform t = transform;
        switch (type)
        {
            case "move":
                bool local = args.Contains("islocal") && (bool)args["islocal"];
                Vector3 fromPos = local ? t.localPosition : t.position;
                // Only a Vector3 is read; iTween also takes a Transform here, or separate x, y and
                // z keys, which this stub does not read.
                Vector3 toPos = (Vector3)args["position"];
                apply = p =>
                {
                    Vector3 v = fromPos + (toPos - fromPos) * p;
                    if (local) t.localPosition = v; else t.position = v;
                    OnUpdate(null);
                };
                break;
            case "scale":
                Vector3 fromScale = t.localScale, toScale = (Vector3)args["scale"];
                apply = p => { t.localScale = fromScale + (toScale - fromScale) * p; OnUpdate(null); };
                break;
            case "punch":
                Vector3 start = t.localScale, amount = (Vector3)args["amount"];
                apply = p => { t.localScale = start + new Vector3(Punch(amount.x, p), Punch(amount.y, p), Punch(amount.z, p)); OnUpdate(null); };
                break;
            case "value":
                // Only Vector2 ends are tweened; iTween's ValueTo also handles floats, Vector3,
                // Color and Rect, which fail this cast.
                Vector2 from = (Vector2)args["from"], to = (Vector2)args["to"];
                apply = p => OnUpdate(from + (to - from) * p);
                break;
            case "color":
                float alpha = (float)args["alpha"];
                var getters = new List<Func<Color>>();
                var setters = new List<Action<Color>>();
                foreach (var renderer in GetComponentsInChildren<Renderer>())
                    foreach (var material in renderer.materials)
                    {
                        getters.Add(() => material.color);
                        setters.Add(c => material.color = c);
                    }
                foreach (var textMesh in GetComponentsInChildren<TextMesh>())
                {
                    getters.Add(() => textMesh.color);
                    setters.Add(c => textMesh.color = c);
                }
                var fromAlpha = getters.ConvertAll(get => get().a);
                apply = p =>
                {
                    for (int i = 0; i < setters.Count; i++)
                    {
                        Color c = getters[i]();
                        c.a = fromAlpha[i] + (alpha - fromAlpha[i]) * p;
                        setters[i](c);
                    }
                    OnUpdate(null);
                };
                break;
        }
    }

    // iTween's punch curve: a shake that dies down and ends where it began.
    static float Punch(float amplitude, float value)
    {
        if (value == 0f || value == 1f) return 0f;
        const float period = 0.3f;
        return amplitude * Mathf.Pow(2f, -10f * value) * Mathf.Sin(value * (2f * Mathf.PI) / period);
    }

    // The ease curves on 0..1 the game picks (the default easeOutExpo, and the power curves); the others run linear.
    static float Ease(EaseType ease, float t)
    {
        if (ease == EaseType.easeOutExpo) return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        string name = ease.ToString();
        int power = name.EndsWith("Quad") ? 2 : name.EndsWith("Cubic") ? 3 : name.EndsWith("Quart") ? 4 : name.EndsWith("Quint") ? 5 : 0;
        if (power == 0) return t;
        if (name.StartsWith("easeInOut")) return t < 0.5f ? Mathf.Pow(2f, power - 1) * Mathf.Pow(t, power) : 1f - Mathf.Pow(2f - 2f * t, power) / 2f;
        return name.StartsWith("easeIn") ? Mathf.Pow(t, power) : 1f - Mathf.Pow(1f - t, power);
    }
}
