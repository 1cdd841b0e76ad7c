/*
 * Lists achievements one per step: each key of the GameEnv.masterAchievement Hashtable is coerced
 * to a string and passed to the overlay's achievement_for, whose result becomes Current. Reset
 * takes a fresh key enumerator, and the constructor calls it so the first MoveNext lands on the
 * first key. Key order is Hashtable order, not sorted.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using System;
using System.Runtime.CompilerServices;


[System.Serializable]
public partial class AchievementListOverlay : OverlayBase
{
	internal sealed partial class AchievementsGenerator : GenericGenerator<Hash>
	{
		[Serializable]
		internal partial class Enumerator : System.Collections.Generic.IEnumerator<Hash>, IDisposable, System.ICloneable
		{
			/// <summary>
			/// Overlay that turns each key into its Hash; kept for every MoveNext.
			/// </summary>
			protected AchievementListOverlay pm;
			protected System.Collections.IEnumerator pn;
			protected Hash po;
			
			public Enumerator (AchievementListOverlay overlay)
			{
				pm = overlay;
				Reset ();
			}
			
			public virtual void Reset ()
			{
				pn = ((System.Collections.IEnumerable) ((System.Collections.Hashtable) GameEnv.masterAchievement).Keys).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return po;
				}
			}
			
			public virtual Hash Current {
				get {
					return po;
				}
			}
			
			public virtual bool MoveNext ()
			{
				int found;
				if (pn.MoveNext ()) {
					object item = pn.Current;
					if (!(item is string)) {
						item = RuntimeServices.Coerce (item, typeof(string));
					}
					string key = (string) item;
					// Every key yields exactly one item; no key is skipped here.
					po = pm.achievement_for (key);
					found = 1;
				} else {
					found = 0;
				}
				return 0 != found;
			}
			
			public virtual object Clone ()
			{
				// Shallow copy: the clone shares the same key enumerator, so advancing one
				// advances the other.
				return this.MemberwiseClone ();
			}
			
			public virtual void Dispose ()
			{
			}
		}
	}
}
