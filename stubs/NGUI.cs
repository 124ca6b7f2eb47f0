// Stand-in for the NGUI user-interface library, written from what the project calls: widgets
// that hold what they show, a button that forwards its click, UIRoot.list, NGUITools and the
// position, colour and scale tweens, which run on the stand-in's clock.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = new Color(1f, 1f, 1f, 1f);

    internal override string Describe() => GetType().Name + " " + color;
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 20;

    internal override string Describe() => "UILabel \"" + text + "\" size " + fontSize + " " + color;
}

public class UISprite : UIWidget
{
    public string spriteName;

    internal override string Describe() => "UISprite " + spriteName + " " + color;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;

    internal override string Describe() => "UITexture " + mainTexture + " " + color;
}

/// <summary>A click (OnClick, as the UI camera sends it) calls functionName on target, else on this object.</summary>
public class UIButton : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    private void OnClick()
    {
        (target == null ? gameObject : target).SendMessage(functionName);
    }
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    private void OnEnable() => list.Add(this);

    private void OnDisable() => list.Remove(this);
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) => go.SetActive(state);

    public static bool GetActive(GameObject go) => go != null && go.activeInHierarchy;
}

public class EventDelegate
{
    public delegate void Callback();
}

/// <summary>Moves its value from where it was at Begin to the target over duration, then calls back.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration;
    public int tweenGroup;
    private float _factor;
    private EventDelegate.Callback _onFinished;

    public void SetOnFinished(EventDelegate.Callback callback) => _onFinished = callback;

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween._factor = 0f;
        tween._onFinished = null;
        tween.enabled = true;
        return tween;
    }

    private void Update()
    {
        _factor = duration > 0f ? System.Math.Min(1f, _factor + Engine.FrameSeconds / duration) : 1f;
        Apply(_factor);
        if (_factor >= 1f)
        {
            enabled = false;
            _onFinished?.Invoke();
        }
    }

    protected abstract void Apply(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        return tween;
    }

    protected override void Apply(float factor) => transform.localPosition = Vector3.Lerp(from, to, factor);
}

/// <summary>Tweens the colour of the widget on the same object.</summary>
public class TweenColor : UITweener
{
    public Color from, to;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = Begin<TweenColor>(go, duration);
        tween.from = go.GetComponent<UIWidget>().color;
        tween.to = color;
        return tween;
    }

    protected override void Apply(float factor) => GetComponent<UIWidget>().color = Color.Lerp(from, to, factor);
}

public class TweenScale : UITweener
{
    public Vector3 from, to;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }

    protected override void Apply(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
}
