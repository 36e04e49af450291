// Stand-in for NGUI, the UI kit of the game's screens: each widget keeps what the game sets on it
// (a label's text, a sprite's name and color) and draws nothing; the host's "screen" command
// prints the labels.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public float alpha = 1f;
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;
    public int fontSize = 20;

    public string text { get { return mText; } set { mText = value ?? string.Empty; } }
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIRoot : MonoBehaviour
{
}

// Lays its active children out in rows of maxPerLine (0: one row), cellWidth by cellHeight apart.
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
                continue;
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, 0f);
            i++;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { transform.localPosition = Vector3.zero; }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIProgressBar : UIWidget
{
    float mValue;

    // As in NGUI, the value stays within 0..1.
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar
{
}

public class UIToggle : MonoBehaviour
{
    public bool value;

    public void Set(bool state) { value = state; }
}

// Moves its object from "from" to "to" over "duration" seconds of game time.
public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    float mfFactor;
    bool mbPlaying;

    public void ResetToBeginning()
    {
        mfFactor = 0f;
        transform.localPosition = from;
    }

    public void PlayForward() { mbPlaying = true; }

    void Update()
    {
        if (!mbPlaying)
            return;
        mfFactor = duration > 0f ? Mathf.Clamp01(mfFactor + Time.deltaTime / duration) : 1f;
        transform.localPosition = Vector3.Lerp(from, to, mfFactor);
        if (mfFactor >= 1f)
            mbPlaying = false;
    }
}

// The reuse-grid add-on: a scroll view that reuses its cells; each cell shows one data item.
public interface IReuseCellData
{
    int Index { get; set; }
}

public abstract class UIReuseScrollViewCell : MonoBehaviour
{
    public abstract void UpdateData(IReuseCellData CellData);
}
