/*
 * Implements a Separation-kind color space over a PDF array. It reads a name at index 1, an
 * alternate space at index 2 and a tint transform at index 3, all marked as required entries. To
 * evaluate a color, the single input component is run through the tint transform into a buffer
 * sized for the alternate space, and that space then produces RGB. Any failure, including an
 * exception while resolving the array entries, yields NaN components and false. The constructor
 * links the array back to this object.
 */
using System;
using System.Diagnostics;

internal sealed class CompositeFunction : ColorSpace3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray array;
	internal CompositeFunction(PdfArray array)
	{
		this.array = array;
		// Stores a back-reference on the array so that the array can reach this color space.
		array.cyty = this;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly RequirementWrapper NameKey = new RequirementWrapper(PdfObjectType2.Name, 165, PdfRequirement.Required, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly RequirementWrapper AlternateKey = new RequirementWrapper(PdfObjectType2.AlternateSpace, 165, PdfRequirement.Required, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly RequirementWrapper TransformKey = new RequirementWrapper(PdfObjectType2.TintTransform, 165, PdfRequirement.Required, null);

	public override ColorSpaceKind GetKind()
	{
		return ColorSpaceKind.Separation;
	}

	public override int GetInputCount()
	{
		return 1;
	}

	internal override int GetMaxInputCount()
	{
		// Reports the larger of this space's single input and the alternate space's own maximum;
		// for example, an alternate space with a maximum of 4 gives 4.
		return Math.Max(GetInputCount(), GetInner().GetMaxInputCount());
	}

	internal override ColorComponents GetDomain()
	{
		return ColorSpaces.txn;
	}

	internal override Operand GetDefinition()
	{
		return array;
	}

	internal override DataSource2 Source
	{
		get
		{
			return array;
		}
	}

	private Utf8Sequence GetNameValue()
	{
		return (Utf8Sequence)(object)array.cdlk(1, NameKey);
	}

	internal ColorSpace3 GetInner()
	{
		return AlternateFactory.boku(array.cdlk(2, AlternateKey));
	}

	internal FunctionItem GetParameterSet()
	{
		return FunctionItem.btcb(array.cdlk(3, TransformKey));
	}

	internal override bool TryEvaluate(ColorComponents a, out double r, out double g, out double b)
	{
		bool result;

		// The catch covers entry resolution as well as evaluation, so a malformed or missing entry
		// becomes a false result instead of an exception.
		try
		{
			var fc = GetParameterSet().btcj();

			var inputs = TransformBuffer.zih(1);
			inputs.zij(a);
			var inner = GetInner();
			// The output buffer takes its size from the alternate space's input count, because the
			// transform's outputs become that space's inputs.
			var outputs = TransformBuffer.zii(inner.GetInputCount());

			// A true return signals that the transform failed, so the inner space is not
			// consulted.
			if (fc.__n21ef6cd03a01e725ded4a15c(inputs.zif(), outputs.zif(), out _))
			{
				r = g = b = double.NaN;
				result = false;
			}
			else
			{
				result = inner.TryEvaluate(outputs, out r, out g, out b);
			}
		}
		catch
		{
			r = g = b = double.NaN;
			result = false;
		}

		return result;
	}

	internal override string __n90d3a8acafe5c7b5ac796dff(int a)
	{
		// Builds the text from a fixed resource prefix followed by the name entry at index 1.
		return ResourceStrings.GetString(-1864696654) + this.GetNameValue().ToString();
	}

	private protected override void EmitValue(ColorPainter painter, ColorComponents components)
	{
		painter.__n06ee84165655bece88ea0172(components, (PdfObjectBase2)null);
	}

	private protected override void EmitGradient(ColorPainter painter, ColorComponents components)
	{
		painter.__n92aaf1bb0da464eb406a0156(components, (PdfObjectBase2)null);
	}
}
