/*
 * Image source whose content is drawn rather than decoded: Build lazily creates a DeferredRecorder
 * over the source group as its result and returns a drawing context that writes into that recorder
 * with the page state. Width and height come from the stored size, while the data key, format and
 * raw stream members throw NotSupportedException. Disposing disposes the recorder if one was
 * created.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;

[SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Output IRenderContext is to be disposed.")]
internal sealed class TransformedImageSource : ImageSource3, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DoubleSize size;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 transform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PageState pageState;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfSourceGroup sourceGroup;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ObjectWriter result;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int state;
    public TransformedImageSource(DoubleSize size, Matrix3x2 transform, PageState pageState, PdfSourceGroup sourceGroup)
    {
        this.size = size;
        this.transform = transform;
        this.pageState = pageState;
        this.sourceGroup = sourceGroup;
    }
    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Output IRenderContext is to be disposed.")]
    private TransformedImageSource(DoubleSize size, Matrix3x2 transform, PageState pageState, PdfSourceGroup sourceGroup, ObjectWriter result) : this(size, transform, pageState, sourceGroup)
    {
        // Starting with an existing result means Build reuses it instead of creating a recorder.
        SetResult(result);
        this.sourceGroup = sourceGroup;
    }
    public ObjectWriter GetResult()
    {
        return result;
    }
    private void SetResult(ObjectWriter value)
    {
        result = value;
    }
    public int GetState()
    {
        return state;
    }
    public void SetState(int value)
    {
        state = value;
    }
    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Output IRenderContext is to be disposed.")]
    public DrawingContext3 Build()
    {
        PreciseRect bounds = new PreciseRect(0, 0, size.GetWidth(), size.GetHeight());
        MatrixExtensions.ApplyToDoubleBounds(in transform, ref bounds);
        // The recorder is created once; every later Build returns a new drawing context over the
        // same recorder.
        if (GetResult() == null)
        {
            SetResult(new DeferredRecorder(sourceGroup));
        }
        return new ContentStreamDrawingContext(GetResult(), pageState);
    }
    void IDisposable.Dispose()
    {
        // Nothing is disposed when Build was never called and no result was supplied.
        GetResult()?.Dispose();
    }
    object ImageSource3.DataKey
    {
        get
        {
            throw new NotSupportedException();
        }
    }
    ImageFormat2 ImageSource3.__nec7589a0c5bccbde2a874667()
    {
        throw new NotSupportedException();
    }
    Stream ImageSource3.__nd987eeb0bbc55f679523cde9()
    {
        throw new NotSupportedException();
    }
    double ImageSource3.__nc4b9d14dbab6598351e501c1()
    {
        return size.GetWidth();
    }
    double ImageSource3.__nfbd340a5b52a96b852d09a12()
    {
        return size.GetHeight();
    }
    double ImageSource3.__na61fbae9fee7bd9983c76b94()
    {
        return 72;
    }
}
