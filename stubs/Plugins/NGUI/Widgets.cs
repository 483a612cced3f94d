// Stand-in for NGUI: widgets (UIRect, UIWidget, UILabel, UISprite, UI2DSprite, UITexture), UIRoot, UIAtlas, UISpriteAnimation (see README.md).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	public Transform cachedTransform { get { return transform; } }
	public abstract float alpha { get; set; }
}

/// <summary>
/// Widgets here only hold values and draw nothing; NGUI builds geometry from them in a UIPanel.
/// </summary>
public class UIWidget : UIRect {
	public Color color = Color.white;
	public int width = 100, height = 100;
	public override float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }

	public virtual void MakePixelPerfect() {
		Vector3 p = transform.localPosition, s = transform.localScale;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
	}
}

public class UILabel : UIWidget {
	[SerializeField] string mText = "";
	public bool applyGradient;
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget {
	public UIAtlas atlas;
	public string spriteName;

	public override void MakePixelPerfect() {
		base.MakePixelPerfect();
		UISpriteData d = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (d != null) { width = d.width; height = d.height; }
	}
}

public class UI2DSprite : UIWidget {
	public Sprite sprite2D;

	public override void MakePixelPerfect() {
		base.MakePixelPerfect();
		if (sprite2D != null) { Rect r = sprite2D.rect; width = Mathf.RoundToInt(r.width); height = Mathf.RoundToInt(r.height); }
	}
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

/// <summary>
/// Only keeps the list here; NGUI's UIRoot also scales its transform to fit the screen.
/// </summary>
public class UIRoot : MonoBehaviour {
	public static List<UIRoot> list = new List<UIRoot>();
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

[Serializable]
public class UISpriteData {
	public string name;
	public int width, height;
}

public class UIAtlas : MonoBehaviour {
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class UISpriteAnimation : MonoBehaviour {
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	UISprite mSprite;
	List<string> mNames = new List<string>();
	float mDelta;
	int mIndex;
	bool mActive = true;

	void Start() { RebuildSpriteList(); }

	void Update() {
		if (!mActive || mNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += Time.unscaledDeltaTime;
		float rate = 1f / framesPerSecond;
		if (mDelta < rate) return;
		mDelta -= rate;
		if (++mIndex >= mNames.Count) { mIndex = 0; mActive = loop; }
		if (mActive) mSprite.spriteName = mNames[mIndex];
	}

	public void RebuildSpriteList() {
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData d in mSprite.atlas.spriteList)
			if (d.name.StartsWith(namePrefix ?? "")) mNames.Add(d.name);
		mNames.Sort(StringComparer.Ordinal);
	}

	public void Play() { mActive = true; }
}
