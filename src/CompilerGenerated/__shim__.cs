/*
 * Adapters that let a parameterless delegate stand in where another delegate type is expected.
 * Each class stores the wrapped target and its Invoke calls it, dropping any argument it receives.
 * The static Adapt builds the wrapper and returns the requested delegate bound to that Invoke. lw
 * goes from jy to jo, so its result can be fed into the other adapters.
 */
using System;

namespace CompilerGenerated
{
	[Serializable]
	sealed class ky
	{
		protected jo target;
		
		public ky (jo from)
		{
			target = from;
		}
		
		public void Invoke ()
		{
			target ();
		}
		
		public static global::EventDelegate.Callback Adapt (jo from)
		{
			return new global::EventDelegate.Callback (new ky (from).Invoke);
		}
	}

	[Serializable]
	sealed class kz
	{
		protected jo target;
		
		public kz (jo from)
		{
			target = from;
		}
		
		public void Invoke (global::OverlayBase overlay)
		{
			// The overlay argument is ignored; only the wrapped call runs.
			target ();
		}
		
		public static jx Adapt (jo from)
		{
			return new jx (new kz (from).Invoke);
		}
	}

	[Serializable]
	sealed class li
	{
		protected jo target;
		
		public li (jo from)
		{
			target = from;
		}
		
		public void Invoke (global::OverlayLabeledButtonCell cell)
		{
			// The cell argument is dropped, so the target cannot tell which cell fired.
			target ();
		}
		
		public static jw Adapt (jo from)
		{
			return new jw (new li (from).Invoke);
		}
	}

	[Serializable]
	sealed class lu
	{
		protected jo target;
		
		public lu (jo from)
		{
			target = from;
		}
		
		public void Invoke (global::PuzzleOverlayBase overlay)
		{
			target ();
		}
		
		public static jz Adapt (jo from)
		{
			return new jz (new lu (from).Invoke);
		}
	}

	[Serializable]
	sealed class lw
	{
		protected jy target;
		
		public lw (jy from)
		{
			target = from;
		}
		
		public void Invoke ()
		{
			target ();
		}
		
		public static jo Adapt (jy from)
		{
			return new jo (new lw (from).Invoke);
		}
	}
}
