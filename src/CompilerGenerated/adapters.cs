/*
 * Wraps a delegate of one type so it can be passed where another delegate type with the same call
 * shape is expected. Each class keeps the source delegate, its Invoke forwards the arguments to
 * it, and its static Adapt builds a wrapper and returns that Invoke as the target type.
 */
using System;
using System.Collections.Generic;

namespace CompilerGenerated
{
    /// <summary>
    /// Lets a kk serve as a jo; the tweener it returns is dropped.
    /// </summary>
    [Serializable]
    internal sealed class lb
    {
        /// <summary>
        /// Set only by the constructor; a null kk given to Adapt is accepted and throws only when
        /// the returned jo runs.
        /// </summary>
        protected kk callback;

        public lb(kk from)
        {
            callback = from;
        }

        public void Invoke()
        {
            callback();
        }

        /// <summary>
        /// Each call builds a new wrapper, so adapting the same kk twice gives jo delegates that
        /// are not equal, and one cannot remove the other from an invocation list.
        /// </summary>
        public static jo Adapt(kk from)
        {
            return new jo(new lb(from).Invoke);
        }
    }

    [Serializable]
    internal sealed class lf
    {
        protected le callback;

        public lf(le from)
        {
            callback = from;
        }

        /// <summary>
        /// The lists reach le unchanged, typed as plain objects.
        /// </summary>
        public void Invoke(List<global::GooglePurchase> arg0, List<global::GoogleSkuInfo> arg1)
        {
            callback(arg0, arg1);
        }

        public static Action<List<global::GooglePurchase>, List<global::GoogleSkuInfo>> Adapt(le from)
        {
            return new Action<List<global::GooglePurchase>, List<global::GoogleSkuInfo>>(new lf(from).Invoke);
        }
    }

    [Serializable]
    internal sealed class lg
    {
        protected jp callback;

        public lg(jp from)
        {
            callback = from;
        }

        public void Invoke(global::GooglePurchase arg0)
        {
            callback(arg0);
        }

        public static Action<global::GooglePurchase> Adapt(jp from)
        {
            return new Action<global::GooglePurchase>(new lg(from).Invoke);
        }
    }

    /// <summary>
    /// Lets a kl sort a Boo list; both items are cast to Hash.
    /// </summary>
    [Serializable]
    internal sealed class lh
    {
        protected kl callback;

        public lh(kl from)
        {
            callback = from;
        }

        /// <summary>
        /// An item that is not a Boo.Lang.Hash makes this cast throw during the sort.
        /// </summary>
        public int Invoke(object arg0, object arg1)
        {
            return callback((Boo.Lang.Hash)arg0, (Boo.Lang.Hash)arg1);
        }

        public static Comparison<object> Adapt(kl from)
        {
            return new Comparison<object>(new lh(from).Invoke);
        }
    }

    [Serializable]
    internal sealed class mb
    {
        protected kt callback;

        public mb(kt from)
        {
            callback = from;
        }

        /// <summary>
        /// The PuzzleUnitOverlay that kt returns is handed back typed as object.
        /// </summary>
        public object Invoke(global::PuzzleNewUnitOverlay arg0)
        {
            return callback(arg0);
        }

        public static Func<global::PuzzleNewUnitOverlay, object> Adapt(kt from)
        {
            return new Func<global::PuzzleNewUnitOverlay, object>(new mb(from).Invoke);
        }
    }
}
