using System;
using UnityEngine;

// The board framework's engine layer. Positions are localPositions in the game's layout units:
// a 640x1136 screen with y pointing down.
public class BaconMonoBehaviour : MonoBehaviour
{
	public static float dt
	{
		get
		{
			return Time.deltaTime;
		}
	}

	public static int rand(int n)
	{
		return UnityEngine.Random.Range(0, n);
	}

	public static Component CreateComponentAndGameObject(Type type)
	{
		return new GameObject(type.Name).AddComponent(type);
	}
}

public class BaconActor : BaconMonoBehaviour
{
	protected Action current_action;
	protected int actionCounter;
	protected float actionTimer;

	public void update_action(Action act)
	{
		current_action = act;
		actionCounter = 0;
		actionTimer = 0f;
	}

	// The frame is counted before the action runs, so an action sees 1 and dt on its first frame.
	public void action()
	{
		actionCounter++;
		actionTimer += dt;
		if (current_action != null)
		{
			current_action();
		}
	}
}

public class BaconPlain : BaconMonoBehaviour
{
	protected static BaconPlain root_plain;
	protected Color plain_color = Color.white;

	public virtual Color color
	{
		get
		{
			return plain_color;
		}
		set
		{
			plain_color = value;
		}
	}

	// The root maps layout units to the world: 80 to a world unit, y flipped, the screen centre at
	// the origin.
	public static BaconPlain root()
	{
		if (!root_plain)
		{
			root_plain = new GameObject("BaconRoot").AddComponent<BaconPlain>();
			root_plain.transform.localPosition = new Vector3(-4f, 7.1f, 0f);
			root_plain.transform.localScale = new Vector3(0.0125f, -0.0125f, 0.0125f);
		}
		return root_plain;
	}

	public static BaconPlain Create(string name)
	{
		return (BaconPlain)create(typeof(BaconPlain), name, root());
	}

	protected static Component create(Type type, string name, Component parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go.AddComponent(type);
	}

	public void SetPosition(int x, int y, int z)
	{
		SetPosition(new Vector3(x, y, z));
	}

	public void SetPosition(Vector3 position)
	{
		transform.localPosition = position;
	}

	public float y
	{
		get
		{
			return transform.localPosition.y;
		}
		set
		{
			transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
		}
	}

	public float z
	{
		get
		{
			return transform.localPosition.z;
		}
		set
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value);
		}
	}
}

public class BaconText : BaconPlain
{
	public TextMesh textMesh;

	public static new BaconText Create(string name)
	{
		return Create(root(), name);
	}

	public static BaconText Create(Component parent, string name)
	{
		BaconText text = (BaconText)create(typeof(BaconText), name, parent);
		text.textMesh = text.gameObject.AddComponent<TextMesh>();
		return text;
	}

	public override Color color
	{
		get
		{
			return textMesh.color;
		}
		set
		{
			textMesh.color = value;
		}
	}

	public string text
	{
		get
		{
			return textMesh.text;
		}
		set
		{
			textMesh.text = value;
		}
	}

	public TextAnchor anchor
	{
		get
		{
			return textMesh.anchor;
		}
		set
		{
			textMesh.anchor = value;
		}
	}

	public int fontSize
	{
		get
		{
			return textMesh.fontSize;
		}
		set
		{
			textMesh.fontSize = value;
		}
	}
}

public class BaconTexture : BaconPlain
{
	public string textureName;

	// componentType is BaconTexture or a subclass of it (e.g. Piece).
	public static BaconTexture Create(BaconPlain parent, string texname, Type componentType)
	{
		BaconTexture texture = (BaconTexture)create(componentType, texname, parent);
		texture.SetTexture(texname);
		return texture;
	}

	// The art itself is missing; the name is the piece's look.
	public void SetTexture(string name)
	{
		textureName = name;
	}

	public virtual void SetLine(int x, int y)
	{
	}
}

public class BaconTouch
{
	public bool isBegan;
	public bool isMoved;
	public bool isEnded;
	public Vector2 position;

	// Screen positions. touches[0] always exists: with no finger down it is an idle touch, so per-frame code can read it.
	public static BaconTouch[] touches
	{
		get
		{
			Touch[] all = Input.touches;
			BaconTouch[] result = new BaconTouch[Math.Max(1, all.Length)];
			result[0] = new BaconTouch();
			for (int i = 0; i < all.Length; i++)
			{
				Touch t = all[i];
				BaconTouch bt = result[i] = new BaconTouch();
				bt.isBegan = t.phase == TouchPhase.Began;
				bt.isMoved = t.phase == TouchPhase.Moved;
				bt.isEnded = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
				bt.position = t.position;
			}
			return result;
		}
	}
}

public static class Bacon
{
	public static readonly Rect screen = new Rect(0f, 0f, 640f, 1136f);
	public static readonly Vector2 center = new Vector2(320f, 568f);

	// The side margin as a fraction of the screen width, on screens wider than the layout.
	public static float marginWidth
	{
		get
		{
			return Mathf.Max(0f, (1f - 640f / 1136f * Screen.height / Screen.width) / 2f);
		}
	}
}
