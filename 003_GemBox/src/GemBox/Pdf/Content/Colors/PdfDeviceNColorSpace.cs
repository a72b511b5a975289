using System;
using System.Diagnostics;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Colors
{
	/// <summary>
	/// Multi-ink color space backed by a color space array whose items 1, 2 and 3 hold the colorant
	/// names, the alternate space and the tint transform.
	/// </summary>
	internal sealed class PdfDeviceNColorSpace : PdfColorSpace
	{
		#region Constructors

		internal PdfDeviceNColorSpace(PdfArray array)
		{
			this.array = array;
			// Registers this wrapper on the array so the same array maps back to this instance.
			this.array.AttachedObject = this;
		}

		#endregion

		#region Properties

		public override PdfColorSpaceFamily Family
		{
			get { return PdfColorSpaceFamily.DeviceN; }
		}

		public override Int32 ColorantCount
		{
			get { return Names.Count; }
		}

		internal override Int32 MaxColorantCount
		{
			// Covers both the input colorants and the alternate space's output colorants, since
			// conversion passes values through the alternate space.
			get { return Math.Max(ColorantCount, Alternate.MaxColorantCount); }
		}

		internal override PdfColorValue InitialValue
		{
			// Built on first use and cached; its size follows the number of colorant names.
			get { return initialValue = initialValue ?? new PdfColorValueInitial(ColorantCount, 1); }
		}

		internal override PdfBasicObject NameOrArray
		{
			get { return array; }
		}

		internal override PdfBasicCollection Source
		{
			get { return array; }
		}

		#endregion

		#region Private methods

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray Names
		{
			get { return (PdfArray)array[1, NamesItemInfo]; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfColorSpace Alternate
		{
			get { return PdfColorSpaces.FromNameOrArray(array[2, AlternateItemInfo]); }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFunction TintTransformationFunction
		{
			get { return PdfFunction.FromDictionaryOrStream(array[3, TintTransformationFunctionItemInfo]); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs the tint transform on the value, then converts the result through the alternate
		/// space.
		/// </summary>
		internal override Boolean TryConvertToRgb(PdfColorValue value, out Double red, out Double green, out Double blue)
		{
			// Any failure while compiling or running the function reports no color instead of
			// throwing.
			try
			{
				Action<Double[], Double[]> functionMethod = TintTransformationFunction.Compile();

				PdfColorValueN inputValue = PdfColorValueN.GetInputValue(value.ColorantCount);
				// The value is copied into a buffer sized to its own colorant count, not to the
				// count of names.
				inputValue.CopyFrom(value);

				PdfColorSpace alternateCS = Alternate;

				PdfColorValueN outputValue = PdfColorValueN.GetOutputValue(alternateCS.ColorantCount);

				// The output buffer is sized to the alternate space's colorant count, which the
				// function must fill.
				functionMethod(inputValue.ColorantsUnsafe, outputValue.ColorantsUnsafe);

				return alternateCS.TryConvertToRgb(outputValue, out red, out green, out blue);
			}
			catch
			{
				red = Double.NaN;
				green = Double.NaN;
				blue = Double.NaN;
				return false;
			}
		}

		internal override String GetColorantName(Int32 colorantIndex)
		{
			// Index must be within the names array.
			return "DeviceN " + Names[colorantIndex].ToString();
		}

		private protected override void SetFillColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetFillColor(value, (PdfPattern)null);
		}

		private protected override void SetLineColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetLineColor(value, (PdfPattern)null);
		}

		#endregion

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfArray array;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorValue initialValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfArrayItemInfo NamesItemInfo = new PdfArrayItemInfo(PdfValueTypes.Array, PdfVersion.PDF_1_3, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfArrayItemInfo AlternateItemInfo = new PdfArrayItemInfo(PdfValueTypes.Array | PdfValueTypes.Name, PdfVersion.PDF_1_3, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfArrayItemInfo TintTransformationFunctionItemInfo = new PdfArrayItemInfo(PdfValueTypes.Dictionary | PdfValueTypes.Stream, PdfVersion.PDF_1_3, PdfValueOptions.Required);

		#endregion
	}
}
