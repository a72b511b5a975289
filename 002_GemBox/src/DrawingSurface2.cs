/*
 * Fixed-size image source whose content is recorded as a WPF drawing instead of being read from a
 * stream. CreateContext returns a recorder clipped to the bounds, and closing that recorder
 * publishes its drawing group as CurrentDrawing, which is null until then. Stream, format and
 * data-key access throw NotSupportedException, and the resolution is reported as 72.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows;
using System.Diagnostics;

sealed class DrawingSurface2 : ImageSource3
{
    internal readonly DoubleSize _bounds;

    readonly BrushFactory2 _brushFactory;

    System.Windows.Media.Drawing _drawing;

    public DrawingSurface2(DoubleSize a, BrushFactory2 b)
    {
        _bounds = a;
        _brushFactory = b;
    }

    public System.Windows.Media.Drawing CurrentDrawing
    {
        get { return _drawing; }
        private set { _drawing = value; }
    }

    public DrawingContext3 CreateContext()
    {
        return new ClipDrawingContext(this);
    }

    object ImageSource3.DataKey
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    ImageFormat2 ImageSource3.GetFormat()
    {
        throw new NotSupportedException();
    }

    Stream ImageSource3.OpenStream()
    {
        throw new NotSupportedException();
    }

    double ImageSource3.GetWidth()
    {
        return _bounds.GetWidth();
    }

    double ImageSource3.GetHeight()
    {
        return _bounds.GetHeight();
    }

    double ImageSource3.GetResolution()
    {
        return 72;
    }

    sealed class ClipDrawingContext : DrawingContextRecorder
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly DrawingSurface2 _owner;

        public ClipDrawingContext(DrawingSurface2 a) : base(a._brushFactory, false)
        {
            _owner = a;
            var r = new PreciseRect(a._bounds);

            IntersectClip(r);
            // A transparent rectangle covering the bounds makes the recorded drawing span the
            // whole surface even where nothing else is painted.
            CurrentContext.DrawRectangle(Brushes.Transparent, null, (Rect)r);
        }

        public override void Close()
        {
            // The base close runs first, so the group is complete before it is published.
            base.Close();
            _owner.CurrentDrawing = CurrentGroup;
        }
    }
}
