// Stand-in for the NGUI interface kit's widgets, buttons, input and helpers: only what the game's
// scripts call. Nothing is drawn; widgets keep their values for the game and its tests.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIWidget : UIRect
{
    public int depth;
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    public Flip flip = Flip.Nothing;
}

public class UISprite : UIBasicSprite
{
    public string spriteName = string.Empty;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UIPanel : UIRect
{
    public void RebuildAllDrawCalls()
    {
    }
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public State state { get; private set; }

    public void SetState(State state, bool instant)
    {
        this.state = state;
    }
}

public class UIButton : UIButtonColor
{
    public string normalSprite = string.Empty;
    public bool isEnabled = true;
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIPlaySound : MonoBehaviour
{
    public float volume = 1f;

    /// <summary>Stand-in only: how often the sound was heard.</summary>
    public int timesPlayed;

    /// <summary>Silent while NGUITools.soundVolume is 0.</summary>
    public void Play()
    {
        if (enabled && NGUITools.soundVolume > 0f)
            timesPlayed++;
    }
}

/// <summary>Receives NGUI's input messages on its object and hands them to the delegates.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void BoolDelegate(GameObject go, bool state);

    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
            onPress(gameObject, isPressed);
    }
}

/// <summary>A call kept as a target and a method name, so that a copied prefab calls its copy.</summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    Callback mCallback;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        if (mCallback != null)
            mCallback();
        else if (target != null)
            target.SendMessage(methodName);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
            del.Execute();
    }
}

public class BetterList<T>
{
    readonly List<T> mList = new List<T>();

    public int size { get { return mList.Count; } }

    public T this[int i]
    {
        get { return mList[i]; }
        set { mList[i] = value; }
    }

    public void Add(T item)
    {
        mList.Add(item);
    }
}

public static class RealTime
{
    public static float time { get { return Time.time; } }
    public static float deltaTime { get { return Time.deltaTime; } }
}

public static class NGUITools
{
    public static float soundVolume = 1f;

    /// <summary>An instance of the prefab under the parent, at its origin with scale one.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        return go;
    }

    public static void Destroy(UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }

    public static void DestroyImmediate(UnityEngine.Object obj)
    {
        UnityEngine.Object.DestroyImmediate(obj);
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
            go.SetActive(state);
    }
}

/// <summary>
/// Drags its object with the finger: a drag starts on OnPress(true) and ends on OnPress(false);
/// OnDrag moves the object by delta × (2 / Screen.height) world units, as under NGUI's UI root.
/// </summary>
public class UIDragObject : MonoBehaviour
{
    bool mPressed;

    public void OnPress(bool pressed)
    {
        mPressed = pressed;
    }

    public void OnDrag(Vector2 delta)
    {
        if (mPressed)
            transform.position = transform.position + (Vector3)delta * (2f / Screen.height);
    }
}
