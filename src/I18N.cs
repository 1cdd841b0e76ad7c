/*
 * Looks up key in GameEnv.texts and returns the key itself when no table is loaded or the entry is
 * null.
 */
using System;

/* 多言語対応
 * 
 */

[System.Serializable]
public class I18N
{
		public I18N()
		{
		}

		// keyを探して指定の言語のwordを返す
		public static string Text(string key)
		{
				if (GameEnv.texts == null) return key;
				object text = GameEnv.texts[key];
				string result = (string)text;
				if (result == null) return key;
				return result;
		}
}
