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
    float delay, duration, elapsed;
    bool stopped, realTime;
    Action<float> apply;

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
        target.transform.localScale = ToVector3(args["scale"], true);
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
        tween.duration = args.Contains("time") ? (float)args["time"] : 1f;
        tween.delay = args.Contains("delay") ? (float)args["delay"] : 0f;
        tween.realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        object ease = args["easetype"];
        tween.easeType = ease == null ? EaseType.easeOutExpo : ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString());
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
        if (elapsed < delay) return;
        if (apply == null) Begin();
        float percentage = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
        apply(type == "punch" ? percentage : Ease(easeType, percentage));
        if (percentage < 1f) return;
        Dispose();
        if (args.Contains("oncomplete"))
            Target("oncompletetarget").SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
    }

    GameObject Target(string key) { return args.Contains(key) ? (GameObject)args[key] : gameObject; }

    void OnUpdate(object value)
    {
        if (args.Contains("onupdate"))
            Target("onupdatetarget").SendMessage((string)args["onupdate"], value ?? args["onupdateparams"], SendMessageOptions.DontRequireReceiver);
    }

    void Begin()
    {
        Transform t = transform;
        switch (type)
        {
            case "move":
                bool local = args.Contains("islocal") && (bool)args["islocal"];
                Vector3 fromPos = local ? t.localPosition : t.position;
                Vector3 toPos = ToVector3(args["position"], local);
                apply = p =>
                {
                    Vector3 v = fromPos + (toPos - fromPos) * p;
                    if (local) t.localPosition = v; else t.position = v;
                    OnUpdate(null);
                };
                break;
            case "scale":
                Vector3 fromScale = t.localScale, toScale = ToVector3(args["scale"], true);
                apply = p => { t.localScale = fromScale + (toScale - fromScale) * p; OnUpdate(null); };
                break;
            case "punch":
                Vector3 start = t.localScale, amount = (Vector3)args["amount"];
                apply = p => { t.localScale = start + new Vector3(Punch(amount.x, p), Punch(amount.y, p), Punch(amount.z, p)); OnUpdate(null); };
                break;
            case "value":
                object from = args["from"], to = args["to"];
                apply = p => OnUpdate(Lerp(from, to, p));
                break;
            case "color":
                float alpha = args.Contains("alpha") ? (float)args["alpha"] : (float)args["amount"];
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

    static Vector3 ToVector3(object value, bool local)
    {
        var target = value as Transform;
        if (target == null) return (Vector3)value;
        return local ? target.localPosition : target.position;
    }

    static object Lerp(object from, object to, float p)
    {
        if (from is float) return (float)from + ((float)to - (float)from) * p;
        if (from is Vector2) return (Vector2)from + ((Vector2)to - (Vector2)from) * p;
        if (from is Vector3) return (Vector3)from + ((Vector3)to - (Vector3)from) * p;
        Color a = (Color)from, b = (Color)to;
        return new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);
    }

    // iTween's punch curve: a shake that dies down and ends where it began.
    static float Punch(float amplitude, float value)
    {
        if (value == 0f || value == 1f) return 0f;
        const float period = 0.3f;
        return amplitude * Mathf.Pow(2f, -10f * value) * Mathf.Sin(value * (2f * Mathf.PI) / period);
    }

    // The ease curves on 0..1; the ones not written here (spring, bounce, elastic, circ) run linear.
    static float Ease(EaseType ease, float t)
    {
        string name = ease.ToString();
        int power = name.EndsWith("Quad") ? 2 : name.EndsWith("Cubic") ? 3 : name.EndsWith("Quart") ? 4 : name.EndsWith("Quint") ? 5 : 0;
        if (power > 0)
        {
            if (name.StartsWith("easeInOut")) return t < 0.5f ? Mathf.Pow(2f, power - 1) * Mathf.Pow(t, power) : 1f - Mathf.Pow(2f - 2f * t, power) / 2f;
            return name.StartsWith("easeIn") ? Mathf.Pow(t, power) : 1f - Mathf.Pow(1f - t, power);
        }
        const float back = 1.70158f;
        switch (ease)
        {
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
            case EaseType.easeInExpo: return t == 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
            case EaseType.easeOutExpo: return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo: return t == 0f || t == 1f ? t : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, 10f - 20f * t)) / 2f;
            case EaseType.easeInBack: return t * t * ((back + 1f) * t - back);
            case EaseType.easeOutBack: t -= 1f; return 1f + t * t * ((back + 1f) * t + back);
            default: return t;
        }
    }
}
