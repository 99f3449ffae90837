// Stands in for NGUI's widgets: UIWidget, UILabel, UISprite, UITexture (values held, nothing drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;

	// No atlas here, so the sprite has no native size to take.
	public void MakePixelPerfect()
	{
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}
