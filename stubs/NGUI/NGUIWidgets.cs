// Stand-in for the NGUI toolkit: widgets, panel, root and progress bar (no renderer; state only).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// No layout is computed here, so there are no anchors to change.
	public void SetAnchor(Transform t) { }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

[System.Serializable]
public class UIGeometry
{
	public List<Vector3> verts = new List<Vector3>();
}

public class UILabel : UIWidget
{
	string mText = "";
	int mFontSize = 16;
	public UIGeometry geometry = new UIGeometry();

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; Rebuild(); }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; Rebuild(); }
	}

	// One quad per character, left to right, fontSize wide and high, centred on the origin.
	void Rebuild()
	{
		List<Vector3> v = geometry.verts;
		v.Clear();
		float s = mFontSize, x = -mText.Length * s * 0.5f, h = s * 0.5f;
		for (int i = 0; i < mText.Length; i++, x += s)
		{
			v.Add(new Vector3(x, -h, 0f));
			v.Add(new Vector3(x, h, 0f));
			v.Add(new Vector3(x + s, h, 0f));
			v.Add(new Vector3(x + s, -h, 0f));
		}
	}
}

public class UISprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public void MakePixelPerfect()
	{
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}
}

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 1280;
}

public class UIProgressBar : MonoBehaviour
{
	float mValue;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
