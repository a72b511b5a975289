/*
 * Routes every encode and decode call through a cloned .NET Encoding whose encoder and decoder
 * fallbacks are wrapped. Whenever a character cannot be encoded or a byte sequence cannot be
 * decoded, the wrapper first passes it, with this instance as owner, to
 * EncodingExtensions.ReserveChars or ReserveBytes. It then lets the fallback the clone already had
 * produce the replacement or throw. The public sealed overrides forward to the private protected
 * core methods, and those forward to the clone.
 */
using System;
using System.Diagnostics;
using System.Text;

internal abstract class FallbackEncoding : EncodingBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Encoding encoding;

    internal FallbackEncoding(Encoding source) {
        // The clone is needed because setting EncoderFallback or DecoderFallback on a read-only
        // Encoding, such as one from Encoding.GetEncoding, throws InvalidOperationException. The
        // clone is writable, and the caller's source encoding is left unchanged.
        encoding = (Encoding)source.Clone();
        // Each wrapper is built around the clone's current fallback, so both assignments must come
        // after the Clone call. The existing replacement or exception behavior is kept, and the
        // wrappers only add the report to this owner.
        encoding.EncoderFallback = new EncoderFallbackWrapper(encoding.EncoderFallback, this);
        encoding.DecoderFallback = new DecoderFallbackWrapper(encoding.DecoderFallback, this);
    }

    #region Override methods

    /// <summary>
    /// These overrides are sealed, so derived types can change the behavior only through the
    /// private protected core methods below.
    /// </summary>
    public sealed override int GetMaxByteCount(int charCount) {
        return GetMaxByteCountCore(charCount);
    }

    public sealed override int GetByteCount(ReadOnlySpan<char> chars) {
        return __ndc1630b091875f7bbce03117(chars);
    }

    public sealed override int GetBytes(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex) {
        return GetBytesCore(chars, bytes, byteIndex);
    }

    public sealed override string GetString(byte[] bytes, int index, int count) {
        return __n699c7f0a0bb6633add877b36(bytes, index, count);
    }

    #endregion Override methods

    private protected override int GetMaxByteCountCore(int charCount) {
        return encoding.GetMaxByteCount(charCount);
    }

    private protected override int __ndc1630b091875f7bbce03117(ReadOnlySpan<char> chars) {
        return encoding.GetByteCount(chars);
    }

    private protected override int GetBytesCore(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex) {
        // AsSpan(byteIndex) covers the array from byteIndex to its end, so the room available is
        // bytes.Length - byteIndex. AsSpan throws ArgumentOutOfRangeException if byteIndex is past
        // the end. Encoding.GetBytes throws ArgumentException if the encoded output does not fit.
        return encoding.GetBytes(chars, bytes.AsSpan(byteIndex));
    }

    private protected override string __n699c7f0a0bb6633add877b36(byte[] bytes, int index, int count) {
        // Any undecodable byte sequence in bytes[index..index+count] reaches
        // DecoderFallbackWrapper before any replacement chars are produced.
        return encoding.GetString(bytes, index, count);
    }

    #region Fallback replace classes

    /// <summary>
    /// Wraps each fallback buffer it creates so that unencodable characters are reported to owner.
    /// Equality, hash code and text are taken from the inner fallback.
    /// </summary>
    private sealed class EncoderFallbackWrapper : EncoderFallback {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly EncoderFallback inner;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly FallbackEncoding owner;

        public EncoderFallbackWrapper(EncoderFallback inner, FallbackEncoding owner) {
            this.inner = inner;
            this.owner = owner;
        }

        /// <summary>
        /// Replacement text still comes from the inner fallback, so its maximum length is
        /// unchanged.
        /// </summary>
        public override int MaxCharCount => inner.MaxCharCount;

        public override EncoderFallbackBuffer CreateFallbackBuffer() {
            return new EncoderFallbackBufferWrapper(inner.CreateFallbackBuffer(), owner);
        }

        public override bool Equals(object? obj) {
            return inner.Equals(obj);
        }

        public override int GetHashCode() {
            return inner.GetHashCode();
        }

        public override string ToString() {
            return inner.ToString()!;
        }

        internal sealed class EncoderFallbackBufferWrapper : EncoderFallbackBuffer {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly EncoderFallbackBuffer inner;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly FallbackEncoding owner;

            public EncoderFallbackBufferWrapper(EncoderFallbackBuffer inner, FallbackEncoding owner) {
                this.inner = inner;
                this.owner = owner;
            }

            public override int Remaining => inner.Remaining;

            public override bool Fallback(char ch, int index) {
                // Only one character is unknown here, so '\0' is passed in the high-surrogate
                // position. The report happens before inner.Fallback, so it is made even when the
                // inner fallback throws.
                EncodingExtensions.ReserveChars(owner, '\0', ch, index);
                return inner.Fallback(ch, index);
            }

            public override bool Fallback(char charUnknownHigh, char charUnknownLow, int index) {
                // Surrogate-pair case: both halves are reported together with the index of the
                // pair.
                EncodingExtensions.ReserveChars(owner, charUnknownHigh, charUnknownLow, index);
                return inner.Fallback(charUnknownHigh, charUnknownLow, index);
            }

            public override char GetNextChar() {
                return inner.GetNextChar();
            }

            public override bool MovePrevious() {
                return inner.MovePrevious();
            }

            public override void Reset() {
                inner.Reset();
            }

            #region Members forwarding

            public override bool Equals(object? obj) {
                return inner.Equals(obj);
            }

            public override int GetHashCode() {
                return inner.GetHashCode();
            }

            public override string ToString() {
                return inner.ToString()!;
            }

            #endregion Members forwarding
        }
    }

    /// <summary>
    /// Decoder-side counterpart: each buffer it creates reports undecodable bytes to owner and then
    /// delegates to the inner buffer.
    /// </summary>
    private sealed class DecoderFallbackWrapper : DecoderFallback {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly DecoderFallback inner;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly FallbackEncoding owner;

        public DecoderFallbackWrapper(DecoderFallback inner, FallbackEncoding owner) {
            this.inner = inner;
            this.owner = owner;
        }

        public override int MaxCharCount => inner.MaxCharCount;

        public override DecoderFallbackBuffer CreateFallbackBuffer() {
            return new DecoderFallbackBufferWrapper(inner.CreateFallbackBuffer(), owner);
        }

        internal sealed class DecoderFallbackBufferWrapper : DecoderFallbackBuffer {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly DecoderFallbackBuffer inner;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly FallbackEncoding owner;

            public DecoderFallbackBufferWrapper(DecoderFallbackBuffer inner, FallbackEncoding owner) {
                this.inner = inner;
                this.owner = owner;
            }

            public override int Remaining => inner.Remaining;

            public override bool Fallback(byte[] bytesUnknown, int index) {
                // The unknown bytes and their index are reported first. The inner fallback then
                // supplies the replacement chars that GetNextChar returns.
                EncodingExtensions.ReserveBytes(owner, bytesUnknown, index);
                return inner.Fallback(bytesUnknown, index);
            }

            public override char GetNextChar() {
                return inner.GetNextChar();
            }

            public override bool MovePrevious() {
                return inner.MovePrevious();
            }

            public override void Reset() {
                inner.Reset();
            }

            #region Members forwarding

            public override bool Equals(object? obj) {
                return inner.Equals(obj);
            }

            public override int GetHashCode() {
                return inner.GetHashCode();
            }

            public override string ToString() {
                return inner.ToString()!;
            }

            #endregion Members forwarding
        }
    }

    #endregion Fallback replace classes
}
