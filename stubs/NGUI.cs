// Small working replacement for the NGUI widgets that CharacterPanel calls: a label's text, the
// widget under the pointer, and the position and scale tweens. Not NGUI's own code.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UICamera : MonoBehaviour
{
    // The widget under the pointer; the host sets it while a tap presses a button.
    public static GameObject hoveredObject;
}

/// <summary>
/// Moves a value from where it is to a target over its duration; Begin on an object that has one
/// restarts it.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration;
    public Vector3 from, to;
    float elapsed;

    protected static T Begin<T>(GameObject go, float duration, Vector3 from, Vector3 to) where T : UITweener, new()
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween.from = from;
        tween.to = to;
        tween.elapsed = 0f;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        Apply(Vector3.Lerp(from, to, elapsed / duration));
        if (elapsed >= duration)
            enabled = false;
    }

    protected abstract void Apply(Vector3 value);
}

public class TweenPosition : UITweener
{
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Begin<TweenPosition>(go, duration, go.transform.localPosition, pos);
    }

    protected override void Apply(Vector3 value) { transform.localPosition = value; }
}

public class TweenScale : UITweener
{
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        return Begin<TweenScale>(go, duration, go.transform.localScale, scale);
    }

    protected override void Apply(Vector3 value) { transform.localScale = value; }
}
