/*
 * A struct holding a value or nothing. The default instance and any converted None have HasValue
 * false, and Value throws for them. Some and the conversion from T both wrap their argument as
 * present.
 */
using System;

namespace Impeller
{
    /// <summary>
    /// A value that may be absent; the default is absent.
    /// </summary>
    internal struct Optional<T>
    {
        private readonly T value;

        public bool HasValue { get; }

        private Optional(T value)
        {
            this.value = value;
            HasValue = true;
        }

        public static Optional<T> Some(T value) { return new Optional<T>(value); }

        public T Value()
        {
            if (!HasValue) { throw new InvalidOperationException(); }
            return value;
        }

        public static implicit operator Optional<T>(None none) { return default(Optional<T>); }

        /// <summary>
        /// Wraps even a null reference as present, so HasValue alone does not rule out null.
        /// </summary>
        public static implicit operator Optional<T>(T value) { return new Optional<T>(value); }
    }
}
