/*
 * Translation shorthands; the params form translates s first, then replaces "%0", "%1" and so on
 * with the arguments, each of which must be a string.
 */
using System;

public static class I18NModule
{
		public static string _(string s)
		{
				return I18N.Text(s);
		}

		public static string _(string s, params object[] @params)
		{
				s = _(s);
				for (int i = 0; i < @params.Length; i++)
				{
						s = s.Replace("%" + i, (string)@params[i]);
				}

				return s;
		}
}
