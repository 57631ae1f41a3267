// Stand-in for NGUI 3.6: the drawn parts (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot, UIAnchor, UIAtlas, UIDrawCall, UISpriteAnimation); values are held, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = value < 2 ? 2 : value; } }
	public virtual int height { get { return mHeight; } set { mHeight = value < 2 ? 2 : value; } }
	/// <summary>
	/// Always null in this stub because nothing is drawn; in NGUI this returns the draw call that
	/// renders the widget once the widget has been drawn.
	/// </summary>
	public UIDrawCall drawCall { get { return null; } }

	public void SetDimensions (int w, int h) { width = w; height = h; }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
}

public class UISprite : UIWidget
{
	[HideInInspector][SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIAtlas : MonoBehaviour { }

public class UIDrawCall : MonoBehaviour
{
	public int renderQueue;
}

public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] string mPrefix = "";
	public string namePrefix { get { return mPrefix; } set { mPrefix = value; } }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth;
	public Vector2 clipOffset;
	public Vector4 baseClipRegion;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

public class UIAnchor : MonoBehaviour
{
	[HideInInspector][SerializeField] GameObject mContainer;
	public Vector2 pixelOffset = Vector2.zero;
	public GameObject container { get { return mContainer; } set { mContainer = value; } }
}
