/*
 * Lazy filters for piece and unit queries: each generator's nested enumerator walks a source and
 * yields only the items that pass a test. Each call to GetEnumerator starts a fresh enumerator.
 * The column and row generators share an ij object with their caller. Its agb field supplies the
 * line to scan, and every probed cell is also written to aga, so the caller can read the last
 * result. The non-bomb generator takes its source from the ik object when its enumerator is
 * created or reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public partial class PieceController : BaconActor
{
	[Serializable]
	internal class ij
	{
		/// <summary>
		/// Overwritten by the row and column enumerators on every probed cell, not just on hits, so
		/// it holds the latest Find result, including null for an empty cell.
		/// </summary>
		internal Piece aga;
		/// <summary>
		/// Reference piece whose lineX or lineY chooses the line to scan; it is read on every
		/// MoveNext, so changing it mid-scan moves the scan.
		/// </summary>
		internal Piece agb;
	}

	[Serializable]
	internal class ik
	{
		/// <summary>
		/// Any IEnumerable whose items are Pieces or can be coerced to Piece; it is read only in
		/// Reset, so replacing it affects only enumerators created or reset afterward.
		/// </summary>
		internal object agc;
	}

	[Serializable]
	internal sealed partial class EmptyUnitGenerator : GenericGenerator<Unit>
	{
		public override IEnumerator<Unit> GetEnumerator()
		{
			return new Enumerator();
		}

		[Serializable]
		internal partial class Enumerator : IDisposable, IEnumerator<Unit>, ICloneable
		{
			protected IEnumerator<Unit> agd;
			protected Unit age;

			public Enumerator()
			{
				Reset();
			}
			public virtual void Reset()
			{
				// Player.units is captured here, so each new enumerator sees the list as it is at
				// that moment.
				agd = ((IEnumerable<Unit>)Player.units).GetEnumerator();
			}
			object IEnumerator.Current
			{
				get
				{
					return age;
				}
			}
			public virtual Unit Current
			{
				get
				{
					return age;
				}
			}
			public virtual bool MoveNext()
			{
				// Only null entries are yielded, so Current is null on every true return and a
				// caller can learn only how many null slots Player.units holds.
				while (((IEnumerator)agd).MoveNext())
				{
					Unit unit = agd.Current;
					if (unit == null)
					{
						age = unit;
						return true;
					}
				}
				return false;
			}
			public virtual object Clone()
			{
				// A shallow copy: the clone shares the same underlying enumerator, so advancing
				// either one advances both.
				return MemberwiseClone();
			}
			public virtual void Dispose()
			{
				((IDisposable)agd).Dispose();
			}
		}
	}
	[Serializable]
	internal sealed partial class ColumnPieceGenerator : GenericGenerator<Piece>
	{
		internal ij closure;

		public ColumnPieceGenerator(ij closure)
		{
			this.closure = closure;
		}

		public override IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator(closure);
		}

		[Serializable]
		internal partial class Enumerator : IDisposable, IEnumerator<Piece>, ICloneable
		{
			protected ij agg;
			protected IEnumerator<int> agh;
			protected Piece agi;

			public Enumerator(ij self)
			{
				agg = self;
				Reset();
			}
			public virtual void Reset()
			{
				// Builtins.range(MAXY) yields rows 0 through MAXY-1 of the column at agb.lineX.
				agh = Builtins.range(BasicPiece.MAXY).GetEnumerator();
			}
			object IEnumerator.Current
			{
				get
				{
					return agi;
				}
			}
			public virtual Piece Current
			{
				get
				{
					return agi;
				}
			}
			public virtual bool MoveNext()
			{
				while (((IEnumerator)agh).MoveNext())
				{
					int index = agh.Current;
					// The assignment runs for every cell, so empty cells also set aga to null;
					// with MAXY of 3 and pieces at rows 0 and 1, the third MoveNext finds nothing,
					// leaves aga null and returns false.
					if (null != (agg.aga = Piece.Find(agg.agb.lineX,index)))
					{
						agi = agg.aga;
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
				((IDisposable)agh).Dispose();
			}
		}
	}
	[Serializable]
	internal sealed partial class RowPieceGenerator : GenericGenerator<Piece>
	{
		internal ij closure;

		public RowPieceGenerator(ij closure)
		{
			this.closure = closure;
		}

		public override IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator(closure);
		}

		[Serializable]
		internal partial class Enumerator : IDisposable, IEnumerator<Piece>, ICloneable
		{
			protected ij agk;
			protected IEnumerator<int> agl;
			protected Piece agm;

			public Enumerator(ij self)
			{
				agk = self;
				Reset();
			}
			public virtual void Reset()
			{
				agl = Builtins.range(BasicPiece.MAXX).GetEnumerator();
			}
			object IEnumerator.Current
			{
				get
				{
					return agm;
				}
			}
			public virtual Piece Current
			{
				get
				{
					return agm;
				}
			}
			public virtual bool MoveNext()
			{
				while (((IEnumerator)agl).MoveNext())
				{
					int index = agl.Current;
					// Same scan as the column enumerator but over x at the fixed agb.lineY, again
					// overwriting aga on every probed cell.
					if (null != (agk.aga = Piece.Find(index,agk.agb.lineY)))
					{
						agm = agk.aga;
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
				((IDisposable)agl).Dispose();
			}
		}
	}
	[Serializable]
	internal sealed partial class NonBombPieceGenerator : GenericGenerator<Piece>
	{
		internal ik closure;

		public NonBombPieceGenerator(ik closure)
		{
			this.closure = closure;
		}

		public override IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator(closure);
		}

		[Serializable]
		internal partial class Enumerator : IDisposable, IEnumerator<Piece>, ICloneable
		{
			protected ik ago;
			protected IEnumerator agp;
			protected Piece agq;

			public Enumerator(ik self)
			{
				ago = self;
				Reset();
			}
			public virtual void Reset()
			{
				agp = ((IEnumerable)ago.agc).GetEnumerator();
			}
			object IEnumerator.Current
			{
				get
				{
					return agq;
				}
			}
			public virtual Piece Current
			{
				get
				{
					return agq;
				}
			}
			public virtual bool MoveNext()
			{
				while (((IEnumerator)agp).MoveNext())
				{
					object coerceValue = agp.Current;
					// Items already of type Piece skip the Boo runtime coercion; other items are
					// converted to Piece by RuntimeServices.Coerce before the bomb test.
					if (!(coerceValue is Piece))
						coerceValue = RuntimeServices.Coerce(coerceValue, typeof(Piece));
					Piece piece = (Piece)coerceValue;
					if (!piece.isBomb)
					{
						agq = piece;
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
			}
		}
	}
}
