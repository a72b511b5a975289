/*
 * Wraps a PDF Separation color-space array, resolving items 1, 2 and 3 as the colorant name, the
 * alternate space and the tint transform. Colors carry a single component. Conversion to RGB runs
 * the tint transform to get values in the alternate space, then defers to that space's own
 * conversion. Writing content passes the color values with no pattern.
 */
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;

sealed class SeparationColorSpace : PdfColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray array;

	/// <summary>
	/// Setting State on the array points it back at this instance; the parenthesized assignment
	/// stores the array and returns it in one step.
	/// </summary>
	internal SeparationColorSpace(PdfArray source) => (array = source).State = this;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ArrayElementInfo nameInfo = new(PdfObjectType2.Name, 165, PdfRequirement.Required, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ArrayElementInfo alternateSpaceInfo = new((PdfObjectType2)40, 165, PdfRequirement.Required, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ArrayElementInfo tintTransformInfo = new((PdfObjectType2)192, 165, PdfRequirement.Required, null);

	public override PdfColorSpaceFamily Family => PdfColorSpaceFamily.Separation;

	public override int ColorantCount => 1;

	#region Internal overrides

	/// <summary>
	/// The result is at least 1 and at least whatever the alternate space reports, so it is 3 when
	/// the alternate reports 3.
	/// </summary>
	internal override int __nc0bcf78b3f6c508c0e268eab() =>
		Math.Max(ColorantCount, GetAlternateSpace().__nc0bcf78b3f6c508c0e268eab());

	internal override ColorValue4 __n067e06c857f2a657f57ff4ac() =>
		ColorSpaceDefaults.bdwm;

	internal override PdfBasicObject __n92f8b3c7af1e376032f0b095() =>
		array;

	internal override PdfBasicCollection Source =>
		array;

	#endregion
	#region Helpers

	private PdfName GetColorantName() =>
		(PdfName)array.ResolveItem(1, nameInfo);

	internal PdfColorSpace GetAlternateSpace() =>
		ColorSpaceRegistry.GetColorSpace(array.ResolveItem(2, alternateSpaceInfo));

	internal PdfFunction GetTintFunction() =>
		PdfFunction.CreateFunction(array.ResolveItem(3, tintTransformInfo));

	internal override bool __n09407513867052ce7189cc0e(ColorValue4 color,
		out double r, out double g, out double b)
	{
		bool rVal;
		try
		{
			FunctionEvaluator evaluator = GetTintFunction().GetOrCreateCompiled();
			// The single tint goes into one cached vector, and the output vector is sized to the
			// alternate space's colorant count, so the evaluator maps one input to that many
			// outputs.
			DoubleVector inputData = DoubleVector.GetFirstCached(1);
			inputData.CopyFrom(color);

			PdfColorSpace colorSpace = GetAlternateSpace();
			DoubleVector outputData = DoubleVector.GetSecondCached(colorSpace.ColorantCount);

			// When TryValidate returns true, the components become NaN and false is returned;
			// otherwise the evaluated values are handed to the alternate space.
			if (evaluator.TryValidate(inputData.GetValues(), outputData.GetValues(), out _))
			{
				// Cannot calculate color.
				r = double.NaN;
				g = double.NaN;
				b = double.NaN;
				rVal = false;
			}
			else
			{
				rVal = colorSpace.__n09407513867052ce7189cc0e(outputData, out r, out g, out b);
			}
		}
		catch
		{
			// Any exception while resolving the array items or evaluating sets all three
			// components to NaN and returns false instead of propagating.
			r = double.NaN;
			g = double.NaN;
			b = double.NaN;
			rVal = false;
		}

		return rVal;
	}

	/// <summary>
	/// The text ends with the colorant name resolved from item 1.
	/// </summary>
	internal override string __neafc3ec491e27432c6329b3c(int colorComponentCount) =>
		ResourceStrings.ResolveString(1898165880) + GetColorantName().ToString();

	private protected override void __neba9bb9fee58d9637cdcc49a(ContentWriter content, ColorValue4 color) =>
		content.__n6953ebde38512d68450585e6((IList<double>)color, default(PdfPattern));

	private protected override void __nbacc4dcfccdb6623f1ca619d(ContentWriter content, ColorValue4 color) =>
		content.__ndab05d28ea569e42a1b29cd3((IList<double>)color, default(PdfPattern));

	#endregion
}
