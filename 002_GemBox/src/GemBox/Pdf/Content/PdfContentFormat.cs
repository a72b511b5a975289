/*
 * Exposes one content item's formatting as fill, stroke, clip, text and device-independent
 * wrappers, all created lazily over the single IGraphicsState passed in. Reading a property caches
 * its wrapper; assigning copies the value into that shared state without replacing the cache.
 * CopyState moves a full state between graphics states, cloning the text appearance across
 * documents.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GemBox.Pdf.Content;

public sealed class PdfContentFormat
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IGraphicsState graphicsState;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfFillFormat fill;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfStrokeFormat stroke;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfClipFormat clip;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfTextFormat text;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDeviceIndependentFormat deviceIndependent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfGraphicsState objectFormat;

    internal PdfContentFormat(IGraphicsState graphicsState)
    {
        this.graphicsState = graphicsState;
    }

    public PdfFillFormat Fill
    {
        // Built on first read and reused afterwards; the setter below leaves this cached field as
        // it is.
        get => fill ?? (fill = new PdfFillFormat(graphicsState));
        set => PdfFillFormat.CopyFormat(graphicsState, value);
    }

    public PdfStrokeFormat Stroke
    {
        get => stroke ?? (stroke = new PdfStrokeFormat(graphicsState));
        set => PdfStrokeFormat.CopyStrokeFormat(graphicsState, value);
    }

    public PdfClipFormat Clip
    {
        get => clip ?? (clip = new PdfClipFormat(graphicsState));
        set => PdfClipFormat.CopyFormat(graphicsState, value);
    }

    public PdfTextFormat Text
    {
        get => text ?? (text = new PdfTextFormat(graphicsState));
        set => PdfTextFormat.CopyFormat(graphicsState, value);
    }

    public PdfDeviceIndependentFormat DeviceIndependent
    {
        get => deviceIndependent ?? (deviceIndependent = new PdfDeviceIndependentFormat(graphicsState));
        set => PdfDeviceIndependentFormat.CopyFormat(graphicsState, value);
    }

    internal PdfGraphicsState GetObjectFormat() =>
        objectFormat ?? (objectFormat = new PdfGraphicsState(graphicsState));

    internal void SetObjectFormat(PdfGraphicsState value)
    {
        PdfGraphicsState.SetContentOwner(graphicsState, value);
    }

    /// <summary>
    /// Copies every state from secondContent into firstContent; a null source sets only the text
    /// appearance, to its default, and leaves the other states as they were.
    /// </summary>
    internal static void CopyState(IGraphicsState firstContent, IGraphicsState secondContent)
    {
        TextAppearance state;

        if (secondContent != null)
        {
            firstContent.SetFillState(secondContent.GetFillState());
            firstContent.SetStrokeState(secondContent.GetStrokeState());
            firstContent.SetClipState(secondContent.GetClipState());
            firstContent.SetTextState(secondContent.GetTextState());
            firstContent.SetDeviceIndependentState(secondContent.GetDeviceIndependentState());

            PdfDocument firstDocument = firstContent.GetDocument();
            PdfDocument secondDocument = secondContent.GetDocument();

            // Different documents: the appearance is cloned through a context that links the
            // target document to the source one.
            if (firstDocument != secondDocument)
            {
                state = secondContent.GetTextAppearance().Clone(firstDocument.GetCloneContext(secondDocument));
            }
            else
            {
                // Same document: the source is resolved first and its appearance object is then
                // shared; secondContent must be a ContentStream here or the cast throws.
                GraphicsStateExtensions.ResolveState((ContentStream)secondContent);
                state = secondContent.GetTextAppearance();
            }
        }
        else
        {
            state = TextAppearance.Default;
        }

        firstContent.SetTextAppearance(state);
    }

    /// <summary>
    /// A null format passes null on, so the target gets the default text appearance.
    /// </summary>
    internal static void CopyState(IGraphicsState firstContent, PdfContentFormat secondFormat) =>
        CopyState(firstContent, secondFormat?.graphicsState);
}
