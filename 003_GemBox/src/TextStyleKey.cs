/*
 * Immutable key bundling a graphics object with a line scheme, font data, fallback and format
 * rectangles, a weight and a scale. Equality compares graphics, scheme and font data by reference
 * and the other parts by value. GetHashCode combines the same seven parts, so equal keys hash
 * alike. The key also exposes the graphics layout, builds a view from scheme and font data, and
 * resolves a format per output target.
 */
using System;
using System.Diagnostics;

internal sealed class TextStyleKey : IEquatable<TextStyleKey>
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IGraphics graphics;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BindingContext fontData;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BoundingRect2 format;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LineData scheme;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BoundingRect2 fallback;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int weight;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double scale;

	#endregion

	#region Constructors

	internal TextStyleKey(IGraphics graphics, LineData scheme = null, IFontSource fontSource = null, BoundingRect2 fallback = null, BoundingRect2 format = null, int weight = 0, double scale = 1.0)
	{
		this.graphics = graphics;
		this.scheme = scheme ?? LineData.Default;

		// Font data comes from fontSource only when the graphics has none; otherwise the field
		// stays null. graphics is dereferenced here, so it must not be null.
		if (this.graphics.GetFontData() == null)
			this.fontData = fontSource != null ? fontSource.GetFontData() : null;

		// Missing scheme and fallback are replaced by defaults here, so later calls read them
		// without null checks.
		this.fallback = fallback ?? this.graphics.GetDefaultFallback();
		this.format = format;
		this.weight = weight;
		this.scale = scale;
	}

	#endregion

	#region Properties

	public LineData GetScheme()
	{
		return this.scheme;
	}

	public BoundingRect2 GetFallback()
	{
		return this.fallback;
	}

	public int GetWeight()
	{
		return this.weight;
	}

	public double GetScale()
	{
		return this.scale;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public TextLayout Layout
	{
		get
		{
			return this.graphics.GetLayout();
		}
	}

	#endregion

	#region Methods

	public ElementView CreateResolver()
	{
		return this.graphics.CreateView(this.GetScheme(), this.fontData);
	}

	public BoundingRect2 ResolveFormat(OutputTarget target)
	{
		// An explicit format takes precedence; only when none was given does the graphics resolve
		// one for the target.
		return this.format ?? this.graphics.ResolveFormat(target);
	}

	#endregion

	#region Equals

	public override bool Equals(object obj)
	{
		var that = obj as TextStyleKey;
		return that != null && this.Equals(that);
	}

	public bool Equals(TextStyleKey that)
	{
		return that != null
			&& object.ReferenceEquals(this.graphics, that.graphics)
			&& object.ReferenceEquals(this.GetScheme(), that.GetScheme())
			&& object.ReferenceEquals(this.fontData, that.fontData)
			&& this.GetFallback().Equals(that.GetFallback())
			&& object.Equals(this.format, that.format)
			&& this.GetWeight() == that.GetWeight()
			&& this.GetScale() == that.GetScale();
	}

	public override int GetHashCode()
	{
		// fontData and format may be null, so they are hashed through SafeHashCode.
		return HashBuilder.Combine<int, int, int, int, int, int, int>(
			this.graphics.GetHashCode(),
			this.GetScheme().GetHashCode(),
			HashCodeExtensions.SafeHashCode<BindingContext>(this.fontData),
			this.GetFallback().GetHashCode(),
			HashCodeExtensions.SafeHashCode<BoundingRect2>(this.format),
			this.GetWeight().GetHashCode(),
			this.GetScale().GetHashCode()
		);
	}

	#endregion
}
