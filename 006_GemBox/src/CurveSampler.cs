/// <summary>
/// Abstract base that stores a BezierPatch, a ComponentTable and a ComponentRef built from two
/// ComponentKind values, and passes those kinds' btve and btvf values to BoundedShape.
/// TryComputeArcPoint forwards a point to the reference's ablx together with the patch and table.
/// ComputeTransformedCoordinate is a fixed arithmetic helper.
/// </summary>
internal abstract class CurveSampler : BoundedShape
{
	private readonly BezierPatch patch;

	private readonly ComponentTable table;

	private ComponentRef reference;

	protected CurveSampler(ComponentKind first, ComponentKind second, in BezierPatch patch, ComponentTable table)
		: base(first.btve, second.btve, first.btvf, second.btvf)
	{
		this.patch = patch;
		this.table = table;
		reference = new ComponentRef(first, second, ComponentKind.btvb, ComponentKind.btvb);
	}

	protected bool TryComputeArcPoint(double x, double y, out double resultX, out double resultY)
	{
		// The index argument passed to ablx is always 0.
		return reference.ablx(x, y, in patch, table, 0, out resultX, out resultY);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	protected static double ComputeTransformedCoordinate(double a, double b, double c, double d, double e, double f, double g, double h)
	{
		// Computes d(ce + ah) + b(cf + ag). For example, a=1, b=0, d=2 and h=3 give 2·(0 + 3) = 6
		// when c=0.
		return d * (c * e + a * h) + b * (c * f + a * g);
	}
}
