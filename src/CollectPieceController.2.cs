/*
 * Two lazy sequences for the collect controller. hv maps each element of the list in its hu
 * closure to that piece's zipCount. hw yields the non-null entries of Player.units. The generator
 * and every enumerator it creates share one hu, so the list is read when enumeration runs, not
 * when the generator is built. Each Enumerator constructor calls Reset so the source enumerator
 * exists before the first MoveNext.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;


[System.Serializable]
public partial class CollectPieceController : PieceController
{
	[Serializable]
	internal class hu
	{
		/// <summary>
		/// Pieces read by hv's enumerators; elements that are not Piece are coerced on read.
		/// </summary>
		internal Boo.Lang.List aey;
	}
	
	[Serializable]
	internal sealed partial class hv : Boo.Lang.GenericGenerator<int>
	{
		internal CollectPieceController.hu closure;
		
		public hv (CollectPieceController.hu closure)
		{
			this.closure = closure;
		}
		
		public override System.Collections.Generic.IEnumerator<int> GetEnumerator ()
		{
			// Each call returns a new enumerator over the same closure, so the sequence can be
			// walked more than once.
			return new Enumerator (closure);
		}
		
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<int>, System.ICloneable
		{
			protected CollectPieceController.hu afa;
			protected IEnumerator afb;
			protected int afc;
			
			public Enumerator (CollectPieceController.hu closure)
			{
				afa = closure;
				Reset ();
			}
			
			public virtual void Reset ()
			{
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
			
			public virtual bool MoveNext ()
			{
				int found;
				if (afb.MoveNext ()) {
					object item = afb.Current;
					if (!(item is Piece)) {
						// Coerce lets the untyped list hold values convertible to Piece, not only
						// Piece instances.
						item = RuntimeServices.Coerce (item, typeof(Piece));
					}
					Piece piece = (Piece) item;
					// One count per element with no filtering: a list of three pieces yields three
					// ints, duplicates included.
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
		public override System.Collections.Generic.IEnumerator<Unit> GetEnumerator ()
		{
			return new Enumerator ();
		}
		
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<Unit>, System.ICloneable
		{
			protected IEnumerator<Unit> afd;
			protected Unit afe;
			
			public Enumerator ()
			{
				Reset ();
			}
			
			public virtual void Reset ()
			{
				// Player.units is read again on every Reset, so a later pass sees units added
				// since the last one.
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
			
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (((IEnumerator) afd).MoveNext ()) {
					Unit unit = afd.Current;
					// Null slots are skipped: units [a, null, b] yield a, then b.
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
			/// Disposes the generic unit enumerator; hv's enumerator holds a non-generic one and
			/// its Dispose does nothing.
			/// </summary>
			public virtual void Dispose ()
			{
				((IDisposable) afd).Dispose ();
			}
		}
	}
}
