/*
 * A DeviceN-style color space backed by a PDF array, where element 1 holds the component names,
 * element 2 the inner color space and element 3 a function. The component count is the number of
 * names, and the default values are one 1.0 per component, created once. TryComputeRange evaluates
 * the function over the input values into a buffer sized for the inner space, then lets the inner
 * converter compute the result. Any failure along the way yields three NaN values and false.
 */
using System;
using System.Diagnostics;

internal sealed class LayerCollection : ColorSpaceConverter
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray2 array;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DoubleVector defaultValues;

	internal LayerCollection(PdfArray2 array)
	{
		this.array = array;
		// Links the array back to this converter as its parent.
		this.array.Parent = this;
	}

	/// <summary>
	/// Descriptors for elements 1 to 3 mark each one as required and state the object type expected
	/// when it is read.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ClassDescriptor namesDescriptor = new ClassDescriptor(ObjectType.Array, 168, PdfRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ClassDescriptor innerLayerDescriptor = new ClassDescriptor(ObjectType.ColorSpace, 168, PdfRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ClassDescriptor metaDescriptor = new ClassDescriptor(ObjectType.Function, 168, PdfRequirement.Required, null);

	public override ExpressionKind GetColorModel() => ExpressionKind.DeviceN;

	/// <summary>
	/// The names array is fetched on every call rather than cached.
	/// </summary>
	public override int ComponentCount() => GetNames().Count;

	internal override int GetMaxComponentCount()
	{
		// Takes the larger of this space's component count and the largest count reported by the
		// inner space.
		return Math.Max(ComponentCount(), GetInnerLayer().GetMaxComponentCount());
	}

	internal override DoubleVector GetDefaultValues()
	{
		// Lazily built and then reused; for example, three names give three values of 1.0.
		return defaultValues ?? (defaultValues = new RepeatedValue(ComponentCount(), 1.0));
	}

	internal override Value2 GetSourceFile()
	{
		return array;
	}

	internal override ObjectCollectionBase Source => array;

	private PdfArray2 GetNames()
	{
		return (PdfArray2)array.GetElement(1, namesDescriptor);
	}

	internal ColorSpaceConverter GetInnerLayer()
	{
		return RangeHelper.CreateConverter(array.GetElement(2, innerLayerDescriptor));
	}

	internal RangeInfo GetLayerMeta()
	{
		return RangeInfo.FromObject(array.GetElement(3, metaDescriptor));
	}

	internal override bool TryComputeRange(DoubleVector values, out double first, out double second, out double third)
	{
		bool result;
		try
		{
			IEvaluator evaluator = GetLayerMeta().GetEvaluator();
			CachedDoubleArray input = CachedDoubleArray.ForLength(values.GetCount());
			input.CopyFrom(values);

			ColorSpaceConverter inner = GetInnerLayer();
			CachedDoubleArray output = CachedDoubleArray.ForLengthAlt(inner.ComponentCount());
			// A true result from Evaluate, which also reports an exception, is taken as failure;
			// only a false result passes the output to the inner space.
			if (evaluator.Evaluate(input.GetValues(), output.GetValues(), out Exception error))
			{
				first = second = third = double.NaN;
				result = false;
			}
			else
			{
				result = inner.TryComputeRange(output, out first, out second, out third);
			}
		}
		catch
		{
			first = second = third = double.NaN;
			result = false;
		}

		return result;
	}

	internal override string DescribeElement(int index)
	{
		// The description is a string-table label followed by the name at the given index in the
		// names array.
		return StringTable.GetLabel(-535454308) + GetNames()[index].ToString();
	}

	private protected override void WriteValues(IVectorCanvas canvas, DoubleVector values)
	{
		canvas.InsertValues((System.Collections.Generic.IList<double>)values, null);
	}

	private protected override void WriteReadings(IVectorCanvas canvas, DoubleVector values)
	{
		canvas.AddValues((System.Collections.Generic.IList<double>)values, null);
	}
}
