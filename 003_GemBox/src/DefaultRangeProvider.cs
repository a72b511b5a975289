/*
 * Provides one shared, stateless MeasureBase instance. Normalize always returns default(jbz), and
 * Measure picks an interval from jbz fields.
 */
using System.Buffers;
using System.Runtime.CompilerServices;
using GemBox;
using GemBox.Spreadsheet;

internal sealed class DefaultRangeProvider
	: MeasureBase
{
	private DefaultRangeProvider() 
		: base(false, true)
	{
	}
	public override int __ne3ae06ceec937932ecd45e16(ValueSource a, out int b) 
	{
		return a.__n30e3b34f604164dcc2d0e8a8(out b);
	}
	public override Interval Measure(in avy a, in jbz b) 
	{
		// With byss 0, byso 2 and bysp 3 the interval is (5, 2). A nonzero byss, say 4, gives (4,
		// 4).
		return b.byss == 0.0
			? new Interval(b.byso + b.bysp, b.byso)
			: new Interval(b.byss, b.byss);
	}
	public override jbz Normalize(in jbz a) 
	{
		return default(jbz);
	}
	public static readonly MeasureBase Instance = new DefaultRangeProvider();
}
