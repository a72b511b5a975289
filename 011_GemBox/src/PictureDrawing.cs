/*
 * Records drawing commands into a SkiaSharp SKPicture the size of ContentSize and reports that
 * size through IContentBox. BeginRecording returns a RecordingCanvas over a new SKPictureRecorder,
 * and only that canvas's Close sets Picture, so Picture stays null until then. Dispose releases
 * the picture. The key, brush and stream members of IContentBox throw NotSupportedException.
 */
using System;
using System.Diagnostics;
using SkiaSharp;

internal sealed class PictureDrawing : IContentBox, IDisposable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PageSize ContentSize;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CanvasRenderer canvasRenderer;

    public PictureDrawing(PageSize size, CanvasRenderer bitmapCache) {
        this.ContentSize = size;
        this.canvasRenderer = bitmapCache;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SKPicture Picture {get; private set;}

    public RenderTarget BeginRecording() => new RecordingCanvas(this, new());

    public void Dispose() {
        if (this.Picture != null) {
            this.Picture.Dispose();
            this.Picture = null;
        }
    }

    object IContentBox.DataKey => throw new NotSupportedException();

    ImageFormat3 IContentBox.GetBrush() => throw new NotSupportedException();

    System.IO.Stream IContentBox.OpenStream() => throw new NotSupportedException();

    double IContentBox.GetWidth() => this.ContentSize.arej();

    double IContentBox.GetHeight() => this.ContentSize.arel();

    double IContentBox.GetDepth() => 72d;

    private sealed class RecordingCanvas : CanvasBase {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PictureDrawing owner;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SKPictureRecorder recorder;

        /// <summary>
        /// The recording area and the clip both cover ContentSize, and the Push after clipping is
        /// paired with the Pop in Close.
        /// </summary>
        public RecordingCanvas(PictureDrawing visual, SKPictureRecorder pictureRecorder) : base(pictureRecorder.BeginRecording(new SKRect(0, 0, (float)visual.ContentSize.arej(), (float)visual.ContentSize.arel())), visual.canvasRenderer) {
            this.owner = visual;
            this.recorder = pictureRecorder;
            this.IntersectClip(new Bounds3(visual.ContentSize));
            this.Push();
        }

        public override void Close() {
            this.Pop();

            // The finished picture is handed to the owner, then the recorder is disposed and
            // cleared.
            this.owner.Picture = this.recorder.EndRecording();
            this.recorder.Dispose();
            this.recorder = null;
        }
    }
}
