/*
 * Finds units by name lazily: hg's enumerators walk the list in hf.adn, coerce each element to
 * Unit and yield each non-null one whose name equals hf.ado. The generator and its enumerators
 * share one hf, so adn and ado are read when enumeration runs. Every match is yielded in list
 * order, not just the first.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


[System.Serializable]
public partial class GameParam
{
	[Serializable]
	internal class hf
	{
		/// <summary>
		/// Units to search; elements that are not Unit are coerced in MoveNext.
		/// </summary>
		internal List adn;
		/// <summary>
		/// Name to match, compared with string equality, so case must agree.
		/// </summary>
		internal string ado;
	}
	
	[Serializable]
	internal sealed partial class hg : GenericGenerator<Unit>
	{
		internal GameParam.hf closure;
		
		public hg (GameParam.hf closure)
		{
			this.closure = closure;
		}
		
		public override System.Collections.Generic.IEnumerator<Unit> GetEnumerator ()
		{
			return new Enumerator (closure);
		}
		
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<Unit>, System.ICloneable
		{
			protected GameParam.hf adq;
			protected System.Collections.IEnumerator adr;
			protected Unit ads;
			
			public Enumerator (GameParam.hf closure)
			{
				adq = closure;
				Reset ();
			}
			
			public virtual void Reset ()
			{
				adr = ((System.Collections.IEnumerable) adq.adn).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return ads;
				}
			}
			
			public virtual Unit Current {
				get {
					return ads;
				}
			}
			
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (adr.MoveNext ()) {
					object item = adr.Current;
					if (!(item is Unit)) {
						item = RuntimeServices.Coerce (item, typeof(Unit));
					}
					Unit unit = (Unit) item;
					// Null entries are skipped before the name check: with ado "Knight", [null,
					// Knight, Mage, Knight] yields both Knight entries.
					if (null != unit && unit.name == adq.ado) {
						ads = unit;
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
