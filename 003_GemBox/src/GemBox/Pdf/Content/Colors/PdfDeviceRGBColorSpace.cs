using System;
using System.Diagnostics;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Colors
{
	/// <summary>
	/// Shared single instance for the device RGB family, which has no array of its own.
	/// </summary>
	internal sealed class PdfDeviceRGBColorSpace : PdfColorSpace
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDeviceRGBColorSpace Instance = new PdfDeviceRGBColorSpace();

		#region Properties

		internal override Boolean IsSingleton
		{
			get { return true; }
		}

		/// <summary>
		/// Always reports no resource key and ignores writes, so this space is never registered as
		/// a page resource.
		/// </summary>
		internal override PdfResourceKey ResourceKey
		{
			get { return default; }
			set { }
		}

		public override PdfColorSpaceFamily Family
		{
			get { return PdfColorSpaceFamily.DeviceRGB; }
		}

		internal override Boolean IsDeviceFamily
		{
			get { return true; }
		}

		public override Int32 ColorantCount
		{
			get { return 3; }
		}

		internal override PdfColorValue InitialValue
		{
			get { return PdfColorValueInitial.Colorants3; }
		}

		internal override PdfBasicObject NameOrArray
		{
			get { return name; }
		}

		internal override PdfBasicCollection Source
		{
			// No backing collection, since the space is written by name only.
			get { return null; }
		}

		#endregion

		#region Constructors

		private PdfDeviceRGBColorSpace()
		{
		}

		#endregion

		#region Methods

		internal override Boolean TryConvertToRgb(PdfColorValue value, out Double red, out Double green, out Double blue)
		{
			// Each component is brought into 0..1 before use, so out-of-range input still
			// converts.
			red = AdjustColorant(value[0], DoubleInterval.Unit);
			green = AdjustColorant(value[1], DoubleInterval.Unit);
			blue = AdjustColorant(value[2], DoubleInterval.Unit);
			return true;
		}

		internal override String GetColorantName(Int32 colorantIndex)
		{
			switch (colorantIndex)
			{
				case 0: return "Red";
				case 1: return "Green";
				case 2: return "Blue";
				// Indexes other than 0, 1 and 2 yield an empty name rather than throwing.
				default: return String.Empty;
			}
		}

		internal override void SetFillColor(IPdfContentContext context, Boolean setSpace, Boolean setValue, PdfColorValue value)
		{
			// Optimize setting black color.

			if (value.IsInitial)
			{
				context.SetFillColor(0, 0, 0);
				return;
			}

			context.SetFillColor(value[0], value[1], value[2]);
		}

		internal override void SetLineColor(IPdfContentContext context, Boolean setSpace, Boolean setValue, PdfColorValue value)
		{
			// Optimize setting black color.

			if (value.IsInitial)
			{
				context.SetLineColor(0, 0, 0);
				return;
			}

			context.SetLineColor(value[0], value[1], value[2]);
		}

		#endregion

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfName name = PdfEnum.GetName(PdfColorSpaceFamily.DeviceRGB);

		#endregion
	}
}
