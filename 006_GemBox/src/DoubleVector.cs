/*
 * Presents a PdfArray of numeric objects as a list of doubles, converting each element to and from
 * NumericObject when it is accessed. The static constructor builds the default requirement and
 * registers with DataSource2 a factory that wraps an existing array. The file also declares a
 * Collection2 of ChartPoint whose shape kind is Line.
 */
using System;
using System.Collections.Generic;

internal sealed class DoubleVector : EntryCollectionBase<double>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly RequirementWrapper DefaultRequirement;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly PdfArray Items;

	static DoubleVector()
	{
		DefaultRequirement = new RequirementWrapper(PdfObjectType2.Number, 0, PdfRequirement.Required, default(PdfRequirement?));
		DataSource2.Register(TypeFactory.Create<DoubleVector>(new Func<PdfArray, DoubleVector>(items => new DoubleVector(items, null))));
	}

	public DoubleVector(PdfArray items, RequirementWrapper requirement = null) : base(requirement ?? DefaultRequirement)
	{
		this.Items = items;
		// Setting Owner links the array back to this wrapper; wrapping the same array again
		// reassigns the owner.
		this.Items.Owner = this;
	}

	public DoubleVector() : this(PdfArray.Create(), null) { }

	public DoubleVector(int capacity) : this(PdfArray.Create(capacity), null) { }

	/// <summary>
	/// Null stays null, and an existing DoubleVector is returned as is rather than copied. Any
	/// other list is copied into a new array, so {1.5, 2} becomes two NumericObject entries.
	/// </summary>
	public static DoubleVector FromList(IList<double> source)
	{
		if (source == null)
			return null;

		DoubleVector defaultResult = source as DoubleVector;
		if (defaultResult != null)
			return defaultResult;

		PdfArray repeatAdd = PdfArray.Create(source.Count);
		for (int index = 0; index < source.Count; index++)
			repeatAdd.Add(NumericObject.Create(source[index]));

		return new DoubleVector(repeatAdd, null);
	}

	internal sealed override DataSource2 Source
	{
		get { return this.Items; }
	}

	internal sealed override PdfArray GetSourceStorage()
	{
		return this.Items;
	}

	private protected sealed override double ConvertFromElement(Operand element)
	{
		// The cast expects every element to be a NumericObject.
		return ((NumericObject)element).GetValue();
	}

	private protected sealed override Operand ConvertToElement(double value)
	{
		return NumericObject.Create(value);
	}
}

internal sealed class LineMarker : Collection2<ChartPoint>
{
	public LineMarker() { }

	public override MarkerKind GetShapeKind()
	{
		return MarkerKind.Line;
	}
}
