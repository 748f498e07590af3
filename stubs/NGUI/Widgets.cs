// Stand-in for NGUI's UIRect, UIWidget, UILabel, UIBasicSprite, UISprite, UITexture, UIAtlas and UIPanel:
// they hold what the game sets (text, sprite name, alpha ...); nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [SerializeField] protected float mAlpha = 1f;

    public virtual float alpha { get => mAlpha; set => mAlpha = value; }
}

public class UIWidget : UIRect
{
    /// <summary>
    /// Does nothing here; NGUI's version resizes the widget to the pixel size of its sprite or
    /// texture.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text { get => mText; set => mText = value ?? ""; }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] Flip mFlip = Flip.Nothing;

    public Flip flip { get => mFlip; set => mFlip = value; }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName = "";
    [SerializeField] UIAtlas mAtlas;

    public string spriteName { get => mSpriteName; set => mSpriteName = value; }
    public UIAtlas atlas { get => mAtlas; set => mAtlas = value; }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture { get => mTexture; set => mTexture = value; }
}

public class UIAtlas : MonoBehaviour { }

public class UIPanel : UIRect
{
    [SerializeField] Vector2 mClipOffset;

    public Vector2 clipOffset { get => mClipOffset; set => mClipOffset = value; }
}
