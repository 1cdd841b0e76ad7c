/*
 * Enumerator of a bomb generator: it lazily walks the pieces returned by Piece.FindAll() and
 * yields only those whose isBomb flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public partial class UnitSkill : BaconMonoBehaviour
{
	internal sealed partial class BombGenerator : Boo.Lang.GenericGenerator<Piece>
	{
		[Serializable]
		internal partial class Enumerator : IDisposable, IEnumerator<Piece>, ICloneable
		{
			protected IEnumerator<Piece> ahx;
			protected Piece ahy;
			public Enumerator()
			{
				Reset();
			}
			public virtual void Reset()
			{
				// FindAll runs here, both at construction and on every Reset, so a reset picks up
				// pieces added since.
				ahx = ((IEnumerable<Piece>)Piece.FindAll()).GetEnumerator();
			}
			object IEnumerator.Current
			{
				get
				{
					return ahy;
				}
			}
			public virtual Piece Current
			{
				get
				{
					return ahy;
				}
			}
			public virtual bool MoveNext()
			{
				while (((IEnumerator)ahx).MoveNext())
				{
					Piece piece = ahx.Current;
					if (piece.isBomb)
					{
						ahy = piece;
						return true;
					}
				}
				return false;
			}
			public virtual object Clone()
			{
				// The copy shares ahx with the original, so both advance together.
				return MemberwiseClone();
			}
			public virtual void Dispose()
			{
				((IDisposable)ahx).Dispose();
			}
		}
	}
}
