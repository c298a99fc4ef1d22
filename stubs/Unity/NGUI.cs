// Stand-in for NGUI, the game's UI library (global namespace, as NGUI's classes are): the widgets
// keep their values, the grid lays out its children, the tweens run over game time and call their
// receiver when they end. Called members only; there is no renderer.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    private Color m_color = Color.white;

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    public float alpha
    {
        get { return m_color.a; }
        set { m_color.a = value; }
    }

    public virtual Vector2 relativeSize
    {
        get { return new Vector2(1f, 1f); }
    }

    public virtual void MakePixelPerfect()
    {
    }
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
    private static UIAtlas s_defaultAtlas;
    private UIAtlas m_atlas;

    public string spriteName { get; set; } = string.Empty;

    public UIAtlas atlas
    {
        get
        {
            if (m_atlas == null)
            {
                if (s_defaultAtlas == null)
                    s_defaultAtlas = new GameObject("ui_atlas", false).AddComponent<UIAtlas>();
                m_atlas = s_defaultAtlas;
            }
            return m_atlas;
        }
        set { m_atlas = value; }
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = string.Empty;
    public int lineWidth { get; set; }
    public bool enableGradient { get; set; }

    /// The printed size in character units: the longest line and the number of lines.
    public override Vector2 relativeSize
    {
        get
        {
            string[] lines = (text ?? string.Empty).Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = System.Math.Max(longest, line.Length);
            return new Vector2(longest, lines.Length);
        }
    }
}

public class UIInput : MonoBehaviour
{
    public string text { get; set; } = string.Empty;
    public bool selected { get; set; }
}

public class UIButton : MonoBehaviour
{
    public Color defaultColor { get; set; } = Color.white;
    public bool isEnabled { get; set; } = true;
}

public class UIPanel : MonoBehaviour
{
}

public class UIDraggablePanel : MonoBehaviour
{
    /// Returns the panel to its start; with no renderer there is nothing to move.
    public void ResetPosition()
    {
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items { get; set; } = new List<string>();
    public string selection { get; set; }
}

/// Lays its active children out in a column, cellHeight apart.
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow { get; set; }

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
                continue;
            child.localPosition = new Vector3(0f, -cellHeight * i, child.localPosition.z);
            i++;
        }
    }

    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }
}

/// Moves a value from "from" to "to" over duration seconds of game time, then calls
/// callWhenFinished on eventReceiver.
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    private float m_elapsed;

    protected abstract void Apply(float factor);

    public void Play(bool forward)
    {
        m_elapsed = 0f;
        enabled = true;
    }

    internal void Restart(float seconds)
    {
        duration = seconds;
        m_elapsed = 0f;
        enabled = true;
    }

    private void Update()
    {
        m_elapsed += Time.deltaTime;
        float factor = duration <= 0f ? 1f : Mathf.Clamp01(m_elapsed / duration);
        Apply(factor);
        if (factor < 1f)
            return;
        enabled = false;
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float alpha { get; private set; } = 1f;

    protected override void Apply(float factor)
    {
        alpha = from + (to - from) * factor;
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget != null)
            widget.alpha = alpha;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
        tween.from = tween.alpha;
        tween.to = alpha;
        tween.Restart(duration);
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.Restart(duration);
        return tween;
    }
}

public static class NGUITools
{
    /// Gives the widget's object a box collider, so that it takes taps.
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        return go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
    }
}
