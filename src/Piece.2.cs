/*
 * Lazy filters over the board's pieces. Five generators walk FindAll() and yield only pieces in a
 * given state: damaged, busy, not bomb, bomb, or of one colour index. AllPieces and AlmightyPieces
 * walk piece_buffer directly. Each Enumerator constructor calls Reset to get a fresh source
 * enumerator, and MoveNext skips ahead to the next match; on a false return Current keeps its last
 * value. Clone is shallow, so a clone shares the source enumerator and its position.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UnityEngine;


[System.Serializable]
public partial class Piece : BasicPiece
{
	internal sealed partial class DamagingPieces : GenericGenerator<Piece>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<Piece>, System.ICloneable
		{
			/// <summary>
			/// Source enumerator from FindAll; replaced on every Reset.
			/// </summary>
			protected IEnumerator<Piece> afi;
			protected Piece afj;
			
			public Enumerator ()
			{
				Reset ();
			}
			
			public virtual void Reset ()
			{
				// FindAll is called again on each Reset, so pieces added or removed between passes
				// are seen in the next one.
				afi = ((System.Collections.Generic.IEnumerable<Piece>) FindAll ()).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return afj;
				}
			}
			
			public virtual Piece Current {
				get {
					return afj;
				}
			}
			
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (((System.Collections.IEnumerator) afi).MoveNext ()) {
					Piece piece = afi.Current;
					// Only damaged pieces pass; every piece yielded here is also yielded by
					// UnstablePieces, which tests isDamaged too.
					if (piece.isDamaged) {
						afj = piece;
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
			/// Releases the FindAll enumerator; a clone holds the same reference, so it is released
			/// for both.
			/// </summary>
			public virtual void Dispose ()
			{
				((IDisposable) afi).Dispose ();
			}
		}
	}
	
	internal sealed partial class UnstablePieces : GenericGenerator<Piece>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<Piece>, System.ICloneable
		{
			protected IEnumerator<Piece> afk;
			protected Piece afl;
			
			public Enumerator ()
			{
				Reset ();
			}
			
			public virtual void Reset ()
			{
				afk = ((System.Collections.Generic.IEnumerable<Piece>) FindAll ()).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return afl;
				}
			}
			
			public virtual Piece Current {
				get {
					return afl;
				}
			}
			
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (((System.Collections.IEnumerator) afk).MoveNext ()) {
					Piece piece = afk.Current;
					// A piece counts as unstable if any one of six flags is set: moving, swapping,
					// deleting, damaged, changing colour or updating zip count. A piece with none
					// set is skipped.
					if (piece.isMoving || piece.isSwaping || piece.is_deleting || piece.isDamaged || piece.isChangingColor || piece.isUpdatingZipCount) {
						afl = piece;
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
				((IDisposable) afk).Dispose ();
			}
		}
	}
	
	internal sealed partial class NormalPieces : GenericGenerator<Piece>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<Piece>, System.ICloneable
		{
			protected IEnumerator<Piece> afm;
			protected Piece afn;
			
			public Enumerator ()
			{
				Reset ();
			}
			
			public virtual void Reset ()
			{
				afm = ((System.Collections.Generic.IEnumerable<Piece>) FindAll ()).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return afn;
				}
			}
			
			public virtual Piece Current {
				get {
					return afn;
				}
			}
			
			/// <summary>
			/// Yields every piece that is not a bomb; BombPieces yields the complement.
			/// </summary>
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (((System.Collections.IEnumerator) afm).MoveNext ()) {
					Piece piece = afm.Current;
					if (!piece.isBomb) {
						afn = piece;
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
				((IDisposable) afm).Dispose ();
			}
		}
	}
	
	internal sealed partial class BombPieces : GenericGenerator<Piece>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<Piece>, System.ICloneable
		{
			protected IEnumerator<Piece> afo;
			protected Piece afp;
			
			public Enumerator ()
			{
				Reset ();
			}
			
			public virtual void Reset ()
			{
				afo = ((System.Collections.Generic.IEnumerable<Piece>) FindAll ()).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return afp;
				}
			}
			
			public virtual Piece Current {
				get {
					return afp;
				}
			}
			
			/// <summary>
			/// Yields only bombs; together with NormalPieces every piece from FindAll lands in exactly one of
			/// the two.
			/// </summary>
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (((System.Collections.IEnumerator) afo).MoveNext ()) {
					Piece piece = afo.Current;
					if (piece.isBomb) {
						afp = piece;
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
				((IDisposable) afo).Dispose ();
			}
		}
	}
	
	internal sealed partial class PiecesByColorIndex : GenericGenerator<Piece>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<Piece>, System.ICloneable
		{
			/// <summary>
			/// Closure holding idx, the colour index to match; it is read on every MoveNext, so
			/// changing idx mid-enumeration changes which later pieces match.
			/// </summary>
			protected ColorIndexFilter afr;
			protected IEnumerator<Piece> afs;
			protected Piece aft;
			
			public Enumerator (ColorIndexFilter closure)
			{
				afr = closure;
				Reset ();
			}
			
			public virtual void Reset ()
			{
				// The color to match comes from idx of the closure passed to the constructor.
				afs = ((System.Collections.Generic.IEnumerable<Piece>) FindAll ()).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return aft;
				}
			}
			
			public virtual Piece Current {
				get {
					return aft;
				}
			}
			
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (((System.Collections.IEnumerator) afs).MoveNext ()) {
					Piece piece = afs.Current;
					// EqualityOperator compares by runtime value, so colorIndex and idx need not
					// share a static type.
					if (RuntimeServices.EqualityOperator (piece.colorIndex, afr.idx)) {
						aft = piece;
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
				((IDisposable) afs).Dispose ();
			}
		}
	}
	
	internal sealed partial class AllPieces : GenericGenerator<Piece>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<Piece>, System.ICloneable
		{
			protected IEnumerator<Piece> afu;
			protected Piece afv;
			
			public Enumerator ()
			{
				Reset ();
			}
			
			public virtual void Reset ()
			{
				// Reads piece_buffer rather than FindAll, yielding every non-null slot: buffer
				// [p1, null, p2] yields p1, then p2.
				afu = ((System.Collections.Generic.IEnumerable<Piece>) piece_buffer).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return afv;
				}
			}
			
			public virtual Piece Current {
				get {
					return afv;
				}
			}
			
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (((System.Collections.IEnumerator) afu).MoveNext ()) {
					Piece piece = afu.Current;
					// Casting to object makes this a plain reference check that bypasses any
					// overloaded equality operator.
					if (!(null == (object) piece)) {
						afv = piece;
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
				((IDisposable) afu).Dispose ();
			}
		}
	}
	
	internal sealed partial class AlmightyPieces : GenericGenerator<Piece>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, System.Collections.Generic.IEnumerator<Piece>, System.ICloneable
		{
			/// <summary>
			/// Set by the constructor, then reassigned to each piece examined in MoveNext.
			/// </summary>
			protected Piece afx;
			protected IEnumerator<Piece> afy;
			protected Piece afz;
			
			public Enumerator (Piece piece)
			{
				afx = piece;
				Reset ();
			}
			
			public virtual void Reset ()
			{
				afy = ((System.Collections.Generic.IEnumerable<Piece>) piece_buffer).GetEnumerator ();
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return afz;
				}
			}
			
			public virtual Piece Current {
				get {
					return afz;
				}
			}
			
			public virtual bool MoveNext ()
			{
				int found = 0;
				while (((System.Collections.IEnumerator) afy).MoveNext ()) {
					Piece piece = afy.Current;
					// afx is first set to the current piece. When that piece converts to true, the
					// test is piece.isAlmighty; otherwise the piece itself goes to ToBool.
					if (RuntimeServices.ToBool (!(bool) (afx = piece) ? (object) afx : (object) piece.isAlmighty)) {
						afz = piece;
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
			/// Releases the piece_buffer enumerator taken in Reset.
			/// </summary>
			public virtual void Dispose ()
			{
				((IDisposable) afy).Dispose ();
			}
		}
	}
}
