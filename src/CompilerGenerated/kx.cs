/*
 * Wraps a jr or jp delegate in a serializable object whose Invoke passes its int argument on to
 * that delegate. Adapt builds such a wrapper and returns a __n0a916e39d6423b1cd647c7fc delegate
 * bound to its Invoke, so the wrapped callback can be used wherever that delegate type is
 * expected.
 */
using System;

namespace CompilerGenerated
{
    [Serializable]
    internal sealed class kw
    {
        protected jr callback;

        public kw(jr from)
        {
            callback = from;
        }

        public void Invoke(int arg0)
        {
            callback(arg0);
        }

        public static __n0a916e39d6423b1cd647c7fc Adapt(jr from)
        {
            return new __n0a916e39d6423b1cd647c7fc(new kw(from).Invoke);
        }
    }

    [Serializable]
    internal sealed class kx
    {
        protected jp callback;

        public kx(jp from)
        {
            callback = from;
        }

        public void Invoke(int arg0)
        {
            callback(arg0);
        }

        public static __n0a916e39d6423b1cd647c7fc Adapt(jp from)
        {
            return new __n0a916e39d6423b1cd647c7fc(new kx(from).Invoke);
        }
    }
}
