/*
 * Yields a new UnitMaster for every key of the GameEnv.masterUnits Hashtable, coercing each key to
 * a string first. Order follows the Hashtable's keys, which are not sorted. The keys are read
 * again on each Reset, which the constructor calls.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


public partial class UnitListOverlay : OverlayBase
{
	internal sealed partial class AllGodMasters : GenericGenerator<UnitMaster>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<UnitMaster>, System.ICloneable
		{
			protected IEnumerator ri;
			protected UnitMaster rj;
			
			public Enumerator ()
			{
				Reset ();
			}
			
			public virtual void Reset ()
			{
				// A Hashtable key enumerator throws if the table is changed while a pass is in
				// progress.
				ri = ((System.Collections.IEnumerable) ((System.Collections.Hashtable) GameEnv.masterUnits).Keys).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return rj;
				}
			}
			
			public virtual UnitMaster Current {
				get {
					return rj;
				}
			}
			
			public virtual bool MoveNext ()
			{
				int found;
				if (ri.MoveNext ()) {
					object item = ri.Current;
					if (!(item is string)) {
						item = RuntimeServices.Coerce (item, typeof(string));
					}
					string key = (string) item;
					// A new UnitMaster is built at each step, so two passes give distinct objects
					// for the same key.
					rj = new UnitMaster (key);
					found = 1;
				} else {
					found = 0;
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
