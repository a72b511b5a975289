/*
 * Describes an already-decoded image for rendering: a size, a transform, a render cache and,
 * optionally, a pixel frame. Through ImageSource3 it reports only the width and height from the
 * size, plus a fixed resolution of 72. The data key, format and raw stream all throw
 * NotSupportedException, so callers must not treat this object as a source of encoded bytes.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime;
internal sealed partial class ImageDescriptor : ImageSource3, IDisposable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DoubleSize size;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 transform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly RenderCache renderCache;
    public ImageDescriptor(DoubleSize size, Matrix3x2 transform, RenderCache renderCache) {
        this.size = size;
        this.transform = transform;
        this.renderCache = renderCache;
    }
    public ImageDescriptor(DoubleSize size, Matrix3x2 transform, RenderCache renderCache, ImageFrame<Pixel> image) : this(size, transform, renderCache) {
        resources = image;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ImageFrame<Pixel> resources {
        get {
            return resourcesFrame;
        }
        private set {
            resourcesFrame = value;
        }
    }
    /// <summary>
    /// Disposes the frame and clears the reference, so a second Dispose does nothing.
    /// </summary>
    void IDisposable.Dispose() {
        if (resources != null) {
            resources.Dispose();
            resources = null;
        }
    }
    object ImageSource3.DataKey {
        get {
            throw new NotSupportedException();
        }
    }
    ImageFormat2 ImageSource3.GetFormat() {
        throw new NotSupportedException();
    }
    Stream ImageSource3.OpenStream() {
        throw new NotSupportedException();
    }
    double ImageSource3.GetWidth() {
        return size.GetWidth();
    }
    double ImageSource3.GetHeight() {
        return size.GetHeight();
    }
    double ImageSource3.GetResolution() {
        return 72;
    }
}
