/*
 * Lazily yields every piece whose isReady flag is false, scanning the result of Piece.FindAll()
 * that is taken when an enumerator is created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public partial class PuzzleController : BaconActor
{
	/// <summary>
	/// Each call returns a fresh generator, and each GetEnumerator on it starts a new FindAll scan,
	/// so the results reflect the pieces present when enumeration begins.
	/// </summary>
	public IEnumerable<Piece> each_pieces()
	{
		return new UnreadyPieceGenerator();
	}

	[Serializable]
	internal sealed partial class UnreadyPieceGenerator : GenericGenerator<Piece>
	{
		public override IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator();
		}

		[Serializable]
		internal partial class Enumerator : IDisposable, IEnumerator<Piece>, ICloneable
		{
			protected IEnumerator<Piece> agy;
			protected Piece agz;

			public Enumerator()
			{
				Reset();
			}
			public virtual void Reset()
			{
				agy = ((IEnumerable<Piece>)Piece.FindAll()).GetEnumerator();
			}
			object IEnumerator.Current
			{
				get
				{
					return agz;
				}
			}
			public virtual Piece Current
			{
				get
				{
					return agz;
				}
			}
			public virtual bool MoveNext()
			{
				while (((IEnumerator)agy).MoveNext())
				{
					Piece piece = agy.Current;
					// isReady is checked only when MoveNext reaches a piece, so a piece that
					// becomes ready before it is reached is not yielded.
					if (!piece.isReady)
					{
						agz = piece;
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
				((IDisposable)agy).Dispose();
			}
		}
	}
}
