/*
 * Reorients an image by running flip and rotate processors chosen from a stored orientation code,
 * and does no per-pixel work of its own.
 */
#pragma warning disable 1591
internal sealed partial class OrientationFilter<T0> : ProcessorBase2<T0> where T0 : unmanaged, IPixel<T0> {
	/// <summary>
	/// Codes 2 to 8 map to mirror images and quarter turns. In cases 5 and 7 the two steps run in
	/// the order shown, because swapping the flip and the rotation gives a different image. Codes
	/// 0, 1 and any other value leave the image unchanged, and the base step runs in every case.
	/// </summary>
	protected override void ApplyOrientation() { ushort orientation = OrientationFilter<T0>.agxv(bqse); ColorSpace3 valueColor2 = akkf().pjd(); switch (orientation){case 2: PointExtensions.Attach(new ProcessorFactory2(ProcessorConfiguration.Horizontal), bqsf, bqse, akkf()); break;case 3: PointExtensions.Attach(new RotateTransform(180f, valueColor2), bqsf, bqse, akkf()); break;case 4: PointExtensions.Attach(new ProcessorFactory2(ProcessorConfiguration.Vertical), bqsf, bqse, akkf()); break;case 5: PointExtensions.Attach(new RotateTransform(90f, valueColor2), bqsf, bqse, akkf()); PointExtensions.Attach(new ProcessorFactory2(ProcessorConfiguration.Horizontal), bqsf, bqse, akkf()); break;case 6: PointExtensions.Attach(new RotateTransform(90f, valueColor2), bqsf, bqse, akkf()); break;case 7: PointExtensions.Attach(new ProcessorFactory2(ProcessorConfiguration.Vertical), bqsf, bqse, akkf()); PointExtensions.Attach(new RotateTransform(270f, valueColor2), bqsf, bqse, akkf()); break;case 8: PointExtensions.Attach(new RotateTransform(270f, valueColor2), bqsf, bqse, akkf()); break; case 0: break;case 1: break;} base.ApplyOrientation(); }
	protected override void ProcessPixels(ImageSource4<T0> source) { }
	public OrientationFilter(ImageCache reference, ImageFrame<T0> graphics, ProcessingOptions parent) : base(reference, graphics, parent) {}
#pragma warning restore 1591
}
