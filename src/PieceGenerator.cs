/*
 * Keeps a shared pool of piece type indices and hands them out in random order. Pop refills the
 * pool from the current puzzle status whenever it is empty. Reset must run before the first Pop,
 * because the static pool starts out null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class PieceGenerator : BaconMonoBehaviour
{
	[NonSerialized]
	protected static Boo.Lang.List buffer;

	public PieceGenerator()
	{
	}

	public static void Reset()
	{
		buffer = new Boo.Lang.List();
	}

	/// <summary>
	/// Draws up to 100 times until a value differs from exclude. Rejected draws are still removed
	/// from the pool, and if all 100 draws match exclude, the last one is returned anyway.
	/// </summary>
	public static int Pop(int exclude)
	{
		int num = 0;
		for (int i = 0; i < 100; i++)
		{
			num = Pop();
			if (num != exclude)
			{
				return num;
			}
		}
		return num;
	}

	public static int Pop()
	{
		if (buffer.Count == 0)
		{
			generate();
		}
		return Boo.Lang.Runtime.RuntimeServices.UnboxInt32(((Boo.Lang.List<object>)buffer).Pop(rand(buffer.Count)));
	}

	/// <summary>
	/// Adds copies to the pool for each status entry whose key contains "drop:", naming the piece
	/// by the text after the first colon. For example, a key "drop:X" with value 3 adds
	/// NameToIndex("X") three times, and a negative count throws.
	/// </summary>
	public static void generate()
	{
		System.Collections.IDictionaryEnumerator enumerator = ((System.Collections.Hashtable)PuzzleStatus.data).GetEnumerator();
		while (enumerator.MoveNext())
		{
			System.Collections.DictionaryEntry current = (System.Collections.DictionaryEntry)((System.Collections.IEnumerator)enumerator).Current;
			object obj = current.Key;
			if (!(obj is string))
			{
				obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(string));
			}
			string text = (string)obj;
			if (text.Contains("drop:"))
			{
				string[] array = text.Split(new char[1]
				{
					":"[0]
				});
				string text2 = array[1];
				int num = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(current.Value);
				int num2 = 0;
				int num3 = num;
				if (num3 < 0)
				{
					throw new global::System.ArgumentOutOfRangeException("max");
				}
				while (num2 < num3)
				{
					num2++;
					int num5 = BasicPiece.NameToIndex(text2);
					((Boo.Lang.List<object>)buffer).Add(num5);
				}
			}
		}
	}
}
