/*
 * Shared collection helpers: one decides how a type's items can be copied, one trims compiler
 * suffixes from type names, one hides a sequence behind a bare IEnumerable<T>, and one hashes
 * items with a fixed code for null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

//Contains assorted utility methods.

namespace Wintellect.PowerCollections {
    internal static class Util {
        //Checks that the type implements IClonable or is a value type (structure)
        public static bool TryGetCopyKind(Type type, out bool isValueType) {
            isValueType = false;
            if (typeof(ICloneable).IsAssignableFrom(type))
                return true;
            else if (type.IsValueType) {
                isValueType = true;       // Can clone structures directly
                return true;
            } else
                return false;
        }


        // Removes ugly suffice added by the C# compiler as part of iterators
        public static string GetBaseName(Type type) {
            string name = type.Name;
            // Cuts at the first marker, so "Dictionary`2" becomes "Dictionary"; a name with no
            // marker comes back whole.
            int index = name.IndexOfAny(new char[] { '<', '{', '`' });	// Look for <xx> or {xx} or `xx
            if (index >= 0)
                name = name.Substring(0, index);
            return name;
        }

        // IEnumerable<T> wrapper around another enumerable.

        [Serializable]
        private sealed class WrapEnumerable<T> : IEnumerable<T> {
            IEnumerable<T> wrapped;

            public WrapEnumerable(IEnumerable<T> wrapped) {
                this.wrapped = wrapped;
            }

            IEnumerator IEnumerable.GetEnumerator() {
                return wrapped.GetEnumerator();
            }

            public IEnumerator<T> GetEnumerator() {
                return wrapped.GetEnumerator();
            }
        }

        /// <summary>
        /// Callers get only the wrapper, so casting the result back to the source collection's type
        /// fails.
        /// </summary>
        public static IEnumerable<T> AsSafeEnumerable<T>(IEnumerable<T> enumerable) {
            return new WrapEnumerable<T>(enumerable);
        }

        public static int SafeHashCode<T>(T item, IEqualityComparer<T> comparer) {
            if (item == null)
                return NullHashCode;
            return comparer.GetHashCode(item);
        }

        // Hashcode to use for null items
        const int NullHashCode = 394715708;
    }
}
