/*
 * Image source that records a scene into a metafile at a fixed size and transform. CreateScene
 * transforms the size rectangle, creates the canvas if none exists yet, passes it the bounds
 * scaled by the recorder's resolution, and returns a drawing context over the canvas and recorder.
 * Dispose only drops the canvas. Data key, style sheet and stream access throw
 * NotSupportedException.
 */
using System;
using System.Numerics;

internal sealed class TransformedSceneSource : ImageSource, IDisposable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ImageSize size;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Matrix3x2 transform;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly MetafileRecorder recorder;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private CanvasContext canvas;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private EmfRecord tracker;

	public TransformedSceneSource(ImageSize size, Matrix3x2 transform, MetafileRecorder recorder)
	{
		this.size = size;
		this.transform = transform;
		this.recorder = recorder;
	}

	public TransformedSceneSource(ImageSize size, Matrix3x2 transform, MetafileRecorder recorder, CanvasContext canvas)
		: this(size, transform, recorder)
	{
		Canvas = canvas;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public CanvasContext Canvas
	{
		get
		{
			return canvas;
		}
		private set
		{
			canvas = value;
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public EmfRecord Tracker
	{
		get
		{
			return tracker;
		}
		set
		{
			tracker = value;
		}
	}

	public DrawingContext2 CreateScene()
	{
		// The bounds start at the origin with the image's width and height and are transformed in
		// place by MatrixOps.vgu.
		Matrix3x2 matrix = transform;
		ClipRegion bounds = new ClipRegion(0, 0, size.anzn(), size.anzp());
		MatrixOps.vgu(matrix, ref bounds);
		// The canvas is created on first use, so later calls reuse the same canvas.
		if (Canvas == null)
		{
			Canvas = CanvasContext.bkiy(null, null, null);
		}
		Canvas.bkiu(GeometryHelper3.rug(bounds.zoz(), recorder.GetResolution()));
		return new RecordingDrawingContext(Canvas, recorder);
	}

	void IDisposable.Dispose()
	{
		// Clears the canvas so the next CreateScene creates a new one.
		Canvas = null;
	}

	object ImageSource.DataKey
	{
		get
		{
			throw new System.NotSupportedException();
		}
	}

	ImageCodec ImageSource.GetStyleSheet()
	{
		throw new System.NotSupportedException();
	}

	System.IO.Stream ImageSource.OpenStream()
	{
		throw new System.NotSupportedException();
	}

	double ImageSource.GetWidth()
	{
		return size.anzn();
	}

	double ImageSource.GetHeight()
	{
		return size.anzp();
	}

	double ImageSource.GetResolution()
	{
		// Falls back to 96 until a canvas exists.
		return Canvas?.bkit().ruk() ?? 96f;
	}
}
