// Replaces the maker's Axis.Core.Contracts library, which is not in this repository: only the
// members that src calls.
using System;

namespace Axis.Core.Contracts {
    public static class Parameter {
        public static void RequiresNotNull(object value, string name) {
            if (value == null) {
                throw new ArgumentNullException(name);
            }
        }

        public static void Requires(bool condition, string name) {
            if (!condition) {
                throw new ArgumentException("The condition on " + name + " is not met.", name);
            }
        }
    }
}
