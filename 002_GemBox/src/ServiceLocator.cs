/*
 * Keeps one process-wide LogSinkBase in a static field. SetCurrent replaces it and GetCurrent
 * returns it, and it is null until first set. No locking guards the field.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

internal static class ServiceLocator
{
    private static LogSinkBase current;

    public static void SetCurrent(LogSinkBase sink)
    {
        ServiceLocator.current = sink;
    }

    public static LogSinkBase GetCurrent()
    {
        return ServiceLocator.current;
    }

    /// <summary>
    /// Logger that writes into two in-memory streams whose text can be read back at any time.
    /// </summary>
    private sealed class DualStreamBuffer : DualStreamLogger
    {
        private readonly MemoryStream leftStream;

        private readonly MemoryStream rightStream;

        public DualStreamBuffer() : this(new MemoryStream(), new MemoryStream())
        {
        }

        public DualStreamBuffer(MemoryStream left, MemoryStream right) : base(left, right, 100)
        {
            this.leftStream = left;
            this.rightStream = right;
        }

        /// <summary>
        /// Decodes the whole stream content with Encoding.Default, regardless of the current stream
        /// position.
        /// </summary>
        public string GetLeftText()
        {
            return Encoding.Default.GetString(this.leftStream.ToArray());
        }

        public string GetRightText()
        {
            return Encoding.Default.GetString(this.rightStream.ToArray());
        }
    }
}
