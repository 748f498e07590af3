// Stand-in for NGUI's UITweener, TweenPosition, TweenScale and TweenAlpha: while enabled, the tween moves its
// factor by deltaTime/duration each frame and applies the value; a Once run that reaches its end disables
// itself and calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public float duration = 1f;
    public Style style = Style.Once;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [SerializeField] float mFactor;
    [SerializeField] float mDirection = 1f;

    internal float Factor => mFactor;

    public void AddOnFinished(EventDelegate del) => onFinished.Add(del);

    public void PlayForward() => Play(1f);
    public void PlayReverse() => Play(-1f);

    void Play(float direction)
    {
        mDirection = direction;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    /// <summary>
    /// The factor moves linearly here: there is no animation curve, easing method or start delay as
    /// in NGUI's UITweener.
    /// </summary>
    void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor += step * mDirection;
        bool finished = false;
        switch (style)
        {
            case Style.Loop:
                if (mFactor > 1f) mFactor -= 1f;
                if (mFactor < 0f) mFactor += 1f;
                break;
            case Style.PingPong:
                if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
                if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
                break;
            default:
                if (mFactor >= 1f || mFactor <= 0f) { mFactor = mFactor >= 1f ? 1f : 0f; finished = true; }
                break;
        }
        Sample(mFactor);
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void Sample(float factor);

    protected static float Lerp(float a, float b, float t) => a + (b - a) * t;
    protected static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor) => transform.localPosition = Lerp(from, to, factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor) => transform.localScale = Lerp(from, to, factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        // Only a UIRect on this same object is faded here; NGUI's TweenAlpha also looks for other
        // targets, such as renderers or a UIRect in children.
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = Lerp(from, to, factor);
    }
}
