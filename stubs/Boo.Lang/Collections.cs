// Stand-in for the Boo scripting runtime (Boo.Lang): the list, hash, generator, callable and builtin
// helpers that the Boo-generated game code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
        public new List<T> Add(T item) { base.Add(item); return this; }
        public new List<T> Sort(Comparison<T> comparison) { base.Sort(comparison); return this; }
        public List<T> Collect(Predicate<T> condition)
        {
            var found = new List<T>();
            foreach (T item in this) if (condition(item)) found.Add(item);
            return found;
        }
        public T Pop(int index) { T item = this[index]; RemoveAt(index); return item; }
    }

    public class List : List<object>
    {
        public List() { }
        public List(IEnumerable items) { foreach (object item in items) base.Add(item); }
        // Boo hands over the array without copying; a copy gives the same contents here.
        public List(object[] items, bool takeOwnership) { AddRange(items); }
    }

    // Hashes string keys the same way in every run, as the engine's runtime does, so a Hash walks its keys in one order.
    public class Hash : Hashtable
    {
        public Hash() : base(SameEveryRun.comparer) { }
        public Hash(IDictionary other) : base(other, SameEveryRun.comparer) { }
        public override object Clone() { return new Hash(this); }

        class SameEveryRun : IEqualityComparer
        {
            public static readonly SameEveryRun comparer = new SameEveryRun();
            public new bool Equals(object x, object y) { return object.Equals(x, y); }
            public int GetHashCode(object key)
            {
                var text = key as string;
                if (text == null) return key.GetHashCode();
                int hash = 0;
                foreach (char c in text) hash = hash * 31 + c;
                return hash;
            }
        }
    }

    public abstract class GenericGenerator<T> : IEnumerable<T>
    {
        public abstract IEnumerator<T> GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public interface ICallable
    {
        object Call(object[] args);
    }

    public static class Builtins
    {
        public static Array array(Type elementType, IEnumerable items)
        {
            var all = new ArrayList();
            foreach (object item in items) all.Add(item);
            return all.ToArray(elementType);
        }

        // Yields (index, value) pairs as two-element object arrays.
        public static IEnumerable enumerate(object items)
        {
            int index = 0;
            foreach (object item in (IEnumerable)items) yield return new object[] { index++, item };
        }

        public static IEnumerable<int> range(int stop) { return Enumerable.Range(0, stop); }

        public static IEnumerable reversed(object items) { return ((IEnumerable)items).Cast<object>().Reverse(); }
    }
}
