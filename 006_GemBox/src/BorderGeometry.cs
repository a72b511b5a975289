/*
 * Holds a layout state, an offset, a selection and two handler callbacks for a layout container,
 * and computes left, right, top and bottom border positions. It also interns cell formats so that
 * equal formats share one instance. SetState replaces null with a new TextStyle2.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable

internal sealed class BorderGeometry : LayoutContainer, ILayoutHost
{

	private TextStyle2 state;

	private double offset;

	private ElementStyle? selection;

	private Action<double[]>? measuredHandler;

	private Action<double[]>? resizedHandler;

	private readonly DocumentSource2 owner;

	private readonly Dictionary<CellLayoutFormat, CellLayoutFormat> internedFormats = new Dictionary<CellLayoutFormat, CellLayoutFormat>();

	public BorderGeometry(
		DocumentSource2 owner
	) {

		state = new TextStyle2();
		this.owner = owner;

	}

	public ElementStyle? Selection() => selection;

	public void SetSelection(ElementStyle? value) => selection = value;

	public Action<double[]>? MeasuredHandler() => measuredHandler;

	public void SetMeasuredHandler(Action<double[]>? value) => measuredHandler = value;

	public Action<double[]>? ResizedHandler() => resizedHandler;

	public void SetResizedHandler(Action<double[]>? value) => resizedHandler = value;

	public override DocumentSource2 Owner() => owner;

	public override TextStyle2 State() => state;

	public override void SetState(TextStyle2 value) =>
		state = value ?? new TextStyle2();

	public override double __ndece116ff805a5e7eb4e1465() => offset;

	/// <summary>
	/// Null becomes CellLayoutFormat.bgax, and formats whose bgbo() is true are returned as they
	/// are. The first of a set of equal formats is stored and passed once to CellLayoutFormat.bgbq.
	/// Later equal formats get that stored instance back.
	/// </summary>
	public override CellLayoutFormat Intern(CellLayoutFormat format)
	{

		format = format ?? CellLayoutFormat.bgax;

		if (format.bgbo())
			return format;

		if (!internedFormats.TryGetValue(format, out var interned))
		{
			internedFormats.Add(format, format);
			CellLayoutFormat.bgbq(format);
			interned = format;
		}

		return interned;

	}

	public override double GetBorderPosition(Side side, bool useSlots = true)
	{

		// When cwxx() is false, every side returns the state's offset for that side plus cwxy().
		// Otherwise left and right return half of the first or last slot or cell value, so a left
		// offset of 3 gives 1.5. Top returns 0, and bottom returns the last row's extent.
		switch (side)
		{
			case Side.Left:
				var left = useSlots
					? cwxo().First().GetLeftOffset()
					: cwxm().First().GetCells().First().bslw(side).pfk();
				if (!cwxx())
					return State().GetOffset()[side].pfk() + cwxy();
				return left / 2d;

			case Side.Right:
				var right = useSlots
					? cwxo().Last().GetRightOffset()
					: cwxm().First().GetCells().Last().bslw(side).pfk();
				if (!cwxx())
					return State().GetOffset()[side].pfk() + cwxy();
				return right / 2d;

			case Side.Top:
				if (!cwxx())
					return State().GetOffset()[side].pfk() + cwxy();
				return 0d;

			case Side.Bottom:
				if (!cwxx())
					return State().GetOffset()[side].pfk() + cwxy();
				return cwxm().Last().GetBottomExtent();

			default:
				throw new NotSupportedException();
		}

	}

	/// <summary>
	/// Only left and right are handled: the first cell's value, or the last cell's after bsmf().
	/// Any other side throws NotSupportedException.
	/// </summary>
	public override double GetBorderOffset(Side side)
	{

		switch (side)
		{
			case Side.Left:
				return cwxm().First().GetCells().First().bslp(side);

			case Side.Right:
				return cwxm().First().GetCells().Last().bsmf().bslp(side);

			default:
				throw new NotSupportedException();
		}

	}

	public void SetOffset(double value) => offset = value;

	public override DrawingOperation2 CreateRenderer() => new dpb();

	BlockSink ILayoutHost.__n2733221af4f2660cc32054c8() =>
		throw new NotSupportedException();

}
