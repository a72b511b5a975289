/*
 * Image source whose content is drawn through a command sink instead of being read from data.
 * Build maps the size rectangle through the transform and creates a sink on first use. It then
 * sets the sink's layout from the bounded size and canvas scale, and returns a drawing context
 * over the sink and canvas. Disposing only drops the sink reference.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Numerics;

internal sealed class RenderBinding : ImageSource3, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DoubleSize size;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Matrix3x2 transform;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CachingDrawingCanvas canvas;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CommandSink context;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Box output;

	public RenderBinding(DoubleSize size, Matrix3x2 transform, CachingDrawingCanvas canvas)
	{
		this.size = size;
		this.transform = transform;
		this.canvas = canvas;
	}

	public RenderBinding(DoubleSize size, Matrix3x2 transform, CachingDrawingCanvas canvas, CommandSink sink)
		: this(size, transform, canvas)
	{
		Context = sink;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public CommandSink Context
	{
		get
		{
			return context;
		}
		private set
		{
			context = value;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Box Output
	{
		get
		{
			return output;
		}
		set
		{
			output = value;
		}
	}

	public DrawingContext3 Build()
	{
		PreciseRect bounds = new PreciseRect(0.0, 0.0, size.GetWidth(), size.GetHeight());
		MatrixExtensions.ApplyToDoubleBounds(in transform, ref bounds);

		if (Context == null)
		{
			Context = CommandSink.aono(null, null, null);
		}

		Context.aonk(PageLayout.pxs(bounds.GetSize(), canvas.GetScale()));
		return new CommandDrawingContext(Context, canvas);
	}

	void IDisposable.Dispose()
	{
		Context = null;
	}

	/// <summary>
	/// The data key, header and stream are unavailable for this source, so they throw
	/// NotSupportedException.
	/// </summary>
	object ImageSource3.DataKey => throw new NotSupportedException();

	ImageFormat2 ImageSource3.GetHeader()
	{
		throw new NotSupportedException();
	}

	Stream ImageSource3.OpenStream()
	{
		throw new NotSupportedException();
	}

	double ImageSource3.__nc4b9d14dbab6598351e501c1()
	{
		return size.GetWidth();
	}

	double ImageSource3.GetHeight()
	{
		return size.GetHeight();
	}

	/// <summary>
	/// Falls back to 96 whenever Context is null, which is the case before Build when the
	/// three-argument constructor was used, and after Dispose.
	/// </summary>
	double ImageSource3.GetResolution()
	{
		return Context?.aonj().pxw() ?? 96.0;
	}
}
