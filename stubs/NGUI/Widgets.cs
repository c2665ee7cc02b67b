// Stand-in for NGUI's widgets and UI helpers (UIWidget, UISprite, UILabel, UIAtlas, UIInput ...): values only, no rendering, for FuguKit's headless run.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 20;
	public int spacingX;
	public int spacingY;
	public NGUIText.Alignment alignment;
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UIAtlas : MonoBehaviour { }

public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix = "";
}

public class UIGrid : MonoBehaviour
{
	/// <summary>
	/// Does nothing in this stub, so children stay where they are; NGUI's UIGrid lays its children
	/// out in rows and columns.
	/// </summary>
	public void Reposition() { }
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public string value = "";
}

public class NGUIUtilScalableUIRoot : MonoBehaviour { }
