/*
 * Debug helpers for a puzzle screen: a lazy text summary of the player's non-null units, and a row
 * of equal-width buttons that reports the index of the clicked one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public partial class Puzzle : BaconMonoBehaviour
{
	/// <summary>
	/// Returns a new generator on each call; the unit list is read when enumeration starts, not
	/// here.
	/// </summary>
	public IEnumerable<string> each_units_for_menu()
	{
		return new UnitSummaryGenerator();
	}

	// Debug menu: one row of buttons across the screen; x, y and the row height are in screen widths.
	public void draw_menu(float x, float y, List labels, Action<int> act)
	{
		float u = UnityEngine.Screen.width;
		// Buttons split the full screen width equally whatever x is: on a 1000-pixel-wide screen
		// with four labels, each button is 250 wide and 145 tall.
		float w = u / labels.Count;
		for (int i = 0; i < labels.Count; i++)
		{
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(x * u + i * w, y * u, w, 0.145f * u), (string)labels[i]))
			{
				// act receives the zero-based index into labels of the clicked button.
				act(i);
			}
		}
	}

	[Serializable]
	internal sealed partial class UnitSummaryGenerator : GenericGenerator<string>
	{
		public override IEnumerator<string> GetEnumerator()
		{
			return new Enumerator();
		}

		[Serializable]
		internal partial class Enumerator : IDisposable, IEnumerator<string>, ICloneable
		{
			protected IEnumerator<Unit> agw;
			protected string agx;

			public Enumerator()
			{
				Reset();
			}
			public virtual void Reset()
			{
				agw = ((IEnumerable<Unit>)Player.units).GetEnumerator();
			}
			object IEnumerator.Current
			{
				get
				{
					return agx;
				}
			}
			public virtual string Current
			{
				get
				{
					return agx;
				}
			}
			public virtual bool MoveNext()
			{
				while (((IEnumerator)agw).MoveNext())
				{
					Unit unit = agw.Current;
					if (unit != null)
					{
						// Each string has the form name.lv:expScale; null units are skipped, so
						// the sequence can be shorter than Player.units.
						agx = new StringBuilder().Append(unit.name).Append(".").Append(unit.lv).Append(":").Append(unit.expScale).ToString();
						return true;
					}
				}
				return false;
			}
			public virtual object Clone()
			{
				return MemberwiseClone();
			}
			public virtual void Dispose()
			{
				((IDisposable)agw).Dispose();
			}
		}
	}
}
