using System;

using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;


[System.Serializable]
public partial class CollectPieceController : PieceController
{
	[Serializable]
	internal sealed partial class hv : Boo.Lang.GenericGenerator<int>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<int>, System.ICloneable
		{
			public Enumerator (CollectPieceController.hu closure)
			{
				afa = closure;
				Reset ();
			}
			
			public virtual void Reset ()
			{
				// aey of the closure holds the pieces whose zip counts are read.
				afb = ((IEnumerable) afa.aey).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return afc;
				}
			}
			
			public virtual int Current {
				get {
					return afc;
				}
			}
			
			/// <summary>
			/// Yields one zipCount per piece with no filter; a null piece in aey throws here.
			/// </summary>
			public virtual bool MoveNext ()
			{
				int found;
				if (afb.MoveNext ()) {
					object item = afb.Current;
					if (!(item is Piece)) {
						item = RuntimeServices.Coerce (item, typeof(Piece));
					}
					Piece piece = (Piece) item;
					afc = piece.zipCount;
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
	
	[Serializable]
	internal sealed partial class hw : Boo.Lang.GenericGenerator<Unit>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<Unit>, System.ICloneable
		{
			public Enumerator ()
			{
				Reset ();
			}
			
			public virtual void Reset ()
			{
				// Reads Player.units at Reset, so later changes to that list show up after a
				// Reset.
				afd = ((System.Collections.Generic.IEnumerable<Unit>) Player.units).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return afe;
				}
			}
			
			public virtual Unit Current {
				get {
					return afe;
				}
			}
			
			/// <summary>
			/// Null units are skipped; every other unit is yielded in list order.
			/// </summary>
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (((IEnumerator) afd).MoveNext ()) {
					Unit unit = afd.Current;
					if (!(null == unit)) {
						afe = unit;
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
			
			/// <summary>
			/// The inner enumerator is disposed here; a Dispose before Reset would throw on null.
			/// </summary>
			public virtual void Dispose ()
			{
				((IDisposable) afd).Dispose ();
			}
		}
	}
}
