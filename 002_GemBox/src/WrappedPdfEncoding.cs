/*
 * Adapts a .NET Encoding to the PdfEncoding API. The public members are sealed and pass straight
 * to Core members, which call a private clone of that encoding. The clone's encoder and decoder
 * fallbacks are wrapped, so each unmappable character or undecodable byte sequence is first
 * reported to PdfEncodingExtensions along with this encoding and then handled by the original
 * fallback. Subclasses only choose the encoding; the fallback wrappers pass every other member to
 * the inner object.
 */
using System;
using System.Text;
using GemBox.Pdf.Text;

internal abstract class WrappedPdfEncoding : PdfEncoding
{
    /// <summary>
    /// A private clone, so replacing its fallbacks never changes the encoding that was passed in.
    /// </summary>
    internal readonly Encoding InnerEncoding;

    internal WrappedPdfEncoding(Encoding encoding)
    {
        // Clone returns a writable copy; setting fallbacks directly on a read-only instance such
        // as Encoding.ASCII would throw InvalidOperationException.
        InnerEncoding = (Encoding)encoding.Clone();
        // Each wrapper keeps the clone's current fallback as its inner one, so the replacement or
        // exception behaviour stays the same and only the notification is added.
        InnerEncoding.EncoderFallback = new NotifyingEncoderFallback(InnerEncoding.EncoderFallback, this);
        InnerEncoding.DecoderFallback = new NotifyingDecoderFallback(InnerEncoding.DecoderFallback, this);
    }

    /// <summary>
    /// Counting goes through GetMaxByteCount, so the result is an upper bound that depends only on
    /// the count and not on the actual characters.
    /// </summary>
    public sealed override int GetCodeUnitCount(int count)
    {
        return GetByteCountCore(count);
    }

    public sealed override int GetEncodedByteCount(ReadOnlySpan<char> chars)
    {
        return GetByteCountCore(chars);
    }

    public sealed override int EncodeTo(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex)
    {
        return GetBytesCore(chars, bytes, byteIndex);
    }

    public sealed override string DecodeString(byte[] bytes, int index, int count)
    {
        return GetStringCore(bytes, index, count);
    }

    private protected override int GetByteCountCore(int charCount)
    {
        return InnerEncoding.GetMaxByteCount(charCount);
    }

    private protected override int GetByteCountCore(ReadOnlySpan<char> chars)
    {
        return InnerEncoding.GetByteCount(chars);
    }

    /// <summary>
    /// Writes from byteIndex to the end of the array; Encoding.GetBytes throws ArgumentException if
    /// the remaining space is too small.
    /// </summary>
    private protected override int GetBytesCore(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex)
    {
        return InnerEncoding.GetBytes(chars, bytes.AsSpan().Slice(byteIndex));
    }

    private protected override string GetStringCore(byte[] bytes, int index, int count)
    {
        return InnerEncoding.GetString(bytes, index, count);
    }

    /// <summary>
    /// Wraps an encoder fallback so each buffer it creates reports to the owning encoding; Equals,
    /// GetHashCode and ToString pass to the inner fallback.
    /// </summary>
    private sealed class NotifyingEncoderFallback : EncoderFallback
    {
        private readonly EncoderFallback _inner;
        private readonly WrappedPdfEncoding _owner;

        public NotifyingEncoderFallback(EncoderFallback inner, WrappedPdfEncoding owner)
        {
            _inner = inner;
            _owner = owner;
        }

        public override int MaxCharCount => _inner.MaxCharCount;

        public override EncoderFallbackBuffer CreateFallbackBuffer()
        {
            return new NotifyingEncoderFallbackBuffer(_inner.CreateFallbackBuffer(), _owner);
        }

        public override bool Equals(object obj)
        {
            return _inner.Equals(obj);
        }

        public override int GetHashCode()
        {
            return _inner.GetHashCode();
        }

        public override string ToString()
        {
            return _inner.ToString();
        }

        internal sealed class NotifyingEncoderFallbackBuffer : EncoderFallbackBuffer
        {
            private readonly EncoderFallbackBuffer _inner;
            private readonly WrappedPdfEncoding _owner;

            public NotifyingEncoderFallbackBuffer(EncoderFallbackBuffer inner, WrappedPdfEncoding owner)
            {
                _inner = inner;
                _owner = owner;
            }

            public override int Remaining => _inner.Remaining;

            /// <summary>
            /// '\0' takes the place of the high surrogate, so single characters and surrogate pairs
            /// are reported in the same form.
            /// </summary>
            public override bool Fallback(char charUnknown, int index)
            {
                PdfEncodingExtensions.NoOpCharRange(_owner, '\0', charUnknown, index);
                // The inner fallback's return value decides whether replacement characters follow,
                // exactly as without the wrapper.
                return _inner.Fallback(charUnknown, index);
            }

            public override bool Fallback(char charUnknownHigh, char charUnknownLow, int index)
            {
                PdfEncodingExtensions.NoOpCharRange(_owner, charUnknownHigh, charUnknownLow, index);
                return _inner.Fallback(charUnknownHigh, charUnknownLow, index);
            }

            public override char GetNextChar()
            {
                return _inner.GetNextChar();
            }

            public override bool MovePrevious()
            {
                return _inner.MovePrevious();
            }

            public override void Reset()
            {
                _inner.Reset();
            }

            public override bool Equals(object obj)
            {
                return _inner.Equals(obj);
            }

            public override int GetHashCode()
            {
                return _inner.GetHashCode();
            }

            public override string ToString()
            {
                return _inner.ToString();
            }
        }
    }

    /// <summary>
    /// The decoder side of the same pattern: each buffer it creates reports undecodable bytes to
    /// the owning encoding.
    /// </summary>
    private sealed class NotifyingDecoderFallback : DecoderFallback
    {
        private readonly DecoderFallback _inner;
        private readonly WrappedPdfEncoding _owner;

        public NotifyingDecoderFallback(DecoderFallback inner, WrappedPdfEncoding owner)
        {
            _inner = inner;
            _owner = owner;
        }

        public override int MaxCharCount => _inner.MaxCharCount;

        public override DecoderFallbackBuffer CreateFallbackBuffer()
        {
            return new NotifyingDecoderFallbackBuffer(_inner.CreateFallbackBuffer(), _owner);
        }

        internal sealed class NotifyingDecoderFallbackBuffer : DecoderFallbackBuffer
        {
            private readonly DecoderFallbackBuffer _inner;
            private readonly WrappedPdfEncoding _owner;

            public NotifyingDecoderFallbackBuffer(DecoderFallbackBuffer inner, WrappedPdfEncoding owner)
            {
                _inner = inner;
                _owner = owner;
            }

            public override int Remaining => _inner.Remaining;

            /// <summary>
            /// Reports the bytes and their index before the inner fallback supplies replacement
            /// characters or throws.
            /// </summary>
            public override bool Fallback(byte[] bytesUnknown, int index)
            {
                PdfEncodingExtensions.NoOpByteBuffer(_owner, bytesUnknown, index);
                return _inner.Fallback(bytesUnknown, index);
            }

            public override char GetNextChar()
            {
                return _inner.GetNextChar();
            }

            public override bool MovePrevious()
            {
                return _inner.MovePrevious();
            }

            public override void Reset()
            {
                _inner.Reset();
            }

            public override bool Equals(object obj)
            {
                return _inner.Equals(obj);
            }

            public override int GetHashCode()
            {
                return _inner.GetHashCode();
            }

            public override string ToString()
            {
                return _inner.ToString();
            }
        }
    }
}
