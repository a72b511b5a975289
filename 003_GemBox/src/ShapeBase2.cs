/*
 * Abstract base that holds a brush, a width, a transform, a float array and three further
 * settings, and leaves the drawing to the abstract Apply. The one-argument Apply forwards the
 * stored width and transform, so subclasses receive them as explicit arguments. Values are set
 * once by a constructor, and only the transform can change later through SetTransform. Equality
 * and hashing cover the same set of values and leave the transform out.
 */
#pragma warning disable

using System;
using System.Linq;

abstract class ShapeBase2 : IEquatable<ShapeBase2>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly float[] m_distortions;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Brush m_textFormatting;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly float m_skewNormalized;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly float m_highlightPercent;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Style2 m_flickerParameters;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DrawMode m_waveformParameters;

	public abstract Canvas Apply(Canvas canvas, float width, System.Numerics.Matrix3x2 matrix);

	/// <summary>
	/// Defaults the width to 1 and, through the next constructor, the array to
	/// StrokeFactory.EmptyDashPattern.
	/// </summary>
	protected ShapeBase2(Brush theTextFormatting) : this(theTextFormatting, 1)
	{
	}

	protected ShapeBase2(Brush theTextFormatting, float theSkewNormalized) : this(theTextFormatting, theSkewNormalized, StrokeFactory.EmptyDashPattern)
	{
	}

	/// <summary>
	/// Starts as identity; field initializers run before any constructor body, so the StrokeStyle
	/// constructor's SetTransform call replaces it.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	System.Numerics.Matrix3x2 m_matrix = System.Numerics.Matrix3x2.Identity;

	protected ShapeBase2(Brush theTextFormatting, float theSkewNormalized, float[] theDistortions)
	{
		// Rejects negative widths; the StrokeStyle constructor copies its thickness without this
		// check.
		Guard.MustBeGreaterThanOrEqualTo(theSkewNormalized, 0f, "theSkewNormalized");

		// Initialize.
		m_textFormatting = theTextFormatting;
		m_skewNormalized = theSkewNormalized;
		m_distortions = theDistortions;
	}


	protected ShapeBase2(StrokeStyle data)
	{
		// Initialize.
		m_textFormatting = data.GetBrush();
		m_skewNormalized = data.GetThickness();
		SetTransform(data.GetTransform());
		m_distortions = data.GetDashPattern();
		m_highlightPercent = data.GetDashOffset();
		m_flickerParameters = data.GetStartCap();
		m_waveformParameters = data.GetEndCap();
	}

	public Brush GetSource()
	{
		return m_textFormatting;
	}

	public float GetWidth()
	{
		return m_skewNormalized;
	}

	public System.Numerics.Matrix3x2 GetTransform()
	{
		return m_matrix;
	}

	public void SetTransform(System.Numerics.Matrix3x2 value)
	{
		m_matrix = value;
	}

	/// <summary>
	/// A null array converts to an empty span, so Equals treats a null array and an empty one
	/// alike.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public ReadOnlySpan<float> Coefficients { get { return (System.ReadOnlySpan<System.Single>)m_distortions; } }

	public float GetOpacity()
	{
		return m_highlightPercent;
	}

	public Style2 GetStyle()
	{
		return m_flickerParameters;
	}

	public DrawMode GetMode()
	{
		return m_waveformParameters;
	}

	public Canvas Apply(Canvas canvas)
	{
		return Apply(canvas, GetWidth(), GetTransform());
	}

	public virtual bool Equals(ShapeBase2 other)
	{
		return
			GetWidth() == other.GetWidth() &&
			GetMode() == other.GetMode() &&
			GetStyle() == other.GetStyle() &&
			GetSource().Equals(other.GetSource()) &&
			GetOpacity() == other.GetOpacity() &&
			MemoryExtensions.SequenceEqual(Coefficients, other.Coefficients);
	}

	/// <summary>
	/// Combines the width, style, mode, brush and opacity hashes, then adds one hash per array
	/// element; a null array adds nothing, which matches Equals treating null and empty arrays as
	/// equal.
	/// </summary>
	public override int GetHashCode()
	{
		int id;
		IntList result;
		float floatValue;

		result = default;
		floatValue = GetWidth();
		result.Add(floatValue.GetHashCode());
		result.Add(GetStyle().GetHashCode());
		result.Add(GetMode().GetHashCode());
		result.Add(GetSource().GetHashCode());
		floatValue = GetOpacity();
		result.Add(floatValue.GetHashCode());

		if (m_distortions != null)
		{
			for (id = 0; id < m_distortions.Length; id++)
			{
				result.Add(m_distortions[id].GetHashCode());
			}
		}

		return (int)result;
	}
}
