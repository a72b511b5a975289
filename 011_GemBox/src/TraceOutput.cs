using System;
using System.Diagnostics;
using System.IO;

#nullable restore

/// <summary>
/// Provides the <see cref="TextWriter"/> instance to which debug messages are written.
/// </summary>
internal sealed class TraceOutput
{
    #region Fields

    private static bool enabled;

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Gets a value indicating whether console messages are enabled.
    /// </summary>
    /// <returns>
    /// A <see cref="bool"/> value indicating whether console messages are enabled.
    /// </returns>
    public static bool IsTraceEnabled()
    {
        // A static flag shared by the whole process.
        return TraceOutput.enabled;
    }

    /// <summary>
    /// Sets a value indicating whether console messages are enabled.
    /// </summary>
    /// <param name="newValue">A <see cref="bool"/> value indicating whether console messages are enabled.</param>
    public static void SetTraceEnabled(bool newValue)
    {
        TraceOutput.enabled = newValue;
    }

    /// <summary>
    /// Gets the <see cref="TextWriter"/> instance to which debug messages are written.
    /// </summary>
    /// <returns>
    /// The standard console output when messages are enabled; otherwise <see cref="TextWriter.Null"/>.
    /// </returns>
    public static TextWriter GetWriter()
    {
        // When disabled, output is discarded rather than sent to the console.
        if (!TraceOutput.IsTraceEnabled())
            return TextWriter.Null;

        return Console.Out;
    }

    #endregion

    #region Nested Types

    /// <summary>
    /// Forwards all messages to System.Diagnostics.Trace.
    /// </summary>
    private sealed class TraceTextWriter : TextWriter
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly TraceTextWriter Instance = new();

        #endregion

        #region Constructors

        private TraceTextWriter()
        {
        }

        #endregion

        #region Properties

        public override System.Text.Encoding Encoding => System.Text.Encoding.Default;

        public override IFormatProvider FormatProvider => System.Globalization.CultureInfo.InvariantCulture;

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Closes the current writer and releases any system resources associated with the writer.
        /// </summary>
        public override void Close()
        {
            // Closing closes the shared Trace listeners, not just this writer.
            Trace.Close();
        }

        /// <summary>
        /// Clears all buffers for the current writer and causes any buffered data to be written
        /// to the underlying device.
        /// </summary>
        public override void Flush()
        {
            Trace.Flush();
        }

        /// <summary>
        /// Writes a message to the current output source.
        /// </summary>
        /// <param name="value">The message to write.</param>
        public override void Write(object? value)
        {
            Trace.Write(value);
        }

        /// <summary>
        /// Writes a string to the current output source.
        /// </summary>
        /// <param name="value">The string to write.</param>
        public override void Write(string? value)
        {
            Trace.Write(value);
        }

        /// <summary>
        /// Writes out a formatted string, using the same semantics as <see cref="string.Format"/>.
        /// </summary>
        /// <param name="value">A composite format string.</param>
        /// <param name="arg">A list of objects containing 0 or more items to format.</param>
        public override void Write(string? value, params object?[]? arg)
        {
            // Formatting uses FormatProvider, so output does not depend on the current culture.
            Trace.Write(string.Format(this.FormatProvider, value, arg));
        }

        /// <summary>
        /// Writes a message, followed by a line terminator, to the current output source.
        /// </summary>
        /// <param name="value">The message to write.</param>
        public override void WriteLine(object? value)
        {
            Trace.WriteLine(value);
        }

        /// <summary>
        /// Writes a string, followed by a line terminator, to the current output source.
        /// </summary>
        /// <param name="value">The string to write.</param>
        public override void WriteLine(string? value)
        {
            Trace.WriteLine(value);
        }

        /// <summary>
        /// Writes out a formatted string, followed by a line terminator, using the same semantics
        /// as <see cref="string.Format"/>.
        /// </summary>
        /// <param name="value">A composite format string.</param>
        /// <param name="arg">A list of objects containing 0 or more items to format.</param>
        public override void WriteLine(string? value, params object?[]? arg)
        {
            Trace.WriteLine(string.Format(this.FormatProvider, value, arg));
        }

        #endregion
    }

    #endregion
}
