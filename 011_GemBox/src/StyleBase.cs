/*
 * Base for styles that pair a paint with an opacity, a value array, a blend mode, a sampling
 * setting and a transform; subclasses apply them to a path shape. Equality and hashing compare
 * opacity, blend mode, sampling, paint and values, but not the transform. The transform is also
 * the only field that can change after construction.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal abstract class StyleBase : IEquatable<StyleBase>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float[] values;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EquatableBase paint;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float opacity;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BlendMode5 blendMode;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LineJoinStyle2 sampling;

	/// <summary>
	/// Starts as identity, and only the StrokeStyle constructor changes it during construction.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Numerics.Matrix3x2 transform = System.Numerics.Matrix3x2.Identity;

	#region Constructors

	/// <summary>
	/// Chains to an opacity of 1, then to StrokeFactory.NoPattern for the values.
	/// </summary>
	protected StyleBase(EquatableBase paint)
		: this(paint, 1f)
	{ }

	protected StyleBase(EquatableBase paint, float opacity)
		: this(paint, opacity, StrokeFactory.NoPattern)
	{ }

	protected StyleBase(EquatableBase paint, float opacity, float[] values)
	{
		Guard.AssertArgumentInRange(opacity, 0f, StringTable.GetString(-1060720849));

		this.paint = paint;
		this.opacity = opacity;
		this.values = values;
	}

	/// <summary>
	/// Copies the brush, transform and dash array from the stroke style. Its width goes into
	/// opacity, its line cap into the blend mode and its dash cap into sampling.
	/// </summary>
	protected StyleBase(StrokeStyle style)
	{
		this.paint = style.GetBrush();
		this.opacity = style.GetWidth();
		this.SetTransform(style.GetTransform());
		this.values = style.GetDashArray();
		this.blendMode = style.GetLineCap();
		this.sampling = style.GetDashCap();
	}

	#endregion

	public abstract IPathShape Apply(IPathShape shape, float opacity, System.Numerics.Matrix3x2 transform);

	public EquatableBase GetPaint() => this.paint;

	public float GetOpacity() => this.opacity;

	public System.Numerics.Matrix3x2 GetTransform() => this.transform;

	public void SetTransform(System.Numerics.Matrix3x2 transform) =>
		this.transform = transform;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ReadOnlySpan<float> Values => this.values;

	public BlendMode5 GetBlendMode() => this.blendMode;

	public LineJoinStyle2 GetSampling() => this.sampling;

	/// <summary>
	/// Uses the stored opacity and transform.
	/// </summary>
	public IPathShape Apply(IPathShape shape) =>
		this.Apply(shape, this.GetOpacity(), this.GetTransform());

	public virtual bool Equals(StyleBase other)
	{
		// SequenceEqual on spans treats a null values array and an empty one as equal. This
		// matches GetHashCode, which adds nothing for either.
		return this.GetOpacity() == other.GetOpacity() &&
			this.GetBlendMode() == other.GetBlendMode() &&
			this.GetSampling() == other.GetSampling() &&
			this.GetPaint().Equals(other.GetPaint()) &&
			this.Values.SequenceEqual(other.Values);
	}

	public override int GetHashCode()
	{
		var hashCode = default(HashBuilder);
		hashCode.Add(this.GetOpacity().GetHashCode());
		hashCode.Add(this.GetBlendMode().GetHashCode());
		hashCode.Add(this.GetSampling().GetHashCode());
		hashCode.Add(this.GetPaint().GetHashCode());

		if (this.values != null)
		{
			for (int i = 0; i < this.values.Length; i++)
				hashCode.Add(this.values[i].GetHashCode());
		}

		return (int)hashCode;
	}
}
