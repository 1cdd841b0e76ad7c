using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public partial class Puzzle : BaconMonoBehaviour
{
	[Serializable]
	internal sealed partial class UnitSummaryGenerator : GenericGenerator<string>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, IEnumerator<string>, ICloneable
		{
			public Enumerator()
			{
				Reset();
			}
			/// <summary>
			/// Rebuilds the enumerator over Player.units, so a reset reflects the current unit
			/// list.
			/// </summary>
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
			/// <summary>
			/// Skips empty slots and formats each unit as name.lv:expScale, for example a level 3
			/// unit with expScale 40 gives "name.3:40".
			/// </summary>
			public virtual bool MoveNext()
			{
				while (((IEnumerator)agw).MoveNext())
				{
					Unit unit = agw.Current;
					if (unit != null)
					{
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
