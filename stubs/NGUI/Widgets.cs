// Stand-in for NGUI 2's widgets, atlas, font and panel: data only, nothing is drawn.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	public float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}

	/// <summary>
	/// Does nothing here; NGUI's version resizes the widget to the pixel size of its source.
	/// </summary>
	public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
}

public class UIFont : MonoBehaviour { }

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial = new Material();
}

public class UIPanel : MonoBehaviour
{
	public void Refresh() { }
}
