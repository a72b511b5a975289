using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class TransformedBrush : exh {

	private readonly Point2F target;
	private readonly Point2F background;
	private readonly float opacity;
	private readonly Matrix3x2 transform;

	/// <summary>
	/// Initializes a new instance of the <see cref="TransformedBrush" /> class
	/// that uses the target as its own background.
	/// </summary>
	/// <param name="target">
	/// The target.
	/// </param>
	/// <param name="opacity">
	/// The blending opacity.
	/// </param>
	/// <param name="blender">
	/// The renderer options.
	/// </param>
	/// <param name="blendImageFeatures">
	/// The renderer parts.
	/// </param>
	public TransformedBrush(Point2F target, float opacity, RendererOptions blender, params RendererPart[] blendImageFeatures)
		: this(target, target, opacity, blender, blendImageFeatures) {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TransformedBrush" /> class
	/// with the identity transform.
	/// </summary>
	/// <param name="target">
	/// The target.
	/// </param>
	/// <param name="background">
	/// The background.
	/// </param>
	/// <param name="opacity">
	/// The blending opacity.
	/// </param>
	/// <param name="blender">
	/// The renderer options.
	/// </param>
	/// <param name="blendImageFeatures">
	/// The renderer parts.
	/// </param>
	public TransformedBrush(Point2F target, Point2F background, float opacity, RendererOptions blender, params RendererPart[] blendImageFeatures)
		: this(target, background, opacity, blender, Matrix3x2.Identity, blendImageFeatures) {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TransformedBrush" /> class.
	/// </summary>
	/// <param name="target">
	/// The target.
	/// </param>
	/// <param name="background">
	/// The background.
	/// </param>
	/// <param name="opacity">
	/// The blending opacity.
	/// </param>
	/// <param name="blender">
	/// The renderer options.
	/// </param>
	/// <param name="transform">
	/// The transform.
	/// </param>
	/// <param name="blendImageFeatures">
	/// The renderer parts.
	/// </param>
	public TransformedBrush(Point2F target, Point2F background, float opacity, RendererOptions blender, Matrix3x2 transform, params RendererPart[] blendImageFeatures)
		: base(blender, blendImageFeatures) {
		this.target = target;
		this.background = background;
		this.opacity = opacity;
		this.transform = transform;
	}

	/// <inheritdoc />
	public override bool Equals(Brush other)
		=> other is TransformedBrush comparableOther && this.Equals(comparableOther);

	/// <summary>
	/// Background and transform are not compared, so brushes that differ only in those count as
	/// equal.
	/// </summary>
	private bool Equals(TransformedBrush other)
		=> base.Equals(other) && this.target.Equals(other.target) && this.opacity.Equals(other.opacity);

	/// <inheritdoc />
	public override dpd<TPixel> __n27e5424368b6996ede7719fe<TPixel>(
		Configuration configuration, ExecutionContext source, PixelImage<TPixel> target, FloatRect handler) {
		// A target equal to its background gets the single-source applicator; otherwise both are
		// passed separately.
		return this.target == this.background
			? new jtd<TPixel>(configuration, source, target, this.target, this.opacity, this.transform, this.ayrl(), this.ayrk())
			: new jte<TPixel>(configuration, source, target, this.target, this.background, this.opacity, this.transform, this.ayrl(), this.ayrk());
	}
}
