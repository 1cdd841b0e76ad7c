/*
 * Holds a static first-in, first-out queue of event hashes shared across the game. Push appends
 * each event and logs every one except "BrokePiece" events, and Shift removes and returns the
 * oldest, or null when the queue is empty.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class PuzzleEvent
{
	[NonSerialized]
	public static string shot_lightning;

	public PuzzleEvent()
	{
	}

	[NonSerialized]
	protected static List _queue = new List();

	public static List queue
	{
		get
		{
			return _queue;
		}
	}

	public static void Clear()
	{
		((List<object>)_queue).Clear();
	}

	public static void Push(Hash param)
	{
		if (!RuntimeServices.EqualityOperator(((System.Collections.Hashtable)param)["name"], "BrokePiece"))
		{
			Utils.UtilsModule.puts(new System.Text.StringBuilder("PuzzleEvent.Push(").Append(Utils.UtilsModule.Serialize((param))).Append(")").ToString());
		}
		((List<object>)_queue).Add(param);
	}

	public static Hash Shift()
	{
		Hash result;
		if (_queue.Count > 0)
		{
			object obj = ((List<object>)_queue)[0];
			if (!(obj is Hash))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Hash));
			}
			Hash hashtable = (Hash)obj;
			((List<object>)_queue).RemoveAt(0);
			result = (hashtable);
		}
		else
		{
			result = null;
		}
		return result;
	}

	public static void ShotLightning(string mode)
	{
		// Stores the chosen lightning mode and clears the player's pause flag.
		shot_lightning = mode;
		Player.isPausing = false;
	}
}
