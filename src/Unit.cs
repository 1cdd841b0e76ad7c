/*
 * Two per-unit sequences over loosely typed collections. AtkBonusGenerator reads the unit's
 * weapons and LevelCapGenerator reads its helms. Each unboxes elements to int and yields only
 * positive values. Reset gets the enumerator through RuntimeServices.GetEnumerable, so the field
 * only needs to be enumerable at runtime. Clone is shallow and Dispose does nothing.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;


public partial class Unit
{
	internal sealed partial class AtkBonusGenerator : GenericGenerator<int>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<int>, System.ICloneable
		{
			/// <summary>
			/// Unit whose weapons are read anew on each Reset.
			/// </summary>
			protected Unit adw;
			protected IEnumerator adx;
			protected int ady;
			
			public Enumerator (Unit unit)
			{
				adw = unit;
				Reset ();
			}
			
			public virtual void Reset ()
			{
				// GetEnumerable accepts any runtime collection type, so weapons need not be
				// statically typed as enumerable.
				adx = RuntimeServices.GetEnumerable (adw.weapons).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return ady;
				}
			}
			
			public virtual int Current {
				get {
					return ady;
				}
			}
			
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (adx.MoveNext ()) {
					int weapon = RuntimeServices.UnboxInt32 (adx.Current);
					// Zero and negative entries are skipped: weapons [3, 0, -1, 5] yield 3, then
					// 5.
					if (weapon > 0) {
						ady = weapon;
						found = 1;
						break;
					}
				}
				return 0 != found;
			}
			
			public virtual object Clone ()
			{
				return this.MemberwiseClone ();
			}
			
			public virtual void Dispose ()
			{
			}
		}
	}
	
	internal sealed partial class LevelCapGenerator : GenericGenerator<int>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<int>, System.ICloneable
		{
			protected Unit aea;
			protected IEnumerator aeb;
			protected int aec;
			
			public Enumerator (Unit unit)
			{
				aea = unit;
				Reset ();
			}
			
			public virtual void Reset ()
			{
				aeb = RuntimeServices.GetEnumerable (aea.helms).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return aec;
				}
			}
			
			public virtual int Current {
				get {
					return aec;
				}
			}
			
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (aeb.MoveNext ()) {
					int helm = RuntimeServices.UnboxInt32 (aeb.Current);
					// Same positive-only rule for helms: [0, 2] yields only 2, and an all-zero
					// list yields nothing.
					if (helm > 0) {
						aec = helm;
						found = 1;
						break;
					}
				}
				return 0 != found;
			}
			
			public virtual object Clone ()
			{
				return this.MemberwiseClone ();
			}
			
			public virtual void Dispose ()
			{
			}
		}
	}
}
