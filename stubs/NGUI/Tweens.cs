// Stand-in for NGUI's tweens: linear, played once on RealTime; when a tween ends it disables itself
// and runs onFinished. An enabled tween plays; prefabs keep theirs disabled until played.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;

    public void PlayForward()
    {
        enabled = true;
    }

    public void ResetToBeginning()
    {
        mFactor = 0f;
        Sample(0f);
    }

    void Update()
    {
        mFactor += duration > 0f ? RealTime.deltaTime / duration : 1f;
        if (mFactor < 1f)
        {
            Sample(mFactor);
            return;
        }
        mFactor = 1f;
        Sample(1f);
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void Sample(float f)
    {
        transform.localPosition = from + (to - from) * f;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void Sample(float f)
    {
        transform.localScale = from + (to - from) * f;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;

    protected override void Sample(float f)
    {
        transform.localEulerAngles = from + (to - from) * f;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void Sample(float f)
    {
        // Without a UIRect on the object this stub changes nothing, unlike NGUI's TweenAlpha,
        // which also fades a SpriteRenderer or the renderer's material.
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
            rect.alpha = from + (to - from) * f;
    }
}
