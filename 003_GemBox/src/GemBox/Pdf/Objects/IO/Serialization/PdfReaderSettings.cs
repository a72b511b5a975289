/*
 * Holds the options a PDF reader is built with: byte buffers for names and strings, flags for
 * using or sharing them, lenient parsing and skipping comments. It also holds an event that
 * reports invalid data. All values are fixed at construction; only the InvalidData subscriber list
 * can change afterwards.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using GemBox.Binary;

namespace GemBox.Pdf.Objects.IO.Serialization;

internal abstract class PdfReaderSettings
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ByteArrayRefBuilder nameBuffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ByteArrayRefBuilder stringBuffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly bool useNameBuffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly bool useStringBuffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly bool shareNameAndStringBuffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly bool isNotStrict;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly bool skipComments;

    public event EventHandler<InvalidPdfDataEventArgs>? InvalidData;

    internal PdfReaderSettings(
        ByteArrayRefBuilder nameBuffer, ByteArrayRefBuilder stringBuffer,
        bool useNameBuffer, bool useStringBuffer, bool shareNameAndStringBuffer,
        bool isNotStrict, bool skipComments,
        EventHandler<InvalidPdfDataEventArgs>? invalidData)
    {
        this.nameBuffer = nameBuffer;
        this.stringBuffer = stringBuffer;
        this.useNameBuffer = useNameBuffer;
        this.useStringBuffer = useStringBuffer;
        this.shareNameAndStringBuffer = shareNameAndStringBuffer;
        this.isNotStrict = isNotStrict;
        this.skipComments = skipComments;
        InvalidData = invalidData;
    }

    /// <summary>
    /// Forwards a report to the handlers subscribed to InvalidData. With no subscriber the call
    /// does nothing.
    /// </summary>
    internal void OnInvalidData(object sender, InvalidPdfDataEventArgs e)
        => InvalidData?.Invoke(sender, e);

    /// <summary>
    /// Releases unused capacity in the buffers that are in use. The reference check stops a string
    /// buffer that is the same instance as the name buffer from being trimmed a second time.
    /// </summary>
    internal void TrimBuffers()
    {
        if (useNameBuffer)
            nameBuffer.TrimExcess();
        if (useStringBuffer && !ReferenceEquals(stringBuffer, nameBuffer))
            stringBuffer.TrimExcess();
    }
}
