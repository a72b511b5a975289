using System.Diagnostics;
using System.Numerics;

/// <summary>
/// Defines a set of attributes for a virtual "pen" which strokes the outline of a path.
/// </summary>
internal struct StrokeStyle
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Fill paint;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float lineWidth;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Matrix3x2 lineTransform;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float[] lineDashArray;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private float lineDashPhase;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LineCapType lineCapType;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LineCapStyle lineCapStyle;

	/// <summary>
	/// Initializes a new instance of the <see cref="StrokeStyle" /> structure.
	/// </summary>
	/// <param name="lineWidth">The line width.</param>
	public StrokeStyle(float lineWidth)
		: this(Color2.Black, lineWidth)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="StrokeStyle" /> structure.
	/// </summary>
	/// <param name="color">The color.</param>
	/// <param name="lineWidth">The line width.</param>
	public StrokeStyle(Color2 color, float lineWidth)
		: this(color, lineWidth, lineDashArray: null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="StrokeStyle" /> structure.
	/// </summary>
	/// <param name="color">The color.</param>
	/// <param name="lineWidth">The line width.</param>
	/// <param name="lineDashArray">The dash pattern lengths.</param>
	public StrokeStyle(Color2 color, float lineWidth, float[] lineDashArray)
		: this(new FloatBufferProcessor(color), lineWidth, lineDashArray)
	{
	}

	/// <summary>
	/// Dash array is stored by reference; callers mutating it later change this style.
	/// </summary>
	public StrokeStyle(Fill paint, float lineWidth, Matrix3x2 lineTransform, float[] lineDashArray)
	{
		this.lineDashPhase = 0f;
		// Struct constructors must assign every field before calling instance methods, so the
		// transform gets a value here that is overwritten below.
		this.lineTransform = Matrix3x2.Identity;
		// A negative width is rejected; zero is allowed.
		Guard.NotLessThan(lineWidth, 0f, ResourceStrings.GetString(-1865258846));

		this.paint = paint;
		this.lineWidth = lineWidth;
		this.lineTransform = lineTransform;
		this.lineDashArray = lineDashArray;
		// Default caps are square at the start and butt at the end unless changed through the
		// setters.
		this.SetStartCap(LineCapType.Square);
		this.SetEndCap(LineCapStyle.Butt);
	}

	public StrokeStyle(Fill paint, float lineWidth, float[] lineDashArray)
		: this(paint, lineWidth, Matrix3x2.Identity, lineDashArray)
	{
	}

	/// <summary>
	/// Gets the paint.
	/// </summary>
	/// <returns>The paint.</returns>
	public readonly Fill GetGeometry()
	{
		return paint;
	}

	/// <summary>
	/// Gets the width of line.
	/// </summary>
	/// <returns>The width of line.</returns>
	public readonly float GetStrokeWidth()
	{
		return lineWidth;
	}

	/// <summary>
	/// Gets the line transformation.
	/// </summary>
	/// <returns>The line transformation.</returns>
	public readonly Matrix3x2 GetTransform()
	{
		return lineTransform;
	}

	/// <summary>
	/// Gets the line dash array.
	/// </summary>
	/// <returns>The line dash array.</returns>
	public readonly float[] GetDashArray()
	{
		return lineDashArray;
	}

	/// <summary>
	/// Gets the line dash phase.
	/// </summary>
	/// <returns>The line dash phase.</returns>
	public readonly float GetDashOffset()
	{
		return lineDashPhase;
	}

	/// <summary>
	/// Setters mutate only this copy, since the type is a struct.
	/// </summary>
	public void SetDashOffset(float value)
	{
		this.lineDashPhase = value;
	}

	/// <summary>
	/// Gets the type of the line cap.
	/// </summary>
	/// <returns>The type of the line cap.</returns>
	public readonly LineCapType GetStartCap()
	{
		return lineCapType;
	}

	public void SetStartCap(LineCapType value)
	{
		this.lineCapType = value;
	}

	/// <summary>
	/// Gets the line cap style.
	/// </summary>
	/// <returns>The line cap style.</returns>
	public readonly LineCapStyle GetEndCap()
	{
		return lineCapStyle;
	}

	public void SetEndCap(LineCapStyle value)
	{
		this.lineCapStyle = value;
	}
}
