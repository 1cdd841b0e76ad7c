// Stand-in for the NGUI UI plug-in's widgets (UIRect, UIRoot, UIWidget, UILabel, UISprite, UITexture,
// UISpriteAnimation): nothing is drawn, each widget only holds its state for the game and PrintScene.
using System;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

public class UIRect : MonoBehaviour
{
	// The UIRoot on this object or the nearest parent, or null.
	public UIRoot root
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIRoot r = t.GetComponent<UIRoot>();
				if (r != null) return r;
			}
			return null;
		}
	}
}

public class UIWidget : UIRect, IDescribe
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }

	public void SetDimensions(int w, int h) { width = w; height = h; }

	public virtual string Describe()
	{
		return string.Format("rgba({0:0.##},{1:0.##},{2:0.##},{3:0.##}) depth {4} {5}x{6}",
			color.r, color.g, color.b, color.a, depth, width, height);
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public int spacingY;

	// A plain measure: fontSize/2 per character of the longest line, fontSize (+spacingY) per line.
	public Vector2 printedSize
	{
		get
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(longest * fontSize / 2f, lines.Length * fontSize + (lines.Length - 1) * spacingY);
		}
	}

	public override string Describe() { return "\"" + (text ?? "").Replace("\n", "\\n") + "\" " + base.Describe(); }
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;

	public override string Describe() { return "sprite " + spriteName + (fillAmount < 1f ? " fill " + fillAmount.ToString("0.##") : "") + " " + base.Describe(); }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public override string Describe() { return "texture " + (mainTexture != null ? mainTexture.name : "none") + " " + base.Describe(); }
}

// Plays `frames` frames at framesPerSecond over game time; without loop it stops after the last
// frame, back on frame 0. frame and isPlaying are settable (the game's copy of the plug-in is patched).
public class UISpriteAnimation : MonoBehaviour, IDescribe
{
	public int frames;
	public int framesPerSecond = 30;
	public bool loop = true;
	public bool isPlaying = true;
	public int frame;
	float elapsed;

	public void Update()
	{
		if (!isPlaying || frames < 1 || framesPerSecond <= 0) return;
		elapsed += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (isPlaying && elapsed >= rate)
		{
			elapsed -= rate;
			if (++frame >= frames)
			{
				frame = 0;
				isPlaying = loop;
			}
		}
	}

	public void Reset()
	{
		frame = 0;
		elapsed = 0f;
		isPlaying = true;
	}

	public string Describe() { return "frame " + frame + "/" + frames + (isPlaying ? " playing" : " stopped"); }
}
